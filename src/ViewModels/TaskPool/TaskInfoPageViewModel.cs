/*
 * Backs a task detail page: the constructor takes a server task model, turns its comma-separated
 * image list into image items, and works out the page title and which action buttons show from the
 * task status and whether the logged-in user published or accepted the task. The accept, close and
 * reset commands share one flow: confirm, connectivity check, loading indicator, a GET to a task
 * endpoint with the task id, and a page pop after a good response. Two call commands flash the
 * tapped grid, ask for confirmation and open the phone dialer for the publisher's or the
 * acceptor's number. An image command shows the tapped image in a popup.
 */
using Rg.Plugins.Popup.Extensions;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.Models.Client;
using ZENTETOR.APP.Models.Server;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZENTETOR.APP.ViewModels.TaskPool
{
    /// <summary>
    /// Every property setter returns early when the new value equals the stored one, so bindings
    /// are notified only on a real change.
    /// </summary>
    public class TaskInfoPageViewModel : BaseViewModel
    {
        /// <summary>
        /// The task shown by the page; its Id is the only data sent by the three server commands,
        /// and its Phone and ReceivedPhone are the numbers dialed.
        /// </summary>
        TaskPoolServerModel _model;
        public TaskPoolServerModel DataModel
        {
            get { return _model; }
            set
            {
                if (object.Equals(this._model, value)) return;
                this._model = value;
                this.OnPropertyChanged();
            }
        }

        ObservableCollection<ImageItemModel> _images;
        public ObservableCollection<ImageItemModel> Images
        {
            get { return _images; }
            set
            {
                if (object.Equals(this.Images, value)) return;
                this._images = value;
                this.OnPropertyChanged();
            }
        }

        Command<ImageItemModel> _viewImageCommand;
        public Command<ImageItemModel> ViewImageCommand
        {
            get { return _viewImageCommand; }
            set
            {
                if (object.Equals(this.ViewImageCommand, value)) return;
                this._viewImageCommand = value;
                this.OnPropertyChanged();
            }
        }

        Command _submitCommand;
        public Command SubmitCommand
        {
            get { return _submitCommand; }
            set
            {
                if (object.Equals(this._submitCommand, value)) return;
                this._submitCommand = value;
                this.OnPropertyChanged();
            }
        }

        Command _closeTaskCommand;
        public Command CloseTaskCommand
        {
            get { return _closeTaskCommand; }
            set
            {
                if (object.Equals(this._closeTaskCommand, value)) return;
                this._closeTaskCommand = value;
                this.OnPropertyChanged();
            }
        }

        Command _resetTaskCommand;
        public Command ResetTaskCommand
        {
            get { return _resetTaskCommand; }
            set
            {
                if (object.Equals(this._resetTaskCommand, value)) return;
                this._resetTaskCommand = value;
                this.OnPropertyChanged();
            }
        }

        Command<object> _callPhoneCommand;
        public Command<object> CallPhoneCommand
        {
            get { return _callPhoneCommand; }
            set
            {
                if (object.Equals(this.CallPhoneCommand, value)) return;
                this._callPhoneCommand = value;
                this.OnPropertyChanged();
            }
        }

        Command<object> _callReceivedPhoneCommand;
        public Command<object> CallReceivedPhoneCommand
        {
            get { return _callReceivedPhoneCommand; }
            set
            {
                if (object.Equals(this.CallReceivedPhoneCommand, value)) return;
                this._callReceivedPhoneCommand = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The four visibility flags are set only in the constructor; no handler here changes them,
        /// because each successful server action leaves the page by popping it.
        /// </summary>
        bool _submitVisible;
        public bool SubmitVisible
        {
            get { return _submitVisible; }
            set
            {
                if (this._submitVisible == value) return;
                this._submitVisible = value;
                this.OnPropertyChanged();
            }
        }

        bool _closeTaskVisible;
        public bool CloseTaskVisible
        {
            get { return _closeTaskVisible; }
            set
            {
                if (this._closeTaskVisible == value) return;
                this._closeTaskVisible = value;
                this.OnPropertyChanged();
            }
        }

        bool _callReleasePhoneVisible;
        public bool CallReleasePhoneVisible
        {
            get { return _callReleasePhoneVisible; }
            set
            {
                if (this._callReleasePhoneVisible == value) return;
                this._callReleasePhoneVisible = value;
                this.OnPropertyChanged();
            }
        }

        bool _callReceivedPhoneVisible;
        public bool CallReceivedPhoneVisible
        {
            get { return _callReceivedPhoneVisible; }
            set
            {
                if (this._callReceivedPhoneVisible == value) return;
                this._callReceivedPhoneVisible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The model and its Images string must be non-null, since Images is split before any
        /// check.
        /// </summary>
        public TaskInfoPageViewModel(TaskPoolServerModel  model)
        {
            this.DataModel = model;
            this.Images = new ObservableCollection<ImageItemModel>();
            this.ViewImageCommand = new Command<ImageItemModel>(OnViewImageClicked);
            this.SubmitCommand = new Command(OnSubmitClicked);
            this.CloseTaskCommand = new Command(OnCloseTaskClicked);
            this.ResetTaskCommand = new Command(OnResetTaskClicked);
            this.CallPhoneCommand = new Command<object>(OnCallPhoneClicked);
            this.CallReceivedPhoneCommand = new Command<object>(OnCallReceivedPhoneClicked);
            // Empty entries from a leading, doubled or trailing comma are skipped, so
            // "a.jpg,,b.jpg," gives two image items.
            var imgs = model.Images.Split(',');
            foreach (var s in imgs)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    this.Images.Add(new ImageItemModel(1, s));
                }
            }

            // Enum.GetName returns null when TaskType has no member with this value, which leaves
            // the title empty.
            this.Title = Enum.GetName(typeof(Models.Enums.TaskType), model.TaskType);
            // Accepting is offered only when Status equals 2, whoever the user is.
            this.SubmitVisible = model.Status == 2;
            // The publisher (UserId matches the logged-in user) may close the task.
            this.CloseTaskVisible = model.UserId == Settings.LoginUser.Id;
            // Only the user who accepted the task gets the button to call the publisher.
            this.CallReleasePhoneVisible = model.ReceivedUserId == Settings.LoginUser.Id;
            // The publisher can call the acceptor only once an acceptor id is present; when
            // ReceivedUserId is null there is no one to call.
            this.CallReceivedPhoneVisible = model.UserId == Settings.LoginUser.Id && model.ReceivedUserId != null;
        }

        /// <summary>
        /// Bound through a parameterless Command, unlike the close and accept handlers, which take
        /// the command parameter and ignore it.
        /// </summary>
        async void OnResetTaskClicked()
        {
            try
            {
                if (!await DialogUtil.Confirm("你确定要撤销该已接单的任务吗？"))
                {
                    return;
                }
                // A failed connectivity check ends the flow before the loading indicator appears.
                if (!await CheckBeforeConnection.Check())
                {
                    return;
                }
                // Shown only after the user has confirmed and the connection check has passed, so
                // a cancelled dialog never flashes the indicator.
                LoadingUtil.Show("服务器处理中...");

                // The task id is the only parameter; the server's reply message is shown to the
                // user as it is.
                var response = await WebApiClient.GET<string>("/api/webapp/resetTask", new JsonParameter("id", this.DataModel.Id));
                if (await WebApiClient.CheckResponse(response))
                {
                    await DialogUtil.Alert(response.Message);
                    // Pops the detail page only after the alert is dismissed, so the user reads
                    // the result before leaving.
                    await this.ContentPage.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                // Also runs on the early returns before Show, so Hide can be called when nothing
                // was shown.
                LoadingUtil.Hide();
            }
        }

        async void OnCallReceivedPhoneClicked(object obj)
        {
            try
            {
                // Any parameter that is not a Grid makes the tap do nothing, with no dialog and no
                // call.
                if (obj is Grid grid)
                {
                    // If the "Gray-100" resource is missing, pressedColor stays null, the unboxing
                    // cast throws, and the general catch below shows that message.
                    Application.Current.Resources.TryGetValue("Gray-100", out object pressedColor);
                    grid.BackgroundColor = (Color)pressedColor;
                    // ConfigureAwait(true) resumes on the captured context, so the background is
                    // reset on the thread that set it.
                    await Task.Delay(100).ConfigureAwait(true);
                    grid.BackgroundColor = Color.Transparent;

                    // The dialog appears after the 100 ms flash has ended, so the highlight is
                    // gone while the user decides.
                    var confirmed = await DialogUtil.Confirm("你确定要联系任务接单人吗？");
                    if (confirmed)
                    {
                        // Dials the acceptor's number, unlike OnCallPhoneClicked, which dials the
                        // publisher's.
                        PhoneDialer.Open(this.DataModel.ReceivedPhone);
                    }
                }
            }
            catch (ArgumentNullException anEx)
            {
                await DialogUtil.Alert(anEx.Message);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
                await DialogUtil.Alert(fnsEx.Message);
            }
            catch (Exception ex)
            {
                // Other error has occurred.
                await DialogUtil.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Same flash, confirm and dial sequence as OnCallReceivedPhoneClicked, but for the
        /// publisher's Phone.
        /// </summary>
        async void OnCallPhoneClicked(object obj)
        {
            try
            {
                if (obj is Grid grid)
                {
                    Application.Current.Resources.TryGetValue("Gray-100", out object pressedColor);
                    grid.BackgroundColor = (Color)pressedColor;
                    await Task.Delay(100).ConfigureAwait(true);
                    grid.BackgroundColor = Color.Transparent;

                    var confirmed = await DialogUtil.Confirm("你确定要联系任务发布人吗？");
                    if (confirmed)
                    {
                        PhoneDialer.Open(this.DataModel.Phone);
                    }
                }
            }
            catch (ArgumentNullException anEx)
            {
                await DialogUtil.Alert(anEx.Message);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
                await DialogUtil.Alert(fnsEx.Message);
            }
            catch (Exception ex)
            {
                // Other error has occurred.
                await DialogUtil.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as OnResetTaskClicked against the closeTask endpoint; the command parameter is
        /// not used.
        /// </summary>
        async void OnCloseTaskClicked(object obj)
        {
            try
            {
                if (!await DialogUtil.Confirm("你确定要关闭该任务吗？"))
                {
                    return;
                }
                if (!await CheckBeforeConnection.Check())
                {
                    return;
                }
                LoadingUtil.Show("服务器处理中...");

                var response = await WebApiClient.GET<string>("/api/webapp/closeTask", new JsonParameter("id", this.DataModel.Id));
                if (await WebApiClient.CheckResponse(response))
                {
                    await DialogUtil.Alert(response.Message);
                    // The page is left only when CheckResponse accepts the reply; otherwise the
                    // page stays open and the loading indicator is hidden.
                    await this.ContentPage.Navigation.PopAsync();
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

        /// <summary>
        /// Same flow against the receiveTask endpoint, reached through the button shown when Status
        /// is 2.
        /// </summary>
        async void OnSubmitClicked(object obj)
        {
            try
            {
                if (!await DialogUtil.Confirm("你确定要接该任务吗？"))
                {
                    return;
                }
                if (!await CheckBeforeConnection.Check())
                {
                    return;
                }
                LoadingUtil.Show("服务器处理中...");


                var response = await WebApiClient.GET<string>("/api/webapp/receiveTask", new JsonParameter("id", this.DataModel.Id));
                if (await WebApiClient.CheckResponse(response))
                {
                    await DialogUtil.Alert(response.Message);
                    await this.ContentPage.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog, the connection check or the request all end here,
                // and only their message is shown.
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }

        /// <summary>
        /// The false argument is passed to the popup as it is; the tapped item comes straight from
        /// the command parameter.
        /// </summary>
        async void OnViewImageClicked(ImageItemModel item)
        {
            var popupPage = new ShowImagePopupPage(item, false);
            await ContentPage.Navigation.PushPopupAsync(popupPage);
        }
    }
}
