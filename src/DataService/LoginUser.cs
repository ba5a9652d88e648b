using ZENTETOR.APP.Models.Server;

namespace ZENTETOR.APP.DataService
{
    /// <summary>
    /// 登录用户: the user's data and the token sent in the Authorization header.
    /// </summary>
    public class LoginUser : UserServerModel
    {
        public string Authorization { get; set; }

        /// <summary>
        /// Takes the server's user data, keeps the token and stores the result.
        /// </summary>
        public void Update(UserServerModel user)
        {
            foreach (var property in typeof(UserServerModel).GetProperties())
            {
                property.SetValue(this, property.GetValue(user));
            }

            Settings.LoginUser = this;
        }

        /// <summary>
        /// Logs out: afterwards Settings.LoginUser is null.
        /// </summary>
        public void Remove()
        {
            Settings.LoginUser = null;
        }
    }
}
