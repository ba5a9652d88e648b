/*
 * Code-behind for a task-pool task detail page that puts its own title bar and photo list
 * templates into code. Construction loads the XAML and swaps in a title-bar control template and a
 * photo item template. A model passed to the second constructor is held until the page first
 * appears, when it is wrapped in a TaskInfoPageViewModel that becomes the binding context. The
 * templates bind to that context through the element named implementTeamTaskInfoPage.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.ViewModels.TaskPool;
using Syncfusion.ListView.XForms;
using Acr.UserDialogs;
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Views.Templates;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Models.Server;

namespace ZENTETOR.APP.Views.TaskPool
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImplementTeamTaskInfoPage : ContentPage
    {
        /// <summary>
        /// Only read in OnAppearing, and null when the parameterless constructor is used.
        /// </summary>
        private TaskPoolServerModel _model;

        /// <summary>
        /// Builds the page from its compiled XAML, then sets the title frame and the photo
        /// template from the private builders below.
        /// </summary>
        public ImplementTeamTaskInfoPage()
        {
            InitializeComponent();
            ControlTemplate = CreateTitleControlTemplate();
            imagesListView.ItemTemplate = CreateProfileItemTemplate();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the templates are set before the model is
        /// stored.
        /// </summary>
        public ImplementTeamTaskInfoPage(TaskPoolServerModel model) : this()
        {
            this._model = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The view model is built once, on the first appearance, as on the sibling pages.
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
            // Runs on every disappearance, unlike the view model setup, which runs only once.
            LoadingUtil.Hide();
        }

        private ControlTemplate CreateTitleControlTemplate()
        {
            // The back button's command and the title are bindings, not values, so they fill in
            // once OnAppearing sets the view model.
            return new ControlTemplate(() =>
            {
                var backButton = new SfButton
                {
                    StyleId = "backButton",
                    CommandParameter = implementTeamTaskInfoPage,
                    Style = (Style)FindStaticResource("IconButtonStyle"),
                    Text = (string)FindStaticResource("Back")
                };
                backButton.SetBinding(SfButton.CommandProperty,
                    new Binding("BindingContext.BackButtonCommand", source: implementTeamTaskInfoPage));

                var titleView = new TitleView();
                titleView.SetBinding(TitleView.TitleProperty,
                    new Binding("BindingContext.Title", source: implementTeamTaskInfoPage));
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                var layout = new StackLayout { Spacing = 0 };
                layout.Children.Add(titleView);
                // The ContentPresenter places the page's own XAML content below the title bar.
                layout.Children.Add(new ContentPresenter());
                return layout;
            });
        }

        private DataTemplate CreateProfileItemTemplate()
        {
            // Binding each item's ParentBindingContext to the page context lets item views reach
            // the page view model as well as their own item.
            return new DataTemplate(() =>
            {
                var profile = new ProfileTemplate();
                profile.SetBinding(ProfileTemplate.ParentBindingContextProperty,
                    new Binding("BindingContext", source: implementTeamTaskInfoPage));
                return profile;
            });
        }

        /// <summary>
        /// Page resources win over application resources when a key is in both. A missing key
        /// returns null, so the casts above give a null Style or Text instead of throwing.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
