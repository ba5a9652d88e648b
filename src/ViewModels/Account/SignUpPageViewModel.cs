/*
 * Runs sign-up. The send-code command validates the phone, creates a six-digit code and posts it
 * with the phone to /api/auth/sendRegisterCode. On success it stores the code in ShortValidCode,
 * which feeds the VCode equality rule, and starts a 60-second countdown. The sign-up command
 * validates phone, password, service area and code, requires IsAgreed, posts the form and optional
 * photo to /api/auth/register, then returns to the previous page. The service area comes from a
 * popup that writes both ServiceArea and ServiceAreaCode.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Rg.Plugins.Popup.Extensions;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;
using ZENTETOR.APP.Views.UserProfile;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZENTETOR.APP.ViewModels.Account
{
    /// <summary>
    /// 注册页面
    /// </summary>
    [Preserve(AllMembers = true)]
    public class SignUpPageViewModel : LoginViewModel
    {
        public SignUpPageViewModel(ContentPage page)
        {
            // The page is kept so the commands can navigate and push popups from it.
            this.ContentPage = page;
            this.SendCodeCommand = new Command(this.SendCodeClicked);
            this.ServiceAreaCommand = new Command(this.ServiceAreaClicked);
            this.SignUpCommand = new Command(this.SignUpClicked);
            this.LoginCommand = new Command(this.LoginClicked);
        }

        ValidatableObject<string> password;

        public ValidatableObject<string> Password
        {
            get { return password; }
            set
            {
                if (password == value)
                    return;
                SetProperty(ref password, value);
            }
        }

        ValidatableObject<string> serviceArea;

        public ValidatableObject<string> ServiceArea
        {
            get { return serviceArea; }
            set
            {
                if (serviceArea == value)
                    return;
                SetProperty(ref serviceArea, value);
            }
        }

        /// <summary>
        /// Not validated. It is sent along with ServiceArea and is handed to the popup as the
        /// current choice.
        /// </summary>
        public string ServiceAreaCode { get; set; }

        ValidatableObject<string> vcode;

        public ValidatableObject<string> VCode
        {
            get { return vcode; }
            set
            {
                if (vcode == value)
                    return;
                SetProperty(ref vcode, value);
            }
        }

        string shortValidCode;

        /// <summary>
        /// The code sent by SMS; the VCode rule compares the typed code with it.
        /// </summary>
        public string ShortValidCode
        {
            get { return shortValidCode; }
            set
            {
                // The rule is updated after the property is stored. VCode must already exist,
                // since its Validations are walked, and only the first IsValidEqualsRule found is
                // changed.
                SetProperty(ref shortValidCode, value);

                foreach (var item in VCode.Validations)
                {
                    if (item is IsValidEqualsRule<string> rule)
                    {
                        rule.EqualValue = value;
                        break;
                    }
                }
            }
        }

        string photo;

        public string Photo
        {
            get { return photo; }
            set { SetProperty(ref photo, value); }
        }

        bool isAgreed;

        /// <summary>
        /// 是否同意服务协议及隐私策略
        /// </summary>
        public bool IsAgreed
        {
            get { return isAgreed; }
            set { SetProperty(ref isAgreed, value); }
        }

        bool isTimerRun;

        /// <summary>
        /// 验证码倒计时中; clearing it stops the countdown.
        /// </summary>
        public bool IsTimerRun
        {
            get { return isTimerRun; }
            set { SetProperty(ref isTimerRun, value); }
        }

        string sendCodeText = "获取验证码";

        public string SendCodeText
        {
            get { return sendCodeText; }
            set { SetProperty(ref sendCodeText, value); }
        }

        public Command SendCodeCommand { get; }

        public Command ServiceAreaCommand { get; }

        public Command SignUpCommand { get; }

        public Command LoginCommand { get; }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            this.Password = new ValidatableObject<string>();
            this.ServiceArea = new ValidatableObject<string>();
            this.VCode = new ValidatableObject<string>();
        }

        protected override void AddValidationRules()
        {
            base.AddValidationRules();
            this.Password.Validations.Add(new IsNotNullOrEmptyRule<string>("请输入密码"));
            this.Password.Validations.Add(new IsValidPasswordRule<string>());

            this.ServiceArea.Validations.Add(new IsNotNullOrEmptyRule<string>("请选择服务区域"));

            this.VCode.Validations.Add(new IsNotNullOrEmptyRule<string>("短信验证码不能为空"));
            // Created with ShortValidCode as it is now, which is null before any code is sent; the
            // ShortValidCode setter later overwrites EqualValue.
            this.VCode.Validations.Add(new IsValidEqualsRule<string>(this.ShortValidCode, "短信验证码错误"));
        }

        private async void SendCodeClicked(object obj)
        {
            // Returns without sending when the phone field fails, leaving the button text
            // unchanged.
            if (!this.IsPhoneFieldValid())
                return;

            try
            {
                LoadingUtil.Show("正在发送验证码...");

                byte[] randomBytes = new byte[4];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(randomBytes);
                }
                // Four random bytes form a uint whose remainder modulo 899999 lies between 0 and
                // 899998, so the code lies between 100000 and 999998 and always has six digits.
                // Example: a uint of 900000 gives remainder 1 and code 100001.
                string shortCode = (100000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 899999u)).ToString();

                var checkResult = await WebApiClient.CheckResponse(await WebApiClient.PostAllowAnonymous<string>("/api/auth/sendRegisterCode",
                    new RestSharp.JsonParameter("phone", Phone.Value),
                    new RestSharp.JsonParameter("code", shortCode),
                    new RestSharp.JsonParameter("securityCode", "SECURITY_CODE_PLACEHOLDER")));

                // The code becomes the expected value only after the server accepts the send; on
                // failure ShortValidCode keeps its previous value.
                if (checkResult)
                {
                    this.ShortValidCode = shortCode;
                    this.StartCountdown(60);
                }
            }
            catch (Exception ex)
            {
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }

        /// <summary>
        /// Trace for 60: the text shows 60 at once. Each one-second tick decrements first, so the
        /// ticks show 59 down to 1, and the tick that reaches 0 resets the text and stops.
        /// </summary>
        private void StartCountdown(int seconds)
        {
            IsTimerRun = true;
            SendCodeText = $"{seconds}秒后重发";
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                seconds--;
                // Returning false stops the timer. Setting IsTimerRun to false from elsewhere ends
                // the countdown at the next tick and restores the button text.
                if (!IsTimerRun || seconds <= 0)
                {
                    IsTimerRun = false;
                    SendCodeText = "获取验证码";
                    return false;
                }
                SendCodeText = $"{seconds}秒后重发";
                return true;
            });
        }

        private async void ServiceAreaClicked(object obj)
        {
            // The current ServiceAreaCode is passed in. When OnClose fires, the chosen name goes
            // into the validated ServiceArea field and the code into ServiceAreaCode.
            var popup = new ServiceAreaPopupPage(ServiceAreaCode);
            popup.OnClose += (name, code) =>
            {
                ServiceArea.Value = name;
                ServiceAreaCode = code;
            };
            await ContentPage.Navigation.PushPopupAsync(popup);
        }

        private async void SignUpClicked(object obj)
        {
            // All four Validate calls run before the check, so every failing field shows its
            // message.
            bool isValidPhone = this.IsPhoneFieldValid();
            bool isValidPwd = this.Password.Validate();
            bool isValidArea = this.ServiceArea.Validate();
            bool isValidvc = this.VCode.Validate();

            if (!(isValidPhone && isValidPwd && isValidArea && isValidvc))
                return;

            // Agreement is checked only after the fields pass, and it shows an alert instead of a
            // field error.
            if (!IsAgreed)
            {
                await DialogUtil.Alert("请阅读并同意服务协议及隐私策略");
                return;
            }

            try
            {
                LoadingUtil.Show("正在注册...");

                var files = new List<string>();
                // The photo is sent as a file only when set; otherwise an empty list is sent.
                if (!string.IsNullOrEmpty(Photo))
                    files.Add(Photo);

                var response = await WebApiClient.POST<string>("/api/auth/register", files,
                    new RestSharp.JsonParameter("phone", Phone.Value),
                    new RestSharp.JsonParameter("password", Password.Value),
                    new RestSharp.JsonParameter("serviceArea", ServiceArea.Value),
                    new RestSharp.JsonParameter("serviceAreaCode", ServiceAreaCode),
                    new RestSharp.JsonParameter("securityCode", "SECURITY_CODE_PLACEHOLDER"));

                if (await WebApiClient.CheckResponse(response))
                {
                    // After the server's message is shown, LoginClicked pops this page to return
                    // to the previous one.
                    await DialogUtil.Alert(response.Message);
                    this.LoginClicked(null);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the request appear as an alert, and finally hides the loading
                // indicator on every path.
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }

        private async void LoginClicked(object obj)
        {
            await ContentPage.Navigation.PopAsync();
        }
    }
}
