/*
 * Formats a DateTime with the yyyy-MM-dd pattern. Anything that is not a DateTime, including a
 * null DateTime?, gives an empty string, so the label stays blank.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// 日期显示 yyyy-MM-dd (null shows nothing)
    /// </summary>
    public class DateTimeFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("yyyy-MM-dd") : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
