/*
 * Maps a task type to the FontAwesome code point drawn beside its name. MailTask.Glyph calls it
 * for each task shown on a card. Several types share one glyph, and any type not listed falls back
 * to the default.
 */
using TorneVex.Models;

namespace TorneVex.MobileApp.Services
{
    public static class TaskService
    {
        /// <summary>
        /// The FontAwesome glyph shown beside a task's name.
        /// </summary>
        public static string Glyph(TaskNameId task)
        {
            // Most scan types share one glyph. QuickScan and Rescan each get their own, although
            // MailTask.IsScan still counts both as scans.
            switch (task)
            {
                case TaskNameId.OpenScan:
                case TaskNameId.OpenScanAndShred:
                case TaskNameId.OpenAndScanPackage:
                case TaskNameId.AutoOpenScan:
                case TaskNameId.FlexScan:
                case TaskNameId.MailInMail:
                case TaskNameId.ScanForContentsOnly:
                    return "\uf1c1";
                case TaskNameId.QuickScan:
                    return "\uf0e7";
                case TaskNameId.Rescan:
                    return "\uf2f9";
                case TaskNameId.Return:
                    return "\uf3e5";
                case TaskNameId.Forward:
                    return "\uf0d1";
                // Shred, ShredAndDelete and Junk share a glyph that differs from the one for
                // Delete.
                case TaskNameId.Shred:
                case TaskNameId.ShredAndDelete:
                case TaskNameId.Junk:
                    return "\uf1f8";
                case TaskNameId.Delete:
                    return "\uf2ed";
                case TaskNameId.Undelete:
                    return "\uf0e2";
                case TaskNameId.Hold:
                    return "\uf28b";
                case TaskNameId.CheckDeposit:
                case TaskNameId.ScanCheck:
                    return "\uf53d";
                case TaskNameId.MoveMail:
                    return "\uf07b";
                case TaskNameId.DescribeContents:
                case TaskNameId.ExpandMailDemographics:
                    return "\uf15c";
                // Any TaskNameId value without a case here, such as Hold's neighbours not named
                // above, gets this generic glyph rather than an error.
                default:
                    return "\uf0ae";
            }
        }
    }
}
