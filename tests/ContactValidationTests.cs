/*
 * Checks ContactValidation's one-time codes and user look-ups. Email and mobile codes are stored
 * and then validated against the same address and user id. Sign-up codes are validated against the
 * same user name instead. A later code for the same number and user replaces the earlier one. The
 * look-up tests create a customer and a user through Db, then read back the email, the customer
 * name and the user name.
 */
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DataLayer;
using Xunit;

namespace Tests
{
    public class ContactValidationTests
    {
        private readonly ContactValidation contacts = new ContactValidation();

        [Fact]
        public void Email_and_mobile_codes_are_stored_and_validated_for_their_user()
        {
            // Each store call returns true, and validation needs the same address, code and user
            // id.
            Assert.True(contacts.UpdateEmailOTP("a@example.com", 123456, 501));
            Assert.True(contacts.UpdateMobileOTP("9000000001", 654321, 501));
            Assert.True(contacts.ValidateEmailOTP("a@example.com", 123456, 501));
            Assert.True(contacts.ValidateMobileOTP("9000000001", 654321, 501));
        }

        [Fact]
        public void Login_codes_are_stored()
        {
            // Login codes are only checked for being stored. Nothing here validates them.
            Assert.True(contacts.UpdateEmailLoginOTP("b@example.com", 111111, 502));
            Assert.True(contacts.UpdateMobileLoginOTP("9000000002", 222222, 502));
        }

        [Fact]
        public void A_wrong_code_another_users_code_or_a_replaced_code_fails()
        {
            contacts.UpdateEmailOTP("c@example.com", 333333, 503);
            contacts.UpdateEmailOTP("d@example.com", 444444, 504);
            Assert.False(contacts.ValidateEmailOTP("c@example.com", 333334, 503));
            Assert.False(contacts.ValidateEmailOTP("d@example.com", 444444, 503));
            contacts.UpdateMobileOTP("9000000003", 555555, 503);
            contacts.UpdateMobileOTP("9000000003", 666666, 503);
            // Storing a second mobile code for the same number and user makes the first code fail.
            Assert.False(contacts.ValidateMobileOTP("9000000003", 555555, 503));
            Assert.True(contacts.ValidateMobileOTP("9000000003", 666666, 503));
        }

        [Fact]
        public void Sign_up_codes_are_keyed_by_user_name()
        {
            Assert.True(contacts.UpdateSignUpEmailOTP("e@example.com", 777777, "new.user"));
            Assert.True(contacts.UpdateSignUpMobilelOTP("9000000004", 888888, "new.user"));
            Assert.True(contacts.ValidateSignUpEmailOTP("e@example.com", 777777, "new.user"));
            Assert.True(contacts.ValidateSignUpMobileOTP("9000000004", 888888, "new.user"));
            // Sign-up codes are matched by user name, so another name fails even with the correct
            // code.
            Assert.False(contacts.ValidateSignUpEmailOTP("e@example.com", 777777, "other.user"));
            Assert.False(contacts.ValidateSignUpMobileOTP("9000000004", 888888, "other.user"));
        }

        [Fact]
        public async Task Contact_details_and_customer_names_are_found_by_user()
        {
            string userName = Db.Unique("user");
            int customerId = Db.Customer("Shop One", "one.example.com");
            int userId = Db.User(customerId, userName, userName + "@example.com", "9100000001");

            DataTable contact = contacts.GetContactDetails(userName);
            Assert.Equal(userName + "@example.com", contact.Rows.Cast<DataRow>().Single()["Email"]);
            Assert.Equal("Shop One", await contacts.GetCustomerName(userId));
            Assert.Equal("Shop One", await contacts.GetCustomerNameByUserName(userName));
            // An unknown id or user name gives an empty string, not null.
            Assert.Equal("", await contacts.GetCustomerName(-1));
            Assert.Equal("", await contacts.GetCustomerNameByUserName(Db.Unique("nobody")));
            // The email look-up answers a table whose first row holds the user name.
            Assert.Equal(userName, contacts.getUserNamebyEmailLogin(userName + "@example.com").Rows[0]["UserName"]);
        }

        [Fact]
        public void The_mobile_look_up_keeps_to_its_domain()
        {
            string first = Db.Unique("m1"), second = Db.Unique("m2");
            Db.User(Db.Customer("Shop A", "a.example.com"), first, null, "9200000001");
            // Two users share one mobile number but belong to customers with different domains.
            Db.User(Db.Customer("Shop B", "b.example.com"), second, null, "9200000001");

            DataTable found = contacts.getUserNamebyMobileLogin("9200000001", "b.example.com");
            // Only the user whose customer has the given domain is returned. A domain with no such
            // user gives no rows.
            Assert.Equal(second, found.Rows.Cast<DataRow>().Single()["UserName"]);
            Assert.Empty(contacts.getUserNamebyMobileLogin("9200000001", "c.example.com").Rows.Cast<DataRow>());
        }
    }
}
