// Stand-in for Syncfusion.XForms.ProgressBar.SfCircularProgressBar (Syncfusion SfProgressBar, placed in
// Syncfusion.Core.XForms): holds the values Controls/PullToRefresh sets; SetProgress just sets Progress.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public class SfCircularProgressBar : View
    {
        public int SegmentCount { get; set; }
        public double IndicatorInnerRadius { get; set; }
        public double IndicatorOuterRadius { get; set; }
        public double TrackInnerRadius { get; set; }
        public double TrackOuterRadius { get; set; }
        public double GapWidth { get; set; }
        public double IndeterminateAnimationDuration { get; set; }
        public double Progress { get; set; }
        public bool ShowProgressValue { get; set; }
        public bool IsIndeterminate { get; set; }
        public Color ProgressColor { get; set; }
        public Color TrackColor { get; set; }

        /// <summary>
        /// The animation duration and easing are ignored and Progress jumps at once, unlike the
        /// library, which animates to the new value.
        /// </summary>
        public void SetProgress(double progress, double animationDuration, Easing easing) => Progress = progress;
    }
}
