/*
 * Builds the construction-team page in code. The constructor attaches a page control template and
 * item templates to the list and layout views, and the first OnAppearing creates and loads the
 * view model those templates bind to. The title bar's back button resolves its command through the
 * page's BindingContext, so it has no command until that view model is set. Style and text
 * resources are looked up on the page first, then on the application.
 */
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Views.Templates;
using ZENTETOR.APP.ViewModels.UserProfile;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.UserProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImplementTeamPage : ContentPage
    {
        public ImplementTeamPage()
        {
            InitializeComponent();
            ControlTemplate = CreatePageTemplate();
            // The named list views are created by InitializeComponent, so these assignments must
            // follow it. Both scope layouts get their templates from the same factory method.
            CertificateImageListView.ItemTemplate = CreateProfileTemplate();
            IdCardImageListView.ItemTemplate = CreateProfileItemTemplate();
            BindableLayout.SetItemTemplate(ServiceScopeLayout, CreateCheckBoxItemTemplate());
            BindableLayout.SetItemTemplate(InstallScopeLayout, CreateCheckBoxItemTemplate());
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // As on ManufacturerPage: the view model is made and loaded on the first appearance only.
            if (this.BindingContext == null)
            {
                var viewModel = new ImplementTeamPageViewModel(this);
                this.BindingContext = viewModel;
                await viewModel.OnLoad();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Hides the loading indicator whenever the page leaves the screen, including while
            // OnLoad may still be running.
            LoadingUtil.Hide();
        }

        private ControlTemplate CreatePageTemplate()
        {
            return new ControlTemplate(() =>
            {
                var backButton = new SfButton();
                // Binding to the path BindingContext.BackButtonCommand on the page lets the
                // command resolve later, once OnAppearing assigns the view model. The page itself
                // is passed as the command parameter.
                backButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.BackButtonCommand", source: implementTeamPage));
                backButton.SetValue(SfButton.CommandParameterProperty, implementTeamPage);
                backButton.Style = (Style)FindResource("IconButtonStyle");
                backButton.Text = (string)FindResource("Back");

                var titleView = new TitleView();
                titleView.SetValue(TitleView.TitleProperty, "施工队");
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                var layout = new StackLayout { Spacing = 0d };
                layout.Children.Add(titleView);
                layout.Children.Add(new ContentPresenter());
                return layout;
            });
        }

        private DataTemplate CreateProfileTemplate()
        {
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                // Each item view gets the page's view model as ParentBindingContext, because its
                // own BindingContext is the list item it shows.
                profileTemplate.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: implementTeamPage));
                return profileTemplate;
            });
        }

        private object FindResource(string key)
        {
            // A missing key yields null, so the casts in CreatePageTemplate assign a null style or
            // text rather than throwing.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
