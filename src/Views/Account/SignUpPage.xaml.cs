using ZENTETOR.APP.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.Common;

namespace ZENTETOR.APP.Views.Account
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        public SignUpPage()
        {
            InitializeComponent();
            // Keeps content inside the iOS safe area, clear of the notch and home indicator.
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var viewModel = BindingContext as SignUpPageViewModel;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var viewModel = BindingContext as SignUpPageViewModel;
            // Clearing IsTimerRun stops the code-resend countdown when the page is left; the null
            // check skips this when the binding context is not a SignUpPageViewModel.
            if (viewModel != null)
                viewModel.IsTimerRun = false;

            // Closes any loading indicator still open so it does not stay over the next page.
            LoadingUtil.Hide();
        }
    }
}
