// CheckResponse's failure branch on a failed request (its unauthorized branch runs
// in AccountTests' session expiry).
using Xunit;
using ZENTETOR.APP.DataService;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CheckResponseShowsAFailureAndKeepsTheLogin()
        {
            StartApp();
            var phone = NewPhone();
            LoginAs(phone, "secret1");

            // Port 1 on the loopback address is used so that the request fails. The login made
            // before must outlive that failure.
            WebApiClient.BaseUrl = "http://127.0.0.1:1/";
            // Ui returns the task from GET, and Result waits for it. CheckResponse must then
            // report false and show the network failure prompt.
            var unreachable = Ui(() => WebApiClient.GET<string>("/api/auth/getUserInfo")).Result;
            var shown = Ui(() => WebApiClient.CheckResponse(unreachable)).Result;

            Assert.False(shown);
            Assert.Contains("[提示] 网络请求失败", Output);
            Assert.Equal(phone, Settings.LoginUser.Phone);
        }
    }
}
