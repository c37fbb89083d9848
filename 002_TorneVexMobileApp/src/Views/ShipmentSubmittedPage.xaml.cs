/*
 * Confirmation page bound to a shared view model, whose button navigates to shipment history.
 */
using System;
using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShipmentSubmittedPage : ContentPage
    {
        /// <summary>
        /// Static, so it must be assigned before the page is constructed.
        /// </summary>
        public static ShipmentSubmittedViewModel viewModel { get; set; }

        public ShipmentSubmittedPage()
        {
            BindingContext = viewModel;

            InitializeComponent();
        }
        private async void Button_OnClicked(object sender, EventArgs e)
        {
            // The leading double slash makes this an absolute Shell route.
            await Shell.Current.GoToAsync("//ForwardingPage/ShipmentHistoryPage");
        }
    }
}
