using ZENTETOR.APP.Common;
using ZENTETOR.APP.ViewModels.Account;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    /// <summary>
    /// 密码重置页面
    /// Code-behind for the reset-password page; layout and bindings are defined in XAML.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        public ResetPasswordPage()
        {
            // Must run before any named XAML element is accessed.
            InitializeComponent();

            // Keeps page content clear of the iOS notch and home indicator.
            On<iOS>().SetUseSafeArea(true);

        }


        public ResetPasswordPage(string phone) : this()
        {
            // The view model is set only by the XAML that InitializeComponent loads through
            // this(); if the binding context is not a ResetPasswordViewModel, the phone is
            // silently ignored and no reset code is sent.
            var viewModel = this.BindingContext as ResetPasswordViewModel;
            if (viewModel != null)
            {
                // The phone is assigned before SendResetPasswordCode, which is called from the
                // constructor as soon as the page is built.
                viewModel.Phone = phone;
                viewModel.SendResetPasswordCode();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            LoadingUtil.Hide();
        }
       
    }
}
