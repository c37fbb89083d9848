using System;
using System.Collections.Generic;
using System.Linq;
using TorneVex.MobileApp.Services;
using TorneVex.Types;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// Edits a copy of the address, so the list keeps its values until the service saves the change.
    /// An address without an id is a new one.
    /// </summary>
    public class EditAddressViewModel : BaseViewModel
    {
        public AddressViewModel Address { get; set; } = new AddressViewModel();
        public bool Editing { get; set; }
        public string ButtonName { get; set; }
        public IEnumerable<StateCodeViewModel> StateCodeViewModels { get; set; }
        public StateCodeViewModel SelectedStateCode { get; set; }

        public EditAddressViewModel(AddressViewModel address)
        {
            Reflection.CopyProperties(address, Address);
            Editing = address.id != Guid.Empty;
            Title = Editing ? "Edit address" : "New address";
            ButtonName = Editing ? "Save address" : "Create address";
            StateCodeViewModels = Enum.GetValues(typeof(StateCode)).Cast<StateCode>().Select(m => new StateCodeViewModel(m)).ToList();
            SelectedStateCode = StateCodeViewModels.FirstOrDefault(m => m.StateCode.ToString() == Address.State);
        }
    }
}
