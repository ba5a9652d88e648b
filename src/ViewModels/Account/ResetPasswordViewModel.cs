/*
 * Completes a password reset for a phone number. It holds the new password, its confirmation and
 * the SMS code, validates them, and posts them with the phone to the reset endpoint.
 * SendResetPasswordCode asks the server to text a code to Phone, so Phone must be set first. After
 * a successful reset the server's message is shown and the app redirects to the login page.
 * SignUpCommand goes to the login page directly.
 */
using System;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZENTETOR.APP.ViewModels.Account
{
    [Preserve(AllMembers = true)]
    public class ResetPasswordViewModel : BaseViewModel
    {
        public ResetPasswordViewModel()
        {
            this.SubmitCommand = new Command(this.SubmitClicked);
            this.SignUpCommand = new Command(this.LoginClicked);
        }

        /// <summary>
        /// Item1 holds the new password and Item2 its confirmation. The match rule added in
        /// AddValidationRules ties Item2 to Item1.
        /// </summary>
        ValidatablePair<string> _password;
        ValidatableObject<string> _vcode;

        Command submitCommand;

        public Command SubmitCommand
        {
            get { return submitCommand; }
            set
            {
                if (Equals(submitCommand, value))
                    return;

                submitCommand = value;
                OnPropertyChanged();
            }
        }

        Command signUpCommand;

        public Command SignUpCommand
        {
            get { return signUpCommand; }
            set
            {
                if (Equals(signUpCommand, value))
                    return;

                signUpCommand = value;
                OnPropertyChanged();
            }
        }

        public ValidatablePair<string> Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password == value)
                    return;
                SetProperty(ref _password, value);
            }
        }

        string phone;

        public string Phone
        {
            get { return phone; }
            set
            {
                // Ordinal comparison matches the number character by character, and an equal value
                // raises no change notification.
                if (string.Equals(phone, value, StringComparison.Ordinal))
                    return;
                phone = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The server makes the code and texts it to the phone; the reset sends it back.
        /// </summary>
        public async void SendResetPasswordCode()
        {
            // Phone is sent exactly as it is stored, so it has to be assigned before this is
            // called.
            await WebApiClient.CheckResponse(await WebApiClient.PostAllowAnonymous<string>("/api/auth/sendResetPasswordCode",
               new RestSharp.JsonParameter("phone", Phone),
               new RestSharp.JsonParameter("securityCode", "SECURITY_CODE_PLACEHOLDER")));
        }
        public ValidatableObject<string> VCode
        {
            get
            {
                return _vcode;
            }
            set
            {
                if (_vcode == value)
                    return;
                SetProperty(ref _vcode, value);
            }
        }

        public bool AreFieldsValid()
        {
            // Both Validate calls run before their results are combined, so each field's rules run
            // even when the other field fails. Writing Password.Validate() && VCode.Validate()
            // would skip the code check whenever the password fails.
            bool isValidpwd = this.Password.Validate();
            bool isValidvc = this.VCode.Validate();

            return isValidpwd && isValidvc;
        }

        protected override void InitializeProperties()
        {
            // After the base call, the pair and the code object are created. AddValidationRules
            // and AreFieldsValid both dereference them.
            base.InitializeProperties();
            this.Password = new ValidatablePair<string>();
            this.VCode = new ValidatableObject<string>();
        }

        protected override void AddValidationRules()
        {
            base.InitializeProperties();
            this.Password.Item1.Validations.Add(new IsNotNullOrEmptyRule<string>("请输入密码"));
            this.Password.Item1.Validations.Add(new IsValidPasswordRule<string>());

            this.Password.Item2.Validations.Add(new IsNotNullOrEmptyRule<string>("请再次输入密码"));
            // The confirmation rule receives the Item1 object itself, which is how the two
            // password entries are linked.
            this.Password.Item2.Validations.Add(new IsValidMatchRule<string>(this.Password.Item1, "两次输入的密码不一致"));

            this.VCode.Validations.Add(new IsNotNullOrEmptyRule<string>("短信验证码不能为空"));
        }

        private async void SubmitClicked(object obj)
        {
            if (this.AreFieldsValid())
            {
                try
                {
                    LoadingUtil.Show("正在处理中...");

                    // The response is kept in a variable rather than passed straight to
                    // CheckResponse, because its Message is shown to the user after a successful
                    // check.
                    var response = await WebApiClient.PostAllowAnonymous<string>("/api/auth/resetPassword",
                        new RestSharp.JsonParameter("phone", Phone),
                        new RestSharp.JsonParameter("password", Password.Item1.Value),
                        new RestSharp.JsonParameter("code", VCode.Value),
                        new RestSharp.JsonParameter("securityCode", "SECURITY_CODE_PLACEHOLDER"));

                    var checkResult = await WebApiClient.CheckResponse(response);

                    if (checkResult)
                    {
                        await DialogUtil.Alert(response.Message);
                        // LoginClicked ignores its argument, so null is passed. The redirect
                        // happens only after the awaited alert is dismissed.
                        this.LoginClicked(null);
                    }
                }
                catch (Exception ex)
                {
                    // Failures from the request, the check or the success alert are shown here.
                    await DialogUtil.Alert(ex.Message);
                }
                finally
                {
                    // Runs on every path, so the overlay shown before the request is always
                    // removed.
                    LoadingUtil.Hide();
                }
            }
        }

        private void LoginClicked(object obj)
        {
            PageUtil.RedirectLoginPage();
        }
    }
}
