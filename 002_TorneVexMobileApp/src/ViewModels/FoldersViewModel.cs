using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElveRo;
using TorneVex.MobileApp.Views;
using TorneVex.Types.Models.Api;

namespace TorneVex.MobileApp.ViewModels
{
    public class FoldersViewModel : BaseViewModel
    {
        /// <summary>
        /// The account's folders as last loaded, shared by every folders page; null makes the next
        /// page load them from the server again.
        /// </summary>
        public static List<FolderViewModel> SavedFolders { get; set; }

        FoldersPage.Modes Mode;
        List<FolderViewModel> Folders = new List<FolderViewModel>();

        bool _Loading;
        public bool Loading
        {
            get => _Loading;
            set
            {
                _Loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }

        /// <summary>
        /// Inbox first, then Holds and Deleted when navigating (an item can only be moved into the
        /// Inbox or a folder), then the account's folders with their subfolders.
        /// </summary>
        public IEnumerable<FolderViewModel> FoldersFlattened
        {
            get
            {
                var list = new List<FolderViewModel> { new FolderViewModel { Name = "Inbox", FolderType = FolderViewModel.FolderTypes.Inbox } };
                if (Mode == FoldersPage.Modes.Navigating)
                {
                    list.Add(new FolderViewModel { Name = "Holds", FolderType = FolderViewModel.FolderTypes.Holds });
                    list.Add(new FolderViewModel { Name = "Deleted", FolderType = FolderViewModel.FolderTypes.Deleted });
                }
                list.AddRange(Folders);
                return list;
            }
        }

        public FoldersViewModel(FoldersPage.Modes mode)
        {
            Mode = mode;
            if (SavedFolders != null)
                Folders = SavedFolders;
            else
                LoadFolders();
        }

        async Task LoadFolders()
        {
            Loading = true;
            var r = await MobileClient.GetMailFolders();
            if (r.OK)
            {
                SavedFolders = Folders = Flatten(r.Content.Folders).Select(m => new FolderViewModel(m)).ToList();
                OnPropertyChanged(nameof(FoldersFlattened));
            }
            else
                await MobileClient.HandleErrorResponse(r.BadResponse);
            Loading = false;
        }

        static IEnumerable<ApiFolder> Flatten(IEnumerable<ApiFolder> folders) =>
            (folders ?? Enumerable.Empty<ApiFolder>()).OrderBy(m => m.Order).SelectMany(m => new[] { m }.Concat(Flatten(m.Children)));

        public void AddFolder(FolderViewModel folder, bool refresh)
        {
            Folders.Add(folder);
            if (refresh)
                OnPropertyChanged(nameof(FoldersFlattened));
        }

        /// <summary>
        /// Its subfolders go with it, as on the server.
        /// </summary>
        public void RemoveFolder(FolderViewModel folder)
        {
            Folders.Remove(folder);
            foreach (var subfolder in Folders.Where(m => m.ParentId == folder.id).ToList())
                RemoveFolder(subfolder);
            OnPropertyChanged(nameof(FoldersFlattened));
        }
    }
}
