/*
 * Describes creating a folder, optionally under a parent, and renaming one by Guid; IFolderRename
 * inherits its id from IFolderOwnership.
 */
using System;

namespace TorneVex.Types.Models.Requests
{
    public interface IFolderCreation
    {
        string Name { get; set; }
        int Order { get; set; }
        global::TorneVex.Models.ItemType Type { get; set; }
        Guid? ParentID { get; set; }
    }

    public interface IFolderOwnership
    {
        Guid id { get; set; }
    }

    public interface IFolderRename : IFolderOwnership
    {
        string Name { get; set; }
    }
}
