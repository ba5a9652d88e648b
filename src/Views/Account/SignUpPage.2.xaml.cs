using ZENTETOR. APP.ViewModels;
using ZENTETOR. APP.ViewModels.Account;
using Plugin.Media;
using ZENTETOR.APP.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        /// <summary>
        /// Hides the navigation bar on this sign-up page and wires validation rules on the entry
        /// fields.
        /// </summary>
        public SignUpPage()
        {
            // The view model is created before InitializeComponent, so the XAML bindings resolve
            // against it as soon as they are built.
            this.BindingContext = new SignUpPageViewModel(this);
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // These entries are declared in XAML and stay null until InitializeComponent has run,
            // so this setup must come after it.
            PhoneEntry.Validation = EntryValidation.Phone;
            PasswordEntry.Validation = EntryValidation.Password;
            ServiceAreaEntry.Validation = EntryValidation.Text;
            VCodeEntry.Validation = EntryValidation.Text;
            TapGestureRecognizer photoRecognizer = new TapGestureRecognizer();
            photoRecognizer.Tapped += TakePhotoRecognizer_ClickedAsync;

            TapGestureRecognizer checkRecognizer = new TapGestureRecognizer();
            checkRecognizer.Tapped += CheckRecognizer_ClickedAsync;
        }
    }
}
