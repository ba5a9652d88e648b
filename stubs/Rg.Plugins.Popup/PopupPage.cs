// Stand-in for Rg.Plugins.Popup.Pages.PopupPage (Rg.Plugins.Popup): a ContentPage shown over the current page by
// PopupNavigation; the animation is kept but not played.
using Rg.Plugins.Popup.Interfaces.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        public IPopupAnimation Animation { get; set; }

        // the popup leaves the back key to the platform, which closes it
        protected override bool OnBackButtonPressed() => false;
    }
}
