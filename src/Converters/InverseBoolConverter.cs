using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// bool 取反 (IsValid false shows the error label); also serves the keys EmptyDataConverter (IsBusy hides the
    /// load-more label) and ReverseBoolConverter
    /// </summary>
    public class InverseBoolConverter : IValueConverter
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
