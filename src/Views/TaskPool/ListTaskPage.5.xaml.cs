using Syncfusion.DataSource.Extensions;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using ZENTETOR.APP.Enums;
using ZENTETOR.APP.Extensions;
using ZENTETOR.APP.Handlers.TaskPools;
using ZENTETOR.APP.Model.TaskPool;
using ZENTETOR.APP.Services;
using ZENTETOR.APP.ViewModels.TaskPool;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListTaskPage : ContentPage
    {
        #region Commands

        /// <summary>
        ///     The on load more command
        /// </summary>
        private static Command onLoadMoreCommand;

        #endregion

        private ListTaskPageViewModel _viewModel;

        private ListPageModel currentModel;

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ListTaskPage" /> class.
        /// </summary>
        public ListTaskPage()
        {
            InitializeComponent();
            // The template is built after InitializeComponent because it reads lvReceivedTask and
            // this page's resources.
            lvReceivedTask.LoadMoreTemplate = CreateLoadMoreTemplate();
            BindingContext = _viewModel;
            _viewModel = new ListTaskPageViewModel();
            BindingContext = _viewModel;
            // The command is static, so it is created once and shared by every later page
            // instance.
            if (onLoadMoreCommand is null)
                onLoadMoreCommand = new Command(
                    async () => await _viewModel.TaskPoolData.LoadMoreItemsAsync());
            // Selects tasks in the receive-task filter whose status is not yet accepted.
            currentModel = new ListPageModel(TY_Task_User_STATUS_Filter.ReceiveTask,
                TY_Task_User_STATUS_Status.未接单);
        }

        #endregion

        #region 加载更多模板

        /// <summary>
        ///     Builds the template shown at the end of the task list while more items load.
        /// </summary>
        private DataTemplate CreateLoadMoreTemplate()
        {
            // The factory runs each time the template is realized, so every use gets its own grid
            // and controls.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10d) };

                var label = new Label { Style = (Style)GetStaticResource("LoadMoreLabel") };
                // The label's visibility comes from the list's IsBusy through EmptyDataConverter,
                // while the busy indicator below binds the same flag directly.
                label.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBusy",
                        converter: (IValueConverter)GetStaticResource("EmptyDataConverter"),
                        source: lvReceivedTask));
                grid.Children.Add(label);

                var busyIndicator = new SfBusyIndicator { Style = (Style)GetStaticResource("LoadMoreBusy") };
                busyIndicator.SetBinding(SfBusyIndicator.IsBusyProperty,
                    new Binding("IsBusy", source: lvReceivedTask));
                busyIndicator.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBusy", source: lvReceivedTask));
                grid.Children.Add(busyIndicator);

                return grid;
            });
        }

        private object GetStaticResource(string key)
        {
            // Page resources take precedence; otherwise the application dictionary is used, and
            // its indexer throws if the key is absent there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        #endregion

        #region 页面生命周期

        private async void OnDeleted(object sender, EventArgs e)
        {
            if (await UiDialog.Confirm(isIsConfirmed: true, alertTitle: "提示", message: "确定删除任务吗？",
                confirmText: "Ok", cancelText: "Cancel"))
            {
                var service = new TaskPoolService();
                var result = await service.DeleteTask((sender as MenuItem).BindingContext as TaskPoolModel);
                // A delete counts as successful only when the code is "0" and the success flag is
                // set.
                if (result.code == "0" && result.success)
                {
                    // The task is removed locally only after the server confirms, so the list
                    // keeps matching the server on failure.
                    _viewModel.TaskPoolData.TaskPoolModelList.Remove((sender as MenuItem).BindingContext as TaskPoolModel);
                    DependencyService.Get<IUserDialog>().Toast("删除成功");
                }
                else
                {
                    DependencyService.Get<IUserDialog>().Toast(result.msg);
                    return;
                }
            }
        }

        #endregion
    }
}
