/*
 * Page code-behind that builds its XAML-defined view, keeps iOS content inside the safe area, and
 * calls LoadingUtil.Hide whenever the page disappears.
 */
using Syncfusion.SfBusyIndicator.XForms;
using ZENTETOR.APP.Common;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class ForgotPasswordPage : ContentPage
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();
            // Affects iOS only, keeping content clear of the notch and home-indicator regions.
            On<iOS>().SetUseSafeArea(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs on every disappearance, including navigating away mid-operation.
            LoadingUtil.Hide();
        }
    }
}
