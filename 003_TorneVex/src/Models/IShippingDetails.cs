/*
 * Defines request contracts for mail tasks, rescans, shipment ownership, same-day shipping and
 * shipment updates, plus the mail status flags, the task list and the multi-factor choices.
 * TaskNameId's numbers follow from a mix of explicit and implicit values, so moving or inserting
 * members can shift them.
 */
using System;
using TorneVex.Types;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace TorneVex.Models
{
    /// <summary>
    /// Listing IMailRequestModel again adds no members, since ITaskRequestWithNotesModel already
    /// inherits it.
    /// </summary>
    public interface IRescanRequestModel : ITaskRequestWithNotesModel, IMailRequestModel
    {
        bool CreditCard { get; }
    }

    /// <summary>
    /// Inherits the settable Id from IShipmentOwnershipModel and adds SameDay, which this contract
    /// only lets callers read.
    /// </summary>
    public interface ISameDayShippingModel : IShipmentOwnershipModel
    {
        bool SameDay { get; }
    }

    public interface IShipmentOwnershipModel
    {
        Int32 Id { get; set; }
    }

    public interface ITaskCancelModel
    {
        Int32 TaskId { get; set; }
    }

    public interface ITaskRequest
    {
        String      Name                 { get; }
        TaskNameId  TaskId               { get; }
        Boolean     Enabled              { get; }
        String      Tooltip              { get; }
        String      ConfirmationMessage  { get; }
        Boolean     Simple               { get; }
    }

    public interface ITaskRequestModel : IMailRequestModel
    {
        TaskNameId TaskType { get; }
    }

    public interface ITaskRequestWithNotesModel : IMailRequestModel
    {
        String Notes { get; set; }
    }

    /// <summary>
    /// Names the shipment by int, while the new address and forwarding option are Guids.
    /// </summary>
    public interface IUpdateShipmentModel
    {
        int ShipmentId { get; set; }

        Guid AddressId { get; set; }

        Guid ForwardingOptionId { get; set; }
    }

    /// <summary>
    /// Each member after None is its own bit, so statuses combine: EnvelopeScanned |
    /// InternalsScanned is 3, and HasFlag tests one bit without touching the others. Nine of the
    /// uint's 32 bits are in use.
    /// </summary>
    [Flags]
    public enum MailStatus : uint
    {
        /// <summary>
        /// None, Oversized and DeletedUserError carry empty descriptions, so a description lookup
        /// gives empty text for them.
        /// </summary>
        [Description("")]
        None = 0,
        [Description("Received")]
        EnvelopeScanned = 1,
        [Description("Opened")]
        InternalsScanned = 1 << 1,
        [Description("Forwarded")]
        Forwarded = 1 << 2,
        [Description("Destroyed")]
        Destroyed = 1 << 3,
        [Description("Returned")]
        Returned = 1 << 4,
        [Description("Hold")]
        Hold = 1 << 5,
        [Description("Expired")]
        Expired = 1 << 6,
        [Description("")]
        Oversized = 1 << 7,
        /// <summary>
        /// Set on an item deleted in error; it is not a status to show.
        /// </summary>
        [Description("")]
        DeletedUserError = 1 << 8,
    }

    /// <summary>
    /// Members with no value set take the previous one plus one, so OpenScan through CheckDeposit
    /// run from 1 to 9, and Rescan, AutoOpenScan, FlexScan, Junk and MailInMail run on from 15 to
    /// 20; ScanCheck, ExpandMailDemographics, ScanForContentsOnly and DescribeContents are 21 to 24.
    /// </summary>
    public enum TaskNameId
    {
        /// <summary>
        /// Configuration pairs a past-tense label with a number; labels and numbers repeat, as
        /// OpenScan and AutoOpenScan both use 10.
        /// </summary>
        [Description("")]
        [TaskType.Configuration("", 0)]
        Invalid = 0,
        [Description("Open and Scan")]
        [TaskType.Configuration("Opened and Scanned", 10)]
        OpenScan,
        [Description("Return")]
        [TaskType.Configuration("Returned", 40)]
        Return,
        [Description("Forward")]
        [TaskType.Configuration("Forwarded", 30)]
        Forward,
        [Description("Shred")]
        [TaskType.Configuration("Shredded", 50)]
        Shred,
        [Description("Delete")]
        [TaskType.Configuration("", 70)]
        Delete,
        [Description("Undelete")]
        [TaskType.Configuration("", 80)]
        Undelete,
        [Description("Hold")]
        [TaskType.Configuration("Held", 60)]
        Hold,
        [Description("Open, Scan and Shred")]
        [TaskType.Configuration("Opened, Scanned and Shredded", 20)]
        OpenScanAndShred,
        [Description("Quick Scan")]
        [TaskType.Configuration("Quick Scanned", 25)]
        QuickScan,
        [Description("Check Deposit")]
        [TaskType.Configuration("Check Deposited", 999)]
        CheckDeposit,
        /// <summary>
        /// Explicit 14 leaves 10 to 13 with no member, so casting those ints gives unnamed values.
        /// </summary>
        [Description("Shred & Delete")]
        [TaskType.Configuration("Shredded", 55)]
        ShredAndDelete = 14,
        /// <summary>
        /// The 100 here does not feed the next member, since OpenAndScanPackage sets 15 itself; a
        /// member added straight after with no value would get 101.
        /// </summary>
        [Description("Move to Folder")]
        [TaskType.Configuration("", 100)]
        MoveMail = 100,
        /// <summary>
        /// OpenScan, OpenAndScanPackage and AutoOpenScan share the description Open and Scan, so
        /// the description alone does not identify the task.
        /// </summary>
        [Description("Open and Scan")]
        [TaskType.Configuration("Opened and Scanned", 100)]
        OpenAndScanPackage = 15,
        [Description("Rescan")]
        [TaskType.Configuration("Rescanned", 11)]
        Rescan,
        [Description("Open and Scan")]
        [TaskType.Configuration("Opened and Scanned", 10)]
        AutoOpenScan,
        [Description("Flex Scan")]
        [TaskType.Configuration("Flex Scanned", 15)]
        FlexScan,
        [Description("Junk Mail")]
        [TaskType.Configuration("Junked", 15)]
        Junk,
        [Description("Mail-in-Mail")]
        [TaskType.Configuration("Scanned", 500)]
        MailInMail,
        [Description("Scan Check")]
        [TaskType.Configuration("Check Scanned", 998)]
        ScanCheck,
        [Description("Expand Mail Demographics")]
        [TaskType.Configuration("", 0)]
        ExpandMailDemographics,
        [Description("Scan for Contents Only")]
        [TaskType.Configuration("Scanned for Contents", 12)]
        ScanForContentsOnly,
        [Description("Describe Contents")]
        [TaskType.Configuration("Contents Described", 13)]
        DescribeContents,
    }
    /// <summary>
    /// None is 0, SMS 1 and TOTP 2; Display gives the two real methods readable names.
    /// </summary>
    public enum MultiFactorAuthenticationTypes
    {
        None,
        [Display(Name = "SMS Text Message")]
        SMS,
        [Display(Name = "Authenticator App")]
        TOTP
    }
}
