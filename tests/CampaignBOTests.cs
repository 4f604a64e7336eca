/*
 * Exercises CampaignBO against the database: campaigns are created, updated and listed, reward
 * points are added, redeemed and handed out in batches, products are linked to a campaign and
 * excluded per user, and banners are stored and read back. Each test builds its own rows through
 * NewCampaign or the Db helpers, so tests share tables but no fixed ids. The asserted counts,
 * balances and list orders are traced from the rows each test writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DataLayer;
using Models;
using Xunit;

namespace Tests
{
    public class CampaignBOTests
    {
        private readonly CampaignBO campaigns = new CampaignBO();

        /// <summary>
        /// Creates an active campaign with fixed details and returns its new id. Only the name
        /// varies, and tests that look the campaign up by name pass a unique one. The Aprovel value
        /// set here is read back by the reward test.
        /// </summary>
        private Task<int> NewCampaign(string name = "Diwali") =>
            campaigns.CreateCampaign(new Campaign { CampaignName = name, CampaignDesc = "Festive gifts", validFrom = "2026-10-01", validTo = "2026-11-30", IsActive = true, CreatedBy = 1, Icon = "diwali.png", UnitRate = 0.5m, ProductType = "Gift", Product = "Sweets", CampaignPoint = 100, Aprovel = "Approved" });

        [Fact]
        public async Task Campaigns_are_created_updated_listed_and_read()
        {
            string name = Db.Unique("Campaign");
            int id = await NewCampaign(name);

            Assert.True(await campaigns.UpdateCampaign(new Campaign { CampaignId = id, CampaignName = name, CampaignDesc = "Updated", validFrom = "2026-10-01", validTo = "2026-12-31", IsActive = false, Icon = "new.png", UnitRate = 1.25m, CampaignPoint = 5 }));
            // An update whose id matches no row reports false rather than throwing.
            Assert.False(await campaigns.UpdateCampaign(new Campaign { CampaignId = -1, CampaignName = name }));

            Campaign campaign = Assert.Single(await campaigns.GetCampaign(id));
            // The stored icon file name is read back with the file server's CampaignIcon path in
            // front of it. IsActive, UnitRate and CampaignPoint reflect the update.
            Assert.Equal(("Updated", false, 1.25m, 5, "http://127.0.0.1:8080/files//CampaignIcon/new.png"), (campaign.CampaignDesc, campaign.IsActive, campaign.UnitRate, campaign.CampaignPoint, campaign.Icon));
            // With page size 1 and page 1, the campaign just created comes first, so the test
            // expects the newest campaign at the top of the listing.
            Assert.Equal(id, (await campaigns.GetCampaigns(1, 1, false)).First().CampaignId);
            // The update set IsActive to false. The listing called with true leaves this campaign
            // out, even at page size 1000.
            Assert.DoesNotContain(await campaigns.GetCampaigns(1000, 1, true), c => c.CampaignId == id);
        }

        [Fact]
        public async Task Rewards_are_added_batched_and_summed_per_campaign()
        {
            int campaignId = await NewCampaign(), customerId = Db.Customer("Shop R", "r.example.com");
            string userName = Db.Unique("r");
            int userId = Db.User(customerId, userName, userName + "@example.com", "9400000001");

            Assert.True(await campaigns.AddRewardPoints(new AddRewards { UserId = userId, RewardPoints = 300, CampaignId = campaignId, ExpairyDate = "2026-12-31", IsActive = true, Desc = "Welcome", Action = "Add", IsPointAdd = true, Email = userName + "@example.com", UserName = userName }) > 0);
            // Redeeming 50 through AddExtraReward lowers the user's balance, but this entry does
            // not appear in the campaign's batch list read below.
            Assert.True(await campaigns.AddExtraReward(new AddRewards { UserId = userId, RewardPoints = 50, CampaignId = campaignId, ExpairyDate = "2026-12-31", IsActive = true, Desc = "Redeemed", Action = "Redeem", IsPointAdd = false }) > 0);
            // updateReward takes a batch and answers a fixed message. One entry names a user that
            // this test does not create. The other adds 30 to the test user.
            Assert.Equal("User BudgetTrancation successfully Saved.", campaigns.updateReward(new List<updateRewards>
            {
                new updateRewards { RewardPoints = 20, CampaignId = campaignId, ExpairyDate = "2026-12-31", IsActive = true, Email = "new@example.com", UserName = "new.user", CustomerID = customerId },
                new updateRewards { RewardPoints = 30, CampaignId = campaignId, ExpairyDate = "2026-12-31", IsActive = true, Email = userName + "@example.com", UserName = userName, CustomerID = customerId }
            }));

            List<Getmy> batch = campaigns.GetRewardPointsCampaign(campaignId);
            // Listed in insertion order are the 300 from AddRewardPoints and the two batch entries
            // of 20 and 30. The redeemed 50 is not listed.
            Assert.Equal(new[] { (300, userName), (20, "new.user"), (30, userName) }, batch.Select(b => (b.InitialPoint, b.UserName)));
            CampaingMappedUser mapped = Assert.Single(await campaigns.GetMappedRewardList(10, 1, userId));
            // Balance: 300 added, minus 50 redeemed, plus 30 from the batch gives 280. The 20 for
            // new.user is not counted for this user.
            Assert.Equal((280, campaignId, userId), (mapped.BalancePoints, mapped.CampaignId, mapped.UserID));
            CampaingMappedUser userCampaign = Assert.Single(await campaigns.GetUserCampaignList(userId));
            // The per-user list carries the Aprovel value that NewCampaign set on the campaign.
            Assert.Equal((280, "Approved"), (userCampaign.BalancePoints, userCampaign.Aprovel));
        }

        [Fact]
        public async Task Campaign_products_are_linked_excluded_deleted_and_counted()
        {
            int campaignId = await NewCampaign();
            int[] products = Enumerable.Range(0, 3).Select(_ => Db.Product()).ToArray();
            foreach (int productId in products)
                Assert.True(await campaigns.CreateCampaignProduct(productId, campaignId, 1) > 0);
            // User 2 excludes the first product. This is kept apart from user 1's links and
            // returns a positive result.
            Assert.True(await campaigns.ExcludeProductAll(products[0], campaignId, 2) > 0);
            // Deleting the second product's link returns one affected row.
            Assert.Equal(1, await campaigns.DeleteCampaignProduct(products[1], campaignId, 1));

            CampaingMappedUser forOwner = (await campaigns.GetCampaignProductList(100, 1, 1)).Single(c => c.CampaignId == campaignId);
            CampaingMappedUser forExcluder = (await campaigns.GetCampaignProductList(100, 1, 2)).Single(c => c.CampaignId == campaignId);
            // User 1 sees 3 linked minus 1 deleted, which is 2 products. User 2 also loses the
            // product it excluded, which leaves 1.
            Assert.Equal((2, 1), (forOwner.ProductCount, forExcluder.ProductCount));
            // TotalCount equals the number of all campaign rows in the table, not only the rows on
            // this page.
            Assert.Equal(Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM Campaigns")), forOwner.TotalCount);
            // The first price range in the list is expected to be named "0 - 500".
            Assert.Equal("0 - 500", (await campaigns.GetPriceRangeList()).First().Name);
        }

        [Fact]
        public async Task Banners_are_stored_listed_and_read_with_their_master_data()
        {
            // Inserting a banner returns the new BannerInfoId.
            int id = await campaigns.CreateBanner(new BannerList { FirstName = "Ravi", CompanyName = "Acme", Product1 = "Mug", Quantity1 = 500, BillBoardId = 1, BannerId = 2 });

            Assert.True(id > 0);
            // GetBannerProducts answers a DataSet with two tables.
            Assert.Equal(2, (await campaigns.GetBannerProducts()).Tables.Count);
            Assert.Contains((await campaigns.GetBannerList()).Rows.Cast<DataRow>(), r => (int)r["BannerInfoId"] == id);
            DataRow banner = (await campaigns.GetBanner(id)).Rows.Cast<DataRow>().Single();
            // The cells are cast straight to string and int, so a changed column type fails with a
            // cast error rather than with an inequality.
            Assert.Equal(("Ravi", "Mug", 500), ((string)banner["FirstName"], (string)banner["Product1"], (int)banner["Quantity1"]));
        }
    }
}
