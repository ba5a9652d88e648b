/*
 * Starts the app and walks MainPage's four tabs, checking that each opens its own page type and
 * shows its title text.
 */
using Xunit;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Views.ReleaseTask;
using ZENTETOR.APP.Views.TaskPool;
using ZENTETOR.APP.Views.UserProfile;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void App_starts_on_MainPage_whose_four_tabs_open_their_pages()
        {
            StartApp();
            WaitFor("tabs: *0 首页 | 1 发布任务 | 2 任务列表 | 3 个人中心");
            Assert.IsType<HomePage>(Top);

            var pages = new[] { (typeof(ReleaseTaskPage), "Label 发布任务"), (typeof(ListTaskPage), "SfTabItem *我的发布"), (typeof(UserProfilePage), "Label 个人信息"), (typeof(HomePage), "Label 首页") };
            // i goes 0 to 3 and the tab is (i+1)%4, so tabs 1, 2 and 3 are visited, then (3+1)%4 =
            // 0 returns to the home tab.
            for (var i = 0; i < pages.Length; i++)
            {
                Run($"tab {(i + 1) % 4}");
                WaitFor(pages[i].Item2);
                Assert.IsType(pages[i].Item1, Top);
            }
        }
    }
}
