namespace TorneVex.Models
{
    /// <summary>
    /// Invalid is 0, so an item type that was never set reads as Invalid.
    /// </summary>
    public enum ItemType
    {
        Invalid = 0,
        Mail = 1,
        Contact = 2,
        Receipt = 3,
        Document = 4,
        Fax = 5,
        USPSForm = 6,
        MailALetter = 7,
        MailACheckLetter = 8,
        MailAPostCard = 9,
        /// <summary>
        /// Asks for items newer than a given one, as when paging the inbox.
        /// </summary>
        New = 10
    }
}
