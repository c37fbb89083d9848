/*
 * Shows one forwarding shipment, taken from the static Shipment property, which must be set before
 * the page is constructed. It offers two actions: unsubmitting the shipment back into the open
 * shipment, or saving its shipping labels as a PDF.
 */
using System;
using ElveRo;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShipmentPage : ContentPage
    {
        public static ForwardingShipmentViewModel Shipment { get; set; }

        public bool CanUnsubmit { get; set; }

        public ShipmentPage()
        {
            BindingContext = Shipment;
            // This is computed once, at construction; the click handler checks the same condition
            // again when tapped.
            CanUnsubmit = Shipment.Accepted == null && Shipping.OpenShipment == null;
            Title = $"Shipment #{Shipment.Id}";
            InitializeComponent();
        }

        private async void Button_Unsubmit_Clicked(object sender, EventArgs e)
        {
            if (Shipment.Accepted == null && Shipping.OpenShipment == null)
            {
                var response = await MobileClient.UnsubmitShipment(Shipment.Id);
                if (response.OK)
                {
                    // The returned content becomes the open shipment, so the check above blocks
                    // any further unsubmit.
                    Shipping.OpenShipment = response.Content;
                    // Tells subscribers to rebind their items before this page is popped.
                    MessagingCenter.Send<ContentPage>(this, "rebindItems");
                    await Navigation.PopAsync();
                }
            }
        }

        private async void Button_Labels_Clicked(object sender, EventArgs e)
        {
            var response = await MobileClient.GetShippingLabels(Shipment.Id);
            if (response.OK)
            {
                // The file name comes from the id; for example, id 42 gives "Shipment #42
                // labels.pdf".
                await DependencyService.Get<IFileService>().SavePicture($"Shipment #{Shipment.Id} labels.pdf", response.Content, ".pdf", "imagesFolder");
            }
            else
                await MobileClient.HandleErrorResponse(response.BadResponse);
        }
    }
}
