using Acr.UserDialogs;
using TorneVex.MobileApp.Models;
using TorneVex.MobileApp.Services;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// Base of the view models behind whole pages: they show dialogs through Dialogs.
    /// </summary>
    public class BaseContentPageViewModel : BaseViewModel
    {
        protected IUserDialogs Dialogs { get; }

        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>();

        public BaseContentPageViewModel(IUserDialogs dialogs)
        {
            Dialogs = dialogs;
        }
    }
}
