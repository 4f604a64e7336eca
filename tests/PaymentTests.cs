using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class PaymentTests
    {
        [Fact]
        public async Task GetPaymentResponse_answers_an_empty_response()
        {
            var response = await Host.Client.GetAsync("api/1/Payment/GetPaymentResponse?ReferenceNumber=R1");
            string body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, body);
            Assert.Contains("\"IsSuccess\":false", body);
        }
    }
}
