/*
 * Drives the page for the open check shipment, turning its delete, submit, remove-item and save
 * actions into server calls through MobileClient. The page and its ChecksCurrentShipmentViewModel
 * share the open shipment: after a successful call the page updates
 * Services.Shipping.OpenCheckShipment and the view model's copy, and tells other pages through
 * MessagingCenter. IsBusy is raised around most calls, and failed responses go to
 * MobileClient.HandleErrorResponse. A "checkDetailsChanged" message marks the checks as needing a
 * save, and a successful save clears that mark.
 */
using System;
using System.Linq;
using ElveRo;
using static ElveRo.ElveRoClient;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Types.Models.Api;
using TorneVex.Types.Models.Requests;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecksCurrentShipmentPage : ContentPage
    {
        private ChecksCurrentShipmentViewModel _viewModel;

        public ChecksCurrentShipmentPage()
        {
            // The handler reads _viewModel only when a message arrives, so subscribing before the
            // view model is assigned a few lines below still works.
            MessagingCenter.Subscribe<View>(this, "checkDetailsChanged", async (sender) => {
                _viewModel.NeedsToUpdateChecks = true;
            });

            // The view model becomes the binding context before InitializeComponent, so the XAML
            // bindings have it from the start.
            BindingContext = _viewModel = new ChecksCurrentShipmentViewModel(this);
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            _viewModel.OnAppearing();
            base.OnAppearing();
        }

        async void OnDetailsTapped(object sender, EventArgs e)
        {
            _viewModel.IsBusy = true;
            var response = await MobileClient.GetCheckDepositOptions();
            if (response.OK == true)
            {
                // The options and the check-shipment flag reach EditShipmentPage through its
                // static members, so they have to be set before navigating; if the request fails
                // there is no navigation and only the busy state is reset.
                EditShipmentPage.Options = response.Content.Options.ToList();
                EditShipmentPage.IsCheckShipment = true;
                await Shell.Current.GoToAsync("EditShipmentPage");
            }
            _viewModel.IsBusy = false;
        }

        private async void Button_Delete_Clicked(object sender, EventArgs e)
        {
            _viewModel.IsBusy = true;
            var response = await MobileClient.DeleteCheckShipment();
            if (!response.OK)
            {
                // A refused delete leaves the shipment as it is and shows why.
                _viewModel.IsBusy = false;
                await MobileClient.HandleErrorResponse(response.BadResponse);
                return;
            }
            // Listeners hear of the deletion before the shared and page-level references to the
            // shipment are cleared.
            MessagingCenter.Send<ContentPage>(this, "checkShipmentDeleted");
            Services.Shipping.OpenCheckShipment = null;
            _viewModel.OpenShipment = null;
            Acr.UserDialogs.UserDialogs.Instance.Toast("Shipment deleted.");
            MessagingCenter.Send<ContentPage>(this, "rebindItems");
            _viewModel.IsBusy = false;
        }

        async void Button_Submit_Clicked(object sender, EventArgs e)
        {
            var submitResponse = await MobileClient.SubmitCheckShipment(_viewModel.OpenShipment.Id);

            if (submitResponse.OK)
            {
                // A submitted shipment is no longer open, so both references to it are dropped
                // before listeners are asked to rebind.
                Services.Shipping.OpenCheckShipment = null;
                _viewModel.OpenShipment = null;
                Acr.UserDialogs.UserDialogs.Instance.Toast("Shipment submitted.", TimeSpan.FromSeconds(10));
                Vibration.Vibrate(100);
                MessagingCenter.Send<ContentPage>(this, "rebindItems");
            }
            else
            {
                await MobileClient.HandleErrorResponse(submitResponse.BadResponse);
            }
        }

        private async void Button_RemoveItem_Clicked(object sender, EventArgs e)
        {
            // The swiped row's binding context is the check to drop; the Where below keeps every
            // other item by reference, so the check is matched by identity and not by equal
            // values.
            var check = (EditCheckViewModel)((SwipeItem)sender).BindingContext;
            _viewModel.IsBusy = true;
            // The shipment's checks are saved without the removed one.
            var response = await MobileClient.UpdateChecks(new UpdateChecksRequest
            {
                ShipmentId = _viewModel.OpenShipment.Id,
                CheckEditModels = _viewModel.OpenShipment.Items.Where(m => m != check).ToList()
            });
            if (response.OK)
            {
                // The shipment the server returns replaces the shared one before SetShipment runs.
                Services.Shipping.OpenCheckShipment = response.Content;
                _viewModel.SetShipment();
            }
            else
            {
                await MobileClient.HandleErrorResponse(response.BadResponse);
            }
            _viewModel.IsBusy = false;
        }

        async void Button_UpdateChecks_Clicked(object sender, EventArgs e)
        {
            _viewModel.IsBusy = true;
            var request = new UpdateChecksRequest
            {
                ShipmentId = _viewModel.OpenShipment.Id,
                CheckEditModels = _viewModel.OpenShipment.Items
            };
            var response = await MobileClient.UpdateChecks(request);

            if (response.OK == true)
            {
                Services.Shipping.OpenCheckShipment = response.Content;
                // Only a successful save clears the flag that "checkDetailsChanged" sets, so after
                // a failed save the checks stay marked as unsaved.
                _viewModel.NeedsToUpdateChecks = false;
            } 
            else
            {
                await MobileClient.HandleErrorResponse(response.BadResponse);
            }
            _viewModel.IsBusy = false;
        }
    }
}
