/*
 * Backs a form for creating or editing a task-pool record. It loads option lists and a
 * province/city/area tree from the web API, can fill the form from a saved record, lets the user
 * attach up to 10 photos, and posts everything back. OnLoad should finish before GetData, because
 * GetData ticks options and picks the area only among items OnLoad already added. DataModel holds
 * the form fields, the collections hold what the view binds to, and comma-joined strings carry
 * values between the two.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Client;
using ZENTETOR.APP.Models.Enums;
using ZENTETOR.APP.Models.Server;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ChinaProvince = ZENTETOR.APP.Models.Client.ChinaProvince;
using ChinaProvinceCity = ZENTETOR.APP.Models.Client.ChinaProvinceCity;
using ChinaProvinceCityArea = ZENTETOR.APP.Models.Client.ChinaProvinceCityArea;

namespace ZENTETOR.APP.ViewModels.ReleaseTask
{
    /// <summary>
    /// Each public property raises OnPropertyChanged only when it is given a different instance, so
    /// bound controls refresh on replacement; adds and removals inside the collections are reported
    /// by ObservableCollection itself.
    /// </summary>
    public class ReleaseTaskPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Form state whose field objects carry a Value and a list of Validations. A successful
        /// submit replaces the whole instance.
        /// </summary>
        private TaskPoolClientModel _dataModel;

        private ObservableCollection<OptionsModel> _serviceScope;

        private ObservableCollection<OptionsModel> _installScope;

        private Command _imageCapturePhotoCommand;

        private Command _imagePickPhotoCommand;

        private Command<ImageItemModel> _viewImageCommand;

        /// <summary>
        /// Holds the attached pictures. DataModel.Images is a comma string rebuilt from this list
        /// by UpdateImageField, and GetData fills this list back from that string.
        /// </summary>
        private ObservableCollection<ImageItemModel> _images;

        private ObservableCollection<ChinaProvince> _chinaProvinceData;

        /// <summary>
        /// Endpoint for the service-scope options. It must be set before OnLoad runs; when it is
        /// null or empty, OnLoad skips that request and ServiceScope stays empty.
        /// </summary>
        private string _serviceScopeUrl;

        private Command _submitCommand;

        /// <summary>
        /// Every collection and command is created up front, so bindings never see null and OnLoad
        /// and GetData can add to the collections directly.
        /// </summary>
        public ReleaseTaskPageViewModel()
        {
            DataModel = new TaskPoolClientModel();
            ServiceScope = new ObservableCollection<OptionsModel>();
            InstallScope = new ObservableCollection<OptionsModel>();
            ChinaProvinceData = new ObservableCollection<ChinaProvince>();
            ViewImageCommand = new Command<ImageItemModel>(OnViewImageClicked);
            ImageCapturePhotoCommand = new Command(ImageCapturePhotoClicked);
            ImagePickPhotoCommand = new Command(ImagePickPhotoClicked);
            Images = new ObservableCollection<ImageItemModel>();
            SubmitCommand = new Command(OnSubmitClicked);
        }

        /// <summary>
        /// 实体对象
        /// </summary>
        public TaskPoolClientModel DataModel
        {
            get => _dataModel;
            set
            {
                // Assigning the same reference returns early, so no change notification fires for
                // a no-op assignment.
                if (Equals(_dataModel, value))
                    return;
                _dataModel = value;
                OnPropertyChanged(nameof(DataModel));
            }
        }

        /// <summary>
        /// 服务范围选项
        /// </summary>
        public ObservableCollection<OptionsModel> ServiceScope
        {
            get => _serviceScope;
            set
            {
                if (Equals(ServiceScope, value))
                    return;
                _serviceScope = value;
                OnPropertyChanged(nameof(ServiceScope));
            }
        }

        /// <summary>
        /// 安装作业选项
        /// </summary>
        public ObservableCollection<OptionsModel> InstallScope
        {
            get => _installScope;
            set
            {
                if (Equals(InstallScope, value))
                    return;
                _installScope = value;
                OnPropertyChanged(nameof(InstallScope));
            }
        }

        /// <summary>
        /// 禀决椠拍照
        /// </summary>
        public Command ImageCapturePhotoCommand
        {
            get => _imageCapturePhotoCommand;
            set
            {
                if (Equals(_imageCapturePhotoCommand, value))
                    return;
                _imageCapturePhotoCommand = value;
                OnPropertyChanged(nameof(ImageCapturePhotoCommand));
            }
        }

        /// <summary>
        /// 禀决椠选择图片
        /// </summary>
        public Command ImagePickPhotoCommand
        {
            get => _imagePickPhotoCommand;
            set
            {
                if (Equals(_imagePickPhotoCommand, value))
                    return;
                _imagePickPhotoCommand = value;
                OnPropertyChanged(nameof(ImagePickPhotoCommand));
            }
        }

        /// <summary>
        /// 紊惇彚龛攆椠蚚瓞
        /// </summary>
        public Command<ImageItemModel> ViewImageCommand
        {
            get => _viewImageCommand;
            set
            {
                if (Equals(ViewImageCommand, value))
                    return;
                _viewImageCommand = value;
                OnPropertyChanged(nameof(ViewImageCommand));
            }
        }

        /// <summary>
        /// 耴竾腕掛
        /// </summary>
        public ObservableCollection<ImageItemModel> Images
        {
            get => _images;
            set
            {
                if (Equals(Images, value))
                    return;
                _images = value;
                OnPropertyChanged(nameof(Images));
            }
        }

        /// <summary>
        /// 展栖鎔醱拸某
        /// </summary>
        public ObservableCollection<ChinaProvince> ChinaProvinceData
        {
            get => _chinaProvinceData;
            set
            {
                if (Equals(ChinaProvinceData, value))
                    return;
                _chinaProvinceData = value;
                OnPropertyChanged(nameof(ChinaProvinceData));
            }
        }

        /// <summary>
        /// 服務範圍地址
        /// </summary>
        public string ServiceScopeUrl
        {
            get => _serviceScopeUrl;
            set
            {
                // Ordinal comparison, so only an exact character-for-character change raises the
                // notification.
                if (string.Equals(_serviceScopeUrl, value, StringComparison.Ordinal))
                    return;
                _serviceScopeUrl = value;
                OnPropertyChanged(nameof(ServiceScopeUrl));
            }
        }

        /// <summary>
        /// 粟竴殂芤恅璃
        /// </summary>
        public Command SubmitCommand
        {
            get => _submitCommand;
            set
            {
                if (Equals(_submitCommand, value))
                    return;
                _submitCommand = value;
                OnPropertyChanged(nameof(SubmitCommand));
            }
        }

        /// <summary>
        /// 痙桶悵扲蚚瓞
        /// </summary>
        private async void OnViewImageClicked(ImageItemModel item)
        {
            // Opens the image preview as a popup, whose OnRemove event reports which image to
            // drop.
            var page = new ShowImagePopupPage(item, true);
            // Detaching before attaching keeps PopupPage_OnRemove subscribed once on this page
            // instance.
            page.OnRemove -= PopupPage_OnRemove;
            page.OnRemove += PopupPage_OnRemove;
            await ContentPage.Navigation.PushPopupAsync(page);
        }

        /// <summary>
        /// 瀔珨庱隅僕並
        /// </summary>
        private void PopupPage_OnRemove(ImageItemModel item)
        {
            // SourceFlag 1 marks images loaded from the saved record in GetData, and 2 marks
            // images captured or picked on the device. Both are removed from Images, and then
            // DataModel.Images is rebuilt. Any other flag leaves both unchanged.
            switch (item.SourceFlag)
            {
                case 1:
                    {
                        Images.Remove(item);
                        UpdateImageField();
                        break;
                    }
                case 2:
                    {
                        Images.Remove(item);
                        UpdateImageField();
                        break;
                    }
            }
        }

        /// <summary>
        /// 紊惇彚痄
        /// </summary>
        private async void ImageCapturePhotoClicked()
        {
            // The 10-image cap is checked before the camera opens; at 10 the user only gets an
            // alert.
            if (Images.Count >= 10)
            {
                await DialogUtil.Alert("最多只能上传10张图片");
                return;
            }
            // Initialize is awaited before camera availability is queried or a photo is taken.
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DialogUtil.Alert("没有找到摄像头");
                return;
            }
            // The current tick count names the file, so consecutive shots get distinct names.
            // PhotoSize.Small asks the plugin to shrink the photo.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "Products",
                Name = $"{DateTime.Now.Ticks}.jpg",
                SaveToAlbum = false,
                PhotoSize = PhotoSize.Small
            });
            // A null result means no photo came back, for example after the user cancels, so the
            // list is left as it is.
            if (file == null)
                return;
            // Only the path is kept. The MediaFile is disposed right after, and UpdateImageField
            // then copies the new list into DataModel.Images.
            Images.Add(new ImageItemModel(2, file.Path));
            file.Dispose();
            UpdateImageField();
        }

        /// <summary>
        /// 禀決椠選擇圖片
        /// </summary>
        private async void ImagePickPhotoClicked()
        {
            // The cap is checked once up front here and again for each picked file in the loop
            // below.
            if (Images.Count >= 10)
            {
                await DialogUtil.Alert("最多只能上传10张图片");
                return;
            }
            await CrossMedia.Current.Initialize();
            // PickPhotosAsync lets the user select several photos at once; a null result adds
            // nothing.
            var files = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions());
            if (files == null)
                return;
            // A picked file is skipped if its path is already in Images or the list already holds
            // 10 entries. For example, with 8 images and 4 new picks, the first 2 are added and
            // the other 2 are dropped. Every file is disposed either way.
            foreach (var file in files)
            {
                var model = new ImageItemModel(2, file.Path);
                var isExist = false;
                foreach (var item in Images)
                {
                    if (item.Path == model.Path)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist && Images.Count < 10)
                    Images.Add(model);
                file.Dispose();
            }
            // This runs once after the loop, so DataModel.Images is rebuilt even when nothing was
            // added.
            UpdateImageField();
        }

        /// <summary>
        /// 耴竾腕掛腔趼睫緞剿
        /// </summary>
        private void UpdateImageField()
        {
            // Joins every image path in list order with commas; paths a.jpg and b.jpg give
            // "a.jpg,b.jpg", and an empty list gives an empty string. This string is what GetData
            // splits back and what submit sends as "Images".
            DataModel.Images.Value = string.Join(",", Images.Select(a => a.Path));
        }

        /// <summary>
        /// 紊腂堤棒腔耴禒
        /// </summary>
        public async Task OnLoad()
        {
            // Nothing loads without a logged-in user or when CheckBeforeConnection fails. The
            // finally block still calls LoadingUtil.Hide on those early returns, and any exception
            // shows its message in an alert.
            try
            {
                if (Settings.LoginUser == null)
                    return;
                if (!await CheckBeforeConnection.Check())
                    return;
                LoadingUtil.Show("数据加载中...");
                //加载服務範圍
                if (!string.IsNullOrEmpty(ServiceScopeUrl))
                {
                    // Options are appended to the existing collection. Each option starts checked
                    // when its Value exactly matches one of the comma-separated values already in
                    // DataModel.ServiceScope; for example, "A,C" checks options A and C but not B.
                    var serviceScopeResponse =
                        await WebApiClient.GET<List<OptionsModel>>(ServiceScopeUrl);
                    if (await WebApiClient.CheckResponse(serviceScopeResponse) && serviceScopeResponse.Data != null)
                    {
                        var selectedValues = (DataModel.ServiceScope.Value ?? string.Empty).Split(',');
                        foreach (var item in serviceScopeResponse.Data)
                        {
                            item.IsChecked = Array.Exists(selectedValues, s => s == item.Value);
                            ServiceScope.Add(item);
                        }
                    }
                }
                //加载安裝作業
                var installScopeResponse =
                    await WebApiClient.GET<List<OptionsModel>>("/api/webapp/getInstallScope");
                // Install options get the same pre-checking against DataModel.InstallScope. This
                // request runs whether or not ServiceScopeUrl is set.
                if (await WebApiClient.CheckResponse(installScopeResponse) && installScopeResponse.Data != null)
                {
                    var selectedValues = (DataModel.InstallScope.Value ?? string.Empty).Split(',');
                    foreach (var item in installScopeResponse.Data)
                    {
                        item.IsChecked = Array.Exists(selectedValues, s => s == item.Value);
                        InstallScope.Add(item);
                    }
                }
                //加载颱甧
                var provinceResponse =
                    await WebApiClient.GET<List<Models.Server.ChinaProvince>>("/api/webapp/getChinaProvince");
                // Copies the server's province tree into client province, city and area objects,
                // keeping only Name and Code at each level. Each province's CityList and each
                // city's AreaList must be non-null, or the loop throws and the catch shows the
                // alert.
                if (await WebApiClient.CheckResponse(provinceResponse) && provinceResponse.Data != null)
                {
                    foreach (var province in provinceResponse.Data)
                    {
                        var newProvince = new ChinaProvince();
                        newProvince.Name = province.Name;
                        newProvince.Code = province.Code;
                        foreach (var city in province.CityList)
                        {
                            var newCity = new ChinaProvinceCity();
                            newCity.Name = city.Name;
                            newCity.Code = city.Code;
                            foreach (var area in city.AreaList)
                            {
                                var newArea = new ChinaProvinceCityArea();
                                newArea.Name = area.Name;
                                newArea.Code = area.Code;
                                newCity.AreaList.Add(newArea);
                            }
                            newProvince.CityList.Add(newCity);
                        }
                        ChinaProvinceData.Add(newProvince);
                    }
                }
            }
            catch (Exception e)
            {
                await DialogUtil.Alert(e.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }

        /// <summary>
        /// 紊遺挫最
        /// </summary>
        public async Task GetData(long id)
        {
            try
            {
                // Loads one saved task by id and copies its fields into the existing DataModel
                // instead of assigning a new instance.
                if (!await CheckBeforeConnection.Check())
                    return;
                LoadingUtil.Show("数据加载中...");
                var response =
                    await WebApiClient.GET<TaskPoolServerModel>("/api/webapp/getTaskPool",
                        new JsonParameter("id", id));
                if (await WebApiClient.CheckResponse(response) && response.Data != null)
                {
                    DataModel.Id = response.Data.Id;
                    DataModel.ServiceScope.Value = response.Data.ServiceScope;
                    DataModel.InstallScope.Value = response.Data.InstallScope;
                    DataModel.AreaCode.Value = response.Data.AreaCode;
                    DataModel.Area.Value = response.Data.Area;
                    DataModel.RequiredTime.Value = response.Data.RequiredTime;
                    DataModel.Requirement.Value = response.Data.Requirement;
                    DataModel.Images.Value = response.Data.Images;
                    DataModel.Owner.Value = response.Data.Owner;
                    DataModel.Contact.Value = response.Data.Contact;
                    DataModel.Phone.Value = response.Data.Phone;
                    DataModel.Status.Value = response.Data.Status;
                    DataModel.UserId = response.Data.UserId;
                    DataModel.ManufacturerContent.Value = response.Data.ManufacturerContent;
                    DataModel.PublishDate.Value = response.Data.PublishDate;
                    // RequiredTimeText gets the yyyy-MM-dd form only when a time exists; otherwise
                    // it keeps its previous text.
                    if (DataModel.RequiredTime.Value != null)
                        DataModel.RequiredTimeText = DataModel.RequiredTime.Value.Value.ToString("yyyy-MM-dd");
                    // Ticks options that OnLoad already loaded. Matching only ever sets IsChecked
                    // to true, so an option checked earlier stays checked even if the record
                    // doesn't list it.
                    foreach (var item in InstallScope)
                    {
                        var selectedValues = (DataModel.InstallScope.Value ?? string.Empty).Split(',');
                        foreach (var value in selectedValues)
                        {
                            if (item.Value == value)
                                item.IsChecked = true;
                        }
                    }
                    foreach (var item in ServiceScope)
                    {
                        var selectedValues = (DataModel.ServiceScope.Value ?? string.Empty).Split(',');
                        foreach (var value in selectedValues)
                        {
                            if (item.Value == value)
                                item.IsChecked = true;
                        }
                    }
                    // Saved image paths arrive as one comma list. Empty entries are skipped, so a
                    // null or empty value or a trailing comma adds no image. These images get
                    // SourceFlag 1, and UpdateImageField isn't needed because
                    // DataModel.Images.Value already holds this list.
                    foreach (var item in (DataModel.Images.Value ?? string.Empty).Split(','))
                    {
                        if (!string.IsNullOrEmpty(item))
                            Images.Add(new ImageItemModel(1, item));
                    }
                    // AreaCode holds province, city and area codes in that order. For "P,C,A", the
                    // province with Code P becomes DataModel.ChinaProvince, then its city C, then
                    // that city's area A. A shorter list stops at the level it reaches, and
                    // nothing is picked while ChinaProvinceData is empty.
                    var areaCodes = (DataModel.AreaCode.Value ?? string.Empty).Split(',');
                    foreach (var province in ChinaProvinceData)
                    {
                        if (areaCodes.Length > 0 && province.Code == areaCodes[0])
                        {
                            DataModel.ChinaProvince = province;
                            foreach (var city in province.CityList)
                            {
                                if (areaCodes.Length > 1 && city.Code == areaCodes[1])
                                {
                                    DataModel.ChinaProvinceCity = city;
                                    foreach (var area in city.AreaList)
                                    {
                                        if (areaCodes.Length > 2 && area.Code == areaCodes[2])
                                        {
                                            DataModel.ChinaProvinceCityArea = area;
                                            // This break ends only the area search; the city and
                                            // province loops keep running.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                await DialogUtil.Alert(e.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }

        /// <summary>
        /// 粟竴殂芤恅璃
        /// </summary>
        private async void OnSubmitClicked()
        {
            // Area and AreaCode are rebuilt from the three pickers only when all three are chosen,
            // joining names or codes with commas; names P, C and A give "P,C,A". If any picker is
            // empty, both fields are cleared.
            if (DataModel.ChinaProvince != null && DataModel.ChinaProvinceCity != null && DataModel.ChinaProvinceCityArea != null)
            {
                DataModel.Area.Value = DataModel.ChinaProvince.Name + "," + DataModel.ChinaProvinceCity.Name + "," + DataModel.ChinaProvinceCityArea.Name;
                DataModel.AreaCode.Value = DataModel.ChinaProvince.Code + "," + DataModel.ChinaProvinceCity.Code + "," + DataModel.ChinaProvinceCityArea.Code;
            }
            else
            {
                DataModel.Area.Value = string.Empty;
                DataModel.AreaCode.Value = string.Empty;
            }
            // Checked options become comma lists of their Values in collection order, the reverse
            // of the splitting done in OnLoad and GetData.
            DataModel.ServiceScope.Value =
                string.Join(",", ServiceScope.Where(a => a.IsChecked).Select(a => a.Value));
            DataModel.InstallScope.Value =
                string.Join(",", InstallScope.Where(a => a.IsChecked).Select(a => a.Value));
            // Validations are removed from this DataModel instance before ValidationFields runs.
            // For TaskType.加工任务 the install scope is not validated, and for TaskType.厂家任务 neither
            // scope is. They stay removed until DataModel is replaced.
            if (DataModel.TaskType == (int)TaskType.加工任务)
            {
                DataModel.InstallScope.Validations.Clear();
            }
            if (DataModel.TaskType == (int)TaskType.厂家任务)
            {
                DataModel.InstallScope.Validations.Clear();
                DataModel.ServiceScope.Validations.Clear();
            }
            if (DataModel.ValidationFields())
            {
                try
                {
                    // A failed connection check or a declined confirmation returns before the
                    // loading indicator appears; finally still calls Hide.
                    if (!await CheckBeforeConnection.Check())
                        return;
                    if (!await DialogUtil.Confirm("你确定要发布该任务吗？"))
                        return;
                    LoadingUtil.Show("数据保存中...");
                    // Every image path, whether it came from the saved record or the device, is
                    // passed as a file list alongside the comma list sent in "Images".
                    List<string> files = new List<string>();
                    foreach (var item in Images)
                    {
                        files.Add(item.Path);
                    }
                    // Settings.LoginUser must be set here, because its Id is read; a null user
                    // throws and ends in the catch alert. Id is whatever GetData copied, and it is
                    // left untouched when GetData was not called.
                    var response =
                        await WebApiClient.POST<string>(
                            "/api/webapp/saveTaskPool",
                            files,
                            new JsonParameter("ServiceScope", DataModel.ServiceScope.Value),
                            new JsonParameter("InstallScope", DataModel.InstallScope.Value),
                            new JsonParameter("AreaCode", DataModel.AreaCode.Value),
                            new JsonParameter("Area", DataModel.Area.Value),
                            new JsonParameter("RequiredTime", DataModel.RequiredTime.Value),
                            new JsonParameter("Requirement", DataModel.Requirement.Value),
                            new JsonParameter("Images", DataModel.Images.Value),
                            new JsonParameter("Contact", DataModel.Contact.Value),
                            new JsonParameter("Owner", DataModel.Owner.Value),
                            new JsonParameter("Phone", DataModel.Phone.Value),
                            new JsonParameter("ManufacturerContent", DataModel.ManufacturerContent.Value),
                            new JsonParameter("UserId", Settings.LoginUser.Id),
                            new JsonParameter("Id", DataModel.Id),
                            new JsonParameter("TaskType", DataModel.TaskType));
                    // On success the server's message is shown, DataModel is replaced with a fresh
                    // instance, and navigation pops to the root page, whether or not the main page
                    // is a TabbedPage.
                    if (await WebApiClient.CheckResponse(response))
                    {
                        await DialogUtil.Alert(response.Message);
                        if (Application.Current.MainPage is TabbedPage tabbedPage)
                        {
                            DataModel = new TaskPoolClientModel();

                            await ContentPage.Navigation.PopToRootAsync();
                        }
                        else
                        {
                            DataModel = new TaskPoolClientModel();

                            await ContentPage.Navigation.PopToRootAsync();
                        }
                    }
                }
                catch (Exception e)
                {
                    await DialogUtil.Alert(e.Message);
                }
                finally
                {
                    LoadingUtil.Hide();
                }
            }
            else
            {
                // Failed validation only shows an error toast; nothing is sent.
                ToastUtil.Error("验证没用通过，请检查信息是否填写完整。");
            }
        }
    }
}
