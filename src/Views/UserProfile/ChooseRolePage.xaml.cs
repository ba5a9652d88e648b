/*
 * Code-behind for a Xamarin.Forms page: the constructor builds the XAML layout and turns on the
 * iOS safe area, and leaving the page calls the shared LoadingUtil.Hide.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.UserProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseRolePage : ContentPage
    {
        public ChooseRolePage()
        {
            InitializeComponent();
            // This platform-specific setting applies only on iOS; other platforms ignore it.
            On<iOS>().SetUseSafeArea(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Common.LoadingUtil.Hide();
        }
    }
}
