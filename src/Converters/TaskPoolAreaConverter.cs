/*
 * Turns a comma-separated area into a space-separated one, so "a,b,c" becomes "a b c". Null gives
 * an empty string, and other values go through ToString first.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// 区域显示: "省,市,区" shown as "省 市 区"
    /// </summary>
    public class TaskPoolAreaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().Replace(",", " ") ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
