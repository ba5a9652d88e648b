// Stand-in for Syncfusion.XForms.ComboBox.SfComboBox and its SelectionChangedEventArgs (Syncfusion.SfComboBox.XForms):
// items from DataSource shown by DisplayMemberPath; a new SelectedItem (set by binding or by the host's pick) sets Text
// and raises SelectionChanged with Value = the item; clearing Text clears SelectedItem. No drop-down is drawn.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public class SfComboBox : View
    {
        /// <summary>
        /// DataSource is only stored and read by nobody in the stub: no list is shown and typing
        /// does not filter suggestions, unlike the library, which can filter its drop-down list as
        /// Text changes.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox));
        public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfComboBox));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfComboBox)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfComboBox), string.Empty, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (string.IsNullOrEmpty((string)n))
                    ((SfComboBox)b).SelectedItem = null;
            });
        public static readonly BindableProperty WatermarkProperty = BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfComboBox));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(double), typeof(SfComboBox), 14d);
        public static readonly BindableProperty WatermarkColorProperty = BindableProperty.Create(nameof(WatermarkColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty ShowBorderProperty = BindableProperty.Create(nameof(ShowBorder), typeof(bool), typeof(SfComboBox), true);
        public static readonly BindableProperty DropDownTextColorProperty = BindableProperty.Create(nameof(DropDownTextColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty DropDownTextSizeProperty = BindableProperty.Create(nameof(DropDownTextSize), typeof(double), typeof(SfComboBox), 14d);
        public static readonly BindableProperty DropDownBorderColorProperty = BindableProperty.Create(nameof(DropDownBorderColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty DropDownBackgroundColorProperty = BindableProperty.Create(nameof(DropDownBackgroundColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty SelectedDropDownItemColorProperty = BindableProperty.Create(nameof(SelectedDropDownItemColor), typeof(Color), typeof(SfComboBox), Color.Default);

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Watermark { get => (string)GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
        public Color WatermarkColor { get => (Color)GetValue(WatermarkColorProperty); set => SetValue(WatermarkColorProperty, value); }
        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
        public Color DropDownTextColor { get => (Color)GetValue(DropDownTextColorProperty); set => SetValue(DropDownTextColorProperty, value); }
        public double DropDownTextSize { get => (double)GetValue(DropDownTextSizeProperty); set => SetValue(DropDownTextSizeProperty, value); }
        public Color DropDownBorderColor { get => (Color)GetValue(DropDownBorderColorProperty); set => SetValue(DropDownBorderColorProperty, value); }
        public Color DropDownBackgroundColor { get => (Color)GetValue(DropDownBackgroundColorProperty); set => SetValue(DropDownBackgroundColorProperty, value); }
        public Color SelectedDropDownItemColor { get => (Color)GetValue(SelectedDropDownItemColorProperty); set => SetValue(SelectedDropDownItemColorProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        // The text an item shows: its DisplayMemberPath property, or the item itself.
        public string GetDisplayText(object item)
        {
            if (item == null)
                return string.Empty;
            var property = string.IsNullOrEmpty(DisplayMemberPath) ? null : item.GetType().GetProperty(DisplayMemberPath);
            return (property != null ? property.GetValue(item) : item)?.ToString() ?? string.Empty;
        }

        void OnSelectedItemChanged(object item)
        {
            Text = GetDisplayText(item);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }
    }
}
