/*
 * Backs a manufacturer profile page: it loads the signed-in user's manufacturer record into
 * DataModel, lets the user edit it, pick service areas and attach certificate and product photos,
 * then posts everything back. Two image collections mirror the comma-joined path strings in
 * DataModel.Certificate and DataModel.ProductImage, and every add or remove rebuilds the matching
 * string so both views stay in step. Photos come from the camera or gallery through CrossMedia and
 * are capped at two certificates and five product images. Popups for viewing images and choosing
 * an area report back through events that update the collections or DataModel. Submission sends
 * the raw image paths together with the field values, and navigates to the root page on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Media;
using Rg.Plugins.Popup.Extensions;
using RestSharp;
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
    /// 制造商ViewModel
    /// </summary>
    public class ManufacturerPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Creates the empty model and both image collections before any command can run, so the
        /// handlers and OnLoad can add to them without null checks.
        /// </summary>
        public ManufacturerPageViewModel()
        {
            DataModel = new ManufacturerClientModel();
            CertificateImages = new ObservableCollection<ImageItemModel>();
            ProductImages = new ObservableCollection<ImageItemModel>();
            SubmitCommand = new Command(OnSubmitClicked);
            ShowTreeViewCommand = new Command(OnShowTreeViewClicked);
            CertificateCapturePhotoCommand = new Command(OnCertificateCapturePhotoClicked);
            CertificatePickPhotoCommand = new Command(OnCertificatePickPhotoClicked);
            ViewImageCommand = new Command<ImageItemModel>(OnViewImageClicked);
            ProductCapturePhotoCommand = new Command(ProductCapturePhotoClicked);
            ProductPickPhotoCommand = new Command(ProductPickPhotoClicked);
        }

        /// <summary>
        /// The image-viewer popup, the service-area popup and the post-submit navigation all go
        /// through ContentPage, which only this constructor sets in the code shown.
        /// </summary>
        public ManufacturerPageViewModel(ContentPage page) : this()
        {
            ContentPage = page;
        }

        /// <summary>
        /// 证照集合
        /// </summary>
        public ObservableCollection<ImageItemModel> CertificateImages
        {
            get { return _certificateImages; }
            set
            {
                // Returning early on an identical value avoids raising PropertyChanged when
                // nothing changed; the setters below follow the same pattern.
                if (Equals(CertificateImages, value))
                {
                    return;
                }

                _certificateImages = value;
                OnPropertyChanged("CertificateImages");
            }
        }

        private ObservableCollection<ImageItemModel> _certificateImages;

        /// <summary>
        /// 商品图片集合
        /// </summary>
        public ObservableCollection<ImageItemModel> ProductImages
        {
            get { return _productImages; }
            set
            {
                if (Equals(ProductImages, value))
                {
                    return;
                }

                _productImages = value;
                OnPropertyChanged("ProductImages");
            }
        }

        private ObservableCollection<ImageItemModel> _productImages;

        /// <summary>
        /// 验证数据模型
        /// </summary>
        public ManufacturerClientModel DataModel
        {
            get { return _dataModel; }
            set
            {
                if (Equals(_dataModel, value))
                {
                    return;
                }
                _dataModel = value;
                OnPropertyChanged("DataModel");
            }
        }

        private ManufacturerClientModel _dataModel;

        /// <summary>
        /// 提交命令
        /// </summary>
        public Command SubmitCommand
        {
            get { return _submitCommand; }
            set
            {
                if (Equals(_submitCommand, value))
                {
                    return;
                }
                _submitCommand = value;
                OnPropertyChanged("SubmitCommand");
            }
        }

        private Command _submitCommand;

        /// <summary>
        /// 显示树形菜单
        /// </summary>
        public Command ShowTreeViewCommand
        {
            get { return _showTreeViewCommand; }
            set
            {
                if (Equals(_showTreeViewCommand, value))
                {
                    return;
                }
                _showTreeViewCommand = value;
                OnPropertyChanged("ShowTreeViewCommand");
            }
        }
        private Command _showTreeViewCommand;

        /// <summary>
        /// 拍照
        /// </summary>
        public Command CertificateCapturePhotoCommand
        {
            get { return _certificateCapturePhotoCommand; }
            set
            {
                if (Equals(_certificateCapturePhotoCommand, value))
                {
                    return;
                }

                _certificateCapturePhotoCommand = value;
                OnPropertyChanged("CertificateCapturePhotoCommand");
            }
        }

        private Command _certificateCapturePhotoCommand;

        /// <summary>
        /// 选择图片
        /// </summary>
        public Command CertificatePickPhotoCommand
        {
            get { return _certificatePickPhotoCommand; }
            set
            {
                if (Equals(_certificatePickPhotoCommand, value))
                {
                    return;
                }

                _certificatePickPhotoCommand = value;
                OnPropertyChanged("CertificatePickPhotoCommand");
            }
        }

        private Command _certificatePickPhotoCommand;

        /// <summary>
        /// 查看图片
        /// </summary>
        public Command<ImageItemModel> ViewImageCommand
        {
            get { return _viewImageCommand; }
            set
            {
                if (Equals(ViewImageCommand, value))
                {
                    return;
                }
                _viewImageCommand = value;
                OnPropertyChanged("ViewImageCommand");
            }
        }

        private Command<ImageItemModel> _viewImageCommand;

        /// <summary>
        /// 拍照
        /// </summary>
        public Command ProductCapturePhotoCommand
        {
            get { return _productCapturePhotoCommand; }
            set
            {
                if (Equals(_productCapturePhotoCommand, value))
                {
                    return;
                }

                _productCapturePhotoCommand = value;
                OnPropertyChanged("ProductCapturePhotoCommand");
            }
        }

        private Command _productCapturePhotoCommand;

        /// <summary>
        /// 选择图片
        /// </summary>
        public Command ProductPickPhotoCommand
        {
            get { return _productPickPhotoCommand; }
            set
            {
                if (Equals(_productPickPhotoCommand, value))
                {
                    return;
                }

                _productPickPhotoCommand = value;
                OnPropertyChanged("ProductPickPhotoCommand");
            }
        }

        private Command _productPickPhotoCommand;


        /// <summary>
        /// Fills DataModel field by field from the server record for the logged-in user, then
        /// splits the stored path strings into image items so the page shows existing photos.
        /// </summary>
        public async Task OnLoad()
        {
            try
            {
                // If the connectivity check fails, nothing is loaded; the finally block still runs
                // Hide even though Show was never reached.
                if (!await CheckBeforeConnection.Check())
                    return;
                LoadingUtil.Show("数据加载中...");
                // The user id from Settings.LoginUser identifies which manufacturer record to
                // fetch.
                var response = await WebApiClient.GET<ManufacturerServerModel>("/api/webapp/getManufacturer", new JsonParameter("userId", Settings.LoginUser.Id));
                var isSuccess = await WebApiClient.CheckResponse(response);
                // A successful response with no data leaves the model at its defaults, which
                // presumably means the user has no record yet.
                if (isSuccess && response.Data != null)
                {
                    DataModel.Id.Value = response.Data.Id;
                    DataModel.Name.Value = response.Data.Name;
                    DataModel.Contact.Value = response.Data.Contact;
                    DataModel.IdCard.Value = response.Data.IdCard;
                    DataModel.Phone.Value = response.Data.Phone;
                    DataModel.Certificate.Value = response.Data.Certificate;
                    DataModel.Address.Value = response.Data.Address;
                    DataModel.ServiceArea.Value = response.Data.ServiceArea;
                    DataModel.ServiceAreaCode.Value = response.Data.ServiceAreaCode;
                    DataModel.Products.Value = response.Data.Products;
                    DataModel.UserId.Value = response.Data.UserId;
                    DataModel.ProductImage.Value = response.Data.ProductImage;
                    DataModel.AuditStatus.Value = response.Data.AuditStatus;
                    // For example, "a.jpg,b.jpg" splits into two items; a null or empty string
                    // adds nothing.
                    if (!string.IsNullOrEmpty(response.Data.Certificate))
                    {
                        var list = response.Data.Certificate.Split(',');
                        foreach (var item in list)
                        {
                            // Certificate items are built with 1 and product items with 2, the
                            // same two values PopupPage_OnRemove switches on.
                            CertificateImages.Add(new ImageItemModel(1, item));
                        }
                    }
                    if (!string.IsNullOrEmpty(response.Data.ProductImage))
                    {
                        var list = response.Data.ProductImage.Split(',');
                        foreach (var item in list)
                        {
                            ProductImages.Add(new ImageItemModel(2, item));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                // Runs on success, on failure after the alert, and on the early return alike.
                LoadingUtil.Hide();
            }
        }

        /// <summary>
        /// Opens the viewer popup for a tapped image; PopupPage_OnRemove takes the item back if the
        /// user removes it there.
        /// </summary>
        private async void OnViewImageClicked(ImageItemModel item)
        {
            var popupPage = new ShowImagePopupPage(item, true);
            popupPage.OnRemove -= PopupPage_OnRemove;
            popupPage.OnRemove += PopupPage_OnRemove;
            await ContentPage.Navigation.PushPopupAsync(popupPage);
        }

        /// <summary>
        /// Picks the collection from the item's SourceFlag and then rebuilds that collection's path
        /// string, so DataModel never keeps a path that is no longer shown; any other flag value is
        /// ignored.
        /// </summary>
        private void PopupPage_OnRemove(ImageItemModel item)
        {
            switch (item.SourceFlag)
            {
                case 1:
                    //移出证照图片
                    CertificateImages.Remove(item);
                    UpdateCertificateField();
                    break;
                case 2:
                    //移出商品图片
                    ProductImages.Remove(item);
                    UpdateProductImageField();
                    break;
            }
        }

        /// <summary>
        /// Adds gallery photos to the certificate list, skipping paths already present and stopping
        /// at two items.
        /// </summary>
        private async void OnCertificatePickPhotoClicked()
        {
            // The limit is checked before opening the gallery so the picker is not shown when the
            // list is already full.
            if (CertificateImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }

            await CrossMedia.Current.Initialize();
            var files =
                await CrossMedia.Current.PickPhotosAsync();

            // A cancelled pick returns without touching the model.
            if (files == null)
            {
                return;
            }

            foreach (var item in files)
            {
                var imageItem = new ImageItemModel(1, item.Path);
                bool isExists = false;
                // Paths are compared as plain strings, so the same file picked twice is added only
                // once.
                foreach (var image in CertificateImages)
                {
                    if (image.Path == imageItem.Path)
                    {
                        isExists = true;
                        break;
                    }
                }
                // The count is checked again for each file: with one certificate already held and
                // three new files picked, only the first is added and the other two are dropped.
                if (!isExists && CertificateImages.Count < 2)
                {
                    CertificateImages.Add(imageItem);
                }
                // The media file is disposed whether or not it was added; only its Path string is
                // kept in the item.
                item.Dispose();
            }

            // Rebuilds DataModel.Certificate from the collection after the loop, so one pick
            // updates the string once.
            UpdateCertificateField();
        }

        /// <summary>
        /// Takes a single certificate photo with the camera, after the same two-item limit check as
        /// picking.
        /// </summary>
        private async void OnCertificateCapturePhotoClicked()
        {
            if (CertificateImages.Count >= 2)
            {
                await DialogUtil.Alert("最多只能上传2张图片");
                return;
            }

            await CrossMedia.Current.Initialize();
            // Both flags must be true; either a missing camera or no photo support gives the same
            // alert.
            if (!CrossMedia.Current.IsCameraAvailable ||
                    !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DialogUtil.Alert("没有找到摄像头");
                return;
            }
            // Ticks from the current time make each file name unique between captures; SaveToAlbum
            // false keeps the photo out of the gallery, and the Certificate directory keeps it
            // apart from product photos.
            var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                //储存相册
                SaveToAlbum = false,
                //图片大小
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small,
                Directory = "Certificate",
                Name = $"{DateTime.Now.Ticks}.jpg"
            });
            if (file == null)
            {
                return;
            }

            // No duplicate check is needed here because every capture gets a new file name.
            CertificateImages.Add(new ImageItemModel(1, file.Path));
            file.Dispose();

            UpdateCertificateField();
        }
        /// <summary>
        /// Same flow as the certificate capture, but with a limit of five, the Products directory
        /// and flag 2.
        /// </summary>
        private async void ProductCapturePhotoClicked()
        {
            if (ProductImages.Count >= 5)
            {
                await DialogUtil.Alert("最多只能上传5张图片");
                return;
            }

            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable ||
                    !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DialogUtil.Alert("没有找到摄像头");
                return;
            }
            var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                //储存相册
                SaveToAlbum = false,
                //图片大小
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small,
                Directory = "Products",
                Name = $"{DateTime.Now.Ticks}.jpg"
            });
            if (file == null)
            {
                return;
            }

            ProductImages.Add(new ImageItemModel(2, file.Path));
            file.Dispose();

            UpdateProductImageField();
        }

        /// <summary>
        /// Gallery pick for product images, mirroring the certificate version with a cap of five.
        /// </summary>
        private async void ProductPickPhotoClicked()
        {
            if (ProductImages.Count >= 5)
            {
                await DialogUtil.Alert("最多只能上传5张图片");
                return;
            }

            await CrossMedia.Current.Initialize();
            var files =
                await CrossMedia.Current.PickPhotosAsync();

            if (files == null)
            {
                return;
            }

            foreach (var item in files)
            {
                var imageItem = new ImageItemModel(2, item.Path);
                bool isExists = false;
                foreach (var image in ProductImages)
                {
                    if (image.Path == imageItem.Path)
                    {
                        isExists = true;
                        break;
                    }
                }
                // With four products held and two files picked, only the first is added.
                if (!isExists && ProductImages.Count < 5)
                {
                    ProductImages.Add(imageItem);
                }
                item.Dispose();
            }

            UpdateProductImageField();
        }

        /// <summary>
        /// Passes the current area code so the popup can open on the saved selection; Popup_OnClose
        /// receives the user's choice.
        /// </summary>
        private async void OnShowTreeViewClicked()
        {
            ServiceAreaPopupPage popupPage = new ServiceAreaPopupPage(DataModel.ServiceAreaCode.Value);
            popupPage.OnClose -= Popup_OnClose;
            popupPage.OnClose += Popup_OnClose;
            await ContentPage.Navigation.PushPopupAsync(popupPage);
        }

        /// <summary>
        /// Name and code are stored together so the shown area text and the code sent on submit
        /// always come from the same pick.
        /// </summary>
        private void Popup_OnClose(string name, string code)
        {
            DataModel.ServiceArea.Value = name;
            DataModel.ServiceAreaCode.Value = code;
        }

        /// <summary>
        /// Joins the certificate paths in collection order, e.g. two items "a.jpg" and "b.jpg" give
        /// "a.jpg,b.jpg"; an empty collection gives an empty string.
        /// </summary>
        private void UpdateCertificateField()
        {
            DataModel.Certificate.Value = string.Join(",", (from m in CertificateImages select m.Path).ToArray<string>());
        }

        /// <summary>
        /// Same join for product images, keeping DataModel.ProductImage in step after every add or
        /// remove.
        /// </summary>
        private void UpdateProductImageField()
        {
            DataModel.ProductImage.Value = string.Join(",", (from m in ProductImages select m.Path).ToArray<string>());
        }

        /// <summary>
        /// Validates the model first; only valid data triggers the connectivity check and the
        /// upload.
        /// </summary>
        private async void OnSubmitClicked()
        {
            if (DataModel.ValidationFields())
            {
                try
                {
                    if (!await CheckBeforeConnection.Check())
                        return;
                    LoadingUtil.Show("数据保存中...");

                    // Certificate paths come first, followed by product paths, giving POST one
                    // list of files alongside the joined path strings in the Certificate and
                    // ProductImage parameters.
                    List<string> paths = new List<string>();
                    foreach (var item in CertificateImages)
                    {
                        paths.Add(item.Path);
                    }
                    foreach (var item in ProductImages)
                    {
                        paths.Add(item.Path);
                    }

                    // The record is sent without an Id parameter; the server is given the user id
                    // from Settings instead.
                    var response = await WebApiClient.POST<string>("/api/webapp/saveManufacturer", paths, new JsonParameter("Name", DataModel.Name.Value),
                        new JsonParameter("Contact", DataModel.Contact.Value),
                        new JsonParameter("IdCard", DataModel.IdCard.Value),
                        new JsonParameter("Phone", DataModel.Phone.Value),
                        new JsonParameter("Certificate", DataModel.Certificate.Value),
                        new JsonParameter("Address", DataModel.Address.Value),
                        new JsonParameter("ServiceArea", DataModel.ServiceArea.Value),
                        new JsonParameter("ServiceAreaCode", DataModel.ServiceAreaCode.Value),
                        new JsonParameter("Products", DataModel.Products.Value),
                        new JsonParameter("ProductImage", DataModel.ProductImage.Value),
                        new JsonParameter("UserId", Settings.LoginUser.Id));
                    var isSuccess = await WebApiClient.CheckResponse(response);
                    if (isSuccess)
                    {
                        // The server's message is shown and acknowledged before the page stack is
                        // popped to the root.
                        await DialogUtil.Alert(response.Message);
                        await ContentPage.Navigation.PopToRootAsync();
                    }
                }
                catch (Exception ex)
                {
                    await DialogUtil.Alert(ex.Message);
                }
                finally
                {
                    LoadingUtil.Hide();
                }
            }
            else
            {
                // Shown only when ValidationFields returns false, in which case no request is
                // made.
                ToastUtil.Error("验证没用通过，请检查信息是否填写完整。");
            }
        }
    }
}
