using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using Syncfusion.SfBusyIndicator.XForms;

namespace ZENTETOR.APP.Views.TaskPool
{
    public partial class ListTaskPage : ContentPage
    {
        private DataTemplate CreateMyTaskLoadMoreTemplate()
        {
            // Each call of the factory builds a new grid, so every footer instance gets its own
            // controls and bindings.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10d) };

                var loadMoreLabel = new Label { Style = (Style)GetStaticResource("LoadMoreLabel") };
                // The label and the busy indicator both bind to lvMyTask.IsBusy, so one flag
                // switches between them. The converter shows the label while the list is idle.
                loadMoreLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBusy", converter: (IValueConverter)GetStaticResource("EmptyDataConverter"), source: lvMyTask));
                grid.Children.Add(loadMoreLabel);

                var loadMoreBusy = new SfBusyIndicator { Style = (Style)GetStaticResource("LoadMoreBusy") };
                loadMoreBusy.SetBinding(SfBusyIndicator.IsBusyProperty, new Binding("IsBusy", source: lvMyTask));
                // Visibility follows IsBusy as well, so the indicator only takes space in the
                // footer while loading.
                loadMoreBusy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", source: lvMyTask));
                grid.Children.Add(loadMoreBusy);

                return grid;
            });
        }

        /// <summary>
        /// Resolves a resource by key, searching the list view's resources first, then the page's,
        /// then the application's, so a closer definition overrides a wider one. Returns null when
        /// no level has the key, which makes the casts in CreateMyTaskLoadMoreTemplate yield a null style
        /// or converter.
        /// </summary>
        private object GetStaticResource(string key)
        {
            object value;
            if (lvMyTask?.Resources != null && lvMyTask.Resources.TryGetValue(key, out value))
                return value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
