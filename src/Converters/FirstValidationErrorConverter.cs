/*
 * Picks the first message of a validation error list for display. A value that is not an
 * IEnumerable<string>, or an empty list, gives null, so the label shows nothing.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// 验证错误列表的第一条
    /// </summary>
    public class FirstValidationErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable<string>)?.FirstOrDefault();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
