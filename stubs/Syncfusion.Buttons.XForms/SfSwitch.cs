// Stand-in for Syncfusion.XForms.Buttons.SfSwitch and SwitchStateChangedEventArgs (Syncfusion.Buttons.XForms):
// setting IsOn (by binding or by a tap on the host) raises StateChanged with the new state.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfSwitch : View
    {
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool?), typeof(SfSwitch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSwitch)b).StateChanged?.Invoke(b, new SwitchStateChangedEventArgs((bool?)n)));

        public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }

        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;
    }

    public class SwitchStateChangedEventArgs : EventArgs
    {
        public SwitchStateChangedEventArgs(bool? newValue)
        {
            NewValue = newValue;
        }

        public bool? NewValue { get; }
    }
}
