/*
 * Lists the user's deposit accounts and keeps the shared Shipping.CheckAccounts in step with them.
 * GetAccounts reloads the list from the service and republishes the shared copy. RemoveAccount
 * drops one account from both. Mode switches between viewing, where accounts can be swiped away,
 * and selecting.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ElveRo;
using TorneVex.MobileApp.Services;

namespace TorneVex.MobileApp.ViewModels
{
    public class CheckAccountsViewModel : BaseViewModel
    {
        public enum Modes
        {
            Viewing,
            Selecting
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
        /// Accounts can be swiped away only while viewing, not while one is being selected.
        /// </summary>
        public bool ShowSwipeView => Mode == Modes.Viewing;

        public ObservableCollection<UserDepositAccountViewModel> Accounts { get; set; } = new ObservableCollection<UserDepositAccountViewModel>();

        public async Task GetAccounts()
        {
            IsBusy = true;
            var response = await MobileClient.GetDepositAccounts();

            // On a failed response, both the list and Shipping.CheckAccounts stay as they were,
            // and IsBusy is still cleared.
            if (response.OK)
            {
                Shipping.CheckAccounts = response.Content;
                Accounts.Clear();
                foreach (var account in response.Content)
                {
                    Accounts.Add(new UserDepositAccountViewModel(account));
                }
            }
            IsBusy = false;
        }

        public void RemoveAccount(UserDepositAccountViewModel account)
        {
            Accounts.Remove(account);
            // Filters by id. If the accounts were never loaded, this stays null.
            Shipping.CheckAccounts = Shipping.CheckAccounts?.Where(m => m.id != account.id).ToList();
        }
    }
}
