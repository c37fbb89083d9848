/*
 * Shows the user's open forwarding shipment and turns taps on it into MobileClient calls, keeping
 * the shared Shipping.OpenShipment and the page's view model in step. The constructor subscribes
 * to item-refresh messages and then builds the view model before loading the XAML. Most handlers
 * set viewModel.IsBusy around their server call. On success, delete, submit and item removal clear
 * or rebuild the open shipment and broadcast "rebindItems" or "refreshItems" so other pages can
 * update. Failed deletes and submits are passed to MobileClient.HandleErrorResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorneVex.MobileApp.Models;
using TorneVex.MobileApp.ViewModels;
using TorneVex.MobileApp.Services;
using TorneVex.Models.Api;
using TorneVex.Types.Models.Api;
using Rg.Plugins.Popup.Services;
using ElveRo;
using Acr.UserDialogs;
using TorneVex.Models;
using Xamarin.Essentials;
using TorneVex.MobileApp.Utilities.Helpers;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrentShipmentPage : ContentPage
    {
        CurrentShipmentViewModel viewModel;
        bool? lastSet = null;

        public CurrentShipmentPage()
        {
            // Refreshed items are dropped when no shipment is open, because each ShipmentMailItem
            // is built with its parent shipment.
            MessagingCenter.Subscribe(this, "shipmentRefreshItems", async (ContentPage sender, IEnumerable<ApiUserShipmentMailItem> mailItems) =>
            {
                if (viewModel.OpenShipment is not null)
                {
                    foreach (var m in mailItems)
                    {
                        viewModel.RefreshItem(new ShipmentMailItem(viewModel.OpenShipment, m));
                    }
                }
            });

            MessagingCenter.Subscribe(this, "shipmentLoaded", async (ContentPage sender) =>
            {
            });

            // The view model is assigned before InitializeComponent so the XAML bindings resolve
            // against it.
            BindingContext = viewModel = new CurrentShipmentViewModel(this);
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            viewModel.OnAppearing();
            base.OnAppearing();
        }

        private async void OnDetailsTapped(object sender, EventArgs e)
        {
            viewModel.IsBusy = true;

            // Options are requested for every item ID in the shared open shipment. If the request
            // fails, the page stays put and only the busy flag is reset.
            var getResponse = await MobileClient.GetForwardingOptions(Shipping.OpenShipment.Items.Select(m => m.MailItem.ID).ToArray(), Shipping.OpenShipment.Id);

            if (getResponse.OK)
            {
                // EditShipmentPage reads these static values, so they must be set before
                // navigating.
                EditShipmentPage.Options = getResponse.Content;
                EditShipmentPage.IsCheckShipment = false;
                await Shell.Current.GoToAsync("EditShipmentPage");
            }

            viewModel.IsBusy = false;
        }

        private async void Button_EditDetails_Clicked(object sender, EventArgs e)
        {
            viewModel.IsBusy = true;

            // The button's binding context is the row's ShipmentMailItem, so this cast only holds
            // for buttons inside the item template.
            var shipmentItem = (ShipmentMailItem)((Button)sender).BindingContext;

            await PopupNavigation.Instance.PushAsync(new UpdateCustomsDetailsPage(shipmentItem), true);

            // Busy is reset once PushAsync returns.
            viewModel.IsBusy = false;
        }

        private async void Button_Delete_Clicked(object sender, EventArgs e)
        {
            viewModel.IsBusy = true;

            // A refused delete leaves the shipment as it is and shows why.
            var response = await MobileClient.DeleteShipment();
            if (!response.OK)
            {
                viewModel.IsBusy = false;
                await MobileClient.HandleErrorResponse(response.BadResponse);
                return;
            }

            // Subscribers are notified before the shared shipment is cleared.
            MessagingCenter.Send<ContentPage>(this, "shipmentDeleted");

            // The shared copy and the view model's copy are both cleared so no view keeps showing
            // the deleted shipment.
            Shipping.OpenShipment = null;
            viewModel.OpenShipment = null;

            UserDialogs.Instance.Toast("Shipment deleted.");

            MessagingCenter.Send<ContentPage>(this, "rebindItems");

            viewModel.IsBusy = false;
        }

        private async void Button_Submit_Clicked(object sender, EventArgs e)
        {
            viewModel.IsBusy = true;

            // The chosen carrier option gives the delivery estimate shown once the shipment is
            // submitted.
            var shipment = viewModel.OpenShipment;
            // The shipment is captured first because Shipping.OpenShipment is cleared on success.
            // The address entry matching the shipment is taken, every carrier's options are
            // flattened into CarrierOptionViewModel pairs, and the one whose id equals
            // CarrierOptionId is kept. For example, two carriers with three options each give six
            // candidates. A failed request leaves Content null, so the option is null.
            var options = await MobileClient.GetForwardingOptions(Shipping.OpenShipment.Items.Select(m => m.MailItem.ID).ToArray(), shipment.Id);
            var option = options.Content?.FirstOrDefault(m => m.id == shipment.Address.id)?.Carriers
                .SelectMany(m => m.Options.Select(i => new CarrierOptionViewModel(m, i))).FirstOrDefault(m => m.id == shipment.CarrierOptionId);

            var response = await MobileClient.SubmitShipment(Shipping.OpenShipment.Id);

            if (response.OK)
            {
                Shipping.OpenShipment = null;
                viewModel.OpenShipment = null;

                UserDialogs.Instance.Toast("Shipment submitted.", TimeSpan.FromSeconds(10));
                Vibration.Vibrate(100);

                MessagingCenter.Send<ContentPage>(this, "rebindItems");

                // With no matching option the submission still stands, but the user only sees the
                // toast and stays on this page.
                if (option != null)
                {
                    // The summary page reads this static view model, so it is set before
                    // navigation.
                    ShipmentSubmittedPage.viewModel = new ShipmentSubmittedViewModel(shipment, option);
                    await Shell.Current.GoToAsync(nameof(ShipmentSubmittedPage));
                }
            }
            else
            {
                await MobileClient.HandleErrorResponse(response.BadResponse);
            }

            viewModel.IsBusy = false;
        }

        private async void Button_RemoveItem_Clicked(object sender, EventArgs e)
        {
            // Here the sender is a SwipeItem whose binding context is the item row.
            var mail = (ShipmentMailItem)((SwipeItem)sender).BindingContext;

            var response = await MobileClient.RemoveFromShipment(mail.ID, viewModel.OpenShipment.Id);

            if (response.OK)
            {
                // Local state changes only after the server confirms. The returned mail item is
                // broadcast so other lists can refresh it.
                Shipping.RemoveFromCurrentShipment(this, mail, false);
                MessagingCenter.Send<ContentPage, IEnumerable<UserApiMailItem>>(this, "refreshItems", new UserApiMailItem[] { response.Content });

                // A fresh wrapper is built around the shared shipment, or the view model is
                // cleared when Shipping no longer holds an open shipment after the removal.
                if (Shipping.OpenShipment is not null)
                {
                    viewModel.OpenShipment = new ForwardingShipmentViewModel(Shipping.OpenShipment);
                }
                else
                {
                    viewModel.OpenShipment = null;
                }
            }
        }

        private async void consolidate_Changed(object sender, CheckedChangedEventArgs e)
        {
            // Without an open shipment the toggle is ignored and no request is made.
            if (Shipping.OpenShipment is not null)
            {
                viewModel.IsBusy = true;

                var response = await MobileClient.SetShipmentConsolidate(new ConsolidateShipmentModel
                {
                    Id = Shipping.OpenShipment.Id,
                    Consolidate = e.Value
                });

                if (response.OK)
                {
                    // The shipment returned by the server replaces the view model's state.
                    viewModel.UpdateShipment(response.Content);
                }

                viewModel.IsBusy = false;
            }
        }

        private async void OnForcedRepackTapped(object sender, EventArgs e)
        {
            await UserDialogs.Instance.AlertAsync("Shipments containing both packages and envelopes must be repackaged. Shipping packages and envelopes seperately may be lower cost overall." + Environment.NewLine + "Consider creating separate shipments for envelopes and packages to get a more exact estimate.");
        }
    }
}
