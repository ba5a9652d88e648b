/*
 * Gates three task-release entry points behind sign-in and VIP membership. Each handler runs the
 * same checks in the same order. With no logged-in user, it shows the anonymous alert. A user
 * whose MemberType is not VIP会员 gets an alert and, when the main page is a TabbedPage, is switched
 * to its fourth tab. Only a VIP user is pushed to ProcessingPlantReleasePage,
 * ImplementTeamReleasePage or ManufacturerReleasePage.
 */
using System;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Enums;
using ZENTETOR.APP.Views.ReleaseTask;
using Xamarin.Forms;

namespace ZENTETOR.APP.ViewModels.ReleaseTask
{
    public class ReleaseTaskSwitchViewModel : BaseViewModel
    {
        private Command _manufacturerCommand;

        private Command _implementTeamCommand;

        private Command _processingPlantCommand;

        /// <summary>
        /// The three commands are built once here, and the view reaches them through the notifying
        /// properties below.
        /// </summary>
        public ReleaseTaskSwitchViewModel()
        {
            ManufacturerCommand = new Command(OnManufacturerClicked);
            ImplementTeamCommand = new Command(OnImplementTeamClicked);
            ProcessingPlantCommand = new Command(OnProcessingPlantClicked);
        }

        /// <summary>
        /// 敦噤匭霤偌瘍
        /// </summary>
        public Command ManufacturerCommand
        {
            get => _manufacturerCommand;
            set
            {
                if (Equals(_manufacturerCommand, value))
                    return;
                _manufacturerCommand = value;
                OnPropertyChanged(nameof(ManufacturerCommand));
            }
        }

        /// <summary>
        /// 敦噤啖匼偌瘍
        /// </summary>
        public Command ImplementTeamCommand
        {
            get => _implementTeamCommand;
            set
            {
                if (Equals(_implementTeamCommand, value))
                    return;
                _implementTeamCommand = value;
                OnPropertyChanged(nameof(ImplementTeamCommand));
            }
        }

        /// <summary>
        /// 敦噤晬旯新偌瘍
        /// </summary>
        public Command ProcessingPlantCommand
        {
            get => _processingPlantCommand;
            set
            {
                if (Equals(_processingPlantCommand, value))
                    return;
                _processingPlantCommand = value;
                OnPropertyChanged(nameof(ProcessingPlantCommand));
            }
        }

        /// <summary>
        /// 敦噤晬旯新偌瘍
        /// </summary>
        private async void OnProcessingPlantClicked()
        {
            // Sign-in is checked first, so MemberType is never read on a null user.
            if (Settings.LoginUser == null)
            {
                await DialogUtil.AnonymousAlert();
                return;
            }
            //顱龰蹈VIP腔踱厣塘癹秶
            if (Settings.LoginUser.MemberType != MemberType.VIP会员)
            {
                // A non-VIP user is stopped here whichever release page they asked for.
                await DialogUtil.Alert("完善个人信息成为VIP会员后方可发布任务");
                //俇瞰冉喳珨跺燎傖鎚
                if (Application.Current.MainPage is TabbedPage tabbedPage)
                {
                    // Children[3] is the fourth tab, so the main TabbedPage needs at least four
                    // children or this indexer throws. When the main page isn't tabbed, only the
                    // alert is shown.
                    tabbedPage.CurrentPage = tabbedPage.Children[3];
                }
                return;
            }
            await ContentPage.Navigation.PushAsync(new ProcessingPlantReleasePage());
        }

        /// <summary>
        /// 敦噤啖匼偌瘍
        /// </summary>
        private async void OnImplementTeamClicked()
        {
            if (Settings.LoginUser == null)
            {
                await DialogUtil.AnonymousAlert();
                return;
            }
            //顱龰蹈VIP腔踱厣塘癹秶
            if (Settings.LoginUser.MemberType != MemberType.VIP会员)
            {
                await DialogUtil.Alert("完善个人信息成为VIP会员后方可发布任务");
                //俇瞰冉喳珨跺燎傖鎚
                if (Application.Current.MainPage is TabbedPage tabbedPage)
                {
                    // Same tab switch as the processing-plant handler, with the same four-tab
                    // requirement.
                    tabbedPage.CurrentPage = tabbedPage.Children[3];
                }
                return;
            }
            await ContentPage.Navigation.PushAsync(new ImplementTeamReleasePage());
        }

        /// <summary>
        /// 敦噤匭霤偌瘍
        /// </summary>
        private async void OnManufacturerClicked(object obj)
        {
            // The command parameter is accepted but not read; the checks and order match the other
            // two handlers.
            if (Settings.LoginUser == null)
            {
                await DialogUtil.AnonymousAlert();
                return;
            }
            //顱龰蹈VIP腔踱厣塘癹秶
            if (Settings.LoginUser.MemberType != MemberType.VIP会员)
            {
                await DialogUtil.Alert("完善个人信息成为VIP会员后方可发布任务");
                //俇瞰冉喳珨跺燎傖鎚
                if (Application.Current.MainPage is TabbedPage tabbedPage)
                {
                    tabbedPage.CurrentPage = tabbedPage.Children[3];
                }
                return;
            }
            // Reached only by a signed-in VIP user, who lands on the manufacturer release page
            // pushed onto this page's navigation stack.
            await ContentPage.Navigation.PushAsync(new ManufacturerReleasePage());
        }
    }
}
