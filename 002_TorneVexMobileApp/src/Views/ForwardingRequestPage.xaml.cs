/*
 * Builds a shipment request for one mail item and sends it to the server. The static Mail and
 * Options must be set before the page is created, because the constructor reads them to build the
 * view model. Shell navigation can pass an address id through SelectedAddressId to preselect an
 * address. Both buttons call Submit, which differs only in whether the shipment is submitted now
 * or left open. On success it notifies other pages through MessagingCenter and navigates back.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ElveRo;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.MobileApp.Services;
using TorneVex.Types.Models.Api;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(SelectedAddressId), nameof(SelectedAddressId))]
    public partial class ForwardingRequestPage : ContentPage
    {
        public static MailItem Mail { get; set; }
        public static List<Types.Models.Api.ApiAddressForwardingOption> Options { get; set; }
        public string SelectedAddressId
        {
            get
            {
                return viewModel.ForwardingDetails.SelectedAddress.id.ToString();
            }
            set
            {
                // The value is URL-unescaped first, and null becomes empty, which fails to parse;
                // an unparseable or unknown id keeps the current selection, but the change is
                // still raised.
                if (Guid.TryParse(Uri.UnescapeDataString(value ?? string.Empty), out Guid ID))
                {
                    var selAddr = viewModel.ForwardingDetails.Addresses.FirstOrDefault(m => m.id == ID);
                    if (selAddr != null)
                    {
                        viewModel.ForwardingDetails.SelectedAddress = selAddr;
                    }
                }
                OnPropertyChanged(nameof(SelectedAddressId));
            }
        }
        ForwardingRequestViewModel viewModel;
        protected override void OnAppearing()
        {
            // The view model is notified before the base handler runs.
            viewModel.OnPageAppeared();
            base.OnAppearing();
        }

        public ForwardingRequestPage()
        {
            // The binding context is set before InitializeComponent, so the XAML bindings find the
            // view model already in place.
            BindingContext = viewModel = new ForwardingRequestViewModel(Mail, Options);
            InitializeComponent();
        }

        private async void Button_ShipNow_Clicked(object sender, EventArgs e)
        {
            await Submit(true);
        }

        private async void Button_CreateOpenShipment_Clicked(object sender, EventArgs e)
        {
            await Submit(false);
        }

        private async Task Submit(bool ShipNow)
        {
            var createModel = new CreateShipmentModel
            {
                AddressId = viewModel.ForwardingDetails.SelectedAddress.id,
                ForwardingOptionId = viewModel.ForwardingDetails.SelectedCarrierOption.id,
                MailId = Mail.ID,
                SameDay = viewModel.ForwardingDetails.SameDayShipping,
                SubmitShipment = ShipNow
            };
            // Customs fields are filled only for addresses needing customs or for packages; the
            // country stays null when no origin is chosen.
            if (viewModel.ForwardingDetails.SelectedAddress.requiresCustoms || Mail.isPackage)
            {
                createModel.ItemDescription = viewModel.ItemCustomsDetails.Description;
                createModel.ItemValue = viewModel.ItemCustomsDetails.ItemValue;
                createModel.ContentsType = viewModel.ItemCustomsDetails.ContentsType;
                createModel.CountryOfManufacture = viewModel.ItemCustomsDetails.CountryOfOrigin?.Country;
            }

            var resp = await MobileClient.CreateShipment(createModel);
            if (resp.OK)
            {
                // Subscribers get the updated mail items returned in the response.
                MessagingCenter.Send<ContentPage, IEnumerable<UserApiMailItem>>(this, "refreshItems", resp.Content.Items.Select(m => m.MailItem));

                if (!ShipNow)
                {
                    // The open shipment is kept in the shared Shipping service, and rebindItems
                    // tells listening pages to refresh.
                    Services.Shipping.OpenShipment = resp.Content;
                    MessagingCenter.Send<ContentPage>(this, "rebindItems");

                    UserDialogs.Instance.Toast("You have opened a shipment");
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Your shipment request has been submitted!", "Done");
                }
                // Both success paths return one level; on failure the page stays open after the
                // error is handled.
                await Shell.Current.GoToAsync("..");
            }
            else
            {
                await MobileClient.HandleErrorResponse(resp.BadResponse);
            }
        }
    }
}
