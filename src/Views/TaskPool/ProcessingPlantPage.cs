/*
 * Holds a task pool model until the page first appears, then builds a TaskInfoPageViewModel from
 * it, binds it, and gives it a reference back to this page; leaving the page hides the loading
 * indicator.
 */
using Acr.UserDialogs;
using Syncfusion.SfBusyIndicator.XForms;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.ViewModels.TaskPool;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingPlantPage : ContentPage
    {
        private TaskPoolServerModel _model;
        public ProcessingPlantPage()
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML and iOS safe-area setting are
        /// applied before the model is stored.
        /// </summary>
        public ProcessingPlantPage(TaskPoolServerModel model):this()
        {
            _model = model;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Builds the view model only once, so it is not replaced each time the page reappears.
            if (BindingContext == null)
            {
                var viewModel = new TaskInfoPageViewModel(_model);
                this.BindingContext = viewModel;
                viewModel.ContentPage = this;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Hides any loading indicator left showing so it does not stay up after the page is
            // gone.
            LoadingUtil.Hide();
        }
    }
}
