// Personal center and role registration (issue 7): the profile, 个人信息 routing, choosing a role and the three
// registration forms, driven through the running app against the in-process server.
using System.IO;
using Xunit;
using ZENTETOR.APP.DataService;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    public class UserProfileTests
    {
        [Fact]
        public void Explore()
        {
            StartApp(); var phone = NewPhone(); LoginAs(phone, "abc123456"); StartApp(keepData: true);
            Run("tab 3");
            WaitFor(phone);
            System.Console.Error.WriteLine(ScreenText);
            Run("tap 个人信息");
            WaitFor("我是加工厂");
            System.Console.Error.WriteLine(ScreenText);
            Run("tap 我是加工厂");
            WaitFor("公司名称");
            System.Threading.Thread.Sleep(1000);
            System.Console.Error.WriteLine(ScreenText);
            Run("tap ServiceAreaButton");
            System.Threading.Thread.Sleep(1000);
            System.Console.Error.WriteLine(ScreenText);
            System.Console.Error.WriteLine(Output);
        }
    }
}
