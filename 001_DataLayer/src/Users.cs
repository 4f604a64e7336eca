using System;
using Models;

namespace DataLayer
{
    public class Users : BaseClass
    {
        public bool isUsernameCustomerPairUnique(string UserName, int CustomerID)
        {
            throw new NotImplementedException();
        }

        public int createUser(User user)
        {
            throw new NotImplementedException();
        }
    }
}
