// Rules the jobs rest on (issue 4): the phone, password, match and equals rules as the account forms use them, and
// CheckResponse's failure branch on a failed request (its unauthorized branch runs in AccountTests' session expiry).
using System.Linq;
using Xunit;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.ViewModels.Account;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    public class CoreTests
    {
        [Fact]
        public void PhoneRulesOfTheLoginForm()
        {
            var vm = new LoginViewModel();

            foreach (var (phone, error) in new[] { ("", "请输入手机号"), ("12800000000", "手机号格式错误") })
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

            WebApiClient.BaseUrl = "http://127.0.0.1:1/";
            var unreachable = Ui(() => WebApiClient.GET<string>("/api/auth/getUserInfo")).Result;
            var shown = Ui(() => WebApiClient.CheckResponse(unreachable)).Result;

            Assert.False(shown);
            Assert.Contains("[提示] 网络请求失败", Output);
            Assert.Equal(phone, Settings.LoginUser.Phone);
        }
    }
}
