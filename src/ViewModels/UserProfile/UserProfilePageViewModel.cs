/*
 * Backs the user profile screen: it loads the signed-in user's data, picks the edit page by role,
 * signs out, and flashes tapped rows. OnLoad fills UserData from the server and mirrors it into
 * Settings.LoginUser. EditButtonClicked then reads UserData.FixedRole to choose the page to push,
 * so it depends on OnLoad having run for a signed-in user. Settings.LoginUser decides between the
 * anonymous and signed-in paths in both methods, and ExitClicked clears it.
 */
using RestSharp;
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.NetworkInformation;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Views.Account;
using ZENTETOR.APP.Models;
using Newtonsoft.Json;
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.DataService;
using Xamarin.Essentials;
using ZENTETOR.APP.Models.Rest;
using ZENTETOR.APP.Models.Enums;
using ZENTETOR.APP.Common;
using System.Threading.Tasks;
using ZENTETOR.APP.Views.UserProfile;

namespace ZENTETOR.APP.ViewModels.UserProfile
{
    /// <summary>
    /// Tells the Xamarin linker to keep every member of the class, which binding by name relies on.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]

    public class UserProfilePageViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until OnLoad runs; afterwards an empty model for anonymous users, otherwise the
        /// server copy.
        /// </summary>
        private UserServerModel userData;

        public UserServerModel UserData
        {
            get { return userData; }
            set 
            {
                if (Equals(userData, value))
                {
                    return;
                }
                userData = value;
                OnPropertyChanged(nameof(UserData));
            }
        }

        public UserProfilePageViewModel()
        {
            // Each command wraps a private handler. The Command properties raise change
            // notification only when a different instance is assigned.
            EditCommand = new Command(EditButtonClicked);          
            AvailableCommand = new Command(AvailableStatusClicked);
            NotificationCommand = new Command(NotificationOptionClicked);
            ExitCommand = new Command(ExitClicked);
        }

        /// <summary>
        /// After confirmation, removes the stored login and replaces MainPage with a new
        /// NavigationPage rooted at LoginPage, which discards the current navigation stack.
        /// Declining changes nothing.
        /// </summary>
        async void ExitClicked(object obj)
        {
            if (await DialogUtil.Confirm("你确定要退出吗？"))
            {
                Settings.LoginUser?.Remove();
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
        }

        private Command editCommand;

        public Command EditCommand
        {
            get { return editCommand; }
            set 
            {
                if (Equals(editCommand, value))
                {
                    return;
                }
                editCommand = value;
                OnPropertyChanged(nameof(EditCommand));
            }
        }

        private Command availableCommand;

        public Command AvailableCommand
        {
            get { return availableCommand; }
            set 
            {
                if (Equals(availableCommand, value))
                {
                    return;
                }
                availableCommand = value;
                OnPropertyChanged(nameof(AvailableCommand));
            }
        }

        private Command notificationCommand;

        public Command NotificationCommand
        {
            get { return notificationCommand; }
            set 
            {
                if (Equals(notificationCommand, value))
                {
                    return;
                }
                notificationCommand = value;
                OnPropertyChanged(nameof(NotificationCommand));
            }
        }

        private Command exitCommand;

        public Command ExitCommand
        {
            get { return exitCommand; }
            set 
            {
                if (Equals(exitCommand, value))
                {
                    return;
                }
                exitCommand = value;
                OnPropertyChanged(nameof(ExitCommand));
            }
        }

        /// <summary>
        /// Checks run in order. With no stored login, the anonymous alert is shown. With a login
        /// but no loaded UserData, a synthetic unauthorized response goes to CheckResponse so that
        /// its usual unauthorized handling runs.
        /// </summary>
        async void EditButtonClicked(object param)
        {
            if (Settings.LoginUser == null)
            {
                await DialogUtil.AnonymousAlert();
                return;
            }

            if (UserData == null)
            {
                await WebApiClient.CheckResponse(new ResponseData<string> { Unauthorized = true, Message = "用户授权信息丢失，请登录后再操作。" });
                return;
            }
            // Each of the four listed roles pushes its own page; any other FixedRole value leaves
            // the screen as it is.
            switch (UserData.FixedRole)
            {
                case FixedRole.加工厂:
                    await this.ContentPage.Navigation.PushAsync(new ProcessingPlantPage());
                    break;
                case FixedRole.厂家:
                    await this.ContentPage.Navigation.PushAsync(new ManufacturerPage());
                    break;
                case FixedRole.施工队:
                    await this.ContentPage.Navigation.PushAsync(new ImplementTeamPage());
                    break;
                case FixedRole.仅注册账号:
                    await this.ContentPage.Navigation.PushAsync(new ChooseRolePage());
                    break;
            }
        }

        /// <summary>
        /// The command parameter is expected to be a Grid. As tap feedback, its background is set
        /// to the Gray-100 resource colour for 100 ms and then made transparent.
        /// </summary>
        async void AvailableStatusClicked(object obj)
        {
            Application.Current.Resources.TryGetValue("Gray-100", out object newResource);
            (obj as Grid).BackgroundColor = (Color)newResource;

            // ConfigureAwait(true) resumes on the captured UI context, so resetting the background
            // runs on the UI thread.
            await Task.Delay(100).ConfigureAwait(true);

            (obj as Grid).BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Gives the same 100 ms highlight as AvailableStatusClicked and does nothing else.
        /// </summary>
        async void NotificationOptionClicked(object obj)
        {
            Application.Current.Resources.TryGetValue("Gray-100", out object newResource);
           
            (obj as Grid).BackgroundColor = (Color)newResource;

            await Task.Delay(100).ConfigureAwait(true);

            (obj as Grid).BackgroundColor = Color.Transparent;
        }

        public async Task OnLoad()
        {
            try
            {
                // Anonymous users get an empty model so bindings have an object, and no request is
                // made.
                if (Settings.LoginUser == null)
                {
                    UserData = new UserServerModel();
                    return;
                }
                LoadingUtil.Show("数据加载中...");
                var response = await WebApiClient.GET<UserServerModel>("/api/auth/getUserInfo");

                if (await WebApiClient.CheckResponse(response))
                {
                    UserData = response.Data;
                    // Keeps the stored login in step with the fresh server data; this runs only
                    // when CheckResponse accepts the response.
                    Settings.LoginUser.Update(response.Data);
                }
            }
            catch (Exception ex)
            {
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                // Runs on every exit, including the anonymous early return where Show was not
                // called.
                LoadingUtil.Hide();
            }
        }
    }
}
