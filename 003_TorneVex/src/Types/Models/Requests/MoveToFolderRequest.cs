using System;
using TorneVex.Models;

namespace TorneVex.Types.Models.Requests
{
    /// <summary>
    /// Data used to move an item to another mailFolder
    /// </summary>
    public class MoveToFolderRequest : IMoveToFolder
    {
        /// <summary>
        /// The unique id of the folder to move the item to
        /// </summary>
        public Guid? folderID { get; set; }
        /// <summary>
        /// the unique id of the item to move
        /// </summary>
        public Guid itemID { get; set; }
        /// <summary>
        /// the type of the item to move
        /// </summary>
        public ItemType itemType { get; set; }
    };

    /// <summary>
    /// Identifies a single mail item by its Guid.
    /// </summary>
    public class MailRequest : IMailRequest
    {
        public Guid MailId { get; set; }
    }


}
