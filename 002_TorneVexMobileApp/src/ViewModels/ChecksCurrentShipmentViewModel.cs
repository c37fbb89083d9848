using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ElveRo;
using TorneVex.MobileApp.Services;
using TorneVex.Models;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The open check shipment and the accounts its checks can go to.
    /// </summary>
    public class ChecksCurrentShipmentViewModel : BaseViewModel, ICheckDepositAccountsViewModel
    {
        ContentPage Page;

        public ObservableCollection<UserDepositAccountEditor> AvailableAccounts { get; set; } = new ObservableCollection<UserDepositAccountEditor>();

        CheckShipmentViewModel _OpenShipment { get; set; }
        public CheckShipmentViewModel OpenShipment
        {
            get
            {
                return _OpenShipment;
            }
            set
            {
                _OpenShipment = value;
                OnPropertyChanged(nameof(OpenShipment));
                OnPropertyChanged(nameof(HasOpenShipment));
            }
        }

        public bool HasOpenShipment => OpenShipment != null;

        bool _IsGettingShipment { get; set; }
        public bool IsGettingShipment
        {
            get
            {
                return _IsGettingShipment;
            }
            set
            {
                _IsGettingShipment = value;
                OnPropertyChanged(nameof(IsGettingShipment));
            }
        }

        bool _NeedsToUpdateChecks { get; set; }
        /// <summary>
        /// Set when a check was edited and not saved yet.
        /// </summary>
        public bool NeedsToUpdateChecks
        {
            get
            {
                return _NeedsToUpdateChecks;
            }
            set
            {
                _NeedsToUpdateChecks = value;
                OnPropertyChanged(nameof(NeedsToUpdateChecks));
            }
        }

        public ChecksCurrentShipmentViewModel(ContentPage page)
        {
            Page = page;
        }

        public void OnAppearing()
        {
            // Not awaited; the page shows "Loading shipment..." meanwhile.
            GetShipment();
        }

        /// <summary>
        /// Reads the open check shipment and the accounts from the service, so changes made on
        /// other pages show here.
        /// </summary>
        public async Task GetShipment()
        {
            IsGettingShipment = true;

            var accounts = await MobileClient.GetDepositAccounts();
            if (accounts.OK)
            {
                Shipping.CheckAccounts = accounts.Content;
                AvailableAccounts.Clear();
                foreach (var account in accounts.Content)
                {
                    AvailableAccounts.Add(account);
                }
            }

            var response = await MobileClient.GetOpenCheckShipment();
            if (response.OK)
            {
                Shipping.OpenCheckShipment = response.Content;
            }

            SetShipment();
            IsGettingShipment = false;
        }

        /// <summary>
        /// Shows Shipping.OpenCheckShipment, with no unsaved edits.
        /// </summary>
        public void SetShipment()
        {
            OpenShipment = Shipping.OpenCheckShipment == null ? null : new CheckShipmentViewModel(Shipping.OpenCheckShipment, AvailableAccounts);
            NeedsToUpdateChecks = false;
        }
    }
}
