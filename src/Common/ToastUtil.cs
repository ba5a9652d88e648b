using System.Threading.Tasks;

namespace ZENTETOR.APP.Common
{
    /// <summary>
    /// 提示工具类
    /// </summary>
    public class ToastUtil
    {
        /// <summary>
        /// 错误提示 (callers do not wait for it)
        /// </summary>
        public static Task Error(string message)
        {
            return DialogUtil.Alert(message);
        }
    }
}
