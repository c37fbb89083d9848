/*
 * Shows shipment history from a ShipmentHistoryViewModel, reloads it whenever the page appears,
 * and opens ShipmentPage for a tapped shipment.
 */
using TorneVex.MobileApp.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShipmentHistoryPage : ContentPage
    {
        ShipmentHistoryViewModel viewModel;

        public ShipmentHistoryPage()
        {
            // The view model is set as binding context and also kept in a field so OnAppearing can
            // reload it.
            BindingContext = viewModel = new ShipmentHistoryViewModel();

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Reloaded each time, as shipments are submitted and unsubmitted on other pages.
            viewModel.GetHistory();
            base.OnAppearing();
        }

        async void OnShipmentTapped(object sender, System.EventArgs e)
        {
            // The tapped Frame's shipment goes to ShipmentPage through a static property, since
            // navigating by route name passes no object.
            ShipmentPage.Shipment = (ForwardingShipmentViewModel)((Frame)sender).BindingContext;
            await Shell.Current.GoToAsync(nameof(ShipmentPage));
        }
    }
}
