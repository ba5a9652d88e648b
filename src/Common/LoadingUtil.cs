/*
 * Shows and hides the shared Acr.UserDialogs loading indicator, with a default loading message.
 */
using Acr.UserDialogs;

namespace ZENTETOR.APP.Common
{
    /// <summary>
    /// 加载工具类
    /// </summary>
    public class LoadingUtil
    {
        /// <summary>
        /// 显示Loading框
        /// </summary>
        public static void Show(string message = "数据加载中...")
        {
            // Hides any indicator already showing first, so repeated calls just replace the
            // message.
            UserDialogs.Instance.HideLoading();

            UserDialogs.Instance.ShowLoading(message);
        }

        /// <summary>
        /// 隐藏loading框
        /// </summary>
        public static void Hide()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
