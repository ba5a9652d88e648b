// Stand-in for Syncfusion.XForms.BadgeView.SfBadgeView, BadgeSetting and BadgeType (Syncfusion.SfBadgeView.XForms):
// a ContentView with a badge text; BadgeSettings gets the view's BindingContext so its bindings resolve.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    /// <summary>
    /// Only None is declared, while the library's BadgeType has more values, such as Primary and
    /// Success, so XAML naming them cannot resolve here.
    /// </summary>
    public enum BadgeType
    {
        None,
    }

    public class BadgeSetting : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(BadgeSetting), Color.Default);

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Color TextColor { get; set; }
        public BadgeType BadgeType { get; set; }
    }

    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty = BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(SfBadgeView));

        BadgeSetting badgeSettings;

        public string BadgeText { get => (string)GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }

        public BadgeSetting BadgeSettings
        {
            get => badgeSettings;
            set
            {
                badgeSettings = value;
                if (value != null)
                    SetInheritedBindingContext(value, BindingContext);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (badgeSettings != null)
                SetInheritedBindingContext(badgeSettings, BindingContext);
        }
    }
}
