// Personal center and role registration: the profile, 个人信息 routing, choosing a role, the three
// registration forms and their photo lists, driven through the running app against the in-process server.
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Client;
using ZENTETOR.APP.Models.Enums;
using ZENTETOR.APP.ViewModels.UserProfile;
using static ZENTETOR.APP.Tests.TestHost;

namespace ZENTETOR.APP.Tests
{
    /// <summary>
    /// Each test signs in a new phone number, so registrations made by one test do not show up in
    /// another.
    /// </summary>
    public class UserProfileTests
    {
        /// <summary>
        /// Password for every account these tests create.
        /// </summary>
        const string Password = "abc123456";

        // Logged in with the given role, on the 个人中心 tab.
        static string OpenProfile(FixedRole role)
        {
            // A fresh start lets LoginAs register the phone with the given role. The keepData
            // restart opens the app already logged in.
            StartApp();
            var phone = NewPhone();
            LoginAs(phone, Password, role);
            StartApp(keepData: true);
            Run("tab 3");
            // Waiting for the phone number makes sure the profile has loaded before the caller
            // acts.
            WaitFor(phone);
            return phone;
        }

        /// <summary>
        /// Reads the top page's view model on the UI thread. The cast throws if another page is on
        /// top.
        /// </summary>
        static T Vm<T>() => Ui(() => (T)Top.BindingContext);

        [Fact]
        public void Profile_loads_the_user_each_time_and_refreshes_the_stored_login()
        {
            StartApp();
            var phone = NewPhone();
            var user = LoginAs(phone, Password, FixedRole.施工队);
            // Changing only the stored copy lets the test see whether the profile replaces it with
            // the server's data.
            user.MemberType = MemberType.普通会员;          // stored before the approval
            Settings.LoginUser = user;
            StartApp(keepData: true);
            Run("tab 3");
            // The screen shows the server's VIP会员, not the 普通会员 that was stored.
            var screen = WaitFor("VIP会员");
            Assert.Contains("Label 施工队", screen);
            Assert.Contains("Label " + phone, screen);
            // Opening the profile writes the fetched user back into Settings.LoginUser.
            Assert.Equal(MemberType.VIP会员, Settings.LoginUser.MemberType);
        }

        [Fact]
        public void Personal_info_routes_each_role_to_its_page()
        {
            // An account with no role yet is sent to role selection.
            OpenProfile(FixedRole.仅注册账号);
            Run("tap 个人信息");
            WaitFor("== 角色选择 ==");

            // A manufacturer goes straight to its own form.
            var phone = OpenProfile(FixedRole.厂家);
            Run("tap 个人信息");
            WaitFor("== 厂家 ==");
            WaitFor("测试" + phone);   // the saved registration loads
        }

        [Fact]
        public void Choose_role_opens_plant_and_team_pages_and_hides_manufacturer()
        {
            OpenProfile(FixedRole.仅注册账号);
            Run("tap 个人信息");
            var screen = WaitFor("我是加工厂");
            // The role choice offers no manufacturer option.
            Assert.DoesNotContain("我是厂家", screen);
            Run("tap 我是加工厂");
            WaitFor("== 加工厂 ==");
            // Back returns to the role choice and not to the profile.
            Run("back");
            WaitFor("== 角色选择 ==");
            Run("tap 我是施工队");
            WaitFor("== 施工队 ==");
        }

