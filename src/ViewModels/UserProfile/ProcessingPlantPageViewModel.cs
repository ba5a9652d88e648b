/*
 * Backs a form where the logged-in user fills in and submits processing plant details, including
 * three groups of images and two sets of checkable scope options. Each image group is an
 * ObservableCollection whose items carry a source flag: 1 for certificates, 2 for product photos
 * and 3 for ID card images. After every add or remove, the group is written back into a
 * comma-joined path string on DataModel. OnLoad fetches the user's existing record and the scope
 * option lists from the web API and fills the collections from them. OnSubmitClicked turns checked
 * options back into comma-joined values, validates DataModel, and posts the fields together with
 * every image path as upload files. The popups for viewing images and choosing a service area are
 * pushed through ContentPage and report back through events.
 */
using Acr.UserDialogs;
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
using ZENTETOR.APP.Models.Server;
using ZENTETOR.APP.Views.UserProfile;
using Xamarin.Forms;

namespace ZENTETOR.APP.ViewModels.UserProfile
{
    /// <summary>
    /// 加工厂信息填报视图模型
    /// </summary>
    public class ProcessingPlantPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Each image collection holds items of one source flag, and its matching DataModel field
        /// is rebuilt from it by UpdateCertificateField, UpdatePhotosField or
        /// UpdateIdCardImageField. The two stay in step only when every change goes through those
        /// methods.
        /// </summary>
        private ObservableCollection<ImageItemModel> idCardImageImages;
        private ObservableCollection<ImageItemModel> certificateImages;
        private ObservableCollection<ImageItemModel> photosImages;
        /// <summary>
        /// These option lists are filled by OnLoad, and only their IsChecked state is read back, at
        /// submit time.
        /// </summary>
        private ObservableCollection<OptionsModel> serviceScope;
        private ObservableCollection<OptionsModel> installScope;
        private ProcessingPlantClientModel dataModel;
        private Command idCardImageCapturePhotoCommand;
        private Command idCardImagePickPhotoCommand;
        private Command submitCommand;
        private Command showTreeViewCommand;
        private Command certificateCapturePhotoCommand;
        private Command certificatePickPhotoCommand;
        private Command<ImageItemModel> viewImageCommand;
        private Command productCapturePhotoCommand;
        private Command productPickPhotoCommand;

        public ProcessingPlantPageViewModel()
        {
            // Collections and commands are created here so that bindings never meet a null list,
            // and the handlers and OnLoad can add items without null checks.
            DataModel = new ProcessingPlantClientModel();

            CertificateImages = new ObservableCollection<ImageItemModel>();
            IdCardImageImages = new ObservableCollection<ImageItemModel>();
            PhotosImages = new ObservableCollection<ImageItemModel>();
            ServiceScope = new ObservableCollection<OptionsModel>();
            InstallScope = new ObservableCollection<OptionsModel>();

            SubmitCommand = new Command(OnSubmitClicked);
            ShowTreeViewCommand = new Command(OnShowTreeViewClicked);
            CertificateCapturePhotoCommand = new Command(OnCertificateCapturePhotoClicked);
            CertificatePickPhotoCommand = new Command(OnCertificatePickPhotoClicked);
            ViewImageCommand = new Command<ImageItemModel>(OnViewImageClicked);
            ProductCapturePhotoCommand = new Command(ProductCapturePhotoClicked);
            ProductPickPhotoCommand = new Command(ProductPickPhotoClicked);
            IdCardImageCapturePhotoCommand = new Command(OnIdCardImageCapturePhotoClicked);
            IdCardImagePickPhotoCommand = new Command(OnIdCardImagePickPhotoClicked);
        }

        /// <summary>
        /// This constructor chains to the parameterless one first, and ContentPage is set only
        /// here. The image viewer, the service area popup and the navigation after submit all go
        /// through ContentPage, so they depend on this constructor having been used.
        /// </summary>
        public ProcessingPlantPageViewModel(ContentPage page) : this()
        {
            ContentPage = page;
        }

        /// <summary>
        /// 身份证图片
        /// </summary>
        public ObservableCollection<ImageItemModel> IdCardImageImages
        {
            get => idCardImageImages;
            set
            {
                // Setting the same instance returns early, so no PropertyChanged is raised and
                // bound lists are not rebound. All the other properties in this class follow the
                // same pattern.
                if (object.Equals(IdCardImageImages, value)) return;

                idCardImageImages = value;
                OnPropertyChanged("IdCardImageImages");
            }
        }

