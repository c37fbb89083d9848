/*
 * Backs a new-item form. Save is enabled only while both Text and Description hold non-whitespace
 * text, and saving adds an Item with a fresh Guid id to the data store, then goes back one page.
 * Cancel goes back without saving.
 */
using System;
using Xamarin.Forms;


namespace TorneVex.MobileApp.ViewModels
{
    using Models;

    public class NewItemViewModel : BaseContentPageViewModel
    {
        private string text;
        private string description;

        public NewItemViewModel() : base(Acr.UserDialogs.UserDialogs.Instance)
        {
            SaveCommand = new Command(OnSave, ValidateSave);
            CancelCommand = new Command(OnCancel);
            // Any property change re-evaluates ValidateSave, so typing in either field enables or
            // disables Save.
            this.PropertyChanged +=
                (_, __) => SaveCommand.ChangeCanExecute();
        }

        private bool ValidateSave()
        {
            // Reads the backing fields; for example, Text "Milk" with a Description of only spaces
            // keeps Save disabled.
            return !String.IsNullOrWhiteSpace(text)
                && !String.IsNullOrWhiteSpace(description);
        }

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        public Command SaveCommand { get; }
        public Command CancelCommand { get; }

        private async void OnCancel()
        {
            // This will pop the current page off the navigation stack
            await Shell.Current.GoToAsync("..");
        }

        private async void OnSave()
        {
            Item newItem = new Item()
            {
                Id = Guid.NewGuid().ToString(),
                Text = Text,
                Description = Description
            };

            await DataStore.AddItemAsync(newItem);

            // This will pop the current page off the navigation stack
            await Shell.Current.GoToAsync("..");
        }
    }
}