        [Fact]
        public void Register_as_processing_plant_rejects_an_incomplete_form_then_saves_and_profile_shows_the_role()
        {
            OpenProfile(FixedRole.仅注册账号);
            Run("tap 个人信息");
            WaitFor("我是加工厂");
            Run("tap 我是加工厂");
            WaitFor("工业厂房");
            // Submitting the empty form must show the validation message and per-field errors.
            Run("tap SubmitButton");
            WaitOutput("验证没用通过，请检查信息是否填写完整。");
            Assert.Contains("公司名称不能为空", ScreenText);
            Assert.Contains("身份证号不能为空", ScreenText);
            // Nothing is saved while the form is invalid.
            Assert.DoesNotContain("提交成功", Output);

            Run("type NameEntry 华东门窗厂");
            Run("type ContactEntry 张三");
            Run("type IdCardEntry 110101199001011234");
            Run("type PhoneEntry 13912345678");
            Run("type AddressEntry 杭州市西湖区1号");
            // The file path is answered before the pick button is tapped, so the picker receives
            // that file.
            Answer(NewFile("idcard.jpg"));
            Run("tap IdCardImagePickButton");
            Run("tap CertificateCaptureButton");
            Answer(NewFile("plant.jpg"));
            Run("tap ProductPickButton");
            Run("tap ServiceAreaButton");
            WaitFor("西湖区");
            Run("tap 西湖区");
            Run("tap 确 定");
            // Confirming the area popup writes the checked district into the entry.
            WaitFor("BorderlessEntry [ServiceAreaEntry] 西湖区");
            Run("tap 门窗加工");
            Run("tap 住宅");
            Run("tap SubmitButton");
            // The server approves the registration at once and the app returns to the user info
            // page.
            WaitOutput("提交成功，审核已通过");
            WaitFor("== 用户信息 ==");
            var screen = WaitFor("Label 加工厂");
            Assert.Contains("VIP会员", screen);

            Run("tap 个人信息");
            WaitFor("华东门窗厂");
            WaitFor("SfCheckBox [x] 门窗加工");
            var vm = Vm<ProcessingPlantPageViewModel>();
            // After reloading, each photo list holds the one photo sent for it.
            Assert.Equal(new[] { 1, 1, 1 }, Ui(() => new[] { vm.IdCardImageImages.Count, vm.CertificateImages.Count, vm.PhotosImages.Count }));
            // Reloaded photo paths are server URLs, not the local files that were picked.
            Assert.StartsWith("http", Ui(() => vm.PhotosImages[0].Path));
            // The service area code saved on submit is loaded back into the form.
            Assert.Equal("330106", Ui(() => vm.DataModel.ServiceAreaCode.Value));
        }

        [Fact]
        public void Register_as_installation_team_company_sends_and_reloads_the_company_type()
        {
            OpenProfile(FixedRole.仅注册账号);
            Run("tap 个人信息");
            WaitFor("我是施工队");
            Run("tap 我是施工队");
            var screen = WaitFor("住宅");
            // The default type shows no licence field.
            Assert.DoesNotContain("公司营业执照", screen);
            // Choosing 公司 switches the form to its company fields.
            Run("pick TypePicker 公司");
            WaitFor("公司法人身份证号");
            Run("type NameEntry 安装一队");
            Run("type PhoneEntry 13912345678");
            Run("tap IdCardImageCaptureButton");
            Run("tap CertificateCaptureButton");
            Run("tap ServiceAreaButton");
            WaitFor("朝阳区");
            Run("tap 朝阳区");
            Run("tap 确 定");
            WaitFor("BorderlessEntry [ServiceAreaEntry] 朝阳区");
            Run("tap 住宅");
            // The first scope option's text is read from the view model, so the tap matches
            // whatever text it has.
            var scope = Ui(() => Vm<ImplementTeamPageViewModel>().ServiceScope[0].Text);
            Run("tap " + scope);
            Run("tap SubmitButton");          // a company needs no ID number
            WaitOutput("提交成功，审核已通过");
            WaitFor("Label 施工队");

            Run("tap 个人信息");
            WaitFor("安装一队");
            Assert.Contains("Picker [TypePicker] 公司", ScreenText);
        }

        [Fact]
        public void Manufacturer_edits_its_saved_registration_service_area_cancel_keeps_ok_fills()
        {
            var phone = OpenProfile(FixedRole.厂家);
            Run("tap 个人信息");
            WaitFor("测试" + phone);
            Run("tap ServiceAreaButton");
            WaitFor("东城区");
            Run("tap 东城区");
            // Cancel closes the popup and discards the ticked district.
            Run("tap 取 消");
            WaitGone("[popup]");
            // The entry still shows (服务区域), so nothing was filled.
            Assert.Contains("BorderlessEntry [ServiceAreaEntry] (服务区域)", ScreenText);
            Run("tap ServiceAreaButton");
            WaitFor("东城区");
            Run("tap 东城区");
            // OK fills the entry with the ticked district.
            Run("tap 确 定");
            WaitFor("BorderlessEntry [ServiceAreaEntry] 东城区");

            Run("type IdCardEntry 110101199001011234");
            Run("type AddressEntry 北京市东城区1号");
            Run("type ProductsEntry 铝合金门窗");
            Run("tap CertificateCaptureButton");
            Run("tap ProductCaptureButton");
            Run("tap SubmitButton");
            WaitOutput("提交成功，审核已通过");
            var screen = WaitFor("Label 厂家");
            Assert.Contains("VIP会员", screen);
        }

