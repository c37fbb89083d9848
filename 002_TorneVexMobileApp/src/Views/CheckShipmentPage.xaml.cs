/*
 * Shows one check shipment from the static Shipment property, which must be set before
 * construction, and lets the user unsubmit it, save its shipping labels as a PDF, or open a check
 * image in the gallery.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorneVex.MobileApp.ViewModels;
using ElveRo;
using static ElveRo.ElveRoClient;
using TorneVex.MobileApp.Services;

namespace TorneVex.MobileApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CheckShipmentPage : ContentPage
    {
        public static CheckShipmentViewModel Shipment { get; set; }

        public CheckShipmentPage()
        {
            // Shipment is read here and in Title, so a null Shipment throws during construction.
            BindingContext = Shipment;
            Title = $"Check deposit #{Shipment.Id}";
            InitializeComponent();
        }
        private async void Button_Unsubmit_Clicked(object sender, EventArgs e)
        {
            // When CanUnsubmit is false or the response fails, nothing happens and nothing is
            // shown.
            if (Shipment.CanUnsubmit)
            {
                var response = await MobileClient.UnsubmitCheckShipment(Shipment.Id);
                if (response.OK)
                {
                    Services.Shipping.OpenCheckShipment = response.Content;
                    // The open shipment is replaced before "rebindItems" is sent, so listeners
                    // rebind to the new content.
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
                await DependencyService.Get<IFileService>().SavePicture($"Check shipment #{Shipment.Id} labels.pdf", response.Content, ".pdf", "imagesFolder");
            }
            else
                await MobileClient.HandleErrorResponse(response.BadResponse);
        }

        async void OnImageTapped(object sender, EventArgs e)
        {
            var check = (EditCheckViewModel)((Image)sender).BindingContext;
            // Both gallery statics are set before GoToAsync, since the route carries no
            // parameters.
            ImageGalleryPage.Mail = null;
            ImageGalleryPage.ParticularImageId = check.CheckImageID;
            await Shell.Current.GoToAsync("ImageGalleryPage");
        }
    }
}
