/*
 * Lets the user change the address and carrier option of the open shipment, or of the open check
 * shipment when IsCheckShipment is set. Both static properties must be set before construction,
 * because the constructor reads them to build the view model. Saving sends the same-day flag
 * first, then the address and carrier choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElveRo;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Types.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditShipmentPage : ContentPage
    {
        /// <summary>
        /// Forwarding addresses to choose from. This must be non-null before the page is built,
        /// because the constructor queries it directly.
        /// </summary>
        public static List<ApiAddressForwardingOption> Options { get; set; }
        public static bool IsCheckShipment { get; set; }

        public ForwardingDetailsViewModel _viewModel;

        public EditShipmentPage()
        {
            var shipment = IsCheckShipment ? (IApiUserShipment)Shipping.OpenCheckShipment : Shipping.OpenShipment;
            // Preselects the address whose id matches the shipment's current address.
            var option = Options.FirstOrDefault(m => m.id == shipment.Address.id);
            // Flattens every carrier's options into view models and picks the one the shipment
            // already uses. This is null when no address matched.
            var carrier = option?.Carriers.SelectMany(m => m.Options.Select(i => new CarrierOptionViewModel(m, i))).FirstOrDefault(m => m.id == shipment.CarrierOptionId);

            // The page is prefilled with the current choices and same-day flag only when both are
            // found. Otherwise it starts from the bare option list.
            BindingContext = _viewModel = option != null && carrier != null
               ? new ForwardingDetailsViewModel(new ForwardingAddressViewModel(option), carrier, Options, IsCheckShipment, shipment.SameDay)
               : new ForwardingDetailsViewModel(Options, IsCheckShipment);

            InitializeComponent();
        }

        async void Button_OnClicked(object sender, EventArgs e)
        {
            // The result is not checked, so the same-day flag can change even if the update below
            // fails.
            await MobileClient.SetSameDayShipping(
                IsCheckShipment ? Shipping.OpenCheckShipment.Id : Shipping.OpenShipment.Id,
                _viewModel.SameDayShipping
            );

            if (!IsCheckShipment)
            {
                var result = await MobileClient.UpdateShipment(
                    new UpdateShipmentModel
                    {
                        ShipmentId = Shipping.OpenShipment.Id,
                        AddressId = _viewModel.SelectedAddress.id,
                        ForwardingOptionId = _viewModel.SelectedCarrierOption.id
                    }
                 );

                // On failure the page stays open and shows the server's message.
                if (result.OK)
                {
                    // Replaces the stored shipment with the server's copy so later pages see the
                    // new details.
                    Shipping.OpenShipment = result.Content;
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Shipment details updated.");
                    await Shell.Current.GoToAsync("..");
                }
                else
                    await MobileClient.HandleErrorResponse(result.BadResponse);
            }
            else
            {
                var result = await MobileClient.UpdateCheckShipment(
                    new UpdateShipmentModel
                    {
                        ShipmentId = Shipping.OpenCheckShipment.Id,
                        AddressId = _viewModel.SelectedAddress.id,
                        ForwardingOptionId = _viewModel.SelectedCarrierOption.id
                    }
                );

                if (result.OK)
                {
                    Shipping.OpenCheckShipment = result.Content;
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Shipment details updated.");
                    await Shell.Current.GoToAsync("..");
                }
                else
                    await MobileClient.HandleErrorResponse(result.BadResponse);
            }
        }
    }
}
