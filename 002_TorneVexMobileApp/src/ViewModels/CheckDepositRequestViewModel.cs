using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TorneVex.Models;
using TorneVex.Types.Models.Api;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// A new deposit: the checks of the ticked images, the bank and the carrier.
    /// </summary>
    public class CheckDepositRequestViewModel : BaseViewModel, ICheckDepositAccountsViewModel
    {
        public ForwardingDetailsViewModel ForwardingDetails { get; set; }

        /// <summary>
        /// The bank is the address chosen in ForwardingDetails.
        /// </summary>
        public ForwardingAddressViewModel SelectedBank
        {
            get => ForwardingDetails.SelectedAddress;
            set => ForwardingDetails.SelectedAddress = value;
        }

        public List<EditCheckViewModel> Checks { get; set; }

        public ObservableCollection<UserDepositAccountEditor> AvailableAccounts { get; set; }

        public CheckDepositRequestViewModel(IEnumerable<Guid> checkImageIds, ApiCheckDepositForwardingOptions options)
        {
            ForwardingDetails = new ForwardingDetailsViewModel(options.Options, isCheckDeposit: true);
            AvailableAccounts = new ObservableCollection<UserDepositAccountEditor>(options.Accounts);
            Checks = checkImageIds.Select(m => new EditCheckViewModel(m)).ToList();
        }
    }
}