        /// <summary>
        /// 资质证书图片
        /// </summary>
        public ObservableCollection<ImageItemModel> CertificateImages
        {
            get => certificateImages;
            set
            {
                if (object.Equals(CertificateImages, value)) return;

                certificateImages = value;
                OnPropertyChanged("CertificateImages");
            }
        }

        /// <summary>
        /// 图片列表
        /// </summary>
        public ObservableCollection<ImageItemModel> PhotosImages
        {
            get => photosImages;
            set
            {
                if (object.Equals(PhotosImages, value)) return;

                photosImages = value;
                OnPropertyChanged("PhotosImages");
            }
        }

        /// <summary>
        /// 服务范围选项
        /// </summary>
        public ObservableCollection<OptionsModel> ServiceScope
        {
            get => serviceScope;
            set
            {
                if (object.Equals(ServiceScope, value)) return;

                serviceScope = value;
                OnPropertyChanged("ServiceScope");
            }
        }

        /// <summary>
        /// 安装范围选项
        /// </summary>
        public ObservableCollection<OptionsModel> InstallScope
        {
            get => installScope;
            set
            {
                if (object.Equals(InstallScope, value)) return;

                installScope = value;
                OnPropertyChanged("InstallScope");
            }
        }

        /// <summary>
        /// 加工厂数据模型
        /// </summary>
        public ProcessingPlantClientModel DataModel
        {
            get => dataModel;
            set
            {
                if (object.Equals(dataModel, value)) return;

                dataModel = value;
                OnPropertyChanged("DataModel");
            }
        }

        /// <summary>
        /// 身份证拍照
        /// </summary>
        public Command IdCardImageCapturePhotoCommand
        {
            get => idCardImageCapturePhotoCommand;
            set
            {
                if (object.Equals(IdCardImageCapturePhotoCommand, value)) return;

                idCardImageCapturePhotoCommand = value;
                OnPropertyChanged("IdCardImageCapturePhotoCommand");
            }
        }

