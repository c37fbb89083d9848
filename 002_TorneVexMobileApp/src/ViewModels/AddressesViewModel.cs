using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ElveRo;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The user's addresses, to manage them or to pick one for a shipment.
    /// </summary>
    public class AddressesViewModel : BaseViewModel
    {
        public enum Modes
        {
            Management = 0,
            Selecting = 1
        }

        Modes _Mode { get; set; }
        public Modes Mode
        {
            get
            {
                return _Mode;
            }
            set
            {
                _Mode = value;
                OnPropertyChanged(nameof(Mode));
                OnPropertyChanged(nameof(ShowSwipeView));
            }
        }

        /// <summary>
        /// Deleting by swipe is offered only when managing addresses.
        /// </summary>
        public bool ShowSwipeView => Mode == Modes.Management;

        public ObservableCollection<AddressViewModel> Addresses { get; } = new ObservableCollection<AddressViewModel>();

        public AddressesViewModel()
        {
            // Not awaited; the list fills when the addresses arrive.
            GetAddresses();
        }

        async Task GetAddresses()
        {
            foreach (var address in await MobileClient.GetAddresses())
            {
                Addresses.Add(new AddressViewModel(address));
            }
        }

        /// <summary>
        /// Replaces the address with the same id, or adds it when it is new.
        /// </summary>
        public void AddOrUpdateAddress(AddressViewModel address)
        {
            var i = Addresses.ToList().FindIndex(m => m.id == address.id);
            if (i >= 0)
                Addresses[i] = address;
            else
                Addresses.Add(address);
        }

        public void RemoveAddress(AddressViewModel address)
        {
            Addresses.Remove(address);
        }
    }
}
