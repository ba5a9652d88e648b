// Stand-in for Rg.Plugins.Popup.Services.PopupNavigation / IPopupNavigation and Rg.Plugins.Popup.Extensions
// (Rg.Plugins.Popup): a popup stack. Push parents the popup to Application.Current (so DynamicResource resolves),
// puts it on top of PopupStack and sends it Appearing; pop takes the top one off and sends it Disappearing.
// The host reads PopupStack to draw popups over the page; it must not send Appearing/Disappearing for them itself.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        class PopupStackNavigation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack;

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                page.Parent = Application.Current;
                stack.Add(page);
                ((IPageController)page).SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (stack.Count == 0)
                    return Task.CompletedTask;
                var page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                ((IPageController)page).SendDisappearing();
                page.Parent = null;
                return Task.CompletedTask;
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true) => PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation sender, bool animate = true) => PopupNavigation.Instance.PopAsync(animate);
    }
}
