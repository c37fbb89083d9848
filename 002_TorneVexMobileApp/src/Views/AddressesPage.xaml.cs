/*
 * Code-behind for an address list page that runs in one of two modes set through a Shell query
 * parameter: picking an address for a previous page, or managing addresses. Tapping an item either
 * returns its id and navigates back, or hands it to the edit page through a static property before
 * navigating there. Added or updated addresses come back through a MessagingCenter subscription,
 * and deletes are confirmed, sent to the server, and applied to the list only on success.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorneVex.MobileApp.ViewModels;
using Acr.UserDialogs;
using ElveRo;
using TorneVex.Types.Models.Requests;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(Mode), nameof(Mode))]
    public partial class AddressesPage : ContentPage
    {
        AddressesViewModel viewModel { get; set; }

        public string Mode
        {
            get => viewModel.Mode.ToString();
            set
            {
                // The value arrives URL-escaped from the query. "1" sets mode (Modes)1, while
                // null, empty or non-numeric text leaves the current mode unchanged.
                if (int.TryParse(Uri.UnescapeDataString(value ?? string.Empty), out int modeAsInt))
                    viewModel.Mode = (AddressesViewModel.Modes)modeAsInt;

                OnPropertyChanged();
            }
        }

        public AddressesPage()
        {
            // refresh occurs after add/update in address detail
            MessagingCenter.Subscribe<ContentPage, AddressViewModel>(
                this,
                "addOrUpdateAddress",
                async (sender, address) =>
                {
                    viewModel.AddOrUpdateAddress(address);

                    return;
                }
            );

            // Created here because the Mode setter and the message handler both dereference
            // viewModel.
            BindingContext = viewModel = new AddressesViewModel();

            InitializeComponent();
        }

        async void Button_CreateAddress_Clicked(object sender, EventArgs e)
        {
            // EditAddressPage reads its address from this static property, so it must be set
            // before navigating. An empty model means a new address.
            EditAddressPage.Address = new AddressViewModel();

            await Shell.Current.GoToAsync(nameof(EditAddressPage));
        }

        async void SelectableItemsView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedAddress = e.CurrentSelection.FirstOrDefault() as AddressViewModel;
            // Cleared, so the same address can be opened again from the list.
            if (selectedAddress == null)
                return;
            ((CollectionView)sender).SelectedItem = null;

            if (viewModel.Mode == AddressesViewModel.Modes.Selecting)
            {
                // The id goes out twice: as a message and as the SelectedAddressId query value on
                // the page navigated back to.
                MessagingCenter.Send<ContentPage, Guid>(this, "setAddressId", selectedAddress.id);

                await Shell.Current.GoToAsync($"..?{nameof(ForwardingRequestPage.SelectedAddressId)}={selectedAddress.id}");
            }
            else if (viewModel.Mode == AddressesViewModel.Modes.Management)
            {
                EditAddressPage.Address = selectedAddress;

                await Shell.Current.GoToAsync(nameof(EditAddressPage));
            }
        }

        async void MenuItem_Edit_Clicked(object sender, EventArgs e)
        {
            EditAddressPage.Address = (AddressViewModel)(((SwipeItem)sender).BindingContext);

            await Shell.Current.GoToAsync(nameof(EditAddressPage));
        }

        async void SwipeItem_Delete_Clicked(object sender, EventArgs e)
        {
            var address = (AddressViewModel)(((SwipeItem)sender).BindingContext);

            if (await UserDialogs.Instance.ConfirmAsync(address.FormattedString + Environment.NewLine + Environment.NewLine + "Are you sure you want to delete this address?", "Delete"))
            {
                var response = await MobileClient.DeleteAddress(new AddressDeleteRequest { id = address.id });

                // On failure the error handler runs and the list keeps the address. It is removed
                // locally only after the server reports success.
                if (!response.OK)
                {
                    await MobileClient.HandleErrorResponse(response.BadResponse);
                }
                else
                {
                    UserDialogs.Instance.Toast("Address deleted.", TimeSpan.FromSeconds(10));

                    Xamarin.Essentials.Vibration.Vibrate(100);

                    viewModel.RemoveAddress(address);
                }
            }
        }
    }
}
