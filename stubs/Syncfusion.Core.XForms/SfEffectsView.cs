// Stand-in for Syncfusion.XForms.EffectsView.SfEffectsView and SfEffects (Syncfusion.Core.XForms): a ContentView
// whose SendTouchUp() (the tap) runs TouchUpCommand(TouchUpCommandParameter); no visual effect.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.EffectsView
{
    /// <summary>
    /// Only Ripple is declared, while the library's SfEffects has other effects too, so XAML naming
    /// another one cannot resolve against this stub.
    /// </summary>
    [Flags]
    public enum SfEffects
    {
        Ripple = 1,
    }

    public class SfEffectsView : ContentView
    {
        public static readonly BindableProperty RippleColorProperty = BindableProperty.Create(nameof(RippleColor), typeof(Color), typeof(SfEffectsView), Color.Default);
        public static readonly BindableProperty TouchUpCommandProperty = BindableProperty.Create(nameof(TouchUpCommand), typeof(ICommand), typeof(SfEffectsView));
        public static readonly BindableProperty TouchUpCommandParameterProperty = BindableProperty.Create(nameof(TouchUpCommandParameter), typeof(object), typeof(SfEffectsView));

        public Color RippleColor { get => (Color)GetValue(RippleColorProperty); set => SetValue(RippleColorProperty, value); }
        public ICommand TouchUpCommand { get => (ICommand)GetValue(TouchUpCommandProperty); set => SetValue(TouchUpCommandProperty, value); }
        public object TouchUpCommandParameter { get => GetValue(TouchUpCommandParameterProperty); set => SetValue(TouchUpCommandParameterProperty, value); }
        public SfEffects TouchDownEffects { get; set; }

        public void SendTouchUp()
        {
            if (TouchUpCommand != null && TouchUpCommand.CanExecute(TouchUpCommandParameter))
                TouchUpCommand.Execute(TouchUpCommandParameter);
        }
    }
}
