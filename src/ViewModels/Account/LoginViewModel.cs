/*
 * Holds the phone number field for the login screen, its validation rules, and a command that asks
 * for confirmation before closing the app. Derived view models, such as the forgot-password one,
 * inherit the field, the rules and IsPhoneFieldValid.
 */
using System;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Interfaces;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZENTETOR.APP.ViewModels.Account
{
    [Preserve(AllMembers = true)]
    public class LoginViewModel : BaseViewModel
    {
        public LoginViewModel()
        {
            this.ExitCommand = new Command(this.OnExitClicked);
        }
        
        /// <summary>
        /// Declining the confirm dialog leaves the app running. Accepting it hands the close to the
        /// platform service resolved through DependencyService.
        /// </summary>
        private async void OnExitClicked(object obj)
        {
            bool result = await DialogUtil.Confirm("确定要关闭吗？");

            if(result)
            {
                DependencyService.Get<IPlatformImplement>().CloseApp();
            }
        }
        
        ValidatableObject<string> phone;

        public ValidatableObject<string> Phone
        {
            get
            {
                return this.phone;
            }
            set
            {
                // Assigning the same object again skips SetProperty, so no change notification is
                // raised.
                if (phone == value)
                    return;
                SetProperty(ref phone, value);
            }
        }
        

        Command exitCommand;

        public Command ExitCommand
        {
            get { return exitCommand; }
            set
            {
                if (Equals(exitCommand, value))
                    return;

                exitCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Phone must already have been created by InitializeProperties, or this call throws a
        /// NullReferenceException.
        /// </summary>
        public bool IsPhoneFieldValid()
        {
            return this.Phone.Validate();
        }
        protected override void InitializeProperties()
        {
            this.Phone = new ValidatableObject<string>();
        }

        /// <summary>
        /// The rules are added to the object made in InitializeProperties, so that method must run
        /// before this one.
        /// </summary>
        protected override void AddValidationRules()
        {
            this.Phone.Validations.Add(new IsNotNullOrEmptyRule<string>("请输入手机号"));
            this.Phone.Validations.Add(new IsValidPhoneRule<string>("手机号格式错误"));
        }
    }
}