        [Fact]
        public void Photos_stay_within_each_list_limit_and_can_be_viewed_and_removed()
        {
            OpenProfile(FixedRole.仅注册账号);
            Run("tap 个人信息");
            WaitFor("我是加工厂");
            Run("tap 我是加工厂");
            WaitFor("工业厂房");
            // Three files are offered to the ID card picker and six to the product picker.
            Answer(string.Join(";", Enumerable.Range(1, 3).Select(i => NewFile($"id{i}.jpg"))));
            Run("tap IdCardImagePickButton");
            Answer(string.Join(";", Enumerable.Range(1, 6).Select(i => NewFile($"p{i}.jpg"))));
            Run("tap ProductPickButton");
            var vm = Vm<ProcessingPlantPageViewModel>();
            // Each list keeps only up to its limit: two ID card photos and five plant photos.
            Assert.Equal(2, Ui(() => vm.IdCardImageImages.Count));
            Assert.Equal(5, Ui(() => vm.PhotosImages.Count));
            Run("tap IdCardImageCaptureButton");
            // Once a list is full, a further capture is refused with a message.
            WaitOutput("最多只能上传2张图片");

            var first = Ui(() => vm.PhotosImages[0]);
            Run("tap SfEffectsView#3");      // the first plant photo (after the two ID-card photos)
            WaitFor("[popup]");
            Run("tap deleteButton");
            WaitGone("[popup]");
            Assert.Equal(4, Ui(() => vm.PhotosImages.Count));
            // Deleting a photo also removes its path from the Photos field that is sent to the
            // server.
            Assert.DoesNotContain(first.Path, Ui(() => vm.DataModel.Photos.Value));
        }

        [Fact]
        public void Validation_rules_of_each_registration_form()
        {
            var team = new ImplementTeamClientModel();
            team.Name.Value = "n"; team.Phone.Value = "p"; team.ServiceArea.Value = "a"; team.IdCardImage.Value = "i";
            team.ServiceScope.Value = "1"; team.InstallScope.Value = "1";
            Assert.False(team.ValidationFields());                  // individual: ID number needed
            Assert.Equal("身份证号不能为空", team.IdCard.Errors.First());
            team.IdCard.Value = "c";
            Assert.True(team.ValidationFields());                   // and no licence
            team.TypeSelectedIndex = 1;
            Assert.False(team.ValidationFields());                  // company: licence required
            team.Certificate.Value = "c";
            Assert.True(team.ValidationFields());

            // A new plant model fails validation. It passes once all eleven fields are set.
            var plant = new ProcessingPlantClientModel();
            Assert.False(plant.ValidationFields());
            foreach (var f in new[] { plant.Name, plant.Contact, plant.IdCard, plant.Phone, plant.Address, plant.ServiceArea,
                                      plant.Certificate, plant.Photos, plant.IdCardImage, plant.ServiceScope, plant.InstallScope })
                f.Value = "x";
            Assert.True(plant.ValidationFields());
            // Clearing any one field, here Photos, makes validation fail again.
            plant.Photos.Value = "";
            Assert.False(plant.ValidationFields());

            // The manufacturer form needs nine fields, including Products and ProductImage.
            var maker = new ManufacturerClientModel();
            Assert.False(maker.ValidationFields());
            foreach (var f in new[] { maker.Name, maker.Contact, maker.IdCard, maker.Phone, maker.Address, maker.ServiceArea,
                                      maker.Certificate, maker.Products, maker.ProductImage })
                f.Value = "x";
            Assert.True(maker.ValidationFields());
        }

        [Fact]
        public void Service_area_ok_joins_names_and_codes_of_checked_nodes_and_rechecks_saved_codes()
        {
            OpenProfile(FixedRole.仅注册账号);
            Run("tap 个人信息");
            WaitFor("我是施工队");
            Run("tap 我是施工队");
            WaitFor("住宅");
            Run("tap ServiceAreaButton");
            WaitFor("西城区");
            Run("tap 东城区");
            Run("tap 西城区");
            Run("tap 确 定");
            WaitGone("[popup]");
            var model = Vm<ImplementTeamPageViewModel>().DataModel;
            // Names and codes are each joined with commas, in the same order, so each position
            // pairs one name with its code.
            Assert.Equal("东城区,西城区", model.ServiceArea.Value);
            Assert.Equal("110101,110102", model.ServiceAreaCode.Value);

            Run("tap ServiceAreaButton");
            // Reopening the popup re-ticks the saved districts and leaves the others unticked.
            var screen = WaitFor("[x] 西城区");
            Assert.Contains("[x] 东城区", screen);
            Assert.Contains("[ ] 朝阳区", screen);
        }
    }
}
