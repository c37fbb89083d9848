/*
 * Edits or adds a deposit account: the constructor wraps the static Account in a view model, and
 * the button saves through MobileClient, then toasts and navigates back on success, or passes the
 * failure to MobileClient's error handler.
 */
using System;
using TorneVex.Models;
using TorneVex.MobileApp.ViewModels;
using ElveRo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditCheckAccountPage : ContentPage
    {
        /// <summary>
        /// Static and read only in the constructor, so it must be set before the page is created.
        /// </summary>
        public static UserDepositAccountViewModel Account { get; internal set; }
        private EditCheckAccountViewModel viewModel;
        public EditCheckAccountPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new EditCheckAccountViewModel(Account);
        }

        async void Button_OnClicked(System.Object sender, System.EventArgs e)
        {
            // Editing chooses between the edit and add calls.
            var response = viewModel.Editing ? await MobileClient.EditAccount(viewModel.Account) : await MobileClient.AddAccount(viewModel.Account);
            if (response.OK)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast($"Deposit account {(viewModel.Editing ? "updated" : "added")}", null);
                // ".." returns to the previous page.
                await Shell.Current.GoToAsync("..");
            }
            else
                await MobileClient.HandleErrorResponse(response.BadResponse);
        }
    }
}
