/*
 * Maps a task status number to its label text, covering 1 to 4 as listed. Any other number, null,
 * or a value that is not a boxed int gives an empty string, so the label shows nothing.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// 任务状态文字: 1 待审核, 2 未接单, 3 已接单, 4 已关闭
    /// </summary>
    public class TaskPoolStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as int?)
            {
                case 1: return "待审核";
                case 2: return "未接单";
                case 3: return "已接单";
                case 4: return "已关闭";
                default: return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
