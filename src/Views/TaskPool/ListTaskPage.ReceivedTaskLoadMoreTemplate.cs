/*
 * Builds the footer template for the received-task list, whose label and busy indicator follow
 * that list's IsBusy value. The label's visibility passes through a converter, while the indicator
 * shows and spins directly from the flag.
 */
using Syncfusion.SfBusyIndicator.XForms;
using System;
using ZENTETOR.APP.ViewModels.TaskPool;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    public partial class ListTaskPage : ContentPage
    {
        #region Commands

        /// <summary>
        ///     The on load more command
        /// </summary>
        private static Command onLoadMoreCommand;

        #endregion

        private ListTaskPageViewModel _viewModel;

        #region 加载更多模板

        /// <summary>
        ///     Builds the template shown at the end of the task list while more items load.
        /// </summary>
        private DataTemplate CreateReceivedTaskLoadMoreTemplate()
        {
            // The factory lambda runs each time the template is instantiated, so every footer gets
            // its own new grid, label and indicator.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10d) };

                var label = new Label { Style = (Style)GetStaticResource("LoadMoreLabel") };
                // The explicit source ties the binding to lvReceivedTask's IsBusy rather than to
                // the template's binding context.
                label.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBusy",
                        converter: (IValueConverter)GetStaticResource("EmptyDataConverter"),
                        source: lvReceivedTask));
                grid.Children.Add(label);

                var busyIndicator = new SfBusyIndicator { Style = (Style)GetStaticResource("LoadMoreBusy") };
                // Both bindings read the same IsBusy flag, so the indicator animates only while it
                // is visible.
                busyIndicator.SetBinding(SfBusyIndicator.IsBusyProperty,
                    new Binding("IsBusy", source: lvReceivedTask));
                busyIndicator.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBusy", source: lvReceivedTask));
                grid.Children.Add(busyIndicator);

                return grid;
            });
        }

        #endregion
    }
}
