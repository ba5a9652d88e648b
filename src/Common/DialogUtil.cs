/*
 * Wraps Acr.UserDialogs with fixed caption and button labels for confirmations and alerts, and
 * offers anonymous users a jump to the login page.
 */
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Views.Account;
using Xamarin.Forms;

namespace ZENTETOR.APP.Common
{
    public class DialogUtil
    {
        public static async Task<bool> Confirm(string message)
        {
            return await UserDialogs.Instance.ConfirmAsync(message, "提示", "确定", "取消");
        }

        public static async Task Alert(string message)
        {
            // Null or empty messages show nothing, so callers may pass an optional message
            // unchecked.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            await UserDialogs.Instance.AlertAsync(message, "提示", "确定");
        }

        /// <summary>
        /// 匿名用户访问提示
        /// </summary>
        public static async Task AnonymousAlert()
        {
            if (await Confirm("用户登录后才能查看更多信息，确定现在去登录吗？"))
            {
                // Clears any stored login before replacing the whole navigation root with a fresh
                // login page.
                Settings.LoginUser?.Remove();
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
        }
    }
}
