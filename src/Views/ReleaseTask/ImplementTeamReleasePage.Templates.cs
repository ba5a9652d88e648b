/*
 * Builds the page's control template and the checkbox item templates for the service and install
 * scope lists in code, with styles and text looked up through FindStaticResource. The page
 * template stacks a title bar with a back button above the page content.
 */
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Converters;
using ZENTETOR.APP.ViewModels.ReleaseTask;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.ReleaseTask
{
    public partial class ImplementTeamReleasePage : ContentPage
    {
        private ControlTemplate CreatePageTemplate()
        {
            return new ControlTemplate(() =>
            {
                var backButton = new SfButton
                {
                    StyleId = "backButton",
                    Style = (Style)FindStaticResource("IconButtonStyle"),
                    Text = (string)FindStaticResource("Back")
                };
                // Binding with the page as source means the command comes from whatever the page's
                // current BindingContext is.
                backButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.BackButtonCommand", source: this));
                // The command receives the page instance itself as its parameter.
                backButton.SetValue(SfButton.CommandParameterProperty, this);

                var titleView = new TitleView();
                titleView.SetValue(TitleView.TitleProperty, "发布施工任务");
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                var layout = new StackLayout { Spacing = 0 };
                layout.Children.Add(titleView);
                // The page's own Content appears here, below the title bar. Without this
                // presenter, the content would not be shown.
                layout.Children.Add(new ContentPresenter());
                return layout;
            });
        }

        private DataTemplate CreateServiceScopeItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var checkBox = new SfCheckBox();
                checkBox.SetBinding(ToggleButton.TextProperty, "Text");
                // TwoWay mode writes each tap back to the item's IsChecked, so the view model sees
                // the selection.
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
                return checkBox;
            });
        }

        private DataTemplate CreateInstallScopeItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var checkBox = new SfCheckBox();
                checkBox.SetBinding(ToggleButton.TextProperty, "Text");
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
                return checkBox;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page-level resources take priority over application resources that use the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // Falls back to the application dictionary, whose indexer throws if the key is missing
            // there too.
            return Application.Current.Resources[key];
        }
    }
}
