/*
 * Drives a Xamarin.Forms page for a release task whose type is set to TaskType.施工任务. The
 * constructor installs templates and hooks the province/city picker. OnAppearing creates a
 * ReleaseTaskPageViewModel the first time the page shows, loads it, and fetches an existing record
 * when Id is positive. The date and switch handlers write into that model's DataModel, so they
 * change nothing before the binding context exists.
 */
using System;
using ZENTETOR.APP.ViewModels.ReleaseTask;
using Syncfusion.XForms.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.Common;
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.DataService;
using Syncfusion.XForms.ComboBox;
using ZENTETOR.APP.Models.Enums;

namespace ZENTETOR.APP.Views.ReleaseTask
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImplementTeamReleasePage : ContentPage
    {
        private long _Id;

        public long Id
        {
            get { return _Id; }
            set
            {
                // Returning early on an equal value avoids raising PropertyChanged when nothing
                // changed.
                if (_Id == value)
                    return;
                _Id = value;
                OnPropertyChanged();
            }
        }
        public ImplementTeamReleasePage()
        {
            InitializeComponent();
            ControlTemplate = CreatePageTemplate();
            BindableLayout.SetItemTemplate(ServiceScopeList, CreateServiceScopeItemTemplate());
            BindableLayout.SetItemTemplate(InstallScopeList, CreateInstallScopeItemTemplate());
            ImagesListView.ItemTemplate = CreateProfileItemTemplate();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            ChinaProvinceCityPicker.SelectionChanged += ChinaProvinceCityPicker_SelectionChanged;
        }

        /// <summary>
        /// A null or empty province/city selection clears the area picker's text, so the previous
        /// area is not left showing. Any other value leaves the area text untouched.
        /// </summary>
        private void ChinaProvinceCityPicker_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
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
        /// Chaining to the parameterless constructor sets up templates and handlers before Id is
        /// stored. Id is read only later, in OnAppearing.
        /// </summary>
        public ImplementTeamReleasePage(long id) : this()
        {
            Id = id;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The null check makes setup run once. Showing the page again reuses the loaded model
            // instead of reloading. ContentPage, the URL and the task type are set before OnLoad
            // so it can use them.
            if (BindingContext == null)
            {
                var model = new ReleaseTaskPageViewModel();
                BindingContext = model;
                model.ContentPage = this;
                model.ServiceScopeUrl = "/api/webapp/getImplementTeamServiceScope";
                model.DataModel.TaskType = (int)TaskType.施工任务;
                await model.OnLoad();
                // An Id of zero or less means a new task, so no record is fetched.
                if (Id > 0)
                {
                    await model.GetData(Id);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Hides the loading indicator so it does not stay visible after the page is left.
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
            // The entry shows the date as year-month-day text, while the model receives the full
            // DateTime.
            RequiredTimeEntry.Text = datePicker.Date.ToString("yyyy-MM-dd");
            if (BindingContext is ReleaseTaskPageViewModel model)
            {
                model.DataModel.RequiredTime.Value = datePicker.Date;
            }
        }

        private void SfSwitch_OnStateChanged(object sender, SwitchStateChangedEventArgs e)
        {
            if (BindingContext is ReleaseTaskPageViewModel model)
            {
                // A null NewValue counts as off. Switching on fills contact and phone from the
                // logged-in user. Switching off keeps whatever values they already hold.
                model.DataModel.Owner.Value = e.NewValue ?? false;
                if (model.DataModel.Owner.Value)
                {
                    model.DataModel.Contact.Value = Settings.LoginUser.Name;
                    model.DataModel.Phone.Value = Settings.LoginUser.Phone;
                }
            }
        }
    }
}
