/*
 * Turns a role name passed as the command parameter into a FixedRole and pushes that role's page
 * onto the base ContentPage's navigation stack.
 */
using System;
using ZENTETOR.APP.Models.Enums;
using ZENTETOR.APP.Views.UserProfile;
using Xamarin.Forms;

namespace ZENTETOR.APP.ViewModels.UserProfile
{
    public class ChooseRolePageViewModel:BaseViewModel
    {
        private Command<string> _chooseCommand;
        public Command<string> ChooseCommand
        {
            get => _chooseCommand;
            set
            {
                if (Equals(ChooseCommand, value))
                    return;
                _chooseCommand = value;
                OnPropertyChanged(nameof(ChooseCommand));
            }
        }
        public ChooseRolePageViewModel()
        {
            ChooseCommand = new Command<string>(OnChooseClicked);
        }

        private void  OnChooseClicked(string obj)
        {
            // Enum.Parse throws on null or on a string matching no FixedRole name. A numeric
            // string parses to any value and falls into the default case, which does nothing.
            switch ((FixedRole)Enum.Parse(typeof(FixedRole), obj))
            {
                case FixedRole.加工厂:
                    ContentPage.Navigation.PushAsync(new ProcessingPlantPage());
                    break;
                case FixedRole.厂家:
                    ContentPage.Navigation.PushAsync(new ManufacturerPage());
                    break;
                case FixedRole.施工队:
                    ContentPage.Navigation.PushAsync(new ImplementTeamPage());
                    break;
                default:
                    break;
            }
        }
    }
}
