/*
 * Loads the account's notification settings on construction, exposes them as Notifications, and
 * sets Loading while the request runs.
 */
using System;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    using System.Threading.Tasks;
    using ElveRo;
    using TorneVex.Types.Models.Api.accountInfoResponses;

    public class PreferencesViewModel : BaseViewModel
    {
        bool _Loading { get; set; }
        public NotificationOptionsViewModel Notifications { get; set; }
        public bool Loading
        {
            get => _Loading;
            set
            {
                _Loading = value;
                OnPropertyChanged();
            }
        }

        public PreferencesViewModel()
        {
            // Started without awaiting, so the constructor returns before the data arrives and the
            // view updates through property notifications.
            GetPreferences();
        }

        async Task GetPreferences()
        {
            Loading = true;
            var response = await MobileClient.GetAccountInfo();
            // On a failed response Notifications remains null.
            if (response.OK)
            {
                Notifications = response.Content.NotificationSettings;
                OnPropertyChanged(nameof(Notifications));
            }
            // Cleared whether or not the request succeeded.
            Loading = false;
        }
    }
}
