/*
 * Lets a user start a password reset by phone number. It reuses the phone field, its validation
 * rules and the exit command inherited from LoginViewModel. SendCommand checks the number locally
 * and then with the server, and on success pushes the reset page carrying that number.
 * SignUpCommand pops back to the previous page.
 */
using System;
using System.Text;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Interfaces;
using ZENTETOR.APP.Validators.Rules;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZENTETOR.APP.ViewModels.Account
{
    [Preserve(AllMembers = true)]
    public class ForgotPasswordViewModel : LoginViewModel
    {
        /// <summary>
        /// By the time this body runs, the base constructor has already wired ExitCommand.
        /// </summary>
        public ForgotPasswordViewModel()
        {
            this.SignUpCommand = new Command(this.LoginClicked);
            this.SendCommand = new Command(this.SendClicked);
        }

        Command sendCommand;

        public Command SendCommand
        {
            get { return sendCommand; }
            set
            {
                if (Equals(sendCommand, value))
                    return;

                sendCommand = value;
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

        private async void SendClicked(object obj)
        {
            // The server is contacted only after Phone passes its local rules, so an empty or
            // badly formed number never leaves the device.
            if(this.IsPhoneFieldValid())
            {
                try
                {
                    LoadingUtil.Show("手机号校验中...");

                    // The inner await fetches the raw response and CheckResponse turns it into a
                    // pass or fail flag. On false the user stays on this page.
                    var checkResult = await WebApiClient.CheckResponse(await WebApiClient.PostAllowAnonymous<string>("/api/auth/checkPhone",
                        new RestSharp.JsonParameter("phone", Phone.Value),
                        new RestSharp.JsonParameter("securityCode", "SECURITY_CODE_PLACEHOLDER")));

                    if(checkResult)
                    {
                        await ContentPage.Navigation.PushAsync(new Views.Account.ResetPasswordPage(Phone.Value));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the request or the navigation are shown as an alert.
                    await DialogUtil.Alert(ex.Message);
                }
                finally
                {
                    // Runs on every path, so the loading overlay shown before the request is
                    // always removed.
                    LoadingUtil.Hide();
                }
            }          
        }

        private void LoginClicked(object obj)
        {
            ContentPage.Navigation.PopAsync();
        }
    }
}
