/*
 * Lists items from DataStore and navigates either to a new-item page or to an item's detail page.
 * Tapping or selecting an item pushes ItemDetailPage with the item's Id as the ItemId query value,
 * which ItemDetailViewModel reads.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using TorneVex.MobileApp.Models;
using TorneVex.MobileApp.Views;
using Acr.UserDialogs;

namespace TorneVex.MobileApp.ViewModels
{
    public class ItemsViewModel : BaseContentPageViewModel
    {
        private Item _selectedItem;

        public ObservableCollection<Item> Items { get; }
        public Command LoadItemsCommand { get; }
        public Command AddItemCommand { get; }
        public Command<Item> ItemTapped { get; }

        public ItemsViewModel() : base(Acr.UserDialogs.UserDialogs.Instance)
        {
            Title = "Browse";
            Items = new ObservableCollection<Item>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            ItemTapped = new Command<Item>(OnItemSelected);

            AddItemCommand = new Command(OnAddItem);
        }

        /// <summary>
        /// The list is cleared before the fetch, so a failing fetch leaves it empty; finally resets
        /// IsBusy on every path.
        /// </summary>
        async Task ExecuteLoadItemsCommand()
        {
            IsBusy = true;

            try
            {
                Items.Clear();
                var items = await DataStore.GetItemsAsync(true);
                foreach (var item in items)
                {
                    Items.Add(item);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void OnAppearing()
        {
            IsBusy = true;
            // Clearing the selection lets the same item be chosen again; OnItemSelected returns
            // early on null, so this does not navigate.
            SelectedItem = null;
        }

        public Item SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                // Selecting through this property and tapping through ItemTapped both lead to the
                // same navigation.
                OnItemSelected(value);
            }
        }

        async void OnAddItem(object obj)
        {
            await Shell.Current.GoToAsync("NewItemPage");
        }

        async void OnItemSelected(Item item)
        {
            if (item == null)
                return;

            // This will push the ItemDetailPage onto the navigation stack
            await Shell.Current.GoToAsync($"ItemDetailPage?{nameof(ItemDetailViewModel.ItemId)}={item.Id}");
        }
    }
}
