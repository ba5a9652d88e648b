/*
 * Navigation helpers: one resets the app root to a login page, the other switches the selected tab
 * of a root TabbedPage.
 */
using ZENTETOR.APP.Views.Account;
using Xamarin.Forms;

namespace ZENTETOR.APP.Common
{
    public class PageUtil
    {
        public static void RedirectLoginPage()
        {
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }

        public static void RedirectTabbedPage<T>(int index) where T : ContentPage
        {
            if (Application.Current.MainPage is TabbedPage page)
            {
                // Does nothing unless the root is a TabbedPage; an out-of-range index or a child
                // not of type T throws.
                page.SelectedItem = (T)page.Children[index];
            }
        }
    }
}
