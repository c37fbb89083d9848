/*
 * Shows a list of countries; tapping one broadcasts it as "setCountry" through MessagingCenter,
 * then goes back one Shell page.
 */
using System;
using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountryListPage : ContentPage
    {
        CountryListViewModel _viewModel;

        public CountryListPage()
        {
            // The view model is set before InitializeComponent, so the XAML bindings resolve
            // against it.
            BindingContext = _viewModel = new CountryListViewModel();
            InitializeComponent();
        }

        async void OnCountryTapped(object sender, EventArgs e)
        {
            // The sender must be a StackLayout bound to a CountryViewModel, or the casts throw.
            var country = (CountryViewModel)((StackLayout)sender).BindingContext;
            // Only subscribers registered with ContentPage as the sender type get this message.
            MessagingCenter.Send<ContentPage, CountryViewModel>(this, "setCountry", country);
            await Shell.Current.GoToAsync("..");
        }
    }
}
