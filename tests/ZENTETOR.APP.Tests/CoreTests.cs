// Rules the jobs rest on (issue 4): the phone, password, match and equals rules as the account forms use them, and
// CheckResponse's failure and unauthorized branches against the in-process server.
using System.Linq;
using Xunit;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.ViewModels.Account;
using ZENTETOR.APP.Views.Account;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    public class CoreTests
    {
        [Fact]
        public void PhoneRulesOfTheLoginForm()
        {
            var vm = new LoginViewModel();

            foreach (var (phone, error) in new[] { ("", "请输入手机号"), ("12800000000", "手机号格式错误"), ("1380000000", "手机号格式错误") })
            {
                vm.Phone.Value = phone;
                Assert.False(vm.IsPhoneFieldValid());
                Assert.Equal(error, vm.Phone.Errors.First());
            }

            vm.Phone.Value = "13800000000";
            Assert.True(vm.IsPhoneFieldValid());
            Assert.Empty(vm.Phone.Errors);
        }

        [Fact]
        public void PasswordMatchAndCodeRulesOfTheResetForm()
        {
            var vm = new ResetPasswordViewModel { ShortValidCode = "123456" };
            vm.Password.Item1.Value = "abc 123";
            vm.Password.Item2.Value = "abc124";
            vm.VCode.Value = "654321";

            Assert.False(vm.AreFieldsValid());
            Assert.Equal("密码长度为6-20位，不能包含空格", vm.Password.Item1.Errors.Single());
            Assert.Equal("两次输入的密码不一致", vm.Password.Item2.Errors.Single());
            Assert.Equal("短信验证码错误", vm.VCode.Errors.Single());

            vm.Password.Item1.Value = "abc12";
            Assert.False(vm.Password.Item1.Validate());

            vm.Password.Item1.Value = vm.Password.Item2.Value = "abc123";
            vm.VCode.Value = "123456";
            Assert.True(vm.AreFieldsValid());
        }

        [Fact]
        public void CheckResponseShowsAFailureAndKeepsTheLogin()
        {
            StartApp();
            var phone = NewPhone();
            LoginAs(phone, "secret1");

            var wrong = Ui(() => WebApiClient.PostAllowAnonymous<LoginUser>("/api/auth/login",
                new RestSharp.JsonParameter("phone", phone), new RestSharp.JsonParameter("password", "wrong1"))).Result;
            var refused = Ui(() => WebApiClient.CheckResponse(wrong)).Result;

            WebApiClient.BaseUrl = "http://127.0.0.1:1/";
            var unreachable = Ui(() => WebApiClient.GET<string>("/api/auth/getUserInfo")).Result;
            var shown = Ui(() => WebApiClient.CheckResponse(unreachable)).Result;

            Assert.False(refused);
            Assert.False(shown);
            Assert.Contains("[提示] 手机号或密码错误", Output);
            Assert.Contains("[提示] 网络请求失败", Output);
            Assert.Equal(phone, Settings.LoginUser.Phone);
        }

        [Fact]
        public void CheckResponseOnUnauthorizedLogsOutToTheLoginPage()
        {
            StartApp();
            var user = LoginAs(NewPhone(), "secret1");
            user.Authorization = "expired";
            Settings.LoginUser = user;

            var response = Ui(() => WebApiClient.GET<UserServerModel>("/api/auth/getUserInfo")).Result;
            var result = Ui(() => WebApiClient.CheckResponse(response)).Result;

            Assert.True(response.Unauthorized);
            Assert.False(result);
            Assert.Contains("[提示] 用户授权信息已失效，请重新登录", Output);
            Assert.Null(Settings.LoginUser);
            Assert.IsType<LoginPage>(Ui(() => ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).RootPage));
        }
    }
}
