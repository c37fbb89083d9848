// Stand-in for Rg.Plugins.Popup's PopupNavigation (the package is not served by any registry here): keeps
// the stack of shown popups. Push puts the page over the app's main page and raises its appearing; pop
// raises the top page's disappearing and takes it off the stack.
using System;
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
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_popupStack.Contains(page))
                throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
            _popupStack.Add(page);
            page.Parent = Application.Current?.MainPage;
            await page.AppearAsync();
        }

        public async Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            var page = _popupStack[_popupStack.Count - 1];
            await page.DisappearAsync();
            _popupStack.Remove(page);
            page.Parent = null;
        }
    }
}

// The app imports this namespace without using any of its members; it exists only through a type in it.
namespace Rg.Plugins.Popup.Extensions
{
    class NamespaceHolder { }
}
