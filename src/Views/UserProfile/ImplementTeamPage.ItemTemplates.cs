/*
 * Builds the page's item templates: a profile view that can also reach the page's own binding
 * context, and a check box bound to each item's Text and IsChecked.
 */
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.ViewModels.UserProfile;
using ZENTETOR.APP.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.UserProfile
{
    public partial class ImplementTeamPage : ContentPage
    {
        private DataTemplate CreateProfileItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                // The source is this page, so the binding follows the page's BindingContext rather
                // than the per-item context the template is given.
                profileTemplate.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: this));
                return profileTemplate;
            });
        }

        private static DataTemplate CreateCheckBoxItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var checkBox = new SfCheckBox();
                checkBox.SetBinding(ToggleButton.TextProperty, new Binding("Text"));
                // TwoWay writes a user's tick back into the item's IsChecked.
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
                return checkBox;
            });
        }
    }
}
