/*
 * Builds a list item template in which each ProfileTemplate view is also bound to the page's own
 * BindingContext.
 */
using Syncfusion.XForms.Buttons;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ZENTETOR.APP.ViewModels.UserProfile;
using ZENTETOR.APP.Views.Templates;
using ZENTETOR.APP.Controls;

namespace ZENTETOR.APP.Views.UserProfile
{
    public partial class ManufacturerPage : ContentPage
    {
        private DataTemplate CreateProfileItemTemplate()
        {
            // The factory runs for each item view created, so each view gets its own binding.
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                // Source is the page, not the item, so this property tracks the page's
                // BindingContext even after it changes.
                profileTemplate.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: this));
                return profileTemplate;
            });
        }
    }
}
