/*
 * A Xamarin.Forms page that builds all its item templates in the constructor, then creates and
 * loads its view model the first time it appears. Certificate and photo lists show ProfileTemplate
 * items tied back to the page's binding context, while the ID card list uses a template from
 * ProfileTemplateLoader. Two bindable layouts show options as check boxes, and leaving the page
 * hides the loading indicator.
 */
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.ViewModels.UserProfile;
using ZENTETOR.APP.Views.Templates;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZENTETOR.APP.Views.UserProfile
{
    public partial class ProcessingPlantPage : ContentPage
    {
        public ProcessingPlantPage()
        {
            InitializeComponent();
            // The page content is wrapped in the title template that TitleTemplateLoader builds,
            // with this page as its root.
            ControlTemplate = new ControlTemplate(() => new TitleTemplateLoader { root = this }.LoadDataTemplate());
            CertificateImageListView.ItemTemplate = CreateCertificateItemTemplate();
            PhotosListView.ItemTemplate = CreatePhotoItemTemplate();
            IdCardImageListView.ItemTemplate = new DataTemplate(() => new ProfileTemplateLoader { root = this }.LoadDataTemplate());
            // Items in both scope layouts must expose Text and IsChecked for the check box
            // bindings to resolve.
            BindableLayout.SetItemTemplate(ServiceScopeLayout, CreateServiceScopeItemTemplate());
            BindableLayout.SetItemTemplate(InstallScopeLayout, CreateInstallScopeItemTemplate());
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // As on ManufacturerPage: the view model is made and loaded on the first appearance only.
            if (this.BindingContext == null)
            {
                var viewModel = new ProcessingPlantPageViewModel(this);
                this.BindingContext = viewModel;
                // BindingContext is set before OnLoad is awaited, so page bindings and the items'
                // parent bindings already see the view model while it loads.
                await viewModel.OnLoad();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Hiding here keeps a loading indicator started by this page from staying on screen
            // after the page goes away.
            LoadingUtil.Hide();
        }

        // Profile entry whose parent binding context is the page's binding context.
        private DataTemplate CreateCertificateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                profileTemplate.SetBinding(
                    ProfileTemplate.ParentBindingContextProperty,
                    new Binding("BindingContext", source: this));
                return profileTemplate;
            });
        }

        /// <summary>
        /// Each photo item gets its own ProfileTemplate whose ParentBindingContext follows the
        /// page's BindingContext, the same as certificate items.
        /// </summary>
        private DataTemplate CreatePhotoItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                profileTemplate.SetBinding(
                    ProfileTemplate.ParentBindingContextProperty,
                    new Binding("BindingContext", source: this));
                return profileTemplate;
            });
        }

        // Check box showing an option's text and keeping its checked state in sync.
        private static DataTemplate CreateServiceScopeItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var checkBox = new SfCheckBox();
                checkBox.SetBinding(ToggleButton.TextProperty, new Binding("Text"));
                // TwoWay makes a tap on the box write IsChecked back to the bound item.
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
                return checkBox;
            });
        }

        /// <summary>
        /// Install options use the same Text and IsChecked check box binding as service scope
        /// options.
        /// </summary>
        private static DataTemplate CreateInstallScopeItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var checkBox = new SfCheckBox();
                checkBox.SetBinding(ToggleButton.TextProperty, new Binding("Text"));
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
                return checkBox;
            });
        }
    }
}
