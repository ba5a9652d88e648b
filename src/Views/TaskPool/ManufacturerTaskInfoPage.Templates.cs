/*
 * Builds the page's control template and the item template for profile entries in code, looking up
 * styles and strings in page resources first, then application resources. The page template stacks
 * a title bar, whose back button and title bind through the page's BindingContext, above the page
 * content. Each profile item receives the page's BindingContext.
 */
using Syncfusion.XForms.Buttons;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    public partial class ManufacturerTaskInfoPage : ContentPage
    {
        /// <summary>
        /// A page-level entry wins over an application-level one with the same key; a missing key
        /// returns null, so the casts below yield null.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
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

        private ControlTemplate CreatePageTemplate()
        {
            return new ControlTemplate(() =>
            {
                var backButton = new SfButton
                {
                    StyleId = "backButton",
                    CommandParameter = this,
                    Style = (Style)FindResource("IconButtonStyle"),
                    Text = (string)FindResource("Back")
                };
                // Because the source is the page, the binding follows any later replacement of its
                // BindingContext.
                backButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.BackButtonCommand", source: this));

                var titleView = new TitleView();
                titleView.SetBinding(TitleView.TitleProperty, new Binding("BindingContext.Title", source: this));
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                var layout = new StackLayout
                {
                    Spacing = 0d
                };
                layout.Children.Add(titleView);
                // Marks where the page's own Content appears, directly below the title bar.
                layout.Children.Add(new ContentPresenter());
                return layout;
            });
        }

        private DataTemplate CreateProfileItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var profile = new ProfileTemplate();
                // Gives each item the page's view model, not the item's own data.
                profile.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: this));
                return profile;
            });
        }
    }
}
