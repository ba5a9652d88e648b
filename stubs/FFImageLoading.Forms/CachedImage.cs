// Stand-in for FFImageLoading.Forms.CachedImage (FFImageLoading.Forms): a plain Xamarin.Forms Image (Source, Aspect)
// plus the loading options the XAML sets; nothing is downloaded or cached.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
    }
}
