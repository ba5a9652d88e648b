/*
 * Gates server work: Check first requires internet access, then a logged-in user with
 * authorization data, alerting through DialogUtil and returning false at the first failure.
 */
using System.Threading.Tasks;
using ZENTETOR.APP.DataService;
using Xamarin.Essentials;

namespace ZENTETOR.APP.Common
{
    public class CheckBeforeConnection
    {
        public static async Task<bool> Network()
        {
            // Any state other than full internet access, such as local-only or constrained access,
            // counts as offline.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DialogUtil.Alert("网络未连接，请检查您的网络设置！");

                return false;
            }

            return true;
        }

        public static async Task<bool> Authorization(bool showAlert = true)
        {
            if (Settings.LoginUser == null
                || Settings.LoginUser.Authorization == null)
            {

                if (showAlert)
                {
                    await DialogUtil.Alert("用户授权信息丢失，请登录后再操作！");
                }

                return false;
            }

            return true;
        }

        public static async Task<bool> Check()
        {
            if (await Network())
            {
                // Authorization runs only after the network passes, so at most one alert appears.
                if (await Authorization())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
