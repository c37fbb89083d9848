/*
 * Edits or creates an address on a Shell page. The constructor wraps the static Address in an
 * EditAddressViewModel and takes a country from the country list page. Saving copies the view
 * model's address into an AddressEdit request and sends it as an edit or an add, depending on the
 * Editing flag. It then either broadcasts the returned address and navigates back, or hands the
 * bad response to the client's error handler.
 */
using System;
using System.Linq;
using TorneVex.Models;
using TorneVex.MobileApp.ViewModels;
using ElveRo;
using TorneVex.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorneVex.Types.Models.Requests.AddressRequests;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditAddressPage : ContentPage
    {
        /// <summary>
        /// Read by the constructor, so it must be set before the page is created; it is shared by
        /// every instance.
        /// </summary>
        public static AddressViewModel Address;

        private EditAddressViewModel _viewModel;
        public EditAddressPage()
        {
            // The handler runs only when a message arrives, after _viewModel has been assigned,
            // and replaces the address country with the one picked.
            MessagingCenter.Subscribe<ContentPage, CountryViewModel>(this, "setCountry", async (sender, country) =>
            {
                _viewModel.Address.Country = country.Country;
            });

            BindingContext = _viewModel = new EditAddressViewModel(Address);

            InitializeComponent();

            

        }

        private async void OnCountryTapped(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync($"CountryListPage");
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {

            var modelAddress = _viewModel.Address;

            var newAddress = new AddressEdit
            {
                FirstName = modelAddress.FirstName,
                LastName = modelAddress.LastName,
                Address1 = modelAddress.Address1,
                Address2 = modelAddress.Address2,
                City = modelAddress.City,
                State = modelAddress.IsInternational ? modelAddress.State : (this._viewModel.SelectedStateCode?.StateCode.ToString() ?? ""), //ternary conditional that sets the state if it's international, otherwise it finds the string depending on the drop down
                Zip = modelAddress.Zip,
                Country = modelAddress.Country.ToString(),
                TelNumber = modelAddress.TelNumber
            };

            // The id is copied only when editing, so an add request leaves it at its default.
            if (this._viewModel.Editing)
            {
                newAddress.id = modelAddress.id;
            }

            ElveRoClient.Response<AddressUpdated> response;
            if (_viewModel.Editing)
            {
  
                response = await ElveRo.MobileClient.EditAddress(newAddress);
            }
            else
            {
                response = await ElveRo.MobileClient.AddAddress(newAddress);
            }

            // On success the address returned in the response, not the local copy, is broadcast on
            // "addOrUpdateAddress" before going back one page.
            if (response is { OK: true } r)
            {
                MessagingCenter.Send<ContentPage, AddressViewModel>(this, "addOrUpdateAddress", new AddressViewModel(r.Content.Address));
                await Shell.Current.GoToAsync("..");
            }

            else
            {
                await ElveRo.MobileClient.HandleErrorResponse(response.BadResponse);
            }
        }
    }
}
