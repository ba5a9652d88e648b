using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.ViewModels;

namespace ZENTETOR.APP.Views
{
    /// <summary>
    /// 首页：广告与任务池
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

            var viewModel = new HomePageViewModel();
            BindingContext = viewModel;
            // Gives the view model the page it navigates from.
            viewModel.ContentPage = this;
        }

        /// <summary>
        /// Reloads adverts and the task pool on every appearance, so a task taken or closed
        /// elsewhere leaves the pool when the user comes back.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is HomePageViewModel model)
            {
                await model.InitData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            LoadingUtil.Hide();
        }
    }
}
