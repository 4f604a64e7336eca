/*
 * Tests the bulk user upload end to end. Each test posts a multipart form, made of a sheet from
 * Xlsx.Sheet and numbered text fields, to a BulkCreation action through Host.Client, then reads
 * the JSON answer. It then checks the results in the Users table with SQL, in the mail files of
 * the MailPickupDirectory folder and in the SMS gateway log.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class BulkUserCreationTests
    {
        /// <summary>
        /// Passed as the first argument of every V1 row, the empty first row included; the
        /// first-layout test passes 34 there instead.
        /// </summary>
        private const int Width = 33;
        /// <summary>
        /// This is the setting that UsersController.MailClient reads, so login mails land here as
        /// files the test can open.
        /// </summary>
        private static readonly string MailFolder = System.Configuration.ConfigurationManager.AppSettings["MailPickupDirectory"];
        private static readonly string SmsLog = System.Configuration.ConfigurationManager.AppSettings["SMSGatewayLog"];

        /// <summary>
        /// Text fields go in as Field0, Field1 and so on in argument order, so each call site's
        /// order is what the action sees. A null file leaves the file part out.
        /// </summary>
        private static async Task<HttpResponseMessage> Upload(string path, byte[] file, string fileName, params string[] fields)
        {
            var form = new MultipartFormDataContent();
            for (int i = 0; i < fields.Length; i++)
                form.Add(new StringContent(fields[i]), "Field" + i);
            if (file != null)
                form.Add(new ByteArrayContent(file), "file", fileName);
            return await Host.Client.PostAsync(path, form);
        }

        /// <summary>
        /// Defaults to 100 points at position 4 and the first name Asha, which the count query
        /// checks for. Passing 0 as points is what brings the RewardPoints error in the second
        /// test.
        /// </summary>
        private static string[] V1Row(string email, string phone, string points = "100", string firstName = "Asha") =>
            Xlsx.Row(Width, (0, firstName), (1, "Rao"), (2, email), (3, phone), (4, points), (5, "Acme"), (9, "Pune"), (18, "Y"));

        /// <summary>
        /// Makes a campaign valid for 30 days from now. Its return value serves as the campaign id
        /// in the third form field and is matched against CampaignId.
        /// </summary>
        private static int Campaign() =>
            Db.Insert("INSERT INTO Campaigns (CampaignName, ValidFrom, ValidTo) VALUES ('Bulk', NOW(), NOW() + INTERVAL 30 DAY)");

        [Fact]
        public async Task A_V1_sheet_creates_its_users_with_points_mail_and_sms()
        {
            int customerId = Db.Customer("Shop V1", "v1.example.com"), campaignId = Campaign();
            string first = Db.Unique("u") + "@example.com", second = Db.Unique("u") + "@example.com";
            // The first row has no cells and yields no user; the two rows after it must give
            // exactly two users, the second with 250 points.
            byte[] sheet = Xlsx.Sheet(Xlsx.Row(Width), V1Row(first, "9300000001"), V1Row(second, "9300000002", "250"));

            var response = await Upload("api/1/BulkCreation/BulkUserCreationV1", sheet, "users.xlsx", customerId.ToString(), "v1.example.com", campaignId.ToString());
            JObject result = JObject.Parse(await response.Content.ReadAsStringAsync());

            Assert.True(result["IsSuccess"].Value<bool>(), result.ToString());
            Assert.Empty(result["creationError"]);
            Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM Users WHERE CustomerID = @p0 AND UserName IN (@p1, @p2) AND FirstName = 'Asha'", customerId, first, second));
            var campaigns = await new DataLayer.CampaignBO().GetMappedRewardList(10, 1, (int)Db.Scalar("SELECT UserID FROM Users WHERE UserName = @p0", second));
            Assert.Equal(250, campaigns.Single(c => c.CampaignId == campaignId).BalancePoints);
            // Every file in the folder is read, mails of other tests included, so the checks look
            // for a matching mail rather than a count.
            string[] mails = Directory.GetFiles(MailFolder).Select(File.ReadAllText).ToArray();
            Assert.Contains(mails, m => m.Contains(first) && m.Contains("v1.example.com"));
            Assert.Contains(mails, m => m.Contains(second) && m.Contains("Password: "));
            string sms = File.ReadAllText(SmsLog);
            Assert.Contains("\"MobileNumber\": \"9300000001\"", sms);
            Assert.Contains("\"MobileNumber\": \"9300000002\"", sms);
        }

        [Fact]
        public async Task Rows_that_fail_their_checks_are_reported_while_the_others_go_in()
        {
            int customerId = Db.Customer("Shop V1b", "v1b.example.com"), campaignId = Campaign();
            string taken = Db.Unique("u") + "@example.com", good = Db.Unique("u") + "@example.com";
            Db.User(customerId, taken, taken, "1");
            // Trace: row 1 has an empty email, row 2 a taken user name, row 3 zero points, and row
            // 4 the good email again with 100 points. The first three are refused in row order
            // with the messages below, and only row 4 goes in, so good is counted once.
            byte[] sheet = Xlsx.Sheet(Xlsx.Row(Width), V1Row("", "9300000003"), V1Row(taken, "9300000004"), V1Row(good, "9300000005", "0"), V1Row(good, "9300000005"));

            var response = await Upload("api/1/BulkCreation/BulkUserCreationV1", sheet, "users.xlsx", customerId.ToString(), "v1b.example.com", campaignId.ToString());
            JArray errors = (JArray)JObject.Parse(await response.Content.ReadAsStringAsync())["creationError"];

            Assert.Equal(new[] { "Email Number Should Not be Empty", "User with this username already exists on this web shop. Please enter different username.", "RewardPoints Should Not be Empty" },
                errors.Select(e => (string)e["Error"]));
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM Users WHERE CustomerID = @p0 AND UserName = @p1", customerId, good));
        }

        [Fact]
        public async Task An_unsupported_file_a_missing_customer_id_or_no_file_is_refused()
        {
            // Only the ErrorMessage in the body is checked here. The empty customer id below must
            // instead give HTTP 400.
            var wrongType = JObject.Parse(await (await Upload("api/1/BulkCreation/BulkUserCreationV1", new byte[] { 1 }, "users.csv", "1", "d", "1")).Content.ReadAsStringAsync());
            Assert.Equal("The file format is not supported.", (string)wrongType["ErrorMessage"]);

            var noCustomer = await Upload("api/1/BulkCreation/BulkUserCreationV1", Xlsx.Sheet(Xlsx.Row(Width)), "users.xlsx", "", "d", "1");
            Assert.Equal(HttpStatusCode.BadRequest, noCustomer.StatusCode);

            var noFile = JObject.Parse(await (await Upload("api/1/BulkCreation/BulkUserCreation", null, null, "1")).Content.ReadAsStringAsync());
            Assert.Equal("Bad Request", (string)noFile["ErrorMessage"]);
        }

        [Fact]
        public async Task A_sheet_in_the_first_layout_creates_its_users_and_reports_each_rows_error()
        {
            int customerId = Db.Customer("Shop F", "f.example.com");
            string userName = Db.Unique("u"), noPhone = Db.Unique("u");
            // The second row leaves position 9, the phone, empty and must be the single reported
            // error. The first row goes in, with Full Name split into FirstName Full and LastName
            // Name.
            byte[] sheet = Xlsx.Sheet(Xlsx.Row(34), Xlsx.Row(34, (0, userName), (1, "Full Name"), (2, "secret"), (5, "User"), (9, "9300000009"), (10, userName + "@example.com"), (31, "10")),
                Xlsx.Row(34, (0, noPhone), (1, "Other Name"), (2, "secret"), (5, "User"), (10, noPhone + "@example.com"), (31, "10")));

            var result = JObject.Parse(await (await Upload("api/1/BulkCreation/BulkUserCreation", sheet, "users.xlsx", customerId.ToString())).Content.ReadAsStringAsync());

            Assert.True(result["IsSuccess"].Value<bool>());
            var error = Assert.Single(result["creationError"]);
            Assert.Equal((noPhone, "PhoneNumber Should Not be Empty"), ((string)error["UserName"], (string)error["Error"]));
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM Users WHERE CustomerID = @p0 AND UserName = @p1 AND FirstName = 'Full' AND LastName = 'Name'", customerId, userName));
        }
    }
}
