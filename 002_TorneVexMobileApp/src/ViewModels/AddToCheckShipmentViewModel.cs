using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TorneVex.Models;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The checks of the ticked images, to be added to the open check shipment.
    /// </summary>
    public class AddToCheckShipmentViewModel : BaseViewModel, ICheckDepositAccountsViewModel
    {
        public List<EditCheckViewModel> Checks { get; set; }

        public ObservableCollection<UserDepositAccountEditor> AvailableAccounts { get; set; }

        public AddToCheckShipmentViewModel(IEnumerable<UserDepositAccountEditor> accounts, IEnumerable<Guid> checkImageIds)
        {
            AvailableAccounts = new ObservableCollection<UserDepositAccountEditor>(accounts);
            Checks = checkImageIds.Select(m => new EditCheckViewModel(m)).ToList();
        }
    }
}
