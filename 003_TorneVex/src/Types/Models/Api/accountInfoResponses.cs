/*
 * These plain data classes are grouped under one namespace and together make up the account info
 * response. GetAll bundles the account identity, type and limits, usage, addressing instructions,
 * notification settings and sharing settings. Most members are public fields rather than
 * properties. UsageData and Mail start as empty lists, while PDF2EmailRecipients stays null unless
 * it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorneVex.Types.Models.Api
{
    // Groups the account info response types.
    namespace accountInfoResponses
    {
        /// <summary>
        /// Backing class
        /// </summary>
        public class AccountInfo
        {
            public int BoxNumber;
            public string PrimaryEmail;
        }

        /// <summary>
        /// Page-scan and incoming limits with matching rollover values, used by both
        /// AccountTypeInfo and AccountUsage.
        /// </summary>
        public class AccountLimits
        {
            public int PageScanLimit;
            public int IncomingLimit;
            public int RolloverPageScanLimit;
            public int RolloverIncomingLimit;
        }

        /// <summary>
        /// Backing class
        /// </summary>
        public class AccountTypeInfo
        {
            public string Type;
            public string[] Flags;
            public AccountLimits AccountLimits;
        }

        /// <summary>
        /// Backing class
        /// </summary>
        public class AccountUsage
        {
            public AccountLimits AccountLimits;
            /// <summary>
            /// Each entry pairs a page-scan count and an incoming count with a Date.
            /// </summary>
            public class UsageMonth
            {
                public int PageScans;
                public int Incoming;
                public DateTime Date;
            }
            /// <summary>
            /// Starts empty rather than null, so entries can be added at once.
            /// </summary>
            public List<UsageMonth> UsageData = new List<UsageMonth>();
        }

        /// <summary>
        /// Backing class
        /// </summary>
        public class HowToAddress
        {
            /// <summary>
            /// Starts as an empty list, while Packages and Fax are single strings.
            /// </summary>
            public List<string> Mail = new List<string>();
            public string Packages;
            public string Fax;

            /// <summary>
            /// Splits the text on "\n", drops the first line and rejoins the rest with "\n", then
            /// turns the {1} placeholder into {0} so the result takes one format argument. For
            /// example, "Name\nBox {1}" becomes "Box {0}", and single-line text becomes an empty
            /// string.
            /// </summary>
            private string RemoveFirstLine(string text)
            {
                return String.Join("\n", text.Split(new string[] { "\n" }, StringSplitOptions.None).Skip(1)).
                        Replace("{1}", "{0}");
            }
        }

        /// <summary>
        /// Backing class
        /// </summary>
        public class GetAll
        {
            public AccountInfo AccountInfo;
            public AccountTypeInfo AccountTypeInfo;
            public AccountUsage AccountUsage;
            public HowToAddress HowToAddress;
            public NotificationOptionsViewModel NotificationSettings;
            public Sharing Sharing;
        }

        /// <summary>
        /// Viewmodel for account Notification Settings
        /// </summary>
        public class NotificationOptionsViewModel
        {
            /// <summary>
            /// The two push settings are properties and the rest are fields. Every setting is a
            /// nullable bool, so it can be null as well as true or false.
            /// </summary>
            public bool? PushNewMail { get; set; }
            public bool? PushTaskComplete { get; set; }
            public bool? NewMail;
            public bool? AttachEnvelope;
            public bool? TaskAccepted;
            public bool? TaskComplete;
            public bool? ExpiringMail;
            public bool? ShipmentOutstanding;
            public bool? NewFax;
            public bool? PushTaskAccepted;
            public bool? AutoHold;
        }

        /// <summary>
        /// Backing class
        /// </summary>
        public class Sharing
        {
            public List<Email> PDF2EmailRecipients;
            /// <summary>
            /// The full constructor sets each flag. The empty constructor leaves every flag false
            /// and the recipient list null.
            /// </summary>
            public bool HasBox, HasDropbox, HasEvernote, HasGoogle, HasOneDrive;

            public Sharing() { }
            public Sharing(List<Email> PDF2EmailRecipients, bool HasBox, bool HasDropbox, bool HasEvernote, bool HasGoogle, bool HasOneDrive)
            {
                this.PDF2EmailRecipients = PDF2EmailRecipients;
                this.HasBox = HasBox;
                this.HasDropbox = HasDropbox;
                this.HasEvernote = HasEvernote;
                this.HasGoogle = HasGoogle;
                this.HasOneDrive = HasOneDrive;
            }

            /// <summary>
            /// One recipient's display name and email address.
            /// </summary>
            public class Email
            {
                public string Name;
                public string EmailAddress;
            }
        }
    }
}
