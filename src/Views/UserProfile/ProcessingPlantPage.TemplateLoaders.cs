/*
 * Builds the processing-plant profile page from its XAML and supplies the objects for its title
 * and profile templates. __InitComponentRuntime loads the markup and then looks up each named
 * element, so code can reach the entries and their validation labels. TitleTemplateLoader builds a
 * vertical stack with a title bar and back button on top and a ContentPresenter for the page body
 * below. ProfileTemplateLoader builds a ProfileTemplate that sees the page's BindingContext. Both
 * loaders reach the page through root, and resources are looked up on the page first and then on
 * the application.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

#pragma warning disable CS0612

namespace ZENTETOR.APP.Views.UserProfile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingPlantPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// LoadFromXaml has to run before the FindByName lookups below, because the named elements
        /// only exist once the markup has been loaded into this page.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::ZENTETOR.APP.Views.UserProfile.ProcessingPlantPage));
            this.processingPlantPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "processingPlantPage");
            this.NameEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ZENTETOR.APP.Controls.BorderlessEntry>(this, "NameEntry");
            this.NameValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "NameValidationLabel");
            this.ContactEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ZENTETOR.APP.Controls.BorderlessEntry>(this, "ContactEntry");
            this.ContactValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "ContactValidationLabel");
            this.IdCardEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ZENTETOR.APP.Controls.BorderlessEntry>(this, "IdCardEntry");
            this.IdCardValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "IdCardValidationLabel");
            // The labels for the ID-card image, certificate, product image, service scope and
            // install scope have no matching entry here; their fields are shown by other controls
            // in the markup.
            this.IdCardImageValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "IdCardImageValidationLabel");
            this.PhoneEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ZENTETOR.APP.Controls.BorderlessEntry>(this, "PhoneEntry");
            this.PhoneValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "PhoneValidationLabel");
            this.AddressEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ZENTETOR.APP.Controls.BorderlessEntry>(this, "AddressEntry");
            this.AddressValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "AddressValidationLabel");
            this.CertificateValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "CertificateValidationLabel");
            this.ProductImageValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "ProductImageValidationLabel");
            this.ServiceAreaEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ZENTETOR.APP.Controls.BorderlessEntry>(this, "ServiceAreaEntry");
            this.ServiceAreaValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "ServiceAreaValidationLabel");
            this.ServiceScopeValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "ServiceScopeValidationLabel");
            this.InstallScopeValidationLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "InstallScopeValidationLabel");
        }
        
        private sealed class TitleTemplateLoader {
            internal object[] parentValues;
            internal ProcessingPlantPage root;
            
            /// <summary>
            /// Each call builds a new set of views, so every use of the template gets its own back
            /// button and presenter.
            /// </summary>
            internal object LoadDataTemplate() {
                var backButton = new global::Syncfusion.XForms.Buttons.SfButton();
                var titleView = new global::ZENTETOR.APP.Controls.TitleView();
                var presenter = new global::Xamarin.Forms.ContentPresenter();
                var layout = new global::Xamarin.Forms.StackLayout();
                
                var nameScope = new global::Xamarin.Forms.Internals.NameScope();
                // The fresh name scope on the layout keeps "backButton" local to this instance, so
                // two instances of the template do not register the same name in one scope.
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(layout, nameScope);
                ((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("backButton", backButton);
                // StyleId only takes the name when nothing set it already, which lets the button
                // still be found as "backButton".
                if (backButton.StyleId == null) {
                    backButton.StyleId = "backButton";
                }
                
                // Zero spacing places the title bar directly on top of the content below it.
                layout.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
                // The title text is fixed here and does not come from the view model.
                titleView.SetValue(global::ZENTETOR.APP.Controls.TitleView.TitleProperty, "加工厂");
                
                // With root as the source, the path goes through the page's current
                // BindingContext. If the view model is replaced later, the command follows it, and
                // until BackButtonCommand exists the button has no command.
                backButton.SetBinding(global::Syncfusion.XForms.Buttons.SfButton.CommandProperty,
                    new global::Xamarin.Forms.Binding("BindingContext.BackButtonCommand", source: root));
                // The page itself is passed to the command, so the view model knows which page to
                // navigate back from.
                backButton.SetValue(global::Syncfusion.XForms.Buttons.SfButton.CommandParameterProperty, root);
                // If neither dictionary has the key, FindResource gives null, and the cast yields
                // a null Style rather than throwing.
                backButton.Style = (global::Xamarin.Forms.Style)FindResource("IconButtonStyle");
                backButton.Text = (string)FindResource("Back");
                
                titleView.SetValue(global::ZENTETOR.APP.Controls.TitleView.LeadingViewProperty, backButton);
                // The order of the children matters: the title goes first, and the presenter that
                // shows the page content sits under it.
                layout.Children.Add(titleView);
                layout.Children.Add(presenter);
                return layout;
            }
            
            /// <summary>
            /// The page's own Resources are checked first, so when a key such as "Back" is defined
            /// on both the page and the app, the page's value wins.
            /// </summary>
            private object FindResource(string key) {
                object value;
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value)) {
                    return value;
                }
                value = null;
                // If there is no current Application and the page lacks the key, the result is
                // null.
                if (global::Xamarin.Forms.Application.Current != null) {
                    global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value);
                }
                return value;
            }
        }
        
        private sealed class ProfileTemplateLoader {
            internal object[] parentValues;
            internal ProcessingPlantPage root;
            
            internal object LoadDataTemplate() {
                var profileTemplate = new global::ZENTETOR.APP.Views.Templates.ProfileTemplate();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(profileTemplate, new global::Xamarin.Forms.Internals.NameScope());
                // ProfileTemplate gets the page's BindingContext through ParentBindingContext, so
                // it reaches the page's view model even when its own context is set to something
                // else.
                profileTemplate.SetBinding(global::ZENTETOR.APP.Views.Templates.ProfileTemplate.ParentBindingContextProperty,
                    new global::Xamarin.Forms.Binding("BindingContext", source: root));
                return profileTemplate;
            }
        }
        
        private sealed partial class ItemTemplateLoader {
            internal object[] parentValues;
            internal ProcessingPlantPage root;
        }
    }
}

#pragma warning restore CS0612
