/*
 * Drives the inbox list. GetMail clears Items and reloads the first page for the current folder,
 * and LoadMore appends the next page after the last item. The remaining methods replace, remove or
 * re-announce single items. The folder is chosen through two static properties shared by every
 * instance. A reload counter lets LoadMore drop a page whose request began before a reload, and
 * IsRefreshing and LoadingMore keep LoadMore from starting while a load is running.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorneVex.MobileApp.Models;
using TorneVex.MobileApp.Services;
using TorneVex.Models.Api;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    public class InboxViewModel : BaseContentPageViewModel
    {
        private bool _IsRefreshing;
        public ICommand RefreshCommand { get; }
        public ObservableCollection<MailItem> Items { get; set; } = new ObservableCollection<MailItem>();
        public bool IsRefreshing
        {
            get
            {
                return _IsRefreshing;
            }
            set
            {
                _IsRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        bool _LoadingMore { get; set; }
        public bool LoadingMore
        {
            get
            {
                return _LoadingMore;
            }
            set
            {
                _LoadingMore = value;
                OnPropertyChanged(nameof(LoadingMore));
            }
        }
        /// <summary>
        /// Set from the server's MoreToLoad after each successful page.
        /// </summary>
        public bool CanLoadMore;

        public bool ShipmentOpen
        {
            get
            {
                return _ShipmentOpen;
            }
            set
            {
                _ShipmentOpen = value;
                OnPropertyChanged(nameof(ShipmentOpen));
            }
        }
        public bool CheckShipmentOpen
        {
            get
            {
                return _CheckShipmentOpen;
            }
            set
            {
                _CheckShipmentOpen = value;
                OnPropertyChanged(nameof(CheckShipmentOpen));
            }
        }

        /// <summary>
        /// Read once when the view model is created, so these flags reflect the shipments known at
        /// that moment until they are set again.
        /// </summary>
        bool _ShipmentOpen = Shipping.OpenShipment != null;
        bool _CheckShipmentOpen = Shipping.OpenCheckShipment != null;

        public InboxViewModel() : base(Acr.UserDialogs.UserDialogs.Instance)
        {
            GetMail();

            RefreshCommand = new Command(ExecuteRefreshCommand);
        }

        void ExecuteRefreshCommand()
        {
            // A pull to refresh during a running load is ignored.
            if (IsRefreshing)
                return;

            GetMail();
        }

        // Counts the list's reloads, so a next page asked for before one is dropped.
        int mailLoads;

        public async Task GetMail()
        {
            mailLoads++;
            IsRefreshing = true;
            Items.Clear();

            ElveRo.ElveRoClient.Response<ApiMailItemsResponse> r;
            // Holds and Deleted have their own calls; any other folder type loads by folder id,
            // with Guid.Empty sent as null.
            switch (CurrentFolderType)
            {
                case FolderViewModel.FolderTypes.Holds:
                    r = await ElveRo.MobileClient.GetHolds2();
                    break;
                case FolderViewModel.FolderTypes.Deleted:
                    r = await ElveRo.MobileClient.GetDeleted2();
                    break;
                default:
                    r = await ElveRo.MobileClient.GetMailItems(CurrentFolder == Guid.Empty ? (Guid?)null : CurrentFolder);
                    break;
            }

            // On a failed reply the list stays empty and CanLoadMore keeps its last value.
            if (r.OK)
            {
                CanLoadMore = r.Content.MoreToLoad;
                AddItems(r.Content.Items);
            }

            IsRefreshing = false;
        }

        void AddItems(IEnumerable<MailItem> items)
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }

        public void RefreshItem(MailItem mail)
        {
            // Matches by ID; an item that is not in the list is ignored.
            var i = Items.ToList().FindIndex(m => m.ID == mail.ID);
            if (i >= 0)
                Items[i] = mail;
        }

        public void RebindCollectionView()
        {
            foreach (var i in Items)
            {
                // Each item has CanAddToShipment passed to its PropertyChanges before the whole
                // list is re-announced.
                i.PropertyChanges(nameof(MailItem.CanAddToShipment));
            }
            OnPropertyChanged(nameof(Items));
        }

        public void RemoveItem(Guid mailId)
        {
            var i = Items.ToList().FindIndex(m => m.ID == mailId);

            if (i > -1)
            {
                Items.RemoveAt(i);
                OnPropertyChanged(nameof(Items));
            }
        }

        public async Task LoadMore()
        {
            // The last item's ID is the paging point, so an empty list cannot load more.
            if (LoadingMore || IsRefreshing || !Items.Any())
                return;

            LoadingMore = true;

            var load = mailLoads;
            var r = await ElveRo.MobileClient.GetMoreMail2(Items.Last().ID);
            // E.g. load is 3; if GetMail runs during the await, mailLoads becomes 4 and this page
            // is not added.
            if (r.OK && load == mailLoads) 
            {
                AddItems(r.Content.Items);
                CanLoadMore = r.Content.MoreToLoad;
            }

            LoadingMore = false;
        }


        /// <summary>
        /// Static, so the chosen folder is shared by every instance and carries over to a newly
        /// created view model.
        /// </summary>
        public static Guid CurrentFolder { get; set; } = Guid.Empty;
        public static FolderViewModel.FolderTypes CurrentFolderType { get; set; } = FolderViewModel.FolderTypes.Inbox;
    }
}
