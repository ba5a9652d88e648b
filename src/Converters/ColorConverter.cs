/*
 * Picks an entry border color from a bool. True looks up the PrimaryColor resource; anything else,
 * null included, looks up Gray-300. A missing key gives Color.Default.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// 输入框边框颜色: focused (true) gives PrimaryColor, else Gray-300
    /// </summary>
    public class ColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Application.Current.Resources.TryGetValue(value is bool b && b ? "PrimaryColor" : "Gray-300", out object color);

            return color ?? Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
