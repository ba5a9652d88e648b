// Stand-in for Syncfusion.XForms.TextInputLayout.SfTextInputLayout and ContainerType (Syncfusion.Core.XForms):
// only the properties Styles/TextInputLayoutStyles.xaml sets; nothing draws them.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    /// <summary>
    /// Only Outlined is declared, while the library also has Filled and None and uses Filled when
    /// nothing is set; this stub starts at Outlined instead.
    /// </summary>
    public enum ContainerType
    {
        Outlined,
    }

    /// <summary>
    /// Unlike the library's SfTextInputLayout, which wraps an Entry or Editor set as its InputView
    /// and shows hint and helper labels, this stub has no InputView, hint or label members and no
    /// content at all.
    /// </summary>
    public class SfTextInputLayout : View
    {
        public static readonly BindableProperty UnfocusedColorProperty = BindableProperty.Create(nameof(UnfocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);
        public static readonly BindableProperty FocusedColorProperty = BindableProperty.Create(nameof(FocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);
        public static readonly BindableProperty ContainerBackgroundColorProperty = BindableProperty.Create(nameof(ContainerBackgroundColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);
        public static readonly BindableProperty ContainerTypeProperty = BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Outlined);
        public static readonly BindableProperty OutlineCornerRadiusProperty = BindableProperty.Create(nameof(OutlineCornerRadius), typeof(double), typeof(SfTextInputLayout), 0d);
        public static readonly BindableProperty ReserveSpaceForAssistiveLabelsProperty = BindableProperty.Create(nameof(ReserveSpaceForAssistiveLabels), typeof(bool), typeof(SfTextInputLayout), true);
        public static readonly BindableProperty InputViewPaddingProperty = BindableProperty.Create(nameof(InputViewPadding), typeof(Thickness), typeof(SfTextInputLayout), default(Thickness));
        public static readonly BindableProperty FocusedStrokeWidthProperty = BindableProperty.Create(nameof(FocusedStrokeWidth), typeof(double), typeof(SfTextInputLayout), 1d);

        public Color UnfocusedColor { get => (Color)GetValue(UnfocusedColorProperty); set => SetValue(UnfocusedColorProperty, value); }
        public Color FocusedColor { get => (Color)GetValue(FocusedColorProperty); set => SetValue(FocusedColorProperty, value); }
        public Color ContainerBackgroundColor { get => (Color)GetValue(ContainerBackgroundColorProperty); set => SetValue(ContainerBackgroundColorProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public double OutlineCornerRadius { get => (double)GetValue(OutlineCornerRadiusProperty); set => SetValue(OutlineCornerRadiusProperty, value); }
        public bool ReserveSpaceForAssistiveLabels { get => (bool)GetValue(ReserveSpaceForAssistiveLabelsProperty); set => SetValue(ReserveSpaceForAssistiveLabelsProperty, value); }
        public Thickness InputViewPadding { get => (Thickness)GetValue(InputViewPaddingProperty); set => SetValue(InputViewPaddingProperty, value); }
        public double FocusedStrokeWidth { get => (double)GetValue(FocusedStrokeWidthProperty); set => SetValue(FocusedStrokeWidthProperty, value); }
    }
}
