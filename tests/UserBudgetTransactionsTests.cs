/*
 * Inserts one budget transaction with every field set and reads it back by user id. All columns
 * are then compared as one tuple, so a failure shows every value at once. Because the user id is
 * fixed and Assert.Single is used, the test expects no other transactions for user 8801 in the
 * database.
 */
using System;
using DataLayer;
using Models;
using Xunit;

namespace Tests
{
    public class UserBudgetTransactionsTests
    {
        [Fact]
        public void An_inserted_transaction_is_listed_with_every_column()
        {
            var budgets = new UserBudgetTransactions();
            var date = new DateTime(2026, 3, 4, 5, 6, 7);
            var transaction = new UserBudgetTransaction { UserID = 8801, CurrencyID = 20, AmountCredit = 150.25m, TransactionDate = date, Spent = "Order 17", AssignedUserID = 8802, IsActive = true, Balance = 99.75m, AmountDebit = 50.5m };

            // The insert reports success with a message string rather than an id, so the id is
            // checked on the row read back.
            Assert.Equal("User BudgetTrancation successfully Saved.", budgets.insertUserBudgetTransactions(transaction));

            UserBudgetTransaction row = Assert.Single(budgets.getUserBudgetTransactions(8801));
            Assert.True(row.UserTransactionID > 0);
            Assert.Equal((8801, 20, 150.25m, date, "Order 17", 8802, true, 99.75m, 50.5m),
                (row.UserID, row.CurrencyID, row.AmountCredit, row.TransactionDate.Value, row.Spent, row.AssignedUserID, row.IsActive, row.Balance, row.AmountDebit));
        }
    }
}
