// Account: log in, restart, exit, agreements, sign up, service agreement, forgot/reset password,
// log out, anonymous prompt and session expiry, driven through the running app against the in-process server.
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using Xunit;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Views.Account;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    /// <summary>
    /// Tests that need a stored login across a restart call StartApp with keepData: true. The
    /// others start the app and reach the login page themselves.
    /// </summary>
    public class AccountTests
    {
        // The app without a login, on the login page (the way a gated action, logout or a 401 leads there).
        static void OpenLogin()
        {
            StartApp();
            Ui(() => PageUtil.RedirectLoginPage());
            // Waiting for the login title makes the typing that follows land on the login page
            // rather than on the page shown before.
            WaitFor("账号登录");
        }

        /// <summary>
        /// Makes an account for a fresh phone through LoginAs, so the server keeps it. Clearing
        /// Settings.LoginUser then leaves the app with no stored user, and the returned phone can
        /// log in again through the UI.
        /// </summary>
        static string Registered(string password)
        {
            var phone = NewPhone();
            LoginAs(phone, password);
            Settings.LoginUser = null;
            return phone;
        }

        /// <summary>
        /// Fills the fields named PhoneEntry and PasswordEntry and taps the 登录 button. Nothing here
        /// waits, so each caller waits for the outcome it expects.
        /// </summary>
        static void Login(string phone, string password)
        {
            Run("type PhoneEntry " + phone);
            Run("type PasswordEntry " + password);
            Run("tap 登录");
        }

        [Fact]
        public void LogIn_StoresTheUserAndOpensMainPage_WrongPasswordShowsTheServersMessage()
        {
            var phone = Registered("abc123456");
            OpenLogin();

            // A wrong password reaches the server, and its message comes back as a prompt.
            // Settings.LoginUser must still be null afterwards.
            Login(phone, "wrong-pass");
            WaitOutput("[提示] 手机号或密码错误");
            Assert.Null(Settings.LoginUser);

            Login(phone, "abc123456");
            // The tab bar text appears only once the tabbed MainPage is shown (see AppStartTests),
            // so the login has finished before the stored user is read.
            WaitFor("tabs:");
            Assert.IsType<MainPage>(Ui(() => Application.Current.MainPage));
            Assert.Equal(phone, Settings.LoginUser.Phone);
            Assert.False(string.IsNullOrEmpty(Settings.LoginUser.Authorization));
        }

        [Fact]
        public void LogIn_BadPhoneShowsItsMessageAndSendsNothing()
        {
            OpenLogin();
            Run("type PhoneEntry 12345");
            Run("type PasswordEntry abc123456");
            Run("tap 登录");

            // 12345 fails the app's phone format check. The logging-in text 正在登录 must never reach
            // the output, which shows that no request was sent.
            WaitFor("Label 手机号格式错误");
            Assert.DoesNotContain("正在登录", Output);
        }

        [Fact]
        public void Login_SurvivesARestart()
        {
            var phone = Registered("abc123456");
            OpenLogin();
            Login(phone, "abc123456");
            WaitFor("tabs:");

            // keepData: true restarts with the stored settings, so the login must come back from
            // storage. Tab 3 is the profile tab, which shows the phone.
            StartApp(keepData: true);
            Run("tab 3");
            WaitFor(phone);
            Assert.Equal(phone, Settings.LoginUser.Phone);
        }

        [Fact]
        public void Exit_AsksThenClosesTheApp()
        {
            OpenLogin();
            // With the reply set to n the close confirmation is declined and Closed stays false.
            // With y the app closes.
            Answer("n");
            Run("tap 退出");
            WaitOutput("[确认] 确定要关闭吗？");
            Assert.False(Closed);

            Answer("y");
            Run("tap 退出");
            // Polls Closed up to 100 times, 50 ms apart, which gives the app about five seconds to
            // close.
            for (var i = 0; i < 100 && !Closed; i++) System.Threading.Thread.Sleep(50);
            Assert.True(Closed);
        }

        [Theory]
        [InlineData("AgreementLabel", "AppAgency/Agreement.html")]
        [InlineData("PrivacyLabel", "AppAgency/Privacy.html")]
        public void AgreementAndPrivacy_OpenInAWebViewAndClose(string link, string document)
        {
            OpenLogin();
            Run("tap " + link);
            // The screen must show the full document address, for example TestHost.Server followed
            // by AppAgency/Agreement.html.
            WaitFor(TestHost.Server + document);

            Run("tap 关闭");
            WaitFor("账号登录");
        }

        [Fact]
        public void SignUp_RegistersWithAreaCodePhotoAndAgreement_ThenTheNewAccountLogsIn()
        {
            var phone = NewPhone();
            OpenLogin();
            Run("tap 注册");
            WaitFor("新用户注册");
            Run("type PhoneEntry " + phone);
            Run("type PasswordEntry abc123456");

            // The service area entry opens a list. 北京市 is tapped and 确 定 confirms, after which the
            // entry must show the chosen name.
            Run("tap ServiceAreaEntry");
            WaitFor("北京市");
            Run("tap 北京市");
            Run("tap 确 定");
            WaitFor("BorderlessEntry [ServiceAreaEntry] 北京市");

            Run("tap 获取验证码");
            // The output carries "SMS to " with the phone and the code. The regex captures the six
            // digits after the colon.
            var code = Regex.Match(WaitOutput("SMS to " + phone), "SMS to " + phone + ": (\\d{6})").Groups[1].Value;
            WaitFor("秒后重发 (disabled)");

            // Picks a code that surely differs from the real one: 654321 when the real code is
            // 123456, otherwise 123456. Registration must then fail with the SMS code error.
            Run("type VCodeEntry " + (code == "123456" ? "654321" : "123456"));
            Run("tap PhotoView");
            WaitOutput("[拍照]");
            Run("tap 注册");
            WaitFor("短信验证码错误");

            Run("type VCodeEntry " + code);
            // Even with the right code, registration stops while the agreement box is unchecked.
            Run("tap 注册");
            WaitOutput("[提示] 请阅读并同意服务协议及隐私策略");

            // Agreeing on the policy page ticks the box, which the screen shows as CheckBox [x].
            Run("tap 我已阅读并同意");
            WaitFor("同意");
            Run("tap 同意");
            WaitFor("CheckBox [x]");

            Run("tap 注册");
            WaitOutput("[提示] 注册成功");
            WaitFor("账号登录");
            // Checks the new account straight against the server's login API with a new
            // HttpClient, outside the app. The camera photo taken earlier must have been stored
            // under /files/.
            var login = new StringContent(JsonConvert.SerializeObject(new { phone, password = "abc123456" }), Encoding.UTF8, "application/json");
            var user = JObject.Parse(new HttpClient().PostAsync(TestHost.Server + "api/auth/login", login).Result.Content.ReadAsStringAsync().Result);
            Assert.True((bool)user["success"]);
            Assert.Contains("/files/", (string)user["data"]["photo"]);
        }

        [Fact]
        public void ServiceAgreement_ShowsThePdfAtPage1_CloseReportsFalse()
        {
            OpenLogin();
            Run("tap 注册");
            WaitFor("新用户注册");

            Run("tap 我已阅读并同意");
            WaitFor("服务协议及隐私策略");
            var viewer = Ui(() => ((ReadPolicyPage)Top).FindByName<SfPdfViewer>("pdfViewerControl"));
            // Polls PageNumber up to 100 times, 50 ms apart. The stub viewer never changes
            // PageNumber by itself, so the value 1 must come from the page.
            for (var i = 0; i < 100 && Ui(() => viewer.PageNumber) != 1; i++) System.Threading.Thread.Sleep(50);
            Assert.Equal(1, Ui(() => viewer.PageNumber));
            Assert.True(Ui(() => viewer.InputFileStream.Length) > 0);
            Run("tap 关闭");
            // Closing without agreeing leaves the box unticked, shown as CheckBox [ ].
            WaitFor("CheckBox [ ]");
        }

        [Fact]
        public void ForgotPassword_ResetsWithTheSmsCode_ThenOnlyTheNewPasswordLogsIn()
        {
            var phone = Registered("old123456");
            OpenLogin();
            Run("tap 忘记密码");
            WaitFor("重置你的密码?");
            // A fresh, unregistered phone must be refused before any code is sent.
            Run("type PhoneEntry " + NewPhone());
            Run("tap 发送");
            WaitOutput("[提示] 该手机号尚未注册");

            Run("type PhoneEntry " + phone);
            Run("tap 发送");
            var code = Regex.Match(WaitOutput("SMS to " + phone), "SMS to " + phone + ": (\\d{6})").Groups[1].Value;
            WaitFor("输入新密码，重置旧密码");

            // Two rules fail in one submit: "new1" is shorter than six characters, and the
            // confirmation differs from it. Both messages must be on screen.
            Run("type NewPasswordEntry new1");
            Run("type ConfirmNewPasswordEntry other12345");
            Run("type ValidCodeEntry " + (code == "123456" ? "654321" : "123456"));
            Run("tap 提 交");
            WaitFor("密码长度为6-20位，不能包含空格");
            WaitFor("两次输入的密码不一致");

            Run("type NewPasswordEntry new123456");
            Run("type ConfirmNewPasswordEntry new123456");
            Run("tap 提 交");                  // the server checks the code it texted
            WaitOutput("[提示] 短信验证码错误");
            // After the wrong code the reset page must still be open.
            Assert.Contains("输入新密码，重置旧密码", ScreenText);
            Run("type ValidCodeEntry " + code);
            Run("tap 提 交");
            WaitFor("账号登录");

            // The old password must now be refused, and only the new one logs in.
            Login(phone, "old123456");
            WaitOutput("[提示] 手机号或密码错误");
            Login(phone, "new123456");
            WaitFor("tabs:");
        }

        [Fact]
        public void LogOutAndTheAnonymousPrompt_EndOnLoginPageWithNoStoredUser()
        {
            // Logs in a fresh user, then restarts with the login kept, so the profile tab opens
            // logged in.
            StartApp(); LoginAs(NewPhone(), "abc123456"); StartApp(keepData: true);
            Run("tab 3");
            Answer("y");
            // The logout button's text is read from the app's Exit resource. Answering y confirms
            // the logout.
            Run("tap " + Ui(() => (string)Application.Current.Resources["Exit"]));
            WaitFor("账号登录");
            Assert.Null(Settings.LoginUser);

            // This part starts with no login. Opening 个人信息 asks the user to log in, and y leads to
            // the login page.
            StartApp();
            Run("tab 3");
            Answer("y");
            Run("tap 个人信息");
            WaitOutput("[确认] 用户登录后才能查看更多信息");
            WaitFor("账号登录");
            Assert.Null(Settings.LoginUser);
        }

        [Fact]
        public void SessionExpired_ShowsTheMessageRemovesTheLoginAndOpensLoginPage()
        {
            StartApp();
            var user = LoginAs(NewPhone(), "abc123456");
            // Stores an unusable token, so the profile's request after the restart takes
            // CheckResponse's unauthorized branch. That branch shows the message, removes the
            // login and opens the login page.
            user.Authorization = "expired";
            Settings.LoginUser = user;
            StartApp(keepData: true);
            Run("tab 3");

            WaitOutput("[提示] 用户授权信息已失效，请重新登录");
            WaitFor("账号登录");
            Assert.Null(Settings.LoginUser);
        }
    }
}
