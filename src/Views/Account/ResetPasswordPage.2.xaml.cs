using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        /// <summary>
        /// Code-behind for the reset-password page; layout and bindings are defined in XAML.
        /// </summary>
        public ResetPasswordPage()
        {
            // Must run before any named XAML element is accessed.
            InitializeComponent();
        }
    }
}
