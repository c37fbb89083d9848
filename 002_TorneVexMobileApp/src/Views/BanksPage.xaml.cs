/*
 * Lists banks from a static collection and, when one is picked, broadcasts its id over
 * MessagingCenter and navigates back with that id as a query parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BanksPage : ContentPage
    { 
        /// <summary>
        /// Must be assigned before the page is constructed, because the constructor reads it once.
        /// </summary>
        public static IEnumerable<ForwardingAddressViewModel> Banks { get; set; }

        private BanksViewModel viewModel;
        public BanksPage()
        {
            this.BindingContext = viewModel = new BanksViewModel(Banks);
            InitializeComponent();
        }

        async void SelectableItemsView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var bank = e.CurrentSelection.FirstOrDefault() as ForwardingAddressViewModel;
            MessagingCenter.Send<ContentPage, Guid>(this, "setAddressId", bank.id);
            // The ".." route returns to the previous page.
            await Shell.Current.GoToAsync($"..?SelectedBankId={bank.id}");
        }
    }
}
