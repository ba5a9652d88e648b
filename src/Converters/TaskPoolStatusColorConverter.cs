/*
 * Maps a task status to a display color: 2 gives #2BB673, 3 gives #FF9800, and every other value
 * gives #A0A0A0.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// 任务状态颜色: open tasks green, received orange, others gray
    /// </summary>
    public class TaskPoolStatusColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as int? cast matches only a boxed int, so null, a long or a string status falls
            // through to the default.
            switch (value as int?)
            {
                case 2: return Color.FromHex("#2BB673");
                case 3: return Color.FromHex("#FF9800");
                default: return Color.FromHex("#A0A0A0");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
