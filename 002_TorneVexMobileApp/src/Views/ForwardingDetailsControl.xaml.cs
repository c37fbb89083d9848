/*
 * Shows forwarding details for a ForwardingDetailsViewModel and lets the user change its carrier
 * option and address on other pages. Tap handlers first hand a list to the target page through a
 * static property, then navigate with Shell. Choices come back as MessagingCenter messages from a
 * ContentPage, which the constructor's subscriptions write into the view model.
 */
namespace TorneVex.MobileApp.Views
{
    using System;
    using System.Linq;
    using Effects;
    using Utilities.Helpers;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForwardingDetailsControl : StackLayout
    {
        public ForwardingDetailsControl()
        {
            // Both handlers cast BindingContext when a message arrives, so it must then be a
            // ForwardingDetailsViewModel.
            MessagingCenter.Subscribe<ContentPage, ViewModels.CarrierOptionViewModel>(this, "setCarrierOption",
                async (sender, option) =>
                {
                    ((ViewModels.ForwardingDetailsViewModel) BindingContext).SelectedCarrierOption = option;
                });
            MessagingCenter.Subscribe<ContentPage, Guid>(this, "setAddressId", async (sender, addressId) =>
            {
                var viewModel = (ViewModels.ForwardingDetailsViewModel) BindingContext;
                var address = viewModel.Addresses.FirstOrDefault(m => m.id == addressId);
                // An id not found in Addresses leaves the current selection unchanged.
                if (address != null) viewModel.SelectedAddress = address;
            });
            InitializeComponent();
        }

        private void CarrierOptionsCollectionView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = e.CurrentSelection.FirstOrDefault();
            var viewModel = (ViewModels.ForwardingDetailsViewModel) BindingContext;
            // The indicator count is refreshed on every selection change, even when nothing is
            // selected.
            Indicators.Count = viewModel.CurrentOptions.Count();
            if (selected is ViewModels.CarrierOptionViewModel option)
            {
                option.IsSelected = true;
                ((CollectionView) sender).ScrollTo(option, ScrollToPosition.Center);
                // The position is the option's index in CurrentOptions, matched by id; the third
                // option gives 2.
                Indicators.Position = viewModel.CurrentOptions.IndexOf(m => m.id == option.id);
            }
        }

        private async void OnAddressTapped(object sender, EventArgs e)
        {
            // Check deposits pick from a bank list built from the same Addresses collection, and
            // other cases open the address page in selecting mode.
            if (((ViewModels.ForwardingDetailsViewModel) BindingContext).IsCheckDeposit)
            {
                BanksPage.Banks = ((ViewModels.ForwardingDetailsViewModel) BindingContext).Addresses;
                await Shell.Current.GoToAsync("BanksPage");
                return;
            }
            await Shell.Current.GoToAsync($"AddressesPage?Mode={(int)ViewModels.AddressesViewModel.Modes.Selecting}");
        }

        private async void OnCarrierOptionTapped(object sender, EventArgs e)
        {
            // The options must be set before navigating so the page can read them.
            ForwardingOptionsPage.Options = ((ViewModels.ForwardingDetailsViewModel) BindingContext).CurrentOptions;
            await Shell.Current.GoToAsync("ForwardingOptionsPage");
        }
    }
}
