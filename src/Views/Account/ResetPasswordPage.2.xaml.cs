using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    /// <summary>
    /// Code-behind for the reset-password page; layout and bindings are defined in XAML.
    /// </summary>
    public partial class ResetPasswordPage : ContentPage
    {
    }
}
