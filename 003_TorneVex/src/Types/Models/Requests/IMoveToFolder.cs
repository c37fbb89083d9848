/*
 * Moves one item, named by Guid and ItemType, to a folder whose Guid is nullable.
 */
#region Using Directives

using System;
using TorneVex.Models;

#endregion

namespace TorneVex.Types.Models.Requests
{
    public interface IMoveToFolder
    {
        Guid? folderID { get; set; }
        Guid itemID { get; set; }
        ItemType itemType { get; set; }
    }
}
