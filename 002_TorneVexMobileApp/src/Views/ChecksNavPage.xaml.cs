/*
 * Code-behind for a page that binds to a new ChecksViewModel and, when a list entry is tapped,
 * navigates through Shell to that entry's route.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using TorneVex.MobileApp.ViewModels;
namespace TorneVex.MobileApp.Views
{
    public partial class ChecksNavPage : ContentPage
    {
        ChecksViewModel viewModel;
        public ChecksNavPage()
        {
            // The view model is assigned before InitializeComponent, so XAML bindings find their
            // context when they are created.
            BindingContext = viewModel = new ChecksViewModel();
            InitializeComponent();
        }
        void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }
        async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Each tapped item is treated as a ChecksViewModel.ListLink; a null or empty Route
            // makes the tap do nothing.
            if (!string.IsNullOrEmpty(((ChecksViewModel.ListLink)e.Item).Route))
            {
                await Shell.Current.GoToAsync(((ChecksViewModel.ListLink)e.Item).Route);
            }
        }

        private void Toolbar_Download_Clicked(object sender, EventArgs e)
        {

        }

    }
}
