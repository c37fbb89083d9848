/*
 * Shows shipment history in Xamarin.Forms: the page binds to its own view model, reloads history
 * on every appearance, and hands a tapped shipment to the detail page through a static property
 * before navigating by route name.
 */
using System;
using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckShipmentHistoryPage : ContentPage
    {
        CheckShipmentHistoryViewModel viewModel;

        public CheckShipmentHistoryPage()
        {
            // The binding context is set before InitializeComponent, so the XAML bindings start
            // against this view model.
            BindingContext = viewModel = new CheckShipmentHistoryViewModel();
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            viewModel.GetHistory();

            base.OnAppearing();
        }

        private async void OnShipmentTapped(object sender, EventArgs e)
        {
            // The sender is expected to be a Frame bound to a shipment view model; it is stored
            // before navigation begins.
            CheckShipmentPage.Shipment = (CheckShipmentViewModel)((Frame)sender).BindingContext;
            await Shell.Current.GoToAsync(nameof(CheckShipmentPage));
        }
    }
}
