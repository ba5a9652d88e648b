using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Front
{
    /// <summary>
    /// 网页浏览页面: shows the page at url (e.g. the user agreement) and closes itself; it is
    /// opened modally.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebUIPage : ContentPage
    {
        /// <param name="type">"file" for a document served at url.</param>
        public WebUIPage(string title, string type, string url)
        {
            InitializeComponent();

            Title = title;
            titleView.Title = title;
            webView.Source = new UrlWebViewSource { Url = url };
        }

        private void OnCloseClicked(object sender, EventArgs e)
        {
            this.Navigation.PopModalAsync(App.ANIMATED_FALSE);
        }
    }
}
