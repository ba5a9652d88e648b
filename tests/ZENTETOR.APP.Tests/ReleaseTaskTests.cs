/*
 * Drives the task release flow through the running app and checks what the in-process server
 * stored in State, always read under State.Sync. Most tests log in a fresh user of a chosen
 * FixedRole and restart with that login kept. They then tap, type and pick on the release forms,
 * and TasksOf reads back the tasks stored for that phone. AddTask puts tasks straight into State
 * for the edit test. The last two tests build a ReleaseTaskPageViewModel directly and run its
 * SubmitCommand to see which validation rules apply.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xunit;
using ZENTETOR.APP.Models.Client;
using ZENTETOR.APP.ViewModels.ReleaseTask;
using ZENTETOR.APP.Views.Account;
using ZENTETOR.APP.Views.ReleaseTask;
using ZENTETOR.Server;
using static ZENTETOR.APP.Tests.TestHost;
using ZENTETOR.APP.Models.Enums;

namespace ZENTETOR.APP.Tests
{
    public class ReleaseTaskTests
    {
        const string Password = "a123456";

        /// <summary>
        /// Logs a fresh phone in with the given role, then restarts with keepData so the app opens
        /// already logged in as that user. Returns the phone for TasksOf and for screen checks.
        /// </summary>
        static string StartAs(FixedRole role)
        {
            var phone = NewPhone();
            StartApp();
            LoginAs(phone, Password, role);
            StartApp(keepData: true);
            return phone;
        }

        /// <summary>
        /// Single throws unless exactly one user has this phone. The read holds State.Sync, the
        /// same lock AddTask takes when it adds a task.
        /// </summary>
        static TaskItem[] TasksOf(string phone)
        {
            lock (State.Sync)
            {
                var id = State.Users.Single(u => u.Phone == phone).Id;
                return State.Tasks.Where(t => t.UserId == id).ToArray();
            }
        }

        /// <summary>
        /// Casts the top page's BindingContext, so it throws unless a page bound to a
        /// ReleaseTaskPageViewModel is on top.
        /// </summary>
        static ReleaseTaskPageViewModel Form => Ui(() => (ReleaseTaskPageViewModel)Top.BindingContext);

        // Fills a release form: the options by tapping, region, date, the owner switch, requirement and a camera photo.
        static void Fill(string requirement, params string[] options)
        {
            foreach (var option in options) Run("tap " + option);
            Run("pick ChinaProvincePicker 北京市");
            Run("pick ChinaProvinceCityPicker 北京市");
            Run("pick ChinaProvinceCityAreaPicker 东城区");
            Run("pick datePicker 2027-01-05");
            Run("type RequirementEditor " + requirement);
            Run("tap OwnerSwitch");
            Run("tap CapturePhotoButton");
            // Waits for exactly one image, so Fill only suits a form that has no photos yet.
            Wait(() => Form.Images.Count == 1, "camera photo");
        }

        [Fact]
        public void ChooseKind_AnonymousLogsIn_NonVipGoesToProfile_VipOpensReleasePage()
        {
            StartApp();
            Run("tab 1");
            // WaitFor returns the screen text it found. That text must not offer the manufacturer
            // task on this tab.
            Assert.DoesNotContain("发布厂家任务", WaitFor("发布施工任务"));
            // An anonymous user is asked to log in, and y leads to the LoginPage.
            Answer("y");
            Run("tap 发布加工任务");
            WaitOutput("用户登录后才能查看更多信息");
            Wait(() => Top is LoginPage, "login page");

            // A registered-only account is refused with the VIP prompt and sent to the profile
            // tab, index 3 of the TabbedPage.
            var phone = StartAs(FixedRole.仅注册账号);
            Run("tab 1");
            Run("tap 发布加工任务");
            WaitOutput("完善个人信息成为VIP会员后方可发布任务");
            Wait(() => ((TabbedPage)Application.Current.MainPage).CurrentPage == ((TabbedPage)Application.Current.MainPage).Children[3], "tab 3");
            WaitFor(phone); // the profile has loaded (it stores the login it reads)

            // A 施工队 user passes the check, and the implement team release page opens with options
            // such as 住宅.
            StartAs(FixedRole.施工队);
            Run("tab 1");
            Run("tap 发布施工任务");
            WaitFor("住宅");
            Assert.IsType<ImplementTeamReleasePage>(Ui(() => Top));
        }

        [Fact]
        public void Publish_ProcessingPlantAndImplementTeamTasks_ShowOnHomeAndMyTasks()
        {
            var phone = StartAs(FixedRole.加工厂);
            Run("tab 1");
            Run("tap 发布加工任务");
            WaitFor("门窗加工");
            // Submitting the empty form fails validation, names the missing requirement and stores
            // nothing.
            Run("tap SubmitButton");
            WaitOutput("验证没用通过，请检查信息是否填写完整。");
            Assert.Contains("需求内容不能为空", ScreenText);
            Assert.Empty(TasksOf(phone));

            Fill("加工需求" + phone, "门窗加工", "型材切割");
            // The phone entry is prefilled with the logged-in phone.
            Assert.Contains("Entry [PhoneEntry] " + phone, ScreenText);
            Answer("y");
            Run("tap SubmitButton");
            WaitOutput("发布成功");
            WaitFor("完善个人信息后成为VIP会员就可以发布任务");
            var task = Assert.Single(TasksOf(phone));
            // A worked case: TaskType 3 and Status 2, and the taps on 门窗加工 and 型材切割 stored as
            // "1,3". Names and codes are joined by commas in province, city, area order, Owner is
            // true from the switch, and the date is the picked 2027-01-05.
            Assert.Equal((3, 2, "1,3", "北京市,北京市,东城区", "110000,110100,110101", phone, true, new DateTime(2027, 1, 5)),
                (task.TaskType, task.Status, task.ServiceScope, task.Area, task.AreaCode, task.Phone, task.Owner, task.RequiredTime.Value.Date));
            // The uploaded photo's stored address starts with the server's base address.
            Assert.StartsWith(TestHost.Server, task.Images);

            Run("tap 发布施工任务");
            WaitFor("住宅");
            Fill("施工需求" + phone, "门窗安装", "住宅");
            // Two files with the same name, joined by ";", are both added beside the camera photo,
            // making three. All three stored addresses must still be distinct.
            Answer($"{NewFile("same.png")};{NewFile("same.png")}");
            Run("tap PickPhotoButton");
            Wait(() => Form.Images.Count == 3, "two photos of one name");
            Answer("y");
            Run("tap SubmitButton");
            WaitOutput("发布成功");
            WaitFor("完善个人信息后成为VIP会员就可以发布任务");
            task = TasksOf(phone).Single(t => t.TaskType == 2);
            // Tapping 门窗安装 and 住宅 is stored as ServiceScope "11" and InstallScope "21".
            Assert.Equal(("11", "21", 3), (task.ServiceScope, task.InstallScope, task.Images.Split(',').Distinct().Count()));

            // The implement team task must show on the home tab, and the processing task on the
            // task list tab.
            Run("tab 0");
            WaitFor("施工需求" + phone);
            Run("tab 2");
            WaitFor("加工需求" + phone);
        }

        [Fact]
        public void Photos_CameraAndPicker_LimitTen_SkipDuplicates_DeleteFromPopup()
        {
            StartAs(FixedRole.加工厂);
            Run("tab 1");
            Run("tap 发布加工任务");
            WaitFor("门窗加工");
            // Makes eleven files, release0.jpg to release10.jpg, one more than the ten-photo
            // limit.
            var files = Enumerable.Range(0, 11).Select(i => NewFile($"release{i}.jpg")).ToArray();

            Run("tap CapturePhotoButton");
            Wait(() => Form.Images.Count == 1, "camera photo");
            // With the camera photo counted, files[0] twice plus files[1] adds only two, so the
            // count reaches 3.
            Answer($"{files[0]};{files[0]};{files[1]}");
            Run("tap PickPhotoButton");
            Wait(() => Form.Images.Count == 3, "duplicate skipped");
            // Nine more files are offered but only seven fit, so the count stops at 10.
            Answer(string.Join(";", files.Skip(2)));
            Run("tap PickPhotoButton");
            Wait(() => Form.Images.Count == 10, "picker stops at ten");
            Run("tap CapturePhotoButton");
            WaitOutput("最多只能上传10张图片");

            var first = Form.Images[0].Path;
            Run("tap SfEffectsView#1");
            WaitFor("deleteButton");
            Run("tap deleteButton");
            // Deleting from the popup must drop the first photo's path from both Images and
            // DataModel.Images, leaving 9.
            Wait(() => Form.Images.Count == 9 && !Form.DataModel.Images.Value.Contains(first), "photo removed");
        }

        [Fact]
        public void EditMyOpenTask_LoadsItAndKeepsItsId_ManufacturerTaskOpensItsPage()
        {
            var phone = StartAs(FixedRole.施工队);
            long userId;
            lock (State.Sync) userId = State.Users.Single(u => u.Phone == phone).Id;
            // Puts a type 2 owner task and a type 1 task straight into State, without going
            // through the app.
            var task = AddTask(userId, 2, "待改需求" + phone, owner: true);
            var manufacturer = AddTask(userId, 1, "厂家需求" + phone);

            Run("tab 2");
            WaitFor("待改需求" + phone);
            Run("tap 待改需求" + phone);
            var screen = WaitFor("[x] 门窗安装");
            // The image is not text on screen. So each expected value is searched in the screen
            // text with the Form.Images paths appended.
            foreach (var shown in new[] { "[x] 住宅", "东城区", "2027-01-05", "联系人A", TestHost.Server + "adverts/advert1.png" })
                Assert.Contains(shown, screen + string.Join(",", Form.Images.Select(i => i.Path)));
            Run("type RequirementEditor 改后需求");
            Answer("y");
            Run("tap SubmitButton");
            WaitOutput("修改成功");
            var saved = Assert.Single(TasksOf(phone), t => t.TaskType == 2);
            // Saving keeps the same Id, so the task is edited rather than added. Images, contact
            // and phone stay as they were loaded.
            Assert.Equal((task.Id, "改后需求", TestHost.Server + "adverts/advert1.png", "联系人A", "13900000000"), (saved.Id, saved.Requirement, saved.Images, saved.Contact, saved.Phone));

            // A type 1 task opened from the home tab goes to ManufacturerReleasePage, which shows
            // its ManufacturerContent.
            Run("tab 0");
            Run("tap 厂家需求" + phone);
            WaitFor("发布厂家任务");
            WaitFor("厂家概述" + phone);
            Assert.IsType<ManufacturerReleasePage>(Ui(() => Top));
        }

        /// <summary>
        /// Takes the Id from State.NextId and adds the task, both under State.Sync.
        /// ManufacturerContent is 厂家概述 plus the requirement minus its first four characters. For
        /// example, 厂家需求 followed by the phone gives 厂家概述 followed by the phone, which the edit
        /// test waits for. A requirement shorter than four characters makes Substring throw.
        /// </summary>
        static TaskItem AddTask(long userId, int type, string requirement, bool owner = false)
        {
            lock (State.Sync)
            {
                var task = new TaskItem
                {
                    Id = State.NextId++, TaskNo = "RW" + type, TaskType = type, Status = 2, Role = 30, UserId = userId,
                    Area = "北京市,北京市,东城区", AreaCode = "110000,110100,110101", Contact = "联系人A", Phone = "13900000000", Owner = owner,
                    ServiceScope = "11", InstallScope = "21", Requirement = requirement, ManufacturerContent = "厂家概述" + requirement.Substring(4),
                    RequiredTime = new DateTime(2027, 1, 5), PublishDate = DateTime.Now, LastModufyDate = DateTime.Now,
                    Images = TestHost.Server + "adverts/advert1.png",
                };
                State.Tasks.Add(task);
                return task;
            }
        }

        // Rules: submitting drops the scope rules the task type does not use (3: install scope; 1: both).
        [Theory]
        [InlineData(1, true, true)]
        [InlineData(2, false, false)]
        [InlineData(3, false, true)]
        public void Submit_DropsScopeRulesByTaskType(int type, bool serviceScopeValid, bool installScopeValid)
        {
            StartApp();
            // The view model is made without any page, and only TaskType is set. Area stays
            // invalid in every case because no region is chosen.
            var form = Ui(() => new ReleaseTaskPageViewModel());
            form.DataModel.TaskType = type;
            Ui(() => form.SubmitCommand.Execute(null));
            WaitOutput("验证没用通过");
            // With nothing filled, a scope counts as valid only when its rule was dropped. Type 1
            // drops both rules, type 3 drops only the install scope rule, and type 2 drops
            // neither.
            Assert.Equal((serviceScopeValid, installScopeValid, false), (form.DataModel.ServiceScope.IsValid, form.DataModel.InstallScope.IsValid, form.DataModel.Area.IsValid));
        }

        // Rules: Area and AreaCode are built only when province, city and area are all chosen; a new province drops the rest.
        [Fact]
        public void Submit_BuildsAreaOnlyFromAllThreeLevels()
        {
            StartApp();
            var area = new ChinaProvinceCityArea { Code = "110101", Name = "东城区" };
            var city = new ChinaProvinceCity { Code = "110100", Name = "北京市" };
            var province = new ChinaProvince { Code = "110000", Name = "北京市" };
            var form = Ui(() => new ReleaseTaskPageViewModel());
            var model = form.DataModel;
            model.ChinaProvince = province;
            model.ChinaProvinceCity = city;
            Ui(() => form.SubmitCommand.Execute(null));
            // With the area level missing, submitting leaves Area and AreaCode as empty strings.
            Assert.Equal(("", ""), (model.Area.Value, model.AreaCode.Value));

            model.ChinaProvinceCityArea = area;
            Ui(() => form.SubmitCommand.Execute(null));
            // With all three levels chosen, names and codes are joined by commas in province,
            // city, area order.
            Assert.Equal(("北京市,北京市,东城区", "110000,110100,110101"), (model.Area.Value, model.AreaCode.Value));

            // Setting another province must clear the city and area to null.
            model.ChinaProvince = new ChinaProvince { Code = "440000", Name = "广东省" };
            Assert.Equal((null, null), (model.ChinaProvinceCity, model.ChinaProvinceCityArea));
        }
    }
}
