/*
 * Form page for releasing a task of type TaskType.加工任务. The constructor wires the templates and
 * the province picker handler. The view model is created only on the first OnAppearing: it gets
 * its settings, loads, and then loads an existing record when Id is positive. The date picker,
 * province picker and owner switch handlers write into that view model's DataModel through
 * BindingContext.
 */
using ZENTETOR.APP.DataService;
using System;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using ZENTETOR.APP.Common;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.ViewModels.ReleaseTask;
using Syncfusion.XForms.Pickers;
using ZENTETOR.APP.Models.Enums;

namespace ZENTETOR.APP.Views.ReleaseTask
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingPlantReleasePage : ContentPage
    {
        private long id;

        public ProcessingPlantReleasePage()
        {
            InitializeComponent();
            // The factory gets root = this so the built template can refer back to this page.
            ControlTemplate = new ControlTemplate(new PageTemplateFactory { root = this }.LoadDataTemplate);
            BindableLayout.SetItemTemplate(ServiceScopeList, new DataTemplate(new ServiceScopeItemTemplateFactory().LoadDataTemplate));
            ImagesListView.ItemTemplate = new DataTemplate(new ItemTemplateFactory { root = this, parentValues = new object[] { this } }.LoadDataTemplate);
            On<iOS>().SetUseSafeArea(true);

            this.ChinaProvinceCityPicker.SelectionChanged += ChinaProvinceCityPicker_SelectionChanged;
        }

        public ProcessingPlantReleasePage(long id)
            : this()
        {
            // this() runs first, so the controls and templates exist before Id is assigned.
            this.Id = id;
        }

        public long Id
        {
            get
            {
                return this.id;
            }

            set
            {
                // An unchanged value raises no PropertyChanged, so assigning 0 to a fresh page
                // notifies nothing.
                if (this.id == value)
                {
                    return;
                }

                this.id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private void ChinaProvinceCityPicker_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // A null or empty province selection clears the area text; any other selection leaves
            // the area text untouched.
            if (e.Value == null) { this.ChinaProvinceCityAreaPicker.Text = string.Empty; return; }
            if (string.IsNullOrEmpty(e.Value.ToString())) { this.ChinaProvinceCityAreaPicker.Text = string.Empty; }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The null check makes the view model get built and loaded only once, so returning to
            // the page does not reload or overwrite edits.
            if (BindingContext == null)
            {
                var model = new ReleaseTaskPageViewModel();
                BindingContext = model;
                model.ContentPage = this;
                model.ServiceScopeUrl = "/api/webapp/getServiceScope";
                model.DataModel.TaskType = (int)TaskType.加工任务;
                // ContentPage, ServiceScopeUrl and TaskType are set before OnLoad so that loading
                // can use them.
                await model.OnLoad();

                // The parameterless constructor leaves Id at 0, so no existing record is fetched.
                if (Id > 0)
                {
                    await model.GetData(Id);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Hides the loading indicator on every disappearance, even if loading has not
            // finished.
            LoadingUtil.Hide();
        }

        private void PickerButton_OnClicked(object sender, EventArgs e)
        {
            this.datePicker.IsOpen = true;
        }

        private void OnDatePickerCancelClicked(object sender, EventArgs e)
        {
            this.datePicker.IsOpen = false;
        }

        private void OnDatePickerOkClicked(object sender, EventArgs e)
        {
            this.datePicker.IsOpen = false;

            // The entry shows the date as four-digit year, month and day joined by hyphens; the
            // model gets the full DateTime value.
            this.RequiredTimeEntry.Text = this.datePicker.Date.ToString("yyyy-MM-dd");

            if (BindingContext is ReleaseTaskPageViewModel model)
            {
                model.DataModel.RequiredTime.Value = this.datePicker.Date;
            }
        }

        private void SfSwitch_OnStateChanged(object sender, SwitchStateChangedEventArgs e)
        {
            if (BindingContext is ReleaseTaskPageViewModel model)
            {
                // GetValueOrDefault turns a null switch state into false. Switching off keeps the
                // contact and phone that were already filled.
                model.DataModel.Owner.Value = e.NewValue.GetValueOrDefault();

                if (model.DataModel.Owner.Value)
                {
                    model.DataModel.Contact.Value = Settings.LoginUser.Name;
                    model.DataModel.Phone.Value = Settings.LoginUser.Phone;
                }
            }
        }
    }
}
