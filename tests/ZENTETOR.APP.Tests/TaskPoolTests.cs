/*
 * Drives the running app against the in-process server to check the home page, the task lists, the
 * task detail pages and the accept, close, revoke and call actions. Publish creates tasks through
 * the server's HTTP API, then reads the new id back from the shared State under State.Sync. Task
 * reads a record the same way, so assertions see the server's own copy. Tests that need an
 * already-taken task skip the UI and set Status, ReceivedUserId and ReceivedPhone under that lock.
 * WaitPage polls the top page, so each step waits for navigation before the next command runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Syncfusion.XForms.EffectsView;
using Xamarin.Forms;
using Xunit;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.ViewModels;
using ZENTETOR.APP.ViewModels.TaskPool;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Views.ReleaseTask;
using ZENTETOR.APP.Views.TaskPool;
using ZENTETOR.Server;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    /// <summary>Home page, task lists, task details and the task actions.</summary>
    public class TaskPoolTests
    {
        /// <summary>
        /// Password for every account these tests register or log into.
        /// </summary>
        const string Password = "pw123456";

        // Publishes an open task over the server's HTTP API as the owner; returns its id.
        static long Publish(LoginUser owner, int type, string requirement)
        {
            // A fresh client is used for each publish and is disposed when Publish returns.
            using var http = new HttpClient();
            // TryAddWithoutValidation passes the owner's Authorization value through unparsed, so
            // the header is set whatever its format.
            http.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", owner.Authorization);
            // The type number is appended to ManufacturerContent so a detail page can be checked
            // for, e.g., 厂家概述1 on the type 1 task. Images points at an advert image on the test
            // server, so each task has one photo to show.
            var fields = new Dictionary<string, string>
            {
                ["Id"] = "0", ["TaskType"] = type.ToString(), ["Area"] = "广东省,深圳市,南山区", ["Requirement"] = requirement,
                ["RequiredTime"] = "2027-01-05 00:00:00", ["Phone"] = owner.Phone, ["ServiceScope"] = "1", ["InstallScope"] = "21",
                ["ManufacturerContent"] = "厂家概述" + type, ["Images"] = TestHost.Server + "adverts/advert1.png",
            };
            // Result blocks until the post completes. EnsureSuccessStatusCode throws on a
            // non-success reply, so a rejected publish fails here and not later in a WaitFor.
            http.PostAsync(TestHost.Server + "api/webapp/saveTaskPool", new FormUrlEncodedContent(fields)).Result.EnsureSuccessStatusCode();
            // Takes the owner's last task in State.Tasks, so it returns the new id only while
            // nothing else publishes for the same owner in between.
            lock (State.Sync) return State.Tasks.Last(t => t.UserId == owner.Id).Id;
        }

        /// <summary>
        /// Single throws if the id is missing or appears twice. The returned object is the live
        /// server record, so later reads see status changes and writes change the server's data.
        /// </summary>
        static TaskItem Task(long id) { lock (State.Sync) return State.Tasks.Single(t => t.Id == id); }

        /// <summary>
        /// Six hex digits of a new GUID keep each test's task text distinct, so WaitFor and tap do
        /// not hit another test's task.
        /// </summary>
        static string Unique(string what) => what + Guid.NewGuid().ToString("N").Substring(0, 6);

        static T WaitPage<T>() where T : Page
        {
            // 200 tries of 50 ms give about ten seconds before giving up.
            for (var i = 0; i < 200; i++)
            {
                if (Ui(() => Top) is T page) return page;
                Thread.Sleep(50);
            }
            // The failure message carries the current screen text, so a timeout shows where the
            // app actually is.
            throw new InvalidOperationException("expected " + typeof(T).Name + " but the screen is:" + Environment.NewLine + ScreenText);
        }

        // Starts the app logged in as the user with this phone (registered if new).
        static LoginUser StartAs(string phone)
        {
            // A first, fresh start lets LoginAs register or log in. The restart with keepData
            // brings the app up with that stored login.
            StartApp();
            var user = LoginAs(phone, Password);
            StartApp(keepData: true);
            return user;
        }

        [Fact]
        public void Home_WithoutLogin_ShowsAdvertsAndOpenTasks_PullReloads_TapAsksToLogin()
        {
            // The poster logs in only so it can publish. The next StartApp runs without keepData,
            // so the home page is seen logged out.
            StartApp();
            var poster = LoginAs(NewPhone(), Password);
            var first = Unique("首页任务");
            Publish(poster, 2, first);
            StartApp();
            WaitFor(first);
            var home = WaitPage<HomePage>();
            // The advert list holds one entry per seeded advert.
            Assert.Equal(State.Seed.Adverts.Count, Ui(() => ((HomePageViewModel)home.BindingContext).AdvertList.Count));

            var second = Unique("下拉任务");
            Publish(poster, 3, second);
            // The second task is published after the page has loaded, so it can appear only
            // through the pull refresh.
            Run("pull homeRefresh");
            WaitFor(second);

            // The answer is given before the tap, so it is in place when the login prompt asks.
            // Reaching 忘记密码 shows that the login page opened.
            Answer("y");
            Run("tap " + first);
            WaitOutput("用户登录后才能查看更多信息");
            WaitFor("忘记密码");
        }

        [Fact]
        public void TaskInfo_ShowsEachTypesDetails_AndPhotoOpensWithoutDelete()
        {
            StartApp();
            var poster = LoginAs(NewPhone(), Password);
            // One task per type 1 to 3, each with its own unique requirement text.
            var reqs = new[] { 1, 2, 3 }.Select(type => (type, req: Unique("详情" + type))).ToList();
            foreach (var (type, req) in reqs) Publish(poster, type, req);
            // The viewer is a second user, neither owner nor taker, so the info page must not
            // offer close or revoke.
            StartAs(NewPhone());
            var expected = new Dictionary<int, string[]>
            {
                [1] = new[] { "厂家任务", "厂家概述1" },
                [2] = new[] { "施工任务", "门窗加工", "住宅" },
                [3] = new[] { "加工任务", "服务范围", "门窗加工" },
            };
            foreach (var (type, req) in reqs)
            {
                WaitFor(req);
                Run("tap " + req);
                var screen = WaitFor("我要接单");
                // Besides the per-type texts, every page shows RW, the comma-separated Area with
                // spaces instead of commas, only the date part of RequiredTime, and the
                // requirement.
                foreach (var text in expected[type].Concat(new[] { "RW", "广东省 深圳市 南山区", "2027-01-05", req }))
                    Assert.Contains(text, screen);
                Assert.DoesNotContain("关闭任务", screen);
                Assert.DoesNotContain("撤销接单", screen);
                Run("back");
                WaitPage<HomePage>();
            }

            // reqs[1] is the type 2 task, whose detail page is ImplementTeamTaskInfoPage.
            Run("tap " + reqs[1].req);
            var info = WaitPage<ImplementTeamTaskInfoPage>();
            WaitFor("我要接单");
            // Touches the one effects view bound to an image item, which should open the image
            // popup.
            Ui(() => FindAll<SfEffectsView>(info).Single(e => e.BindingContext is Models.Client.ImageItemModel).SendTouchUp());
            var popup = WaitPage<ZENTETOR.APP.Controls.ShowImagePopupPage>();
            // Someone viewing another user's task gets no delete button in the popup.
            Assert.False(Ui(() => popup.FindByName<View>("deleteButton").IsVisible));
            Run("back");
            WaitPage<ImplementTeamTaskInfoPage>();
        }

        [Fact]
        public void TaskLists_LoadTenAtATime_LoadMore_EmptyView_Refresh()
        {
            var me = StartAs(NewPhone());
            // Twelve tasks is more than the page size of ten.
            foreach (var i in Enumerable.Range(1, 12)) Publish(me, 2, "我的任务" + i);
            Run("tab 2");
            var page = WaitPage<ListTaskPage>();
            var vm = Ui(() => (ListTaskPageViewModel)page.BindingContext);
            // The first load holds ten rows while TotalCount reports all twelve.
            Wait(() => vm.MyTaskList.Count == 10 && vm.TotalCount == 12);
            // The newest task is on the first page, so the list runs newest first.
            Assert.Contains("我的任务12", ScreenText);
            Assert.DoesNotContain("暂无记录", ScreenText);
            // This user has taken no task, so the second list shows its empty view.
            Run("tap 已接任务");
            WaitFor("暂无记录");
            Assert.True(Ui(() => vm.IsEmpty2));

            Run("tap 我的发布");
            // The failed load-more must leave the rows as they are, and the next scroll must load
            // the rest.
            WebApiClient.BaseUrl = TestHost.Server + "offline/";   // a failed load-more, then a retry
            Run("scroll lvMyTask");
            WaitOutput("[提示] 网络请求失败");
            WebApiClient.BaseUrl = TestHost.Server;
            Run("scroll lvMyTask");
            Wait(() => vm.MyTaskList.Count == 12);
            // The trailing newline makes this match 我的任务1 alone and not 我的任务10 to 12.
            Assert.Contains("我的任务1\n", ScreenText);
            // Twelve rows shown equals the total, so the load-more gate closes.
            Assert.False(Ui(() => vm.LoadMoreCommand.CanExecute(null)));

            Publish(me, 3, "我的任务13");
            Run("pull myTaskRefresh");
            WaitFor("我的任务13");
            // A refresh reloads from the first page, leaving ten rows and not thirteen.
            Assert.Equal(10, Ui(() => vm.MyTaskList.Count));
        }

        [Fact]
        public void AcceptTask_LeavesOpenList_ShowsInTakersList_AndPosterSeesTaker()
        {
            StartApp();
            var poster = LoginAs(NewPhone(), Password);
            var req = Unique("接单任务");
            var id = Publish(poster, 2, req);
            var taker = StartAs(NewPhone());
            WaitFor(req);
            Run("tap " + req);
            WaitFor("我要接单");
            Answer("y");
            Run("tap 我要接单");
            WaitOutput("[提示] 接单成功");
            WaitPage<HomePage>();
            // Accepting sets Status 3 on the server and records the taker's id.
            Assert.Equal((3, taker.Id), (Task(id).Status, Task(id).ReceivedUserId));

            Run("tab 2");
            var vm = Ui(() => (ListTaskPageViewModel)WaitPage<ListTaskPage>().BindingContext);
            Wait(() => vm.ReceivedTaskList.Any(t => t.Id == id));
            // A taken task leaves the open list.
            Assert.DoesNotContain(Ui(() => vm.DontTaskList.ToList()), t => t.Id == id);

            // The app restarts fresh so the poster can log in and see the taker's details.
            StartApp();
            LoginAs(poster.Phone, Password);
            StartApp(keepData: true);
            Run("tab 2");
            WaitFor(req);
            Run("tap " + req);
            var screen = WaitFor("接单人电话");
            Assert.Contains(taker.Phone, screen);
            Assert.Contains("撤销接单", screen);
        }

        [Fact]
        public void CloseTask_ByOwner_ClosesOnServer()
        {
            StartApp();
            var taker = LoginAs(NewPhone(), Password);
            var poster = StartAs(NewPhone());
            var req = Unique("待关闭");
            var id = Publish(poster, 1, req);
            // Marks the task as taken straight in server state instead of going through the accept
            // flow.
            lock (State.Sync) { Task(id).Status = 3; Task(id).ReceivedUserId = taker.Id; Task(id).ReceivedPhone = taker.Phone; }
            Run("tab 2");
            WaitFor(req);
            Run("tap " + req);
            WaitFor("关闭任务");
            Answer("y");
            Run("tap 关闭任务");
            WaitOutput("[提示] 任务已关闭");
            WaitPage<ListTaskPage>();
            // Closing moves the task to Status 4.
            Assert.Equal(4, Task(id).Status);
        }

        [Fact]
        public void RevokeTaker_AndCallTaker_FromOwnersInfoPage()
        {
            StartApp();
            var taker = LoginAs(NewPhone(), Password);
            var poster = StartAs(NewPhone());
            var req = Unique("撤销任务");
            var id = Publish(poster, 3, req);
            lock (State.Sync) { Task(id).Status = 3; Task(id).ReceivedUserId = taker.Id; Task(id).ReceivedPhone = taker.Phone; }
            Run("tab 2");
            WaitFor(req);
            Run("tap " + req);
            WaitFor("接单人电话");
            Answer("y");
            Run("tap 接单人电话");
            WaitOutput("dial " + taker.Phone);

            Answer("y");
            Run("tap 撤销接单");
            WaitOutput("[提示] 已撤销接单");
            WaitPage<ListTaskPage>();
            // Revoking returns the task to Status 2 and clears the taker. The cast to long? makes
            // both tuples the same type.
            Assert.Equal((2, (long?)null), (Task(id).Status, Task(id).ReceivedUserId));
        }

        [Fact]
        public void CallPoster_FromTakersInfoPage()
        {
            StartApp();
            var poster = LoginAs(NewPhone(), Password);
            var req = Unique("致电任务");
            var id = Publish(poster, 2, req);
            var taker = StartAs(NewPhone());
            lock (State.Sync) { Task(id).Status = 3; Task(id).ReceivedUserId = taker.Id; Task(id).ReceivedPhone = taker.Phone; }
            Run("tab 2");
            // The taker finds the task on the 已接任务 list.
            Run("tap 已接任务");
            WaitFor(req);
            Run("tap " + req);
            WaitFor("发布人电话");
            Answer("y");
            Run("tap 发布人电话");
            WaitOutput("dial " + poster.Phone);
        }

        [Fact]
        public void ChangingTab_ReturnsEveryStackToItsRoot_WhichAppearsWhenItsTabIsShown()
        {
            StartApp();
            var poster = LoginAs(NewPhone(), Password);
            var req = Unique("切换任务");
            Publish(poster, 2, req);
            StartAs(NewPhone());
            WaitFor(req);
            var home = WaitPage<HomePage>();
            // Counts how often the home page appears. The handler is added on the UI thread.
            var appeared = 0;
            Ui(() => home.Appearing += (s, e) => appeared++);
            Run("tap " + req);
            WaitPage<ImplementTeamTaskInfoPage>();
            Run("tab 3");
            WaitFor("个人信息");
            // The count is read before switching back, so exactly one new appearance can be
            // checked.
            var before = Ui(() => appeared);
            Run("tab 0");
            Wait(() => appeared == before + 1, "the home page appearing when its tab is shown");
            // After the switch, every tab's NavigationPage is back to a stack of one page.
            Assert.All(Ui(() => ((TabbedPage)Application.Current.MainPage).Children.Cast<NavigationPage>().Select(n => n.Navigation.NavigationStack.Count).ToList()),
                count => Assert.Equal(1, count));
        }

        // Rules

        // The routes no other test takes: my open processing task opens its edit page, an unknown type opens nothing.
        [Fact]
        public void OnItemClicked_RoutesByLoginOwnerStatusAndType()
        {
            var me = StartAs(NewPhone());
            var home = WaitPage<HomePage>();
            var vm = Ui(() => (HomePageViewModel)home.BindingContext);
            // Two routes. The user's own open type 3 task opens ProcessingPlantReleasePage.
            // Another user's type 4 task opens nothing, so HomePage stays on top.
            foreach (var (owner, type, page) in new[] { (me.Id, 3, typeof(ProcessingPlantReleasePage)), (me.Id + 1, 4, typeof(HomePage)) })
            {
                Ui(() => vm.ItemSelectedCommand.Execute(new TaskPoolServerModel { UserId = owner, Status = 2, TaskType = type, Images = "" }));
                Wait(() => Top.GetType() == page);
                // Pops back without animation so the next case starts from the home page.
                Ui(() => home.Navigation.PopToRootAsync(false));
            }
        }

        [Fact]
        public void LoadMoreGates_OpenOnlyWhileTheServerTotalExceedsTheRowsShown()
        {
            // Built directly, with no page, so only the gate logic is under test.
            var vm = new ListTaskPageViewModel();
            var gates = new (Action<long> total, System.Collections.ObjectModel.ObservableCollection<TaskPoolServerModel> list, System.Windows.Input.ICommand command)[]
            {
                (t => vm.TotalCount = t, vm.MyTaskList, vm.LoadMoreCommand),
                (t => vm.TotalCount2 = t, vm.ReceivedTaskList, vm.LoadMoreCommand2),
                (t => vm.TotalCount3 = t, vm.DontTaskList, vm.LoadMoreCommand3),
            };
            foreach (var (total, list, command) in gates)
            {
                // With zero rows and a zero total, the gate starts closed.
                Assert.False(command.CanExecute(null));
                // Ten rows against a total of 11 opens the gate. The eleventh row matches the
                // total and closes it.
                total(11);
                for (var i = 0; i < 10; i++) list.Add(new TaskPoolServerModel());
                Assert.True(command.CanExecute(null));
                list.Add(new TaskPoolServerModel());
                Assert.False(command.CanExecute(null));
            }
        }

        // The case no other test opens: the owner's own open task shows both submit and close; empty image entries drop.
        [Fact]
        public void TaskInfoVisibility_FollowsStatusOwnerAndTaker()
        {
            StartApp();
            // Login id 7 equals the task's UserId, which makes the viewer the owner.
            Settings.LoginUser = new LoginUser { Id = 7 };
            var mineOpen = new TaskInfoPageViewModel(new TaskPoolServerModel { UserId = 7, Status = 2, TaskType = 2, Images = "a,,b," });
            // "a,,b," splits into a, an empty entry, b and another empty entry. The empty entries
            // drop, leaving 2 images.
            Assert.Equal((true, true, false, 2), (mineOpen.SubmitVisible, mineOpen.CloseTaskVisible, mineOpen.CallReceivedPhoneVisible, mineOpen.Images.Count));
        }

        /// <summary>
        /// Walks LogicalChildren depth first and gathers matches at every depth below root, leaving
        /// out root itself.
        /// </summary>
        static IEnumerable<T> FindAll<T>(Element root) where T : Element =>
            root.LogicalChildren.SelectMany(c => (c is T t ? new[] { t } : Enumerable.Empty<T>()).Concat(FindAll<T>(c)));
    }
}
