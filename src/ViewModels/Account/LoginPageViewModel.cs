/*
 * Runs the login screen. The login command validates the phone and password fields and posts them
 * to /api/auth/login; on an accepted response it stores the returned user and replaces the app's
 * main page. The other two commands push the forgot-password and sign-up pages onto the current
 * page's navigation stack.
 */
using System;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Views.Account;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZENTETOR.APP.ViewModels.Account
{
    /// <summary>
    /// 登录页面
    /// </summary>
    [Preserve(AllMembers = true)]
    public class LoginPageViewModel : LoginViewModel
    {
        public LoginPageViewModel()
        {
            this.LoginCommand = new Command(this.LoginClicked);
            this.ForgotPasswordCommand = new Command(this.ForgotPasswordClicked);
            this.SignUpCommand = new Command(this.SignUpClicked);
        }

        ValidatableObject<string> password;

        public ValidatableObject<string> Password
        {
            get { return password; }
            set
            {
                // Skips SetProperty when the same object is assigned again.
                if (password == value)
                    return;
                SetProperty(ref password, value);
            }
        }

        public Command LoginCommand { get; }

        public Command ForgotPasswordCommand { get; }

        public Command SignUpCommand { get; }

        /// <summary>
        /// Calls the base first, then creates Password. AddValidationRules adds a rule to this
        /// object, so it must exist by then.
        /// </summary>
        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            this.Password = new ValidatableObject<string>();
        }

        protected override void AddValidationRules()
        {
            base.AddValidationRules();
            this.Password.Validations.Add(new IsNotNullOrEmptyRule<string>("请输入密码"));
        }

        private async void LoginClicked(object obj)
        {
            // Both checks run before the if, so both fields show their errors at once.
            bool isValidPhone = this.IsPhoneFieldValid();
            bool isValidPwd = this.Password.Validate();

            if (isValidPhone && isValidPwd)
            {
                try
                {
                    // The Hide in finally pairs with this Show on every path, including
                    // exceptions.
                    LoadingUtil.Show("正在登录...");

                    var response = await WebApiClient.PostAllowAnonymous<LoginUser>("/api/auth/login",
                        new RestSharp.JsonParameter("phone", Phone.Value),
                        new RestSharp.JsonParameter("password", Password.Value),
                        new RestSharp.JsonParameter("securityCode", "SECURITY_CODE_PLACEHOLDER"));

                    // Nothing changes when CheckResponse reports false, and the user stays on this
                    // page.
                    if (await WebApiClient.CheckResponse(response))
                    {
                        // The user and its token are stored, so the login survives a restart.
                        Settings.LoginUser = response.Data;
                        Application.Current.MainPage = new MainPage();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as a network failure, is shown as an alert, and the user
                    // stays on this page.
                    await DialogUtil.Alert(ex.Message);
                }
                finally
                {
                    LoadingUtil.Hide();
                }
            }
        }

        private async void ForgotPasswordClicked(object obj)
        {
            await ContentPage.Navigation.PushAsync(new ForgotPasswordPage());
        }

        private async void SignUpClicked(object obj)
        {
            await ContentPage.Navigation.PushAsync(new SignUpPage());
        }
    }
}
