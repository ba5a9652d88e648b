/*
 * Builds the sign-up screen by binding a view model that is handed the page itself, hiding the
 * navigation bar, applying iOS safe-area insets, setting validation kinds on four entries and
 * attaching tap handlers to the photo and agreement views. Leaving the page clears the view
 * model's timer flag and hides the loading indicator.
 */
using ZENTETOR.APP.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using NavigationPage = Xamarin.Forms.NavigationPage;
using ZENTETOR.APP.Common;

namespace ZENTETOR.APP.Views.Account
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        public SignUpPage()
        {
            // The binding context is set before InitializeComponent, so the XAML bindings find the
            // view model as soon as the elements are built.
            this.BindingContext = new SignUpPageViewModel(this);
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // The named entry fields are assigned by InitializeComponent, so these lines must come
            // after it.
            PhoneEntry.Validation = EntryValidation.Phone;
            PasswordEntry.Validation = EntryValidation.Password;
            ServiceAreaEntry.Validation = EntryValidation.Text;
            VCodeEntry.Validation = EntryValidation.Text;
            TapGestureRecognizer photoRecognizer = new TapGestureRecognizer();
            photoRecognizer.Tapped += TakePhotoRecognizer_ClickedAsync;

            TapGestureRecognizer checkRecognizer = new TapGestureRecognizer();
            checkRecognizer.Tapped += CheckRecognizer_ClickedAsync;
            PhotoView.GestureRecognizers.Add(photoRecognizer);
            AgreementView.GestureRecognizers.Add(checkRecognizer);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The as cast gives null if the binding context was replaced, so the timer flag is
            // cleared only for this view model type.
            var viewModel = BindingContext as SignUpPageViewModel;
            if (viewModel != null)
                viewModel.IsTimerRun = false;

            LoadingUtil.Hide();
        }
    }
}
