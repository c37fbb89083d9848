using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorneVex.Models.Api;
using TorneVex.Models;
using Xamarin.Forms;

namespace TorneVex.MobileApp.Services
{
    /// <summary>
    /// The signed-in user's open shipments and deposit accounts, loaded at login and shared by the
    /// pages.
    /// </summary>
    public static class Shipping
    {
        public static ApiUserMailShipment OpenShipment { get; set; }
        public static ApiUserCheckShipment OpenCheckShipment { get; set; }
        public static IEnumerable<UserDepositAccountEditor> CheckAccounts { get; set; }

        /// <summary>
        /// Drops the item from the open shipment and tells the inbox; when the last item leaves, the
        /// shipment is gone (the service deletes it too). With removeOnServer the service is told
        /// first (nothing changes when it refuses) and the inbox reloads the item's card.
        /// </summary>
        public static async Task RemoveFromCurrentShipment(ContentPage sender, MailItem mail, bool removeOnServer)
        {
            if (OpenShipment == null)
                return;

            if (removeOnServer)
            {
                if (!(await ElveRo.MobileClient.RemoveFromShipment(mail.ID, OpenShipment.Id)).OK)
                    return;
                MessagingCenter.Send<ContentPage, Guid>(sender, "refreshItem", mail.ID);
            }

            OpenShipment.Items.RemoveAll(m => m.MailItem.ID == mail.ID);
            MessagingCenter.Send<ContentPage, IEnumerable<Guid>>(sender, "removeItemsFromShipment", new[] { mail.ID });

            if (!OpenShipment.Items.Any())
            {
                OpenShipment = null;
                MessagingCenter.Send<ContentPage>(sender, "noShipment");
            }
        }
    }
}
