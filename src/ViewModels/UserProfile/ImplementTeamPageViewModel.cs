/*
 * Backs a form where a user fills in an implementation-team profile: name, ID card, phone, type,
 * service area, two sets of up to two images each, and checkbox lists for service and install
 * scope. OnLoad fetches the saved record and the option lists from the web API and fills the
 * collections. The photo commands add to the image collections, and UpdateImageFields copies their
 * paths into comma-joined fields on DataModel. OnSubmitClicked folds the checked options into
 * DataModel, validates, then posts the fields together with the image paths. Two value converters
 * at the end map a type number to a visibility flag and to a label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using RestSharp;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Client;
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Views.UserProfile;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace ZENTETOR.APP.ViewModels.UserProfile
{
    /// <summary>
    /// Image items carry a source flag, 1 for certificate and 2 for ID card, which the removal
    /// popup uses to find the collection an item came from.
    /// </summary>
    public class ImplementTeamPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Every collection and command is created here, so bindings never see null, and OnLoad can
        /// add to the collections without creating them.
        /// </summary>
        public ImplementTeamPageViewModel()
        {
            DataModel           = new ImplementTeamClientModel();
            CertificateImages   = new ObservableCollection<ImageItemModel>();
            IdCardImageImages   = new ObservableCollection<ImageItemModel>();
            ServiceScope        = new ObservableCollection<OptionsModel>();
            InstallScope        = new ObservableCollection<OptionsModel>();
            SubmitCommand       = new Command(OnSubmitClicked);
            
            ShowTreeViewCommand             = new Command(OnShowTreeViewClicked);
            CertificateCapturePhotoCommand  = new Command(OnCertificateCapturePhotoClicked);
            CertificatePickPhotoCommand     = new Command(OnCertificatePickPhotoClicked);
            IdCardImageCapturePhotoCommand  = new Command(OnIdCardImageCapturePhotoClicked);
            IdCardImagePickPhotoCommand     = new Command(OnIdCardImagePickPhotoClicked);

            ViewImageCommand = new Command<ImageItemModel>(OnViewImageClicked);
        }

        /// <summary>
        /// The popups and navigation in the handlers go through ContentPage, so a page that uses
        /// those commands should build the view model with this overload.
        /// </summary>
        public ImplementTeamPageViewModel(ContentPage page) : this()
        {
            this.ContentPage = page;
        }
        
        //---- 查看图片 ----
        private async void OnViewImageClicked(ImageItemModel item)
        {
            var popupPage = new ShowImagePopupPage(item, true);
            // Detaching before attaching keeps the handler from being attached twice to the same
            // popup instance.
            popupPage.OnRemove -= PopupPage_OnRemove;
            popupPage.OnRemove += PopupPage_OnRemove;

            await ContentPage.Navigation.PushPopupAsync(popupPage);
        }

        private void PopupPage_OnRemove(ImageItemModel item)
        {
            // Items with any flag other than 1 or 2 are ignored, and neither list changes. After a
            // removal, the comma-joined path field is rebuilt so DataModel matches what is on
            // screen.
            switch (item.SourceFlag)
            {
                case 1:
                    CertificateImages.Remove(item);
                    UpdateImageFields();
                    break;
                case 2:
                    IdCardImageImages.Remove(item);
                    UpdateImageFields();
                    break;
            }
        }

        //---- 上传图片 ----
        private async void OnCertificatePickPhotoClicked()
        {
            // This early check only blocks opening the picker once the list is full. The loop
            // below enforces the limit again for each picked file.
            if (CertificateImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }

            await CrossMedia.Current.Initialize();
            var files = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions());
            // A null result means the user picked nothing. Nothing is changed and the path fields
            // are not rebuilt.
            if (files == null)
                return;

            foreach (MediaFile file in files)
            {
                ImageItemModel item = new ImageItemModel(1, file.Path);

                /* 和已有的图片比对，是否存在相同文件的图片，相同的图片排除 */
                bool isExists = false;
                // A duplicate is an exact match on the Path string, so the same picture reached
                // through a different path counts as new.
                foreach (var imageItemModel in CertificateImages)
                {
                    if (imageItemModel.Path == item.Path)
                    {
                        isExists = true;
                        break;
                    }
                }

                // For example, with one certificate already present and three new files picked,
                // only the first non-duplicate file is added and the others are skipped. Every
                // file is still disposed.
                if (!isExists && CertificateImages.Count < 2)
                    CertificateImages.Add(item);

                // Only the path is kept in the item, so the media file can be released right away.
                file.Dispose();
            }

            UpdateImageFields();
        }

        private async void OnCertificateCapturePhotoClicked()
        {
            if (CertificateImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }

            await CrossMedia.Current.Initialize();
            // Initialize must complete before these availability flags are read.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DialogUtil.Alert("没有找到摄像头");
                return;
            }

            // The file name comes from the current tick count, so two quick captures get different
            // names. Small size and no album copy keep the stored photo local to the app
            // directory.
            var file = await CrossMedia.Current.TakePhotoAsync(
                    new StoreCameraMediaOptions
                    {
                        SaveToAlbum = false,
                        PhotoSize   = PhotoSize.Small,
                        Directory   = "Certificate",
                        Name        = $"{DateTime.Now.Ticks}.jpg"
                    }
                );
            if (file == null)
                return;

            // Captured photos skip the duplicate check because each capture has a fresh tick-based
            // name.
            var item = new ImageItemModel(1, file.Path);
            CertificateImages.Add(item);
            file.Dispose();

            UpdateImageFields();
        }

        /// <summary>
        /// Same flow as the certificate picker, but it uses the ID card list and flag 2.
        /// </summary>
        private async void OnIdCardImagePickPhotoClicked()
        {
            if (IdCardImageImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }

            await CrossMedia.Current.Initialize();
            var files = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions());
            if (files == null)
                return;

            foreach (MediaFile file in files)
            {
                // Flag 2 routes a later removal from the viewer popup to IdCardImageImages.
                ImageItemModel item = new ImageItemModel(2, file.Path);

                /* 和已有的图片比对，是否存在相同文件的图片，相同的图片排除 */
                bool isExists = false;
                foreach (var imageItemModel in IdCardImageImages)
                {
                    if (imageItemModel.Path == item.Path)
                    {
                        isExists = true;
                        break;
                    }
                }

                // The limit of two is checked for each file, so a multi-select never pushes the
                // list past two.
                if (!isExists && IdCardImageImages.Count < 2)
                    IdCardImageImages.Add(item);

                file.Dispose();
            }

            UpdateImageFields();
        }

        /// <summary>
        /// Same flow as certificate capture, with flag 2 and the ID card list. The photo is stored
        /// in the same directory as certificate photos.
        /// </summary>
        private async void OnIdCardImageCapturePhotoClicked(object obj)
        {
            if (IdCardImageImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }

            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DialogUtil.Alert("没有找到摄像头");
                return;
            }

            var file = await CrossMedia.Current.TakePhotoAsync(
                    new StoreCameraMediaOptions
                    {
                        SaveToAlbum = false,
                        PhotoSize   = PhotoSize.Small,
                        Directory   = "Certificate",
                        Name        = $"{DateTime.Now.Ticks}.jpg"
                    }
                );
            if (file == null)
                return;

            var item = new ImageItemModel(2, file.Path);
            IdCardImageImages.Add(item);
            file.Dispose();

            UpdateImageFields();
        }

        //显示服务区域树形控件页面
        private async void OnShowTreeViewClicked()
        {
            // The current area code is handed to the popup. The name and code only change through
            // Popup_OnClose.
            var popup = new ServiceAreaPopupPage(DataModel.ServiceAreaCode.Value);
            popup.OnClose -= Popup_OnClose;
            popup.OnClose += Popup_OnClose;
            await ContentPage.Navigation.PushPopupAsync(popup);
        }

        /// <summary>
        /// Name and code are written together so the display name and the code sent on submit stay
        /// paired.
        /// </summary>
        private void Popup_OnClose(string name, string code)
        {
            DataModel.ServiceArea.Value   = name;
            DataModel.ServiceAreaCode.Value = code;
        }

        /// <summary>
        /// Rebuilds both path fields from the collections. For example, paths a.jpg and b.jpg give
        /// "a.jpg,b.jpg", and an empty list gives an empty string, which is the form
        /// ValidationFields and the server see.
        /// </summary>
        private void UpdateImageFields()
        {
            DataModel.Certificate.Value = string.Join(",", CertificateImages.Select(a => a.Path));
            DataModel.IdCardImage.Value = string.Join(",", IdCardImageImages.Select(a => a.Path));
        }

        //提交数据到服务器
        private async void OnSubmitClicked()
        {
            //服务范围
            DataModel.ServiceScope.Value = string.Join(",", ServiceScope.Where(a => a.IsChecked).Select(a => a.Value));
            //安装范围
            DataModel.InstallScope.Value = string.Join(",", InstallScope.Where(a => a.IsChecked).Select(a => a.Value));
            
            // The scope fields are filled above before this call, so validation sees the current
            // checkbox state.
            if (DataModel.ValidationFields())
            {
                try
                {
                    // Returning here still runs the finally block below.
                    if(!await CheckBeforeConnection.Check())
                        return;

                    // Hide in the finally block pairs with this Show on every path, including
                    // exceptions.
                    LoadingUtil.Show("数据保存中...");

                    //上传图片
                    List<string> images = new List<string>();
                    // Certificate paths go first, then ID card paths, and both are handed to POST
                    // alongside the field parameters. The comma-joined fields in DataModel carry
                    // the same paths in the same per-kind order.
                    foreach (var item in CertificateImages)
                    {
                        images.Add(item.Path);
                    }
                    foreach (var item in IdCardImageImages)
                    {
                        images.Add(item.Path);
                    }

                    // Type is sent as the selected picker index, matching OnLoad, which writes the
                    // server's Type straight into TypeSelectedIndex.
                    var response = await WebApiClient.POST<string>("/api/webapp/saveImplementTeam", images,
                        new JsonParameter("Name",            DataModel.Name.Value),
                        new JsonParameter("IdCard",          DataModel.IdCard.Value),
                        new JsonParameter("Phone",           DataModel.Phone.Value),
                        new JsonParameter("Certificate",     DataModel.Certificate.Value),
                        new JsonParameter("ServiceArea",     DataModel.ServiceArea.Value),
                        new JsonParameter("ServiceAreaCode", DataModel.ServiceAreaCode.Value),
                        new JsonParameter("Type",            DataModel.TypeSelectedIndex),
                        new JsonParameter("ServiceScope",    DataModel.ServiceScope.Value),
                        new JsonParameter("InstallScope",    DataModel.InstallScope.Value),
                        new JsonParameter("UserId",          Settings.LoginUser.Id),
                        new JsonParameter("IdCardImage",     DataModel.IdCardImage.Value));

                    // The page pops back to the root only when the response passes CheckResponse.
                    // Otherwise the user stays on the form with the data intact.
                    if (await WebApiClient.CheckResponse(response))
                    {
                        await DialogUtil.Alert(response.Message);
                        await ContentPage.Navigation.PopToRootAsync();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the connection check, the upload or the alert is shown as
                    // its message instead of escaping the async void handler.
                    await DialogUtil.Alert(ex.Message);
                }
                finally
                {
                    LoadingUtil.Hide();
                }
            }
            else
            {
                ToastUtil.Error("验证没用通过，请检查信息是否填写完整。");
            }
        }

        //页面加载时，获取已保存的数据
        public async Task OnLoad()
        {
            try
            {
                if (!await CheckBeforeConnection.Check())
                    return;

                var response = await WebApiClient.GET<ImplementTeamServerModel>("/api/webapp/getImplementTeam",
                    new JsonParameter("userId", Settings.LoginUser.Id));
                // A missing record (null Data) leaves DataModel at its defaults, but the option
                // lists below are still fetched.
                if (await WebApiClient.CheckResponse(response) && response.Data != null)
                {
                    DataModel.Id            = response.Data.Id;
                    DataModel.Name.Value    = response.Data.Name;
                    DataModel.TypeSelectedIndex = response.Data.Type;
                    DataModel.IdCard.Value  = response.Data.IdCard;
                    DataModel.Phone.Value   = response.Data.Phone;
                    DataModel.Certificate.Value = response.Data.Certificate;
                    DataModel.ServiceArea.Value = response.Data.ServiceArea;
                    DataModel.ServiceAreaCode.Value = response.Data.ServiceAreaCode;
                    // Id and UserId are kept on DataModel, but only UserId from Settings is sent
                    // on submit.
                    DataModel.UserId        = response.Data.UserId;
                    DataModel.ServiceScope.Value = response.Data.ServiceScope;
                    DataModel.InstallScope.Value = response.Data.InstallScope;
                    DataModel.IdCardImage.Value = response.Data.IdCardImage;

                    // Stored paths are split on commas into image items. For example,
                    // "x.jpg,y.jpg" becomes two certificate items with flag 1. No limit of two is
                    // applied here.
                    if (!string.IsNullOrEmpty(response.Data.Certificate))
                    {
                        var paths = response.Data.Certificate.Split(',');
                        foreach (var s in paths)
                        {
                            CertificateImages.Add(new ImageItemModel(1, s));
                        }
                    }

                    if (!string.IsNullOrEmpty(response.Data.IdCardImage))
                    {
                        var paths = response.Data.IdCardImage.Split(',');
                        foreach (var s in paths)
                        {
                            IdCardImageImages.Add(new ImageItemModel(2, s));
                        }
                    }
                }
                
                // This request runs after the record has been applied, so
                // DataModel.ServiceScope.Value already holds the saved selection.
                var serviceScopeResponse = await WebApiClient.GET<List<OptionsModel>>("/api/webapp/getImplementTeamServiceScope");
                if(await WebApiClient.CheckResponse(serviceScopeResponse) && serviceScopeResponse.Data != null)
                {
                    // A null saved value becomes an empty string, which splits into one empty
                    // element. An option is checked only when its Value exactly equals one of the
                    // parts: with "1,3", options valued "1" and "3" are checked and "2" is not.
                    var selectedValues = (DataModel.ServiceScope.Value ?? string.Empty).Split(',');
                    foreach (var data in serviceScopeResponse.Data)
                    {
                        data.IsChecked = Array.Exists(selectedValues, s => s == data.Value);
                        // Options are appended to the existing collection, and the collection is
                        // never replaced, so the bound list updates in place.
                        ServiceScope.Add(data);
                    }
                }

                var installScopeResponse = await WebApiClient.GET<List<OptionsModel>>("/api/webapp/getInstallScope");
                if (await WebApiClient.CheckResponse(installScopeResponse) && installScopeResponse.Data != null)
                {
                    // Same matching as for service scope, against the saved install scope string.
                    var selectedValues = (DataModel.InstallScope.Value ?? string.Empty).Split(',');
                    foreach (var data in installScopeResponse.Data)
                    {
                        data.IsChecked = Array.Exists(selectedValues, s => s == data.Value);
                        InstallScope.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the three requests ends loading and shows the message. Options
                // already added stay in the lists.
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }

        #region 各UI控件数据源调定

        /// <summary>
        /// The collection and property setters below skip the change notification when the same
        /// instance is assigned again, so only a real replacement raises PropertyChanged.
        /// </summary>
        private ObservableCollection<ImageItemModel> _certificateImages;
        public  ObservableCollection<ImageItemModel>  CertificateImages
        {
            get { return _certificateImages; }
            set
            {
                // Equals on two collections compares references here, so replacing a list with a
                // different one that has the same contents still notifies.
                if (Equals(this._certificateImages, value))
                    return;

                this._certificateImages = value;
                OnPropertyChanged(nameof(CertificateImages));
            }
        }

        private ObservableCollection<ImageItemModel> _IdCardImageImages;
        public ObservableCollection<ImageItemModel> IdCardImageImages
        {
            get { return _IdCardImageImages; }
            set
            {
                if (Equals(this._IdCardImageImages, value))
                    return;

                this._IdCardImageImages = value;
                OnPropertyChanged(nameof(IdCardImageImages));
            }
        }

        private ObservableCollection<OptionsModel> _serviceScope;
        public  ObservableCollection<OptionsModel> ServiceScope
        {
            get { return _serviceScope; }
            set
            {
                if (Equals(this._serviceScope, value))
                    return;

                this._serviceScope = value;
                OnPropertyChanged(nameof(ServiceScope));
            }
        }

        private ObservableCollection<OptionsModel> _installScope;
        public  ObservableCollection<OptionsModel> InstallScope
        {
            get { return _installScope; }
            set
            {
                if (Equals(this._installScope, value))
                    return;

                this._installScope = value;
                OnPropertyChanged(nameof(InstallScope));
            }
        }

        /// <summary>
        /// DataModel holds the field objects the form binds to. Their Value members are read and
        /// written by the load, submit and image-field code above.
        /// </summary>
        private ImplementTeamClientModel _dataModel;
        public ImplementTeamClientModel DataModel
        {
            get { return _dataModel; }
            set
            {
                if (Equals(this._dataModel, value))
                    return;

                this._dataModel = value;
                OnPropertyChanged(nameof(DataModel));
            }
        }

        private Command _submitCommand;
        public Command SubmitCommand
        {
            get { return _submitCommand; }
            set
            {
                if (Equals(this._submitCommand, value))
                    return;

                this._submitCommand = value;
                OnPropertyChanged(nameof(SubmitCommand));
            }
        }

        private Command _showTreeViewCommand;
        public Command ShowTreeViewCommand
        {
            get { return _showTreeViewCommand; }
            set
            {
                if (Equals(this._showTreeViewCommand, value))
                    return;

                this._showTreeViewCommand = value;
                OnPropertyChanged(nameof(ShowTreeViewCommand));
            }
        }

        private Command _certificateCapturePhotoCommand;
        public Command CertificateCapturePhotoCommand
        {
            get { return _certificateCapturePhotoCommand; }
            set
            {
                if (Equals(this._certificateCapturePhotoCommand, value))
                    return;

                this._certificateCapturePhotoCommand = value;
                OnPropertyChanged(nameof(CertificateCapturePhotoCommand));
            }
        }

        private Command _certificatePickPhotoCommand;
        public Command CertificatePickPhotoCommand
        {
            get { return _certificatePickPhotoCommand; }
            set
            {
                if (Equals(this._certificatePickPhotoCommand, value))
                    return;

                this._certificatePickPhotoCommand = value;
                OnPropertyChanged(nameof(CertificatePickPhotoCommand));
            }
        }

        private Command _idCardImageCapturePhotoCommand;
        public Command IdCardImageCapturePhotoCommand
        {
            get { return _idCardImageCapturePhotoCommand; }
            set
            {
                if (Equals(this._idCardImageCapturePhotoCommand, value))
                    return;

                this._idCardImageCapturePhotoCommand = value;
                OnPropertyChanged(nameof(IdCardImageCapturePhotoCommand));
            }
        }

        private Command _idCardImagePickPhotoCommand;
        public Command IdCardImagePickPhotoCommand
        {
            get { return _idCardImagePickPhotoCommand; }
            set
            {
                if (Equals(this._idCardImagePickPhotoCommand, value))
                    return;

                this._idCardImagePickPhotoCommand = value;
                OnPropertyChanged(nameof(IdCardImagePickPhotoCommand));
            }
        }

        private Command<ImageItemModel> _viewImageCommand;
        public Command<ImageItemModel> ViewImageCommand
        {
            get { return _viewImageCommand; }
            set
            {
                // This check reads through the property getter, which returns the same backing
                // field, so it behaves like the other setters.
                if (Equals(this.ViewImageCommand, value))
                    return;

                this._viewImageCommand = value;
                OnPropertyChanged(nameof(ViewImageCommand));
            }
        }
        #endregion
    }

    /// <summary>
    /// Converts a bound value to true when it converts to the integer 1. Convert.ToInt32 turns null
    /// into 0, which gives false, and it throws on text that is not numeric.
    /// </summary>
    public class CertificateImagesVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For example, a bound value of 1 or "1" gives true, and 0 or 2 gives false.
            return System.Convert.ToInt32(value) == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding is one-way only, so converting back is not supported.
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Builds label text from a type value and the converter parameter.
    /// </summary>
    public class IdCardTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // When the value converts to 1, a fixed prefix is placed before the parameter text.
            // Otherwise only the parameter is returned. A null parameter adds nothing, so a value
            // of 0 with no parameter gives an empty string.
            return (System.Convert.ToInt32(value) == 1 ? "公司法人" : "") + parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Like the visibility converter, this one is one-way.
            throw new NotImplementedException();
        }
    }
    
}