        /// <summary>
        /// 身份证选择照片
        /// </summary>
        public Command IdCardImagePickPhotoCommand
        {
            get => idCardImagePickPhotoCommand;
            set
            {
                if (object.Equals(IdCardImagePickPhotoCommand, value)) return;

                idCardImagePickPhotoCommand = value;
                OnPropertyChanged("IdCardImagePickPhotoCommand");
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        public Command SubmitCommand
        {
            get => submitCommand;
            set
            {
                if (object.Equals(SubmitCommand, value)) return;

                submitCommand = value;
                OnPropertyChanged("SubmitCommand");
            }
        }

        /// <summary>
        /// 显示服务范围
        /// </summary>
        public Command ShowTreeViewCommand
        {
            get => showTreeViewCommand;
            set
            {
                if (object.Equals(ShowTreeViewCommand, value)) return;

                showTreeViewCommand = value;
                OnPropertyChanged("ShowTreeViewCommand");
            }
        }

        /// <summary>
        /// 资质证书拍照
        /// </summary>
        public Command CertificateCapturePhotoCommand
        {
            get => certificateCapturePhotoCommand;
            set
            {
                if (object.Equals(CertificateCapturePhotoCommand, value)) return;

                certificateCapturePhotoCommand = value;
                OnPropertyChanged("CertificateCapturePhotoCommand");
            }
        }

        /// <summary>
        /// 资质证书选择照片
        /// </summary>
        public Command CertificatePickPhotoCommand
        {
            get => certificatePickPhotoCommand;
            set
            {
                if (object.Equals(CertificatePickPhotoCommand, value)) return;

                certificatePickPhotoCommand = value;
                OnPropertyChanged("CertificatePickPhotoCommand");
            }
        }

        /// <summary>
        /// 查看图片
        /// </summary>
        public Command<ImageItemModel> ViewImageCommand
        {
            get => viewImageCommand;
            set
            {
                if (object.Equals(ViewImageCommand, value)) return;

                viewImageCommand = value;
                OnPropertyChanged("ViewImageCommand");
            }
        }

        /// <summary>
        /// 拍摄产品照片
        /// </summary>
        public Command ProductCapturePhotoCommand
        {
            get => productCapturePhotoCommand;
            set
            {
                if (object.Equals(ProductCapturePhotoCommand, value)) return;

                productCapturePhotoCommand = value;
                OnPropertyChanged("ProductCapturePhotoCommand");
            }
        }

        /// <summary>
        /// 选择图片
        /// </summary>
        public Command ProductPickPhotoCommand
        {
            get => productPickPhotoCommand;
            set
            {
                if (object.Equals(ProductPickPhotoCommand, value)) return;

                productPickPhotoCommand = value;
                OnPropertyChanged("ProductPickPhotoCommand");
            }
        }

        /// <summary>
        /// 查看图片点击事件
        /// </summary>
        /// <param name="item">图片</param>
        private async void OnViewImageClicked(ImageItemModel item)
        {
            // Removing the handler before adding it keeps PopupPage_OnRemove attached at most once
            // to this popup. Deletions made in the popup come back through OnRemove.
            var popup = new ShowImagePopupPage(item, true);
            popup.OnRemove -= PopupPage_OnRemove;
            popup.OnRemove += PopupPage_OnRemove;

            await ContentPage.Navigation.PushPopupAsync(popup, true);
        }

        /// <summary>
        /// 图片移除事件
        /// </summary>
        /// <param name="item">图片对象</param>
        private void PopupPage_OnRemove(ImageItemModel item)
        {
            // SourceFlag tells which collection the item came from, because one popup and one
            // handler serve all three groups. After the removal, the matching comma-joined
            // DataModel field is rebuilt. A flag outside 1 to 3 changes nothing.
            switch (item.SourceFlag)
            {
                // 资质证书
                case 1:
                    CertificateImages.Remove(item);
                    UpdateCertificateField();
                    break;
                // 产品图片
                case 2:
                    PhotosImages.Remove(item);
                    UpdatePhotosField();
                    break;
                // 身份证照片
                case 3:
                    IdCardImageImages.Remove(item);
                    UpdateIdCardImageField();
                    break;
            }
        }

        /// <summary>
        /// 资质证书选择图片
        /// </summary>
        private async void OnCertificatePickPhotoClicked()
        {
            // The limit is checked before the picker opens, so at two images the user gets an
            // alert and no picker.
            if (CertificateImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }
            else
            {
                // Every handler awaits Initialize before it makes any CrossMedia query or picker
                // call.
                await CrossMedia.Current.Initialize();

                var files = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions());
                // A null result ends the handler without touching the collection or DataModel.
                if (files == null) return;

                foreach (var item in files)
                {
                    // Flag 1 marks a certificate image, so PopupPage_OnRemove later removes it
                    // from CertificateImages.
                    var imageItem = new ImageItemModel(1, item.Path);

                    // 去重
                    var isRepeat = false;
                    foreach (var image in CertificateImages)
                    {
                        if (image.Path == imageItem.Path)
                        {
                            isRepeat = true;
                            break;
                        }
                    }

                    // Duplicates are matched by exact path. The count check inside the loop caps a
                    // multi-selection: with one image already present and three new ones picked,
                    // only the first new one is added and the rest are dropped.
                    if (!isRepeat && CertificateImages.Count < 2) CertificateImages.Add(imageItem);

                    // Each picked file is disposed whether or not it was kept, and only its path
                    // string is stored.
                    item.Dispose();
                }

                // This runs once after the loop, so DataModel.Certificate gets the final
                // comma-joined list even when nothing was added.
                UpdateCertificateField();
            }
        }

        /// <summary>
        /// 资质证书拍照
        /// </summary>
        private async void OnCertificateCapturePhotoClicked()
        {
            if (CertificateImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }
            else
            {
                await CrossMedia.Current.Initialize();

                // Both checks must pass, so a device whose camera cannot take photos gets the same
                // alert as one with no camera.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DialogUtil.Alert("没有找到摄像头");
                    return;
                }

                // The file name is built from the current tick count. The photo is stored under a
                // Certificate directory at small size and is not saved to the album.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = false,
                    PhotoSize = PhotoSize.Small,
                    Directory = "Certificate",
                    Name = $"{DateTime.Now.Ticks}.jpg"
                });

                if (file == null) return;

                // Captured photos skip the duplicate check used for picked ones. The count check
                // at the top is enough to stay within two, because one capture adds at most one
                // image.
                CertificateImages.Add(new ImageItemModel(1, file.Path));

                file.Dispose();

