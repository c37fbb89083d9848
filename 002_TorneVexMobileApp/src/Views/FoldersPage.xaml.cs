/*
 * Runs a folder list page in one of two modes chosen before the page is built. When navigating, a
 * tapped folder is broadcast so another listener can open it. When moving, the tapped folder
 * becomes the target of a server move for the mail item whose id was stored beforehand. Toolbar
 * and swipe handlers create, rename and delete folders through the mobile client, and the local
 * view model changes only after the server reports success. Mode and MovingMailId are static, so
 * every instance shares them and they must be set before construction.
 */
using System;
using ElveRo;
using TorneVex.MobileApp.Utilities;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorneVex.Types.Models;
using TorneVex.MobileApp.ViewModels;
using Acr.UserDialogs;
using TorneVex.MobileApp.Models;
using TorneVex.Types.Models.Api;
using TorneVex.Types.Models.Requests;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoldersPage : ContentPage
    {
        public enum Modes
        {
            Navigating, Moving
        }
        /// <summary>
        /// The constructor reads this once to build the view model, and each tap reads it again, so
        /// changing it later alters tap behaviour but not the view model's mode.
        /// </summary>
        public static Modes Mode { get; set; }
        /// <summary>
        /// Used only in Moving mode, both as the item sent to the server and as the id broadcast
        /// for removal.
        /// </summary>
        public static Guid MovingMailId { get; set; }

        FoldersViewModel viewModel;

        public FoldersPage()
        {
            InitializeComponent();

            BindingContext = viewModel = new FoldersViewModel(Mode);
        }


        private async void OnFolderTapped(object sender, EventArgs e)
        {
            // The tapped layout's binding context must be a FolderViewModel, or the cast throws.
            FolderViewModel folder = (FolderViewModel)((StackLayout)sender).BindingContext;

            if (Mode == Modes.Navigating)
            {
                MessagingCenter.Send<ContentPage, FolderViewModel>(this, "goFolder", folder);
            }
            else if (Mode == Modes.Moving)
            {
                var response = await MobileClient.MoveToFolder(new MoveToFolderRequest
                {
                    itemType = TorneVex.Models.ItemType.Mail,
                    folderID = folder.id,
                    itemID = MovingMailId
                });
                // Sent once the server has moved the item, so listeners drop it from their lists;
                // a refused move shows why and the item stays.
                if (response.OK)
                {
                    MessagingCenter.Send<ContentPage, Guid>(this, "removeItemById", MovingMailId);

                    UserDialogs.Instance.Toast($"Item moved to {folder.Name}");
                }
                else
                    await MobileClient.HandleErrorResponse(response.BadResponse);
            }
            // This runs in both modes and after a refused move as well, so the page always pops
            // back one level.
            await Shell.Current.GoToAsync("..");
        }

        private async void Toolbar_Add_Clicked(object sender, EventArgs e)
        {
            var prompt = await UserDialogs.Instance.PromptAsync("Name for new folder", null, null, null, "");
            // A cancelled prompt or an empty name does nothing, but a name made only of spaces
            // passes this check.
            if (prompt.Ok && !string.IsNullOrEmpty(prompt.Text))
            {


                var r = await MobileClient.CreateFolder(new FolderCreateRequest
                {
                    Name = prompt.Text,
                    Type = TorneVex.Models.ItemType.Mail
                });

                // Only a successful create updates the view model and clears the static
                // SavedFolders, and this handler has no branch for a refused create.
                if (r.OK)
                {
                    viewModel.AddFolder(new FolderViewModel(r.Content), true);
                    UserDialogs.Instance.Toast($"'{prompt.Text}' folder created.");

                    FoldersViewModel.SavedFolders = null;
                }
            }
        }

        private void collectionViewFolders_SizeChanged(object sender, EventArgs e)
        {
            // The layout is redone only when the list is shorter than a quarter of the display
            // height; on a 2400-high display, that is anything under 600.
            if (collectionViewFolders.Height < (DeviceDisplay.MainDisplayInfo.Height / 4))
            {
                InvalidateMeasure();
                ForceLayout();
            }
        }

        private async void SwipeItem_Delete_Clicked(object sender, EventArgs e)
        {
            FolderViewModel folder = (FolderViewModel)((SwipeItem)sender).BindingContext;

            if (await UserDialogs.Instance.ConfirmAsync($"{folder.Name}{Environment.NewLine}{Environment.NewLine}Are you sure you want to delete this folder?", "Delete"))
            {
                var response = await MobileClient.DeleteFolder(folder.id);
                if (!response.OK)
                {
                    await MobileClient.HandleErrorResponse(response.BadResponse);
                    return;
                }
                UserDialogs.Instance.Toast($"{folder.Name} deleted", TimeSpan.FromSeconds(5));
                Vibration.Vibrate(100);

                // The folder is removed locally once the server has deleted it.
                viewModel.RemoveFolder(folder);
            }
        }

        private async void SwipeItem_Edit_Clicked(object sender, EventArgs e)
        {
            FolderViewModel folder = (FolderViewModel)((SwipeItem)sender).BindingContext;

            var prompt = await UserDialogs.Instance.PromptAsync($"{folder.Name}{Environment.NewLine}{Environment.NewLine}Rename this folder", "Rename", null, null, "");
            if (prompt.Ok && !string.IsNullOrEmpty(prompt.Text))
            {
                var response = await MobileClient.RenameFolder(new FolderRenameRequest
                {
                    id = folder.id,
                    Name = prompt.Text
                });

                if (response.OK)
                {
                    UserDialogs.Instance.Toast($"{folder.Name} renamed to {prompt.Text}", TimeSpan.FromSeconds(5));

                    // The bound folder is renamed in place, and the change on FoldersFlattened is
                    // raised so the list bound to it redraws with the new name.
                    folder.Name = prompt.Text;
                    viewModel.OnPropertyChanged(nameof(viewModel.FoldersFlattened));
                }
                else
                    await MobileClient.HandleErrorResponse(response.BadResponse);

                // This vibrates whether or not the rename succeeded, whereas delete returns before
                // vibrating on failure.
                Vibration.Vibrate(100);
            }
        }
    }
}
