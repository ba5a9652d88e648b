/*
 * Builds this page's control template and profile item template in code. Both bind to
 * manufacturerPage's BindingContext, so the back button and each profile item reach the page-level
 * view model instead of their own context.
 */
using Syncfusion.XForms.Buttons;
using System;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.UserProfile
{
    public partial class ManufacturerPage : ContentPage
    {
        private ControlTemplate CreatePageTemplate()
        {
            return new ControlTemplate(() =>
            {
                var backButton = new SfButton { StyleId = "backButton" };
                // The command path goes through the page's BindingContext, so the command follows
                // whenever that context is replaced.
                backButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.BackButtonCommand", source: manufacturerPage));
                backButton.SetValue(SfButton.CommandParameterProperty, manufacturerPage);
                backButton.SetDynamicResource(VisualElement.StyleProperty, "IconButtonStyle");
                // The button text comes from the "Back" resource key, and a dynamic resource
                // updates if that key is redefined.
                backButton.SetDynamicResource(SfButton.TextProperty, "Back");

                var titleView = new TitleView();
                titleView.SetValue(TitleView.TitleProperty, "厂家");
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                var layout = new StackLayout { Spacing = 0d };
                layout.Children.Add(titleView);
                // The ContentPresenter is where the page's own Content is shown, below the title
                // bar, with no gap because Spacing is zero.
                layout.Children.Add(new ContentPresenter());
                return layout;
            });
        }

        private DataTemplate CreateProfileTemplate()
        {
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                // An item's own BindingContext is its data item, so the page context is passed
                // through this separate property.
                profileTemplate.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: manufacturerPage));
                return profileTemplate;
            });
        }
    }
}
