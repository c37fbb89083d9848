/*
 * Lists the user's deposit accounts in a Shell page whose Mode query value chooses what tapping a
 * row does. The accounts are reloaded every time the page appears. In Selecting mode a tap sends
 * the account id back to the previous page. In Viewing mode it opens EditCheckAccountPage. Before
 * navigating, the static EditCheckAccountPage.Account must be set, either to the tapped account or
 * to a new one for creating. Swipe-delete asks for confirmation and calls the server before
 * removing the row.
 */
using System;
using TorneVex.MobileApp.ViewModels;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [QueryProperty(nameof(Mode), nameof(Mode))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckAccountsPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor, so Shell can set Mode after construction.
        /// </summary>
        private CheckAccountsViewModel _viewModel;
        
        public string Mode
        {
            get => _viewModel.Mode.ToString();
            set
            {
                // The query value arrives URL-escaped; null or non-numeric input leaves the mode
                // unchanged, and any integer is cast to the enum without a range check.
                if (int.TryParse(Uri.UnescapeDataString(value ?? string.Empty), out var modeAsInt))
                {
                    _viewModel.Mode = (CheckAccountsViewModel.Modes) modeAsInt;
                }
                OnPropertyChanged(nameof(Mode));
            }
        }

        public CheckAccountsPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new CheckAccountsViewModel();
        }

        protected override void OnAppearing()
        {
            // Because this runs on every appearance, returning from the edit page shows the
            // changes.
            _viewModel.GetAccounts();
        }
        private async void SwipeItem_Delete_Clicked(object sender, EventArgs e)
        {
            // Assumes each swipe item's binding context is the row's account view model.
            var account = (UserDepositAccountViewModel)((SwipeItem)sender).BindingContext;
            
            if (await UserDialogs.Instance.ConfirmAsync(account.Nickname 
                                                        + Environment.NewLine
                                                        + Environment.NewLine
                                                        +"Are you sure you want to delete this account?", "Delete", 
                    cancelToken: default))
            {
                // The row is removed locally only after the server confirms the delete.
                var response = await ElveRo.MobileClient.DeleteAccount(new(){Id = account.id});
                // On failure the error handler runs and the row stays in the list.
                if (!response.OK)
                {
                    await ElveRo.MobileClient.HandleErrorResponse(response.BadResponse);
                    return;
                }
                UserDialogs.Instance.Toast(account.Nickname + " deleted", TimeSpan.FromSeconds(10));
                Vibration.Vibrate(100);
                _viewModel.RemoveAccount(account);
            }
        }

        private async void SelectableItemsView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores deselection, which gives an empty selection.
            if (e.CurrentSelection.FirstOrDefault() is not UserDepositAccountViewModel account)
                return;
            if (_viewModel.Mode == CheckAccountsViewModel.Modes.Selecting)
            {
                // The id is delivered both as a message and as the SelectedAddressId query value.
                MessagingCenter.Send<ContentPage, Guid>(this, "setAddressId", account.id);
                await Shell.Current.GoToAsync($"..?{nameof(ForwardingRequestPage.SelectedAddressId)}={account.id}");
            }
            else if (_viewModel.Mode == CheckAccountsViewModel.Modes.Viewing)
            {
                EditCheckAccountPage.Account = account;
                await Shell.Current.GoToAsync(nameof(EditCheckAccountPage));
            }
            
        }

        private async void Button_CreateAccount_Clicked(object sender, EventArgs e)
        {
            // A fresh account tells the edit page to create rather than edit.
            EditCheckAccountPage.Account = new();
            await Shell.Current.GoToAsync(nameof(EditCheckAccountPage));
        }
    }
}
