/*
 * A pull-to-refresh control that uses one circular, segmented progress bar inside a rounded border
 * as both its pulling and refreshing view. While the user drags, the Pulling handler makes the bar
 * determinate and shows the pull progress on it. When a refresh starts, the Refreshing handler
 * sets IsRefreshing and runs a loop that makes the bar indeterminate and cycles its color until
 * IsRefreshing turns false. Both handlers change the same progress bar field.
 */
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.ProgressBar;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class PullToRefresh : SfPullToRefresh
    {
        private readonly SfCircularProgressBar progressbar;
        public PullToRefresh()
        {
            this.RefreshContentHeight = 50;
            this.RefreshContentThreshold = 30;
            this.PullingThreshold = 150;
            this.RefreshContentWidth = 50;
            this.TransitionMode = TransitionType.SlideOnTop;

            this.progressbar = new SfCircularProgressBar();
            this.progressbar.SegmentCount = 10;
            this.progressbar.IndicatorInnerRadius = 0.5;
            this.progressbar.IndicatorOuterRadius = 0.7;
            this.progressbar.ShowProgressValue = true;
            this.progressbar.GapWidth = 0.5;
            this.progressbar.WidthRequest = 70;
            this.progressbar.HeightRequest = 55;
            this.progressbar.IndeterminateAnimationDuration = 750;

            var border = new SfBorder()
            {
                Content = this.progressbar,
                BorderColor = Color.LightGray,
                BackgroundColor = Color.White,
                CornerRadius = 35,
                BorderWidth = 0.2,
            };

            // Each cell the template creates wraps the same border and progress bar instance, so
            // every shown view is the one the handlers update.
            var template = new DataTemplate(() =>
            {
                return new ViewCell() { View = border };
            });

            this.PullingViewTemplate = template;
            this.RefreshingViewTemplate = template;
            // Removing the handler before adding it keeps it from being attached twice.
            this.Pulling -= PullToRefresh_Pulling;
            this.Pulling += PullToRefresh_Pulling;
            this.Refreshing -= PullToRefresh_Refreshing;
            this.Refreshing += PullToRefresh_Refreshing;
        }

        private async void PullToRefresh_Refreshing(object sender, EventArgs e)
        {
            this.IsRefreshing = true;
            await AnimateRefresh();
        }

        private void PullToRefresh_Pulling(object sender, PullingEventArgs e)
        {
            this.progressbar.TrackInnerRadius = 0.8;
            this.progressbar.TrackOuterRadius = 0.1;
            this.progressbar.IsIndeterminate = false;
            this.progressbar.ProgressColor = Color.FromRgb(0, 124, 238);
            this.progressbar.TrackColor = Color.White;
            // Negative pull values become positive and are rounded to the nearest integer, so a
            // progress of -42.6 shows as 43.
            var progress = Convert.ToInt32(Math.Abs(e.Progress));
            this.progressbar.Progress = progress;
            this.progressbar.SetProgress(progress, 1, Easing.CubicInOut);
        }

        async System.Threading.Tasks.Task AnimateRefresh()
        {
            this.progressbar.Progress = 0;
            this.progressbar.IsIndeterminate = true;

            // The do-while runs at least one full cycle and checks IsRefreshing only after all
            // four 750 ms delays, so the loop can end up to 3 seconds after refreshing stops.
            do
            {
                await System.Threading.Tasks.Task.Delay(750);
                this.progressbar.ProgressColor = Color.Red;
                await System.Threading.Tasks.Task.Delay(750);
                this.progressbar.ProgressColor = Color.Green;
                await System.Threading.Tasks.Task.Delay(750);
                this.progressbar.ProgressColor = Color.Orange;
                await System.Threading.Tasks.Task.Delay(750);
            } while (this.IsRefreshing);
        }
    }
}
