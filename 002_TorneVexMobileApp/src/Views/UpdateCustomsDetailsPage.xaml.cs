using System;
using System.Collections.Generic;
using ElveRo;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Models;
using TorneVex.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    /// <summary>
    /// Fixes the customs details of an item already in the open shipment.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateCustomsDetailsPage : PopupPage
    {
        private EditShipmentItemDetailsViewModel viewModel;

        public UpdateCustomsDetailsPage(ShipmentMailItem item)
        {
            BindingContext = viewModel = new EditShipmentItemDetailsViewModel(item);
            // Starts from what the item already has.
            viewModel.Details.Description = item.Description;
            viewModel.Details.ItemValue = item.Value;
            viewModel.Details.ContentsType = item.CustomsType;
            viewModel.Details.CountryOfOrigin = item.CountryOfManufacture.HasValue ? new CountryViewModel(item.CountryOfManufacture.Value) : null;
            InitializeComponent();
        }

        /// <summary>
        /// On failure the popup stays open with the error shown, so the details can be corrected.
        /// </summary>
        private async void Button_OnClicked(object sender, EventArgs e)
        {
            var response = await MobileClient.UpdateShipmentItem(new UpdateShipmentItemModel
            {
                MailId = viewModel.Mail.ID,
                ItemValue = viewModel.Details.ItemValue,
                ItemDescription = viewModel.Details.Description,
                ContentsType = viewModel.Details.ContentsType,
                CountryOfManufacture = viewModel.Details.CountryOfOrigin?.Country
            });

            if (response.OK)
            {
                // The open shipment keeps the updated item, and the current shipment page shows it.
                var i = Shipping.OpenShipment.Items.FindIndex(m => m.MailItem.ID == response.Content.MailItem.ID);
                Shipping.OpenShipment.Items[i] = response.Content;
                MessagingCenter.Send<ContentPage, IEnumerable<ApiUserShipmentMailItem>>(this, "shipmentRefreshItems", new[] { response.Content });

                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await MobileClient.HandleErrorResponse(response.BadResponse);
            }
        }
    }
}