                UpdateCertificateField();
            }
        }

        /// <summary>
        /// 拍摄产品照片
        /// </summary>
        private async void ProductCapturePhotoClicked()
        {
            // Product photos allow five. The same limit appears again in ProductPickPhotoClicked,
            // so a change has to be made in both handlers.
            if (PhotosImages.Count >= 5)
            {
                await DialogUtil.Alert("最多只能上传5张图片");
                return;
            }
            else
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DialogUtil.Alert("没有找到摄像头");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = false,
                    PhotoSize = PhotoSize.Small,
                    Directory = "Photos",
                    Name = $"{DateTime.Now.Ticks}.jpg"
                });

                if (file == null) return;

                // Flag 2 routes later removals to PhotosImages.
                PhotosImages.Add(new ImageItemModel(2, file.Path));

                file.Dispose();

                UpdatePhotosField();
            }
        }

        /// <summary>
        /// 选择产品照片
        /// </summary>
        private async void ProductPickPhotoClicked()
        {
            if (PhotosImages.Count >= 5)
            {
                await DialogUtil.Alert("最多只能上传5张图片");
                return;
            }
            else
            {
                await CrossMedia.Current.Initialize();

                var files = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions());
                if (files == null) return;

                foreach (var item in files)
                {
                    // Flag 2 ties picked product photos to PhotosImages, the same way captured
                    // ones are tied.
                    var imageItem = new ImageItemModel(2, item.Path);

                    // 去重
                    var isRepeat = false;
                    foreach (var image in PhotosImages)
                    {
                        if (image.Path == imageItem.Path)
                        {
                            isRepeat = true;
                            break;
                        }
                    }

                    // The duplicate and cap rules are the same as for the certificate picker, with
                    // a cap of five. With four photos present and two new ones picked, only the
                    // first is added.
                    if (!isRepeat && PhotosImages.Count < 5) PhotosImages.Add(imageItem);

                    item.Dispose();
                }

                // This rebuilds DataModel.Photos from the whole collection after the loop.
                UpdatePhotosField();
            }
        }

        /// <summary>
        /// 身份证选择图片
        /// </summary>
        private async void OnIdCardImagePickPhotoClicked()
        {
            // ID card images are capped at two, the same as certificates.
            if (IdCardImageImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }
            else
            {
                await CrossMedia.Current.Initialize();

                var files = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions());
                if (files == null) return;

                foreach (var item in files)
                {
                    // Flag 3 ties this image to IdCardImageImages for removal from the viewer.
                    var imageItem = new ImageItemModel(3, item.Path);

                    // 去重
                    var isRepeat = false;
                    foreach (var image in IdCardImageImages)
                    {
                        if (image.Path == imageItem.Path)
                        {
                            isRepeat = true;
                            break;
                        }
                    }

                    // An image is added only if its path is new and fewer than two ID card images
                    // are present.
                    if (!isRepeat && IdCardImageImages.Count < 2) IdCardImageImages.Add(imageItem);

                    item.Dispose();
                }

                UpdateIdCardImageField();
            }
        }

        /// <summary>
        /// 身份证拍照
        /// </summary>
        /// <param name="obj">参数</param>
        private async void OnIdCardImageCapturePhotoClicked(object obj)
        {
            // The command passes its parameter as obj, and the body does not use it.
            if (IdCardImageImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }
            else
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DialogUtil.Alert("没有找到摄像头");
                    return;
                }

                // ID card captures go into the same Certificate directory as certificate captures,
                // and flag 3 keeps them apart in the collections.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = false,
                    PhotoSize = PhotoSize.Small,
                    Directory = "Certificate",
                    Name = $"{DateTime.Now.Ticks}.jpg"
                });

                if (file == null) return;

                IdCardImageImages.Add(new ImageItemModel(3, file.Path));

                file.Dispose();

                UpdateIdCardImageField();
            }
        }

        /// <summary>
        /// The popup is opened with the code currently held in DataModel.ServiceAreaCode, and the
        /// user's choice comes back through OnClose.
        /// </summary>
        private async void OnShowTreeViewClicked()
        {
            var popup = new ServiceAreaPopupPage(DataModel.ServiceAreaCode.Value);
            popup.OnClose -= Popup_OnClose;
            popup.OnClose += Popup_OnClose;

            await ContentPage.Navigation.PushPopupAsync(popup, true);
        }

        /// <summary>
        /// The display name and the code are stored together, so the two fields submitted later
        /// stay a matching pair.
        /// </summary>
        private void Popup_OnClose(string name, string code)
        {
            DataModel.ServiceArea.Value = name;
            DataModel.ServiceAreaCode.Value = code;
        }

        private void UpdateCertificateField()
        {
            // For example, paths a.jpg and b.jpg give "a.jpg,b.jpg", and an empty collection gives
            // an empty string. OnLoad splits these strings on the same comma, so a path that
            // contains a comma would come back as two items.
            DataModel.Certificate.Value = string.Join(",", CertificateImages.Select(a => a.Path));
        }

        private void UpdatePhotosField()
        {
            DataModel.Photos.Value = string.Join(",", PhotosImages.Select(a => a.Path));
        }

        private void UpdateIdCardImageField()
        {
            DataModel.IdCardImage.Value = string.Join(",", IdCardImageImages.Select(a => a.Path));
        }

        private async void OnSubmitClicked()
        {
            // Only checked options count: with A and C checked out of A, B and C, the field
            // becomes "A,C". This runs before validation, so the fields hold the current selection
            // when ValidationFields runs.
            DataModel.ServiceScope.Value = string.Join(",", ServiceScope.Where(a => a.IsChecked).Select(a => a.Value));
            DataModel.InstallScope.Value = string.Join(",", InstallScope.Where(a => a.IsChecked).Select(a => a.Value));

            if (DataModel.ValidationFields())
            {
                try
                {
                    // 先检查是否可用，不可用则终止
                    if (!await CheckBeforeConnection.Check()) return;

                    // The indicator is shown only after the connection check. The finally block
                    // hides it on every exit from the try, including the early return above.
                    LoadingUtil.Show("数据保存中...");

                    // Every image path from the three groups is collected, certificates first,
                    // then product photos, then ID card images. The paths are sent as upload files
                    // alongside the comma-joined path fields.
                    var uploadFiles = new List<string>();
                    foreach (var item in CertificateImages)
                    {
                        uploadFiles.Add(item.Path);
                    }
                    foreach (var item in PhotosImages)
                    {
                        uploadFiles.Add(item.Path);
                    }
                    foreach (var item in IdCardImageImages)
                    {
                        uploadFiles.Add(item.Path);
                    }

                    // UserId comes from the logged-in user in Settings rather than from DataModel.
                    // Every other value is read from DataModel's fields as they stand after the
                    // updates above.
                    var response = await WebApiClient.POST<string>("/api/webapp/saveProcessingPlant", uploadFiles,
                        new JsonParameter("Name", DataModel.Name.Value),
                        new JsonParameter("Contact", DataModel.Contact.Value),
                        new JsonParameter("IdCard", DataModel.IdCard.Value),
                        new JsonParameter("Phone", DataModel.Phone.Value),
                        new JsonParameter("Certificate", DataModel.Certificate.Value),
                        new JsonParameter("IdCardImage", DataModel.IdCardImage.Value),
                        new JsonParameter("Address", DataModel.Address.Value),
                        new JsonParameter("ServiceArea", DataModel.ServiceArea.Value),
                        new JsonParameter("ServiceAreaCode", DataModel.ServiceAreaCode.Value),
                        new JsonParameter("Photos", DataModel.Photos.Value),
                        new JsonParameter("ServiceScope", DataModel.ServiceScope.Value),
                        new JsonParameter("InstallScope", DataModel.InstallScope.Value),
                        new JsonParameter("UserId", Settings.LoginUser.Id));

                    // Only a response that CheckResponse accepts shows the server message and
                    // returns to the root page. Otherwise the form stays open with its data.
                    if (await WebApiClient.CheckResponse(response))
                    {
                        await DialogUtil.Alert(response.Message);

                        await ContentPage.Navigation.PopToRootAsync();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the connection check, the upload or the navigation are shown
                    // as an alert, and the form keeps its state.
                    await DialogUtil.Alert(ex.Message);
                }
                finally
                {
                    LoadingUtil.Hide();
                }
            }
            else
            {
                // This is reached when ValidationFields fails, so nothing is sent and no loading
                // indicator is shown.
                ToastUtil.Error("验证没用通过，请检查信息是否填写完整。");
            }
        }

        /// <summary>
        /// 页面加载时获取本人的已报单数据
        /// </summary>
        /// <returns>异步任务</returns>
        public async Task OnLoad()
        {
            try
            {
                // When the connection check fails, the method returns before Show, though the
                // finally block still calls Hide.
                if (!await CheckBeforeConnection.Check()) return;

                LoadingUtil.Show("数据加载中...");

                // 获取本人数据
                var response = await WebApiClient.GET<ProcessingPlantServerModel>("/api/webapp/getProcessingPlant",
                    new JsonParameter("userId", Settings.LoginUser.Id));

                // When there is no record (Data is null), DataModel and the image lists stay as
                // they are, and the option lists below are still fetched.
                if (await WebApiClient.CheckResponse(response) && response.Data != null)
                {
                    // Id and UserId are assigned directly, while the other fields are set through
                    // their Value.
                    DataModel.Id = response.Data.Id;
                    DataModel.Name.Value = response.Data.Name;
                    DataModel.Contact.Value = response.Data.Contact;
                    DataModel.IdCard.Value = response.Data.IdCard;
                    DataModel.Phone.Value = response.Data.Phone;
                    DataModel.Certificate.Value = response.Data.Certificate;
                    DataModel.Address.Value = response.Data.Address;
                    DataModel.ServiceArea.Value = response.Data.ServiceArea;
                    DataModel.ServiceAreaCode.Value = response.Data.ServiceAreaCode;
                    DataModel.UserId = response.Data.UserId;
                    DataModel.Photos.Value = response.Data.Photos;
                    DataModel.AuditStatus.Value = response.Data.AuditStatus;
                    DataModel.ServiceScope.Value = response.Data.ServiceScope;
                    DataModel.InstallScope.Value = response.Data.InstallScope;
                    DataModel.IdCardImage.Value = response.Data.IdCardImage;

                    // The image lists are rebuilt by splitting the comma-joined strings. Each
                    // collection is appended to without clearing, so a second call to OnLoad adds
                    // the same items again. Loaded lists are not held to the two and five image
                    // caps.
                    if (!string.IsNullOrEmpty(response.Data.Certificate))
                    {
                        foreach (var item in response.Data.Certificate.Split(','))
                        {
                            // The flags match those used for images added locally, so removal from
                            // the viewer also works for loaded images.
                            CertificateImages.Add(new ImageItemModel(1, item));
                        }
                    }
                    if (!string.IsNullOrEmpty(response.Data.Photos))
                    {
                        foreach (var item in response.Data.Photos.Split(','))
                        {
                            PhotosImages.Add(new ImageItemModel(2, item));
                        }
                    }
                    if (!string.IsNullOrEmpty(response.Data.IdCardImage))
                    {
                        foreach (var item in response.Data.IdCardImage.Split(','))
                        {
                            IdCardImageImages.Add(new ImageItemModel(3, item));
                        }
                    }
                }

                // 服务范围选项
                var serviceScopeResponse = await WebApiClient.GET<List<OptionsModel>>("/api/webapp/getServiceScope");
                if (await WebApiClient.CheckResponse(serviceScopeResponse) && serviceScopeResponse.Data != null)
                {
                    // The scope string loaded above decides which options start checked, and null
                    // becomes an empty string so Split does not throw. For example, a stored "A,C"
                    // with options A, B and C checks A and C.
                    var selectedValues = (DataModel.ServiceScope.Value ?? string.Empty).Split(',');
                    foreach (var item in serviceScopeResponse.Data)
                    {
                        // Matching uses exact string equality against each stored value.
                        item.IsChecked = Array.Exists(selectedValues, s => s == item.Value);
                        ServiceScope.Add(item);
                    }
                }

                // 安装范围选项
                var installScopeResponse = await WebApiClient.GET<List<OptionsModel>>("/api/webapp/getInstallScope");
                if (await WebApiClient.CheckResponse(installScopeResponse) && installScopeResponse.Data != null)
                {
                    // Options are matched the same way as for the service scope, but against
                    // DataModel.InstallScope.
                    var selectedValues = (DataModel.InstallScope.Value ?? string.Empty).Split(',');
                    foreach (var item in installScopeResponse.Data)
                    {
                        item.IsChecked = Array.Exists(selectedValues, s => s == item.Value);
                        InstallScope.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in any of the three requests is shown once. Option lists already added
                // stay in place, and the requests after the failure are not made.
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }
    }
}
