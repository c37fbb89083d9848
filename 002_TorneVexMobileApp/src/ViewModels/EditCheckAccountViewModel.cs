/*
 * Backs the deposit account form. It edits the given account object in place and maps the state
 * picker to the account's State string. Editing, the title and the button label all follow from
 * whether the account has an id yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneVex.Types;

namespace TorneVex.MobileApp.ViewModels
{
    public class EditCheckAccountViewModel : BaseViewModel
    {
        public UserDepositAccountViewModel Account { get; set; }

        /// <summary>
        /// A new account has no id yet.
        /// </summary>
        public bool Editing => Account.id != Guid.Empty;

        public string ButtonName => Editing ? "Save account" : "Add account";

        public IEnumerable<StateCodeViewModel> StateCodeViewModels { get; set; }

        StateCodeViewModel _SelectedStateCode { get; set; }
        /// <summary>
        /// The picked state is the account's State.
        /// </summary>
        public StateCodeViewModel SelectedStateCode
        {
            get
            {
                return _SelectedStateCode;
            }
            set
            {
                _SelectedStateCode = value;
                // A cleared picker sets State to null; otherwise State gets the member name, e.g.
                // "CA".
                Account.State = value?.StateCode.ToString();
                OnPropertyChanged(nameof(SelectedStateCode));
            }
        }

        public EditCheckAccountViewModel(UserDepositAccountViewModel account)
        {
            Account = account;
            Title = Editing ? account.Nickname : "New account";
            StateCodeViewModels = Enum.GetValues(typeof(StateCode)).Cast<StateCode>().Select(m => new StateCodeViewModel(m)).ToList();
            // Set through the field, so the initial match neither rewrites Account.State nor
            // raises a change. A State that matches no member leaves the picker empty.
            _SelectedStateCode = StateCodeViewModels.FirstOrDefault(m => m.StateCode.ToString() == account.State);
        }
    }
}
