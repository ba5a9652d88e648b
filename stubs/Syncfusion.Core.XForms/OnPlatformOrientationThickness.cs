// Stand-in for Syncfusion.XForms.Core.OnPlatformOrientationThickness (Syncfusion.Core.XForms): a markup extension
// giving a Thickness per device and orientation; the headless phone is always a phone in portrait.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Core
{
    public class OnPlatformOrientationThickness : IMarkupExtension<Thickness>
    {
        public Thickness PhonePortrait { get; set; }
        public Thickness PhoneLandscape { get; set; }
        public Thickness TabletPortrait { get; set; }
        public Thickness TabletLandscape { get; set; }
        public Thickness Desktop { get; set; }

        public Thickness ProvideValue(IServiceProvider serviceProvider) => PhonePortrait;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
