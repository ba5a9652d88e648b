// Account jobs (issue 4): log in, restart, exit, agreements, sign up, service agreement, forgot/reset password,
// log out, anonymous prompt and session expiry, driven through the running app against the in-process server.
using Xunit;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    public class AccountTests
    {
        [Fact]
        public void Explore()
        {
            StartApp();
            Ui(() => PageUtil.RedirectLoginPage());
            System.Console.Error.WriteLine(WaitFor("登录"));
            Run("tap 注册");
            System.Threading.Thread.Sleep(500);
            System.Console.Error.WriteLine(ScreenText);
            Run("tap 登录");
            System.Threading.Thread.Sleep(500);
            Run("tap 忘记密码");
            System.Threading.Thread.Sleep(500);
            System.Console.Error.WriteLine(ScreenText);
            System.Console.Error.WriteLine(Output);
        }
    }
}
