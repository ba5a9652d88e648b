using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.Views.Templates;

namespace ZENTETOR.APP.Views.ReleaseTask {
    public partial class ImplementTeamReleasePage : ContentPage {

        // Item template of the team list: a profile card whose parent binding
        // context follows the BindingContext of the element named "implementTeamReleasePage".
        private DataTemplate CreateProfileItemTemplate() {
            // The factory runs once per card the list creates, so every card gets its own
            // ProfileTemplate and binding.
            return new DataTemplate(() => {
                var profileTemplate = new ProfileTemplate();
                // The binding uses the page element as its source with path BindingContext, so
                // cards follow later changes to the page's data context.
                profileTemplate.SetBinding(
                    ProfileTemplate.ParentBindingContextProperty,
                    new Binding("BindingContext", source: FindByName("implementTeamReleasePage")));
                return profileTemplate;
            });
        }
    }
}
