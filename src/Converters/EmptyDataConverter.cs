using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// 为空时隐藏: bool 取反 (IsEmpty hides the list, IsBusy hides the load-more label)
    /// </summary>
    public class EmptyDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
