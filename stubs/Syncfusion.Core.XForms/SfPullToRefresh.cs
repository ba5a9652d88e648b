// Stand-in for Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh, PullingEventArgs and TransitionType (Syncfusion
// SfPullToRefresh, placed in Syncfusion.Core.XForms): PullableContent becomes the Content (a real child);
// StartRefreshing() is the pull: IsRefreshing = true, then Refreshing, then RefreshCommand.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    public enum TransitionType
    {
        SlideOnTop,
    }

    public class PullingEventArgs : EventArgs
    {
        /// <summary>
        /// Progress has no setter and nothing sets it, so it is always 0, unlike the library, where
        /// it reports how far the pull has gone.
        /// </summary>
        public double Progress { get; }
    }

    public class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty PullableContentProperty = BindableProperty.Create(nameof(PullableContent), typeof(View), typeof(SfPullToRefresh),
            propertyChanged: (b, o, n) => ((SfPullToRefresh)b).Content = (View)n);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(SfPullToRefresh));

        public View PullableContent { get => (View)GetValue(PullableContentProperty); set => SetValue(PullableContentProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }

        public double RefreshContentHeight { get; set; }
        public double RefreshContentWidth { get; set; }
        public double RefreshContentThreshold { get; set; }
        public double PullingThreshold { get; set; }
        public TransitionType TransitionMode { get; set; }
        public DataTemplate PullingViewTemplate { get; set; }
        public DataTemplate RefreshingViewTemplate { get; set; }

        // No finger pulls headless, so Pulling is never raised.
        public event EventHandler<PullingEventArgs> Pulling { add { } remove { } }
        public event EventHandler Refreshing;

        public void StartRefreshing()
        {
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
            if (RefreshCommand != null && RefreshCommand.CanExecute(null))
                RefreshCommand.Execute(null);
        }
    }
}
