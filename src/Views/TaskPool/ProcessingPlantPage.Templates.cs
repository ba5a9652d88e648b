/*
 * Builds the page's control template and a profile data template in code. The control template
 * stacks a title bar above a ContentPresenter. Its title and back button bind through
 * processingPlantPage's BindingContext, so they follow changes to that context. The profile
 * template hands the same BindingContext to each ProfileTemplate it creates.
 */
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    public partial class ProcessingPlantPage : ContentPage
    {
        private ControlTemplate CreatePageTemplate()
        {
            // The factory runs each time the template is applied, so every application gets fresh
            // views.
            return new ControlTemplate(() =>
            {
                var titleView = new TitleView();
                titleView.SetBinding(TitleView.TitleProperty, new Binding("BindingContext.Title", source: processingPlantPage));

                var backButton = new SfButton { StyleId = "backButton" };
                backButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.BackButtonCommand", source: processingPlantPage));
                // The page object itself is set as a fixed command parameter, not bound.
                backButton.SetValue(SfButton.CommandParameterProperty, processingPlantPage);
                backButton.Style = (Style)FindResource("IconButtonStyle");
                backButton.Text = (string)FindResource("Back");
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                // Zero spacing keeps the title bar flush against the content below.
                var layout = new StackLayout { Spacing = 0d };
                layout.Children.Add(titleView);
                // The ContentPresenter is where the page's own Content is rendered, and without it
                // that content would not appear.
                layout.Children.Add(new ContentPresenter());
                return layout;
            });
        }

        private DataTemplate CreateProfileTemplate()
        {
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                // Binding explicitly to the page's BindingContext lets the template reach it
                // whatever context it is given where it is used.
                profileTemplate.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: processingPlantPage));
                return profileTemplate;
            });
        }
    }
}
