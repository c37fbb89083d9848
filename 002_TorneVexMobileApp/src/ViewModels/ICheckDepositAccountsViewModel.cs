/*
 * Exposes a replaceable ObservableCollection of UserDepositAccountEditor items, which notifies
 * listeners when items are added or removed.
 */
using System.Collections.ObjectModel;
using TorneVex.Models;

namespace TorneVex.MobileApp.ViewModels
{
	interface ICheckDepositAccountsViewModel
	{
		ObservableCollection<UserDepositAccountEditor> AvailableAccounts { get; set; }
	}
}
