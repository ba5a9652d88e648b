/*
 * Builds the load-more footer template for the lvDontTask list: a padded grid holding a label and
 * a busy indicator, both driven by lvDontTask's IsBusy value. Styles and the converter are fetched
 * by key through a lookup that checks the page's resources before the application's.
 */
using Newtonsoft.Json;

using Syncfusion.SfBusyIndicator.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using ZENTETOR.APP.ViewModels.TaskPool;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;

namespace ZENTETOR.APP.Views.TaskPool
{
    public partial class ListTaskPage : ContentPage
    {
        private DataTemplate CreateDontTaskLoadMoreTemplate()
        {
            // The factory runs each time the template is instantiated, so every footer gets its
            // own grid, controls and bindings.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10) };

                var loadMoreLabel = new Label { Style = (Style)FindStaticResource("LoadMoreLabel") };
                // Visibility comes from IsBusy passed through the EmptyDataConverter resource,
                // unlike the busy indicator, which binds IsBusy directly.
                loadMoreLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBusy", converter: (IValueConverter)FindStaticResource("EmptyDataConverter"), source: lvDontTask));
                grid.Children.Add(loadMoreLabel);

                var loadMoreBusy = new SfBusyIndicator { Style = (Style)FindStaticResource("LoadMoreBusy") };
                // Spinning and visibility both follow the same IsBusy value, so the indicator
                // shows only while busy.
                loadMoreBusy.SetBinding(SfBusyIndicator.IsBusyProperty, new Binding("IsBusy", source: lvDontTask));
                loadMoreBusy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", source: lvDontTask));
                grid.Children.Add(loadMoreBusy);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            object value;
            // A page-level entry wins over an application-level entry with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // When neither dictionary holds the key, the result is null, which the casts in the
            // template pass through unchanged.
            return null;
        }
    }
}
