/*
 * Loads the home screen's advert strings and task pool from the web API and opens a page for a
 * tapped task. InitData checks the network, fetches the adverts, then calls GetData. The base
 * RefreshCommand reaches OnRefresh, which calls GetData alone. GetData refills the one TaskList
 * instance in place and resets the loading state in its finally block. Taps arrive through
 * ItemSelectedCommand and navigate through the base ContentPage, so that page must be assigned
 * before a tap is handled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Views.ReleaseTask;
using ZENTETOR.APP.Views.TaskPool;
using Xamarin.Forms;
using ZENTETOR.APP.Models.Enums;

namespace ZENTETOR.APP.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class HomePageViewModel : BaseViewModel
    {
        private ObservableCollection<string> _advertList;
        public ObservableCollection<string> AdvertList
        {
            get => _advertList;
            set
            {
                if (Equals(AdvertList, value))
                    return;
                _advertList = value;
                OnPropertyChanged(nameof(AdvertList));
            }
        }

        private ObservableCollection<TaskPoolServerModel> _taskList;
        /// <summary>
        /// 数据列表
        /// </summary>
        public ObservableCollection<TaskPoolServerModel> TaskList
        {
            get => _taskList;
            set
            {
                if (Equals(TaskList, value))
                    return;
                _taskList = value;
                OnPropertyChanged(nameof(TaskList));
            }
        }

        private Command<object> _itemSelectedCommand;
        /// <summary>
        /// ListView Item点击
        /// </summary>
        public Command<object> ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set
            {
                if (Equals(ItemSelectedCommand, value))
                    return;
                _itemSelectedCommand = value;
                OnPropertyChanged(nameof(ItemSelectedCommand));
            }
        }

        public HomePageViewModel()
        {
            // TaskList is created once here. GetData clears and refills this same instance rather
            // than assigning a new one, so bindings keep the same collection.
            TaskList = new ObservableCollection<TaskPoolServerModel>();
            ItemSelectedCommand = new Command<object>(OnItemClicked);
        }

        /// <summary>
        /// Anonymous users only get an alert. When the logged-in user owns the task and its Status
        /// is 2, a release page is opened with just the task Id. Otherwise an info page receives
        /// the whole model. A TaskType matching no case opens nothing in either branch.
        /// </summary>
        private async void OnItemClicked(object obj)
        {
            if (Settings.LoginUser == null)
            {
                await DialogUtil.AnonymousAlert();
                return;
            }
            //发布的任务列表跳转
            if (obj is TaskPoolServerModel taskDetail)
            {
                // The early return above guarantees Settings.LoginUser is non-null here.
                if (taskDetail.UserId == Settings.LoginUser.Id && taskDetail.Status == 2)
                {
                    if (taskDetail.TaskType == (int)TaskType.施工任务)
                        await ContentPage.Navigation.PushAsync(new ImplementTeamReleasePage(taskDetail.Id));
                    else if (taskDetail.TaskType == (int)TaskType.加工任务)
                        await ContentPage.Navigation.PushAsync(new ProcessingPlantReleasePage(taskDetail.Id));
                    else if (taskDetail.TaskType == (int)TaskType.厂家任务)
                        await ContentPage.Navigation.PushAsync(new ManufacturerReleasePage(taskDetail.Id));
                }
                else
                {
                    // 加工任务 maps to ProcessingPlantPage in this branch but to
                    // ProcessingPlantReleasePage in the owner branch.
                    switch (taskDetail.TaskType)
                    {
                        case (int)TaskType.施工任务:
                            await ContentPage.Navigation.PushAsync(new ImplementTeamTaskInfoPage(taskDetail));
                            break;
                        case (int)TaskType.厂家任务:
                            await ContentPage.Navigation.PushAsync(new ManufacturerTaskInfoPage(taskDetail));
                            break;
                        case (int)TaskType.加工任务:
                            await ContentPage.Navigation.PushAsync(new ProcessingPlantPage(taskDetail));
                            break;
                    }
                }
            }
        }

        public async Task InitData()
        {
            try
            {
                // If the network check fails, the method returns silently, so neither adverts nor
                // tasks are loaded.
                if (!await CheckBeforeConnection.Network())
                    return;

                var response = await WebApiClient.GET<List<string>>("api/webapp/getAdvert");
                // A failed advert check leaves AdvertList unchanged but still goes on to load the
                // task list.
                if (await WebApiClient.CheckResponse(response))
                {
                    AdvertList = new ObservableCollection<string>(response.Data);
                }
                await GetData();
            }
            catch (Exception e)
            {
                await DialogUtil.Alert(e.Message);
            }
        }

        /// <summary>
        /// 重新加载数据
        /// </summary>
        public override async void OnRefresh()
        {
            await GetData();
        }

        public async Task GetData()
        {
            try
            {
                LoadingUtil.Show("数据加载中...");
                // Both paging arguments are passed as 0 on every call; PageIndex and PageSize are
                // not used.
                var response = await WebApiClient.PostPager<TaskPoolServerModel>("/api/webapp/getTaskPool", 0, 0);

                if (await WebApiClient.CheckResponse(response))
                {
                    // If the check fails, the existing items stay. On success, Clear then one Add
                    // per item raises a collection notification for each step.
                    TaskList.Clear();
                    foreach (TaskPoolServerModel item in response.Data.Data)
                    {
                        TaskList.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                await DialogUtil.Alert(e.Message);
            }
            finally
            {
                // IsRefreshing goes back to false and the loader is hidden on success, on a failed
                // check and on an exception alike.
                IsRefreshing = false;
                LoadingUtil.Hide();
            }
        }

        public override void OnLoadMore(object obj)
        {
        }

        public override bool CanLoadMore(object obj)
        {
            // Returning false makes the base LoadMoreCommand, built with CanLoadMore, report that
            // it cannot execute.
            return false;
        }
    }
}
