/*
 * Shows a list page bound to a ForwardingViewModel and, when a tapped item has a Route, navigates
 * the app shell there.
 */
using System;
using TorneVex.MobileApp.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForwardingNavPage : ContentPage
    {
        private ForwardingViewModel viewModel;

        public ForwardingNavPage()
        {
            InitializeComponent();
            // One view model instance serves as both the field and the XAML binding context.
            BindingContext = viewModel = new ForwardingViewModel();
        }

        void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e) {
            // Tapped items with a null or empty Route keep the user on this page.
            if (!String.IsNullOrEmpty(((ForwardingViewModel.ListLink) e.Item).Route)) {
                await Shell.Current.GoToAsync(((ForwardingViewModel.ListLink) e.Item).Route);
            }
        }

        void Toolbar_Download_Clicked(object sender, EventArgs e)
        {

        }
    }
}
