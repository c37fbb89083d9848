/*
 * Loads one item from DataStore into Text and Description when Shell navigation supplies an ItemId
 * query value.
 */
using System;

using Xamarin.Forms;
using TorneVex.MobileApp.Models;
using Acr.UserDialogs;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// Maps the ItemId query parameter onto the ItemId property, whose setter starts the load.
    /// </summary>
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class ItemDetailViewModel : BaseContentPageViewModel
    {
        private string itemId;
        private string text;
        private string description;
        /// <summary>
        /// Id raises no change notice, unlike Text and Description.
        /// </summary>
        public string Id { get; set; }

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        public ItemDetailViewModel() : base(Acr.UserDialogs.UserDialogs.Instance)
        {
        }

        public string ItemId
        {
            get
            {
                return itemId;
            }
            set
            {
                itemId = value;
                LoadItemId(value);
            }
        }

        /// <summary>
        /// The setter does not await this; any exception from the fetch leaves the fields as they
        /// were.
        /// </summary>
        public async void LoadItemId(string itemId)
        {
            try
            {
                var item = await DataStore.GetItemAsync(itemId);
                Id = item.Id;
                Text = item.Text;
                Description = item.Description;
            }
            catch (Exception)
            {
            }
        }
    }
}
