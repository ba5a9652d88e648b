/*
 * Code-behind for the sign-in page: it builds the XAML layout, keeps content inside the iOS safe
 * area, hides the shared loading indicator when the page leaves the screen, and opens the
 * agreement and privacy documents as modal web pages.
 */
using Acr.UserDialogs;
using Syncfusion.XForms.Buttons;
using System;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Front;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class LoginPage : ContentPage
    {
        // 登陆页面
        /// <summary>
        /// Needs no setup beyond the XAML; the sign-in page's behaviour comes from its markup.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();
            // An iOS-only setting that keeps content clear of the notch and home indicator; other
            // platforms ignore it.
            On<iOS>().SetUseSafeArea(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears any loading indicator this page started so it does not stay over the next
            // page.
            LoadingUtil.Hide();
        }
        private void AgreementTapped(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns at once; the document path is appended to
            // App.FileHost.
            Navigation.PushModalAsync(new WebUIPage("", "file", App.FileHost + "AppAgency/Agreement.html"), 
                App.ANIMATED_FALSE);
        }
        private void PrivacyTapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new WebUIPage("", "file", App.FileHost + "AppAgency/Privacy.html"), 
                App.ANIMATED_FALSE);
        }
    }
}
