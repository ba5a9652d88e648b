/*
 * Builds parts of the page's UI in code. A control template places a title bar above a
 * ContentPresenter, which holds the page's own content. The title bar's leading view is a back
 * button. Profile items get a template that can reach the page's BindingContext. Lookups for
 * styles and texts try the page's resources first, then the application's.
 */
using Xamarin.Forms;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.ViewModels.ReleaseTask;
using Plugin.Media.Abstractions;
using Acr.UserDialogs;
using Syncfusion.XForms.EffectsView;
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Views.Templates;

namespace ZENTETOR.APP.Views.ReleaseTask
{
    public partial class ManufacturerReleasePage : ContentPage
    {
        private ControlTemplate CreatePageControlTemplate()
        {
            return new ControlTemplate(() =>
            {
                var backButton = new SfButton
                {
                    StyleId = "backButton",
                    CommandParameter = manufacturerReleasePage,
                    Style = (Style)FindStaticResource("IconButtonStyle"),
                    Text = (string)FindStaticResource("Back")
                };
                // The command path runs through the page's BindingContext, so the button picks up
                // whatever BackButtonCommand the current view model exposes.
                backButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.BackButtonCommand", source: manufacturerReleasePage));

                var titleView = new TitleView();
                titleView.SetValue(TitleView.TitleProperty, "发布厂家任务");
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                var layout = new StackLayout
                {
                    Spacing = 0d
                };
                layout.Children.Add(titleView);
                // Spacing 0 keeps the presented content flush under the title bar.
                layout.Children.Add(new ContentPresenter());
                return layout;
            });
        }

        private DataTemplate CreateProfileItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                // This gives each item a route to the page-level view model, apart from its own
                // item BindingContext.
                profileTemplate.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: manufacturerReleasePage));
                return profileTemplate;
            });
        }

        private object FindStaticResource(string key)
        {
            // If both dictionaries hold a key, the page's value wins. A key found in neither
            // yields null, which the casts at the call sites pass through without throwing.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
