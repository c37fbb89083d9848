using System;
using TorneVex.Types.Models.Api;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// One row of the folders page: an account folder, or one of the fixed Inbox, Holds and Deleted
    /// lists (these have no id and can't be renamed or deleted).
    /// </summary>
    public class FolderViewModel
    {
        public enum FolderTypes
        {
            Inbox, Holds, Deleted, Normal
        }

        public Guid id { get; set; }
        public Guid? ParentId { get; set; }
        public string Name { get; set; }
        public FolderTypes FolderType { get; set; }

        public bool IsSpecialFolder => FolderType != FolderTypes.Normal;

        public string Glyph
        {
            get
            {
                switch (FolderType)
                {
                    case FolderTypes.Inbox: return "\uf01c";
                    case FolderTypes.Holds: return "\uf28b";
                    case FolderTypes.Deleted: return "\uf2ed";
                    default: return "\uf07b";
                }
            }
        }

        public FolderViewModel() { }

        public FolderViewModel(ApiFolder folder)
        {
            id = folder.id;
            ParentId = folder.Parent?.id;
            Name = folder.Name;
            FolderType = FolderTypes.Normal;
        }
    }
}
