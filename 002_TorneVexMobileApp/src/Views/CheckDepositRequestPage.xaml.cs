/*
 * Builds a check deposit request page whose view model is created from static check image ids and
 * forwarding options, with the bank address picked through a Shell query parameter. Both buttons
 * send one create-check-shipment request. On success the page broadcasts refreshed mail items,
 * then either stores an open shipment or confirms submission, and navigates two levels back.
 * Failed responses go to the client's error handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElveRo;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Models.Api;
using TorneVex.Types.Models.Api;
using TorneVex.Types.Models.Requests;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(SelectedBankId), "SelectedBankId")]
    public partial class CheckDepositRequestPage : ContentPage
    {
        public string SelectedBankId
        {
            // Returns the currently selected address, not necessarily the last value passed to the
            // setter.
            get => _viewModel.ForwardingDetails.SelectedAddress.id.ToString();
            set
            {
                // Shell query values arrive URL-encoded. A null or unparsable value leaves the
                // selection unchanged, but the property change is still raised.
                if (Guid.TryParse(Uri.UnescapeDataString(value ?? string.Empty), out var id))
                {
                    var bank = _viewModel.ForwardingDetails.Addresses.FirstOrDefault(m => m.id == id);

                    if (bank != null)
                    {
                        _viewModel.ForwardingDetails.SelectedAddress = bank;
                        _viewModel.SelectedBank = bank;
                    }
                }

                OnPropertyChanged(nameof(SelectedBankId));
            }
        }

        /// <summary>
        /// Read only in the constructor, so this must be set before the page is created.
        /// </summary>
        public static IEnumerable<Guid> CheckImageIds { get; set; }

        public static ApiCheckDepositForwardingOptions Options { get; set; }

        private CheckDepositRequestViewModel _viewModel;

        public CheckDepositRequestPage()
        {
            BindingContext = _viewModel = new CheckDepositRequestViewModel(CheckImageIds, Options);
            InitializeComponent();
        }

        /// <summary>
        /// Passing true here sends CreateShipment = false to the server.
        /// </summary>
        private async void Button_DepositNow_Clicked(object sender, EventArgs e)
        {
            await CreateShipment(true);
        }

        /// <summary>
        /// Passing false here sends CreateShipment = true to the server.
        /// </summary>
        private async void Button_AddMore_Clicked(object sender, EventArgs e)
        {
            await CreateShipment(false);
        }


        private async Task CreateShipment(bool submit)
        {
            var response = await MobileClient.CreateCheckShipment(new CreateCheckShipmentRequest
            {
                AddressId = _viewModel.SelectedBank.id,
                CheckEditModels = _viewModel.Checks,
                ForwardingOptionId = _viewModel.ForwardingDetails.SelectedCarrierOption.id,
                SameDay = _viewModel.ForwardingDetails.SameDayShipping,
                CreateShipment = !submit
            });
            if (response.OK)
            {
                MessagingCenter.Send<ContentPage, IEnumerable<UserApiMailItem>>(this, "refreshItems", response.Content.MailItems);
                // The shipment is kept open when adding more, or when a submit response carries no
                // Submitted value.
                if (!submit || !response.Content.Submitted.HasValue)
                {
                    Services.Shipping.OpenCheckShipment = response.Content;
                    MessagingCenter.Send<ContentPage>(this, "rebindItems");
                    UserDialogs.Instance.Toast("You have opened a check shipment");
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Your check deposit has been submitted!", "Done");
                }
                // "../.." pops two pages off the Shell navigation stack.
                await Shell.Current.GoToAsync("../..");
            }
            else
                await MobileClient.HandleErrorResponse(response.BadResponse);
        }
    }
}
