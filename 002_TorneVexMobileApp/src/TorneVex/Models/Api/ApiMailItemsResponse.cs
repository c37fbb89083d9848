using System.Collections.Generic;

namespace TorneVex.Models.Api
{
    /// <summary>
    /// A page of the inbox as the app shows it: the items read straight into MailItem.
    /// </summary>
    public class ApiMailItemsResponse
    {
        public IEnumerable<MailItem> Items;
        public bool MoreToLoad;
    }
}
