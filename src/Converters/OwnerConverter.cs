/*
 * Returns true only when a user is logged in and the bound value is a boxed long equal to that
 * user's Id; a boxed int or null gives false. Each access to Settings.LoginUser reads the settings
 * file again.
 */
using System;
using System.Globalization;
using ZENTETOR.APP.DataService;
using Xamarin.Forms;

namespace ZENTETOR.APP.Converters
{
    /// <summary>
    /// 是否我的任务: the task's UserId is the logged-in user's Id
    /// </summary>
    public class OwnerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Settings.LoginUser != null && value is long userId && userId == Settings.LoginUser.Id;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
