using Acr.UserDialogs;

using ZENTETOR.APP.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    /// <summary>
    /// Needs no setup beyond the XAML; the sign-in page's behaviour comes from its markup.
    /// </summary>
    public partial class LoginPage : ContentPage
    {
    }
}
