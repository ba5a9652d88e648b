/*
 * Backs a task page that shows three separately paged task lists, each filled from its own server
 * endpoint. The first list uses the paging, total, refresh and empty members inherited from
 * BaseViewModel, and the other two use the members suffixed 2 and 3. A full reload sets the list's
 * page to 0, fetches through the matching Get…Data method and replaces the collection. Load more
 * raises the page, fetches again and appends the rows, and is offered only while the server total
 * exceeds the rows held. Selecting a row opens a release page or an info page, chosen by owner,
 * status and task type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.Views.ReleaseTask;
using ZENTETOR.APP.Views.TaskPool;
using Xamarin.Forms;
using ZENTETOR.APP.Models.Enums;

namespace ZENTETOR.APP.ViewModels.TaskPool
{
    /// <summary>
    /// 任务池/任务
    /// </summary>
    public class ListTaskPageViewModel : BaseViewModel
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        private int pageIndex2;

        /// <summary>
        /// Page number sent with the second list's request, starting at 0. OnLoadReceivedTask
        /// resets it to 0 and OnLoadMore2 raises it before fetching. Like every setter here,
        /// assigning the current value raises no PropertyChanged.
        /// </summary>
        public int PageIndex2
        {
            get => pageIndex2;
            set
            {
                if(pageIndex2==value){ return;}
                pageIndex2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 每页条数
        /// </summary>
        private int pageSize2;

        /// <summary>
        /// Rows requested per page for the second list; the constructor sets it to 10.
        /// </summary>
        public int PageSize2
        {
            get => pageSize2;
            set
            {
                if(pageSize2==value){ return;}
                pageSize2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 下拉刷新
        /// </summary>
        private bool isRefreshing2;

        /// <summary>
        /// Set true by OnRefresh2 and set back to false in the finally blocks of both
        /// OnLoadReceivedTask and GetReceivedTaskPoolData, so the spinner stops even when loading
        /// returns early or fails.
        /// </summary>
        public bool IsRefreshing2
        {
            get => isRefreshing2;
            set { if(isRefreshing2==value){ return;} isRefreshing2 = value; OnPropertyChanged();}
        }

        /// <summary>
        /// Updated only after a full reload of the second list; load more never changes it.
        /// </summary>
        private bool isEmpty2;

        /// <summary>
        /// 空数据
        /// </summary>
        public bool IsEmpty2
        {
            get => isEmpty2;
            set
            {
                if(isEmpty2==value){ return;}
                isEmpty2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Server-reported total for the second list, taken from response.Data.Total on each
        /// successful fetch and compared with ReceivedTaskList.Count by CanLoadMore2.
        /// </summary>
        private long totalCount2;

        /// <summary>
        /// 总数量
        /// </summary>
        public long TotalCount2
        {
            get => totalCount2;
            set
            {
                if (totalCount2 == value) { return; }
                totalCount2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        private int pageIndex3;

        /// <summary>
        /// Page number for the third list, handled the same way as PageIndex2 but by OnLoadDontTask
        /// and OnLoadMore3.
        /// </summary>
        public int PageIndex3
        {
            get => pageIndex3;
            set
            {
                if (pageIndex3 == value) { return; }
                pageIndex3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 每页条数
        /// </summary>
        private int pageSize3;

        /// <summary>
        /// Rows per page for the third list, set to 10 in the constructor.
        /// </summary>
        public int PageSize3
        {
            get => pageSize3;
            set
            {
                if (pageSize3 == value) { return; }
                pageSize3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 下拉刷新
        /// </summary>
        private bool isRefreshing3;

        /// <summary>
        /// Set true by OnRefresh3 and set back to false in the finally blocks of OnLoadDontTask and
        /// GetDontTaskPoolData.
        /// </summary>
        public bool IsRefreshing3
        {
            get => isRefreshing3;
            set { if (isRefreshing3 == value) { return; } isRefreshing3 = value; OnPropertyChanged(); }
        }

        private bool isEmpty3;

        /// <summary>
        /// 空数据
        /// </summary>
        public bool IsEmpty3
        {
            get => isEmpty3;
            set
            {
                if (isEmpty3 == value) { return; }
                isEmpty3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Server-reported total for the third list, read by CanLoadMore3.
        /// </summary>
        private long totalCount3;

        /// <summary>
        /// 总数量
        /// </summary>
        public long TotalCount3
        {
            get => totalCount3;
            set
            {
                if (totalCount3 == value) { return; }
                totalCount3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 刷新命令
        /// </summary>
        Command refreshCommand2;
        /// <summary>
        /// Bound to pull-to-refresh of the second list and runs OnRefresh2.
        /// </summary>
        public Command RefreshCommand2
        {
            get => refreshCommand2;
            set
            {
                if (Equals(refreshCommand2, value)) return;
                refreshCommand2 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 加载更多Command
        /// </summary>
        Command<object> loadMoreCommand2;
        /// <summary>
        /// Bound to load more of the second list. Its parameter must be the SfListView, or
        /// OnLoadMore2 does nothing, and CanLoadMore2 decides whether it can run.
        /// </summary>
        public Command<object> LoadMoreCommand2
        {
            get => loadMoreCommand2;
            set
            {
                if (Equals(loadMoreCommand2, value)) return;
                loadMoreCommand2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 刷新命令
        /// </summary>
        Command refreshCommand3;
        public Command RefreshCommand3
        {
            get => refreshCommand3;
            set
            {
                if (Equals(refreshCommand3, value)) return;
                refreshCommand3 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 加载更多Command
        /// </summary>
        Command<object> loadMoreCommand3;
        /// <summary>
        /// Load-more command for the third list, paired with OnLoadMore3 and CanLoadMore3.
        /// </summary>
        public Command<object> LoadMoreCommand3
        {
            get => loadMoreCommand3;
            set
            {
                if (Equals(LoadMoreCommand3, value)) return;
                loadMoreCommand3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 任务池列表
        /// </summary>
        private ObservableCollection<TaskPoolServerModel> myTaskList;


        /// <summary>
        /// Rows of the first list. A reload assigns a new collection and load more adds to the
        /// current one, so bindings depend on the PropertyChanged this setter raises.
        /// </summary>
        public ObservableCollection<TaskPoolServerModel> MyTaskList
        {
            get => myTaskList;
            set
            {
                if (Equals(myTaskList, value)) return;
                myTaskList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 已接任务
        /// </summary>
        private ObservableCollection<TaskPoolServerModel> receivedTaskList;
        /// <summary>
        /// Rows of the second list, replaced on reload and appended to by OnLoadMore2.
        /// </summary>
        public ObservableCollection<TaskPoolServerModel> ReceivedTaskList
        {
            get => receivedTaskList;
            set
            {
                if (Equals(receivedTaskList, value)) return;
                receivedTaskList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 已分配任务
        /// </summary>
        private ObservableCollection<TaskPoolServerModel> dontTaskList;

        /// <summary>
        /// Rows of the third list, replaced on reload and appended to by OnLoadMore3.
        /// </summary>
        public ObservableCollection<TaskPoolServerModel> DontTaskList
        {
            get => dontTaskList;
            set
            {
                if (Equals(dontTaskList, value)) return;
                dontTaskList = value;
                OnPropertyChanged();
            }
        }



        /// <summary>
        /// 选择 ITEM 命令
        /// </summary>
        private Command<object> itemSelectedCommand;

        /// <summary>
        /// Runs OnItemClicked with the tapped row.
        /// </summary>
        public Command<object> ItemSelectedCommand
        {
            get => itemSelectedCommand;
            set
            {
                if (Equals(itemSelectedCommand, value)) return;
                itemSelectedCommand = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Collections are created before the commands, so the can-load-more checks compare against
        /// a count of 0 rather than a null list until the first load.
        /// </summary>
        public ListTaskPageViewModel()
        {
            PageSize = 10;
            PageSize2 = 10;
            PageSize3 = 10;
            MyTaskList = new ObservableCollection<TaskPoolServerModel>();
            ReceivedTaskList = new ObservableCollection<TaskPoolServerModel>();
            DontTaskList = new ObservableCollection<TaskPoolServerModel>();
            ItemSelectedCommand = new Command<object>(OnItemClicked);
            LoadMoreCommand2 = new Command<object>(OnLoadMore2, CanLoadMore2);
            LoadMoreCommand3 = new Command<object>(OnLoadMore3, CanLoadMore3);
            RefreshCommand2 = new Command(OnRefresh2);
            RefreshCommand3 = new Command(OnRefresh3);
        }

        /// <summary>
        /// Offers more rows while the server total exceeds the rows held. For example, a total of
        /// 25 with 20 rows gives true, and 25 with 25 gives false. A null list counts as 0.
        /// </summary>
        private bool CanLoadMore3(object arg)
        {
            return TotalCount3 > (DontTaskList?.Count ?? 0);
        }

        /// <summary>
        /// Same rule for the second list: TotalCount2 against ReceivedTaskList.Count.
        /// </summary>
        private bool CanLoadMore2(object arg)
        {
            return TotalCount2 > (ReceivedTaskList?.Count ?? 0);
        }

        /// <summary>
        /// 已分配（下拉刷新）
        /// </summary>
        private async void OnRefresh3()
        {
            // Raises the spinner first; OnLoadDontTask lowers it in its finally block.
            IsRefreshing3 = true;
            await OnLoadDontTask();
        }
        /// <summary>
        /// 已接任务（下拉刷新）
        /// </summary>
        private async void OnRefresh2()
        {
            // Raises the spinner, then reloads the second list from page 0.
            IsRefreshing2 = true;
            await OnLoadReceivedTask();
        }

        /// <summary>
        /// 已分配（加载更多）
        /// </summary>
        /// <param name="obj"></param>
        private async void OnLoadMore3(object obj)
        {
            // Only an SfListView argument is handled, because its IsBusy flag shows the footer
            // indicator during the fetch.
            if (obj is Syncfusion.ListView.XForms.SfListView listView)
            {
                listView.IsBusy = true;
                try
                {
                    // The third list's page goes up before the fetch so the request asks for the
                    // next page. It goes back down when no rows return, so the next attempt asks
                    // for the same page.
                    PageIndex3++;
                    var data = await GetDontTaskPoolData();
                    if (data.Count == 0)
                        PageIndex3--;
                    // Rows are appended one at a time to the existing collection, so the bound
                    // list grows without a reset.
                    foreach (var item in data)
                    {
                        DontTaskList.Add(item);
                    }
                }
                catch (Exception e)
                {
                    await DialogUtil.Alert(e.Message);
                }
                finally
                {
                    // Clearing IsBusy in finally ends the indicator whether the fetch succeeded,
                    // returned nothing or threw.
                    listView.IsBusy = false;
                }
            }
        }
        /// <summary>
        /// 已接任务（加载更多）
        /// </summary>
        /// <param name="obj"></param>
        private async void OnLoadMore2(object obj)
        {
            // Second-list counterpart of OnLoadMore3, driving PageIndex2, GetReceivedTaskPoolData
            // and ReceivedTaskList.
            if(obj is Syncfusion.ListView.XForms.SfListView listView)
            {
                listView.IsBusy = true;
                try
                {
                    PageIndex2++;
                    var data = await GetReceivedTaskPoolData();
                    if (data.Count == 0)
                        PageIndex2--;
                    foreach (var item in data)
                    {
                        ReceivedTaskList.Add(item);
                    }
                }
                catch (Exception e)
                {
                    await DialogUtil.Alert(e.Message);
                }
                finally
                {
                    listView.IsBusy = false;
                }
            }
        }
        /// <summary>
        /// Arguments that are not TaskPoolServerModel are ignored.
        /// </summary>
        private async void OnItemClicked(object obj)
        {
            if (obj is TaskPoolServerModel item)
            {
                // A row owned by the logged-in user with status 2 opens a release page, which
                // receives only the task id. Any other row opens an info page that receives the
                // whole row.
                if (item.UserId == Settings.LoginUser.Id && item.Status == 2)
                {
                    // 加载
                    if (item.TaskType == (int)TaskType.施工任务)
                    {
                        await ContentPage.Navigation.PushAsync(new ImplementTeamReleasePage(item.Id));
                    }
                    else if (item.TaskType == (int)TaskType.加工任务)
                    {
                        await ContentPage.Navigation.PushAsync(new ProcessingPlantReleasePage(item.Id));
                    }
                    else if (item.TaskType == (int)TaskType.厂家任务)
                    {
                        await ContentPage.Navigation.PushAsync(new ManufacturerReleasePage(item.Id));
                    }
                }
                else
                {
                    // Task types matching no case open nothing.
                    switch (item.TaskType)
                    {
                        case (int)TaskType.施工任务:
                            await ContentPage.Navigation.PushAsync(new ImplementTeamTaskInfoPage(item));
                            break;
                        case (int)TaskType.厂家任务:
                            await ContentPage.Navigation.PushAsync(new ManufacturerTaskInfoPage(item));
                            break;
                        case (int)TaskType.加工任务:
                            await ContentPage.Navigation.PushAsync(new ProcessingPlantPage(item));
                            break;
                        default:
                            break;
                    }
                }
            }
        }



        /// <summary>
        /// 获取（我的）任务池数据
        /// </summary>
        /// <returns></returns>
        public async Task OnLoadMyTask(bool firstLoad = false)
        {
            // Reloads the first list from page 0 and replaces its collection. firstLoad is passed
            // through so the loading overlay can be skipped on the initial load.
            try
            {
                // Without a logged-in user, a prompt is shown and nothing is fetched.
                if (Settings.LoginUser == null)
                {
                    await DialogUtil.AnonymousAlert();
                    return;
                }
                // When the connection check fails, the method returns at once and the current rows
                // are kept, because the clear comes after this check.
                if (!(await CheckBeforeConnection.Check()))
                {
                    return;
                }
                // The old rows are cleared first, so the bound list empties while the request is
                // in flight.
                MyTaskList?.Clear();
                // The page is reset before the fetch because GetMyTaskPoolData reads PageIndex
                // when it builds the request.
                PageIndex = 0;
                var tasks = await GetMyTaskPoolData(firstLoad);
                MyTaskList = new ObservableCollection<TaskPoolServerModel>(tasks);

                // Set only here, after the new collection is in place; an empty result, including
                // a failed fetch, shows the empty state.
                IsEmpty = !MyTaskList.Any();
            }
            catch
            {
                // Any exception ends the reload silently; fetch errors were already shown by
                // GetMyTaskPoolData.
                return;
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// 获取已接任务数据
        /// </summary>
        /// <returns></returns>
        public async Task OnLoadReceivedTask(bool firstLoad = false)
        {
            // Same reload sequence for the second list, using PageIndex2, GetReceivedTaskPoolData,
            // ReceivedTaskList and IsEmpty2.
            try
            {
                if (Settings.LoginUser == null)
                {
                    await DialogUtil.AnonymousAlert();
                    return;
                }
                if (!(await CheckBeforeConnection.Check()))
                {
                    return;
                }
                ReceivedTaskList?.Clear();
                PageIndex2 = 0;
                var tasks = await GetReceivedTaskPoolData(firstLoad);
                ReceivedTaskList = new ObservableCollection<TaskPoolServerModel>(tasks);
                IsEmpty2 = !ReceivedTaskList.Any();
            }
            catch
            {
                return;
            }
            finally
            {
                IsRefreshing2 = false;
            }
        }
        /// <summary>
        /// 获取已分配 数据
        /// </summary>
        /// <returns></returns>
        public async Task OnLoadDontTask(bool firstLoad = false)
        {
            // Same reload sequence for the third list, using PageIndex3, GetDontTaskPoolData,
            // DontTaskList and IsEmpty3.
            try
            {
                if (Settings.LoginUser == null)
                {
                    await DialogUtil.AnonymousAlert();
                    return;
                }
                if (!(await CheckBeforeConnection.Check()))
                {
                    return;
                }
                DontTaskList?.Clear();
                PageIndex3 = 0;
                var tasks = await GetDontTaskPoolData(firstLoad);
                DontTaskList = new ObservableCollection<TaskPoolServerModel>(tasks);
                IsEmpty3 = !DontTaskList.Any();
            }
            catch
            {
                return;
            }
            finally
            {
                IsRefreshing3 = false;
            }
        }

        /// <summary>
        /// 任务池列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<TaskPoolServerModel>> GetMyTaskPoolData(bool firstLoad = false)
        {
            // Fetches one page of the first list at the current PageIndex and PageSize and records
            // the server total. It returns the page's rows, or an empty list when the user is not
            // logged in, the response fails its check, or an exception occurs, and callers read an
            // empty result as no rows.
            try
            {
                if (Settings.LoginUser == null)
                {
                    await DialogUtil.AnonymousAlert();
                    return new List<TaskPoolServerModel>();
                }
                // The loading overlay appears except on a first load, and the finally block hides
                // it under the same condition, so each Show is matched by one Hide.
                if (!firstLoad)
                {
                    LoadingUtil.Show("数据加载中...");
                }
                var response = await WebApiClient.PostPager<TaskPoolServerModel>("/api/webapp/getMyTaskPool", PageIndex, PageSize);
                if (await WebApiClient.CheckResponse(response))
                {
                    // The total is stored only on a successful response, so a failed request
                    // leaves the previous value for CanLoadMore.
                    TotalCount = response.Data.Total;
                    return response.Data.Data;

                }
                return new List<TaskPoolServerModel>();
            }
            catch (Exception e)
            {
                // The exception message is shown here and an empty list is returned, so OnLoadMore
                // moves the page back.
                await DialogUtil.Alert(e.Message);
                return new List<TaskPoolServerModel>();
            }
            finally
            {
                // The refresh flag is cleared here as well as in OnLoadMyTask, so load more also
                // ends any pull-to-refresh spinner.
                IsRefreshing = false;
                if (!firstLoad)
                {
                    LoadingUtil.Hide();
                }
            }
        }
        /// <summary>
        /// 已接任务列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<TaskPoolServerModel>> GetReceivedTaskPoolData(bool firstLoad = false)
        {
            try
            {
                if (Settings.LoginUser == null)
                {
                    await DialogUtil.AnonymousAlert();
                    return new List<TaskPoolServerModel>();
                }
                if (!firstLoad)
                {
                    LoadingUtil.Show("数据加载中...");
                }
                // The second list uses its own endpoint, page and size, and stores its total in
                // TotalCount2.
                var response = await WebApiClient.PostPager<TaskPoolServerModel>("/api/webapp/getReceivedTaskPool", PageIndex2, PageSize2);
                if (await WebApiClient.CheckResponse(response))
                {
                    TotalCount2 = response.Data.Total;
                    return response.Data.Data;

                }
                return new List<TaskPoolServerModel>();
            }
            catch (Exception e)
            {
                await DialogUtil.Alert(e.Message);
                return new List<TaskPoolServerModel>();
            }
            finally
            {
                IsRefreshing2 = false;
                if (!firstLoad)
                {
                    LoadingUtil.Hide();
                }
            }
        }
        /// <summary>
        /// Third-list fetch, with the same rules as GetMyTaskPoolData, using PageIndex3, PageSize3
        /// and TotalCount3.
        /// </summary>
        public async Task<List<TaskPoolServerModel>> GetDontTaskPoolData(bool firstLoad = false)
        {
            try
            {
                if (Settings.LoginUser == null)
                {
                    await DialogUtil.AnonymousAlert();
                    return new List<TaskPoolServerModel>();
                }
                if (!firstLoad)
                {
                    LoadingUtil.Show("数据加载中...");
                }
                var response = await WebApiClient.PostPager<TaskPoolServerModel>("/api/webapp/getDontTaskPool", PageIndex3, PageSize3);
                if (await WebApiClient.CheckResponse(response))
                {
                    TotalCount3 = response.Data.Total;
                    return response.Data.Data;

                }
                return new List<TaskPoolServerModel>();
            }
            catch (Exception e)
            {
                await DialogUtil.Alert(e.Message);
                return new List<TaskPoolServerModel>();
            }
            finally
            {
                IsRefreshing3 = false;
                if (!firstLoad)
                {
                    LoadingUtil.Hide();
                }
            }
        }

        /// <summary>
        /// Load more for the first list. It only runs when given the SfListView, whose IsBusy flag
        /// stays on for the whole fetch.
        /// </summary>
        public override async void OnLoadMore(object obj)
        {
            if (obj is Syncfusion.ListView.XForms.SfListView listView)
            {
                listView.IsBusy = true;
                try
                {
                    // The page number goes up before the fetch, so the request asks for the next
                    // page, and back down when no row came (a failed fetch), so a retry asks for it
                    // again. With PageSize 10 and a reload starting at page 0, the first load-more
                    // asks for page 1.
                    PageIndex++;
                    var data = await GetMyTaskPoolData();
                    if (data.Count == 0)
                        PageIndex--;
                    foreach (var item in data)
                    {
                        MyTaskList.Add(item);
                    }
                }
                catch (Exception e)
                {
                    await DialogUtil.Alert(e.Message);
                }
                finally
                {
                    listView.IsBusy = false;
                }
            }
        }

        /// <summary>
        /// For example, when TotalCount is 12 and MyTaskList holds 10 rows, this gives true; after
        /// the next page adds 2 rows, it gives false.
        /// </summary>
        public override bool CanLoadMore(object obj)
        {
            return TotalCount > (MyTaskList?.Count ?? 0);
        }

        /// <summary>
        /// Raises IsRefreshing, then reloads the first list from page 0 through OnLoadMyTask.
        /// </summary>
        public override async void OnRefresh()
        {
            IsRefreshing = true;
            await OnLoadMyTask();
        }
    }
}
