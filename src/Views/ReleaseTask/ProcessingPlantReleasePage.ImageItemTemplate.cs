/*
 * Creates a ProfileTemplate for a data template and binds its ParentBindingContextProperty to the
 * BindingContext of the element named "processingPlantReleasePage", found by searching the name
 * scopes of parentValues.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZENTETOR.APP.Views.Templates;

namespace ZENTETOR.APP.Views.ReleaseTask {
    public partial class ProcessingPlantReleasePage : ContentPage {
        private sealed partial class ItemTemplateFactory {
            internal object LoadDataTemplate() {
                var template = new ProfileTemplate();
                NameScope.SetNameScope(template, new NameScope());

                object source = null;
                // The first scope that resolves the name wins, and the values after it are not
                // searched.
                foreach (var value in parentValues) {
                    if (value is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope) {
                        source = scope.FindByName("processingPlantReleasePage");
                        if (source != null)
                            break;
                    }
                }

                // If no scope holds that name, source stays null and the binding uses the
                // template's own BindingContext.
                template.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: source));
                return template;
            }
        }
    }
}
