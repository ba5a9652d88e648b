// Stand-in for Syncfusion.SfPdfViewer.XForms.SfPdfViewer, PageChangedEventArgs and PageViewMode
// (Syncfusion.SfPdfViewer.XForms): renders nothing; setting InputFileStream to a stream raises DocumentLoaded.
using System;
using System.IO;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public enum PageViewMode
    {
        Continuous,
    }

    public class PageChangedEventArgs : EventArgs
    {
    }

    public class SfPdfViewer : ContentView
    {
        public static readonly BindableProperty InputFileStreamProperty = BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer),
            propertyChanged: (b, o, n) =>
            {
                if (n != null)
                    ((SfPdfViewer)b).DocumentLoaded?.Invoke(b, EventArgs.Empty);
            });

        public Stream InputFileStream { get => (Stream)GetValue(InputFileStreamProperty); set => SetValue(InputFileStreamProperty, value); }
        /// <summary>
        /// PageNumber and the settings below only keep what is assigned, and nothing here reads
        /// them. The real viewer applies them, for example showing or hiding its toolbar by
        /// IsToolbarVisible.
        /// </summary>
        public int PageNumber { get; set; }
        public PageViewMode PageViewMode { get; set; }
        public double ZoomPercentage { get; set; }
        public bool PreserveSignaturePadOrientation { get; set; }
        public bool IsTextSearchEnabled { get; set; }
        public bool AllowHyperlinkNavigation { get; set; }
        public bool BookmarkPaneVisible { get; set; }
        public bool BookmarkNavigationEnabled { get; set; }
        public bool EnableDocumentLinkAnnotation { get; set; }
        public bool IsPageFlipEnabled { get; set; }
        public bool IsToolbarVisible { get; set; }
        public bool ShowPageNumber { get; set; }
        public bool EnableScrollHead { get; set; }
        public bool EnableDoubleTapZooming { get; set; }

        public event EventHandler DocumentLoaded;
        // Nothing scrolls headless, so PageChanged is never raised.
        public event EventHandler<PageChangedEventArgs> PageChanged { add { } remove { } }
    }
}
