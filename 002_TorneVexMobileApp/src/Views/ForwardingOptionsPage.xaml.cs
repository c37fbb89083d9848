/*
 * Shows a list of carrier options from a static property, sends the picked option through
 * MessagingCenter and navigates back one level in the Shell.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForwardingOptionsPage : ContentPage
    {
        private readonly ForwardingOptionsViewModel _viewModel;
        /// <summary>
        /// Must be set before the page is constructed, because the constructor reads it only once,
        /// when building the view model.
        /// </summary>
        public static IEnumerable<CarrierOptionViewModel> Options { get; set; }

        public ForwardingOptionsPage()
        {
            BindingContext = _viewModel = new ForwardingOptionsViewModel(Options);
            InitializeComponent();
        }

        private async void SelectableItemsView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection yields null, and that null is still sent.
            var selectedResult = (CarrierOptionViewModel) e.CurrentSelection.FirstOrDefault();
            MessagingCenter.Send<ContentPage, CarrierOptionViewModel>(this, "setCarrierOption", selectedResult);

            // ".." pops back to the previous page.
            await Shell.Current.GoToAsync("..");
        }
    }
}
