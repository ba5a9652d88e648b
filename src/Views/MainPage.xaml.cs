/*
 * Builds the app's bottom-tab shell from four content pages, each wrapped in its own
 * NavigationPage with a title and a FontIcons glyph. Pages are added in order, so Home is the
 * first tab and the profile page the last. Each tab keeps a separate navigation stack, and on
 * every tab switch the override trims all stacks back to their root pages.
 */
using ZENTETOR.APP.Views.UserProfile;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using TabbedPage = Xamarin.Forms.TabbedPage;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Page = Xamarin.Forms.Page;

namespace ZENTETOR.APP.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage
    {
        /// <summary>
        /// Platform settings are applied after InitializeComponent loads the XAML, and the tabs
        /// themselves are built in code.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            // 适配iOS安全区域
            On<iOS>().SetUseSafeArea(true);

            // 在Android上禁用侧滑切换Tab页，确保视图稳定
            On<Android>().SetIsSwipePagingEnabled(false);

            // 首页 - 使用NavigationPage模式
            var homeNav = new NavigationPage(new HomePage())
            {
                Title = "首页",
                IconImageSource = new FontImageSource
                {
                    FontFamily = "FontIcons",
                    Size = 16,
                    Glyph = "\ue80f"
                }
            };
            // The order of Children is the tab order, and the three tabs below follow the same
            // pattern.
            Children.Add(homeNav);

            // 发布任务
            var releaseTaskNav = new NavigationPage(new ReleaseTask.ReleaseTaskPage())
            {
                Title = "发布任务",
                IconImageSource = new FontImageSource
                {
                    FontFamily = "FontIcons",
                    Size = 16,
                    Glyph = "\ue792"
                }
            };
            Children.Add(releaseTaskNav);

            // 任务列表 - 使用NavigationPage模式
            var taskListNav = new NavigationPage(new TaskPool.ListTaskPage())
            {
                Title = "任务列表",
                IconImageSource = new FontImageSource
                {
                    FontFamily = "FontIcons",
                    Size = 16,
                    Glyph = "\ue81e"
                }
            };
            Children.Add(taskListNav);

            // 个人中心 - 使用NavigationPage模式
            var userProfileNav = new NavigationPage(new UserProfilePage())
            {
                Title = "个人中心",
                IconImageSource = new FontImageSource
                {
                    FontFamily = "FontIcons",
                    Size = 16,
                    Glyph = "\ue77b"
                }

            };
            Children.Add(userProfileNav);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            // Return every NavigationPage host in this TabbedPage to its root page when the current tab changes
            foreach (var child in Children)
            {
                if (child is NavigationPage nav)
                {
                    // The stack is copied first because RemovePage changes nav.Pages, and
                    // enumerating a collection while it changes throws.
                    foreach (var page in new System.Collections.Generic.List<Page>(nav.Pages))
                    {
                        // Only non-root pages are removed, so a stack of one page is left as is.
                        // The loop also covers the newly selected tab, so a detail page pushed on
                        // Home is gone after switching away and back.
                        if (nav.RootPage != page)
                        {
                            nav.Navigation.RemovePage(page);
                        }
                    }
                }
            }
        }
    }
}
