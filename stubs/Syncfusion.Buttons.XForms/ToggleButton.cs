// Stand-in for Syncfusion.XForms.Buttons.ToggleButton, SfCheckBox, SfRadioButton and SfRadioGroupKey
// (Syncfusion.Buttons.XForms): a text and a nullable checked state; tapping is setting IsChecked.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public abstract class ToggleButton : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ToggleButton));
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false, BindingMode.TwoWay);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ToggleButton), 14d);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ToggleButton), Color.Default);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    }

    /// <summary>
    /// Unlike the library's SfCheckBox, this one declares no StateChanged event, so changing
    /// IsChecked raises only the bindable property's own change notifications.
    /// </summary>
    public class SfCheckBox : ToggleButton
    {
    }

    // Only RadioButtonStyles.xaml names these (style setters and a group key resource).
    public class SfRadioButton : ToggleButton
    {
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(SfRadioButton), TextAlignment.Start);
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfRadioButton), Color.Default);
        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(SfRadioButton), Color.Default);

        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
        public Color UncheckedColor { get => (Color)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }
    }

    /// <summary>
    /// The key is empty and the stub radio buttons never look at each other, so checking one leaves
    /// the others checked, unlike the library, where one choice in a group unchecks the rest.
    /// </summary>
    public class SfRadioGroupKey
    {
    }
}
