using System;
using TorneVex.MobileApp.Services;
using TorneVex.Models;
using TorneVex.Models.Api;

namespace TorneVex.MobileApp.Models
{
    /// <summary>
    /// A task on a mail item as the inbox card shows it: read straight from the item's JSON, or
    /// wrapped from a UserApiMailTask.
    /// </summary>
    public class MailTask : UserApiMailTask
    {
        public MailTask() { }

        public MailTask(UserApiMailTask task)
        {
            Reflection.CopyProperties(task, this);
        }

        public string Glyph => TaskService.Glyph(Type);

        public string Name => Type.GetDescription();

        /// <summary>
        /// Scan tasks leave a PDF, so a completed one offers "View" instead of its date.
        /// </summary>
        public bool IsScan
        {
            get
            {
                switch (Type)
                {
                    case TaskNameId.OpenScan:
                    case TaskNameId.OpenScanAndShred:
                    case TaskNameId.QuickScan:
                    case TaskNameId.OpenAndScanPackage:
                    case TaskNameId.Rescan:
                    case TaskNameId.AutoOpenScan:
                    case TaskNameId.FlexScan:
                    case TaskNameId.MailInMail:
                    case TaskNameId.ScanForContentsOnly:
                        return true;
                }
                return false;
            }
        }
    }
}
