/*
 * Holds inbox state in static fields shared across the app: the loaded mail list, the current
 * folder and folder type, and the selected mail and shipment. GetStatus turns a mail item into a
 * display string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneVex;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.Types.Models.Api;
using Xamarin.Forms;

namespace ElveRo.Services
{
    public static class InboxService
    {
        public static string DeviceToken;

        public enum MailFolderType { Normal, Holds, Deleted }

        public static List<UserApiMailItem> Mail = new List<UserApiMailItem>();

        public static ApiFolder CurrentFolder = null;
        public static MailFolderType CurrentFolderType = MailFolderType.Normal;

        public static Guid? LastLoadedFolderId = null;



        public static UserApiMailItem CurrentMail = null;
        public static ApiUserMailShipment CurrentShipment = null;

        public static string GetStatus(UserApiMailItem mail)
        {
            // Unaccepted tasks take priority. Among them, the one with the earliest RequestDate
            // supplies the description.
            if (mail.Tasks.Any(m => !m.isAccepted))
                return (mail.Tasks.Where(m => !m.isAccepted).OrderBy(m => m.RequestDate).First().Type).GetDescription();
            else
            {
                var status = mail.Status;
                // The DeletedUserError flag is cleared first so that it cannot be the flag chosen
                // by GetMaxSetFlagValue.
                if (status.HasFlag(MailStatus.DeletedUserError))
                    status = status & ~MailStatus.DeletedUserError;
                return ((MailStatus)status.GetMaxSetFlagValue()).DescriptionAttr();
            }
        }
    }
}
