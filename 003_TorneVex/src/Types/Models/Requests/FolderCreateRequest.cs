using System;
using TorneVex.Models;

namespace TorneVex.Types.Models.Requests
{
    /// <summary>
    /// The data used to create a new mailfolder
    /// </summary>
    public class FolderCreateRequest : IFolderCreation
    {
        /// <summary>
        /// The name of the folder to create
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The order for the folder
        /// </summary>
        public int Order { get; set; }
        /// <summary>
        /// The type of item the folder is for
        /// </summary>
        public ItemType Type { get; set; }

        /// <summary>
        /// Null places the folder at the top level; otherwise it names the parent folder.
        /// </summary>
        public Guid? ParentID { get; set; }
    }

    /// <summary>
    /// Data used to rename a mailfolder
    /// </summary>
    public class FolderRenameRequest : IFolderRename, IFolderOwnership
    {
        /// <summary>
        /// The unique id of the Folder
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// The new name to use for the folder.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Data used to delete a mailfolder
    /// </summary>
    public class FolderDeleteRequest : IFolderOwnership
    {
        /// <summary>
        /// The unique id of the folder to delete
        /// </summary>
        public Guid id { get; set; }
    }
}
