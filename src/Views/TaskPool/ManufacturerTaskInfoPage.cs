/*
 * Shows one task pool item. The model passed to the constructor is held until the page first
 * appears, when a TaskInfoPageViewModel is built from it and set as the binding context. Leaving
 * the page calls LoadingUtil.Hide.
 */
using Rg.Plugins.Popup.Extensions;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.ViewModels.TaskPool;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManufacturerTaskInfoPage : ContentPage
    {
        private TaskPoolServerModel _model;

        public ManufacturerTaskInfoPage()
        {
            InitializeComponent();

			// Keeps content inside the iOS safe area.
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

		}

        public ManufacturerTaskInfoPage(TaskPoolServerModel model):this()
        {
            this._model = model;

            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Builds the view model only on the first appearance, so returning to the page reuses
            // it rather than rebuilding it.
            if (this.BindingContext == null)
            {
                TaskInfoPageViewModel vm = new TaskInfoPageViewModel(this._model);
                this.BindingContext = vm;

                vm.ContentPage = this;

            }

        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            LoadingUtil.Hide();
        }

    }

}
