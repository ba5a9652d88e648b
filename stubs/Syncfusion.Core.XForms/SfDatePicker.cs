// Stand-in for Syncfusion.XForms.Pickers.SfDatePicker (Syncfusion SfPicker, placed in Syncfusion.Core.XForms): a date
// and an open flag; the host picks a date by setting Date and calling SendOkButtonClicked().
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Pickers
{
    public class SfDatePicker : View
    {
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(SfDatePicker), default(DateTime), BindingMode.TwoWay,
            defaultValueCreator: b => DateTime.Today);
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfDatePicker), false);

        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        public event EventHandler OkButtonClicked;
        public event EventHandler CancelButtonClicked { add { } remove { } } // the host never cancels a pick

        public void SendOkButtonClicked() => OkButtonClicked?.Invoke(this, EventArgs.Empty);
    }
}
