/*
 * Drives the page for releasing a task of type 厂家任务, creating a new one or, when built with a
 * positive Id, loading an existing one. The first time the page appears it creates its view model,
 * sets the task type, runs OnLoad and then GetData(Id). The date picker and the switch write their
 * values straight into the view model's DataModel.
 */
using System;
using ZENTETOR.APP.ViewModels.ReleaseTask;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.Models.Enums;

namespace ZENTETOR.APP.Views.ReleaseTask
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManufacturerReleasePage : ContentPage
    {
        private long _id;
        /// <summary>
        /// Raises change notification only when the value differs; an Id of 0 or less means no
        /// existing task is fetched.
        /// </summary>
        public long Id
        {
            get => _id;
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged();
                }
            }
        }
        public ManufacturerReleasePage()
        {
            InitializeComponent();
            ControlTemplate = CreatePageControlTemplate();
            ImagesListView.ItemTemplate = CreateProfileItemTemplate();
            this.On<iOS>().SetUseSafeArea(true);
            ChinaProvinceCityPicker.SelectionChanged += ChinaProvinceCityPicker_SelectionChanged;
        }

        private void ChinaProvinceCityPicker_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // Clearing the province/city selection also clears the area text, so the area never
            // stays paired with no province or city.
            if (e.Value == null)
            {
                ChinaProvinceCityAreaPicker.Text = string.Empty;
                return;
            }

            if (string.IsNullOrEmpty(e.Value.ToString()))
            {
                ChinaProvinceCityAreaPicker.Text = string.Empty;
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor so the page's setup runs before Id is set.
        /// </summary>
        public ManufacturerReleasePage(long id) : this()
        {
            Id = id;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The null check makes setup run once; later appearances keep the existing view model
            // and don't reload.
            if (BindingContext == null)
            {
                ReleaseTaskPageViewModel viewModel = new ReleaseTaskPageViewModel();
                BindingContext = viewModel;
                viewModel.ContentPage = this;
                // Set before OnLoad so loading already sees the task type.
                viewModel.DataModel.TaskType = (int)TaskType.厂家任务;
                await viewModel.OnLoad();
                if (Id > 0)
                {
                    await viewModel.GetData(Id);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            LoadingUtil.Hide();
        }
        private void PickerButton_OnClicked(object sender, EventArgs e)
        {
            datePicker.IsOpen = true;
        }

        private void OnDatePickerCancelClicked(object sender, EventArgs e)
        {
            datePicker.IsOpen = false;
        }

        private void OnDatePickerOkClicked(object sender, EventArgs e)
        {
            datePicker.IsOpen = false;
            // A date of 5 March 2024 is shown as "2024-03-05".
            RequiredTimeEntry.Text = datePicker.Date.ToString("yyyy-MM-dd");
            if (BindingContext is ReleaseTaskPageViewModel viewModel)
                viewModel.DataModel.RequiredTime.Value = datePicker.Date;
        }

        private void SfSwitch_OnStateChanged(object sender, Syncfusion.XForms.Buttons.SwitchStateChangedEventArgs e)
        {
            if (this.BindingContext is ReleaseTaskPageViewModel viewModel)
            {
                // A null switch state counts as off.
                viewModel.DataModel.Owner.Value = e.NewValue ?? false;
                // Turning the switch off leaves any contact and phone already filled in.
                if (viewModel.DataModel.Owner.Value)
                {
                    viewModel.DataModel.Contact.Value = DataService.Settings.LoginUser.Name;
                    viewModel.DataModel.Phone.Value = DataService.Settings.LoginUser.Phone;
                }
            }
        }
    }
}
