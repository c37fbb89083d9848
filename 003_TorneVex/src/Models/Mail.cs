/*
 * Models mail tasks and shipment requests. TaskRequest pairs a mail item with a TaskNameId and
 * derives, from that pair, the tooltip, confirmation text, repeatability and Simple flag. Several
 * of those answers depend on whether the item is a package and on the current local time. Plain
 * request models carry ids and fields for sharing, shipping, insurance estimates, rate calculation
 * and task actions. TaskType reads a ConfigurationAttribute placed on TaskNameId enum members
 * through reflection to supply a past-tense label and a sort order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using TorneVex.Models;
using static TorneVex.Types.ShippingAddress;
using TorneVex.Types;
using System.Collections.Generic;
using TorneVex.TypesUser.Models;

namespace TorneVex.Models
{
    public class TaskRequest
    {
        public IMail IMail { get; set; }
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public virtual TaskNameId TaskId { get; private set; }

        /// <summary>
        /// Always true here; virtual so a subclass can change it, which also switches the Forward
        /// tooltip.
        /// </summary>
        public virtual bool Enabled => true;

        /// <summary>
        /// Only CheckDeposit is repeatable.
        /// </summary>
        public virtual bool isRepeatable
        {
            get
            {
                // tasks that can be repeated explicitly
                if (TaskId == TaskNameId.CheckDeposit)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Null means no tooltip for that task; the OpenScan, Return and Shred cases read IMail, so
        /// it must be set for them.
        /// </summary>
        public string Tooltip
        {
            get
            {
                switch (TaskId)
                {
                    default:
                        return null;

                    case TaskNameId.OpenScan:
                    case TaskNameId.OpenScanAndShred:
                        return IMail.IsOversized ? "This item is oversized, consider Quick Scan or Forward instead" : null;

                    case TaskNameId.QuickScan:
                        return "Get your scans faster! Get your mail scanned within " +
                               "10 minutes for a fee of $5.00 per item.";

                    case TaskNameId.Forward:
                        return Enabled ? 
                            null : 
                            "Packages cannot be added to the current shipment. You may be trying to ship to a PO box or using a forwarding option that does not allow for packages.";
                    
                    case TaskNameId.FlexScan:
                        return "Open and scan your item without any of the pages counting towards your scan usage for a fee of $2.50";

                    case TaskNameId.Junk:
                        return $"Is this Junk? Remove it from your monthly usage!";
                    
                    case TaskNameId.Return:
                        // Fees format with the current culture's currency format ("C").
                        return IMail.isPackage ? $"There is a fee of {Pricing.ReturnPackageFee:C} for returning packages." : null;
                    
                    case TaskNameId.Shred:
                    case TaskNameId.ShredAndDelete:
                        return IMail.isPackage ? $"There is a fee of {Pricing.ShredPackageFee:C} for shredding packages." : null;
                }

            }
        }

        /// <summary>
        /// Returns null for tasks with no message; some messages depend on the item being a package
        /// or already deleted.
        /// </summary>
        public string ConfirmationMessage
        {
            get
            {
                switch (TaskId)
                {
                    default:
                        return null;

                    case TaskNameId.QuickScan:
                        return "If QuickScan is available, the fee is $5.00.\r\rYour scan will be completed in 10 minutes or less, and the pages scanned will not count against your monthly limit.\r\rPress OK to confirm.";
                    case TaskNameId.FlexScan:
                        return "Open and scan your item without any of the pages counting towards your scan usage for a fee of $2.50.";

                    case TaskNameId.CheckDeposit:
                        {
                            // Weekends always get the Monday notice.
                            if (DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
                            {
                                return "Check deposits placed now will not be released until Monday.";
                            }
                            else if (DateTime.Now.Hour > 14)
                            {
                                if (DateTime.Now.DayOfWeek == DayOfWeek.Friday)
                                {
                                    return "Check deposits placed now may not be released until Monday.";
                                }

                                return "Check deposits placed after 3:00pm EST may not be released until the following business day.";
                            }

                            return null;
                        }

                    // Follows the same day and hour rules as CheckDeposit.
                    case TaskNameId.Forward:
                        {
                            if (DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
                            {
                                return "Shipments placed now will not be released until Monday.";
                            }
                            else if (DateTime.Now.Hour > 14)
                            {
                                if (DateTime.Now.DayOfWeek == DayOfWeek.Friday)
                                {
                                    return "Shipments placed now may not be released until Monday.";
                                }

                                return "Shipments placed after 3:00pm EST may not be released until the following business day.";
                            }

                            return null;
                        }

                    case TaskNameId.Shred:
                        return "Are you sure you want to shred this mail item?" + (IMail.isPackage ? $"\n\nThere is a fee of {Pricing.ShredPackageFee:C} for shredding packages." : "");

                    case TaskNameId.ShredAndDelete:
                        return "Are you sure you want to shred and delete this mail item?" + (IMail.isPackage ? $"\n\nThere is a fee of {Pricing.ShredPackageFee:C} for shredding packages." : "");

                    case TaskNameId.Delete:
                        // Asks only for an item already marked deleted; otherwise returns null.
                        return IMail.deleted ? "Are you sure you want to permanently deleted this mail item?"
                                            : null;

                    case TaskNameId.Hold:
                        // Weight is ounces divided by 16, rounded with decimal banker's rounding,
                        // with a minimum of 1. 40 oz gives 2.5, which rounds to 2; 56 oz gives
                        // 3.5, which rounds to 4; a missing weight counts as 0 and shows as 1.
                        return (IMail.isPackage ? $"Your item will be put on hold after 30 days. The fee is $0.10 per pound per day that the item is held.\n\nThe current item you have selected weighs {Math.Max(Math.Round(IMail.WeightOz.GetValueOrDefault() / 16.0m), 1m)} pounds" 
                                                : "Your item will be put on hold after 30 days. The fee is $1 per envelope per month.")
                                + "\r\rNote:  Charges will be applied even if the item is on hold for only a portion of the month.";

                    case TaskNameId.Junk:
                        return $"This piece of mail will be permanently deleted from your account and removed from your monthly incoming mail usage.";

                    case TaskNameId.Return:
                        return IMail.isPackage ? $"There is a fee of {Pricing.ReturnPackageFee:C} for returning packages." : null;
                }
            }
        }

        /// <summary>
        /// Only the six tasks listed first return false, and Return returns false for packages;
        /// every other task returns true.
        /// </summary>
        public bool Simple
        {
            get
            {
                switch (TaskId)
                {
                    case TaskNameId.Forward:
                    case TaskNameId.Delete:
                    case TaskNameId.Undelete:
                    case TaskNameId.CheckDeposit:
                    case TaskNameId.ScanCheck:
                    case TaskNameId.MoveMail:
                        return false;

                    case TaskNameId.Return:
                        return !IMail.isPackage;

                    case TaskNameId.Shred:
                    case TaskNameId.Hold:
                    case TaskNameId.OpenScanAndShred:
                    case TaskNameId.QuickScan:
                        return true;
                }

                return true;
            }
        }

        /// <summary>
        /// Shows the enum member's description text.
        /// </summary>
        public string Name => TaskId.GetDescription();

        public TaskRequest(IMail MailItem, TaskNameId TaskId)
        {
            IMail = MailItem;
            this.TaskId = TaskId;
        }
    }

    /// <summary>
    /// Applied to classes and inherited by their subclasses, marking each with one TaskNameId.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class TaskNameIdAttribute : Attribute
    {
        public TaskNameId TaskId;

        public TaskNameIdAttribute(TaskNameId TaskId)
        {
            this.TaskId = TaskId;
        }
    }

    /// <summary>
    /// Every share request names a document; each subclass adds a destination.
    /// </summary>
    public abstract class ShareDocument
    {
        [Required]
        public Guid docId { get; set; }
    }

    public class ShareToEmail : ShareDocument
    {
        [Required]
        public string Email { get; set; }
    }

    public class ShareToIntegration: ShareDocument
    {
        [Required]
        public IntegrationType Integration { get; set; }
    }
}

namespace TorneVex.Models
{
    /// <summary>
    /// The item fields match those on AddToShipmentModel and UpdateShipmentItemModel.
    /// </summary>
    public class CreateShipmentModel
    {
        public Guid MailId { get; set; }
        public Guid AddressId { get; set; }
        public Guid ForwardingOptionId { get; set; }
        public bool SubmitShipment { get; set; }
        public bool SameDay { get; set; }

        public string ItemDescription { get; set; }
        public decimal? ItemValue { get; set; }
        public InternationalContentsType ContentsType { get; set; }
        public Country? CountryOfManufacture { get; set; }
    }

    public class UpdateShipmentModel: IUpdateShipmentModel
    {
        public int ShipmentId { get; set; }
        public Guid AddressId { get; set; }
        public Guid ForwardingOptionId { get; set; }
    }

    public class AddToShipmentModel
    {
        public Guid MailId { get; set; }
        public string ItemDescription { get; set; }
        public decimal? ItemValue { get; set; }
        public InternationalContentsType ContentsType { get; set; }
        public Country? CountryOfManufacture { get; set; }
    }

    /// <summary>
    /// Inherits MailId and ItemValue from UpdateShipmentItemValueModel.
    /// </summary>
    public class UpdateShipmentItemModel: UpdateShipmentItemValueModel
    {
        public string ItemDescription { get; set; }
        public InternationalContentsType ContentsType { get; set; }
        public Country? CountryOfManufacture { get; set; }
    }

    public class UpdateShipmentItemValueModel
    {
        public Guid MailId { get; set; }
        public decimal? ItemValue { get; set; }
    }

    public class RemoveFromShipmentModel: IRemoveFromShipmentModel
    {
        public Guid MailId { get; set; }
        public int ShipmentId { get; set; }
    }

    public class ShipmentOwnershipModel: IShipmentOwnershipModel
    {
        public int Id { get; set; }
    }

    public class EstimateInsuranceModel
    {
        public Guid MailId { get; set; }
        public decimal NewValue { get; set; }
    }

    /// <summary>
    /// Adds an AddressId to the mail id and new value being estimated.
    /// </summary>
    public class EstimateInsuranceAddressModel: EstimateInsuranceModel, IEstimateInsuranceAddressModel
    {
        public Guid AddressId { get; set; }
    }

    public class CalculatorEditModel
    {
        public string City { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Postal Code")]
        public string PostalCode { get; set; }
        public bool UsePackageDims { get; set; }
        public int Weight { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public int Length { get; set; }
        /// <summary>
        /// Defaults to US.
        /// </summary>
        public Country Country { get; set; } = Country.US;
    }

    public class SiteCalculatorEditModel: CalculatorEditModel
    {
        /// <summary>
        /// Adds the choice of a saved address, chosen by SelectedAddressId.
        /// </summary>
        public bool UseAddress { get; set; }

        public Guid SelectedAddressId { get; set; }
    }
 
    /// <summary>
    /// Id satisfies IShipmentOwnershipModel, as it does on ShipmentOwnershipModel.
    /// </summary>
    public class ConsolidateShipmentModel: IConsolidateShipmentModel, IShipmentOwnershipModel
    {
        public int Id { get; set; }
        public bool Consolidate { get; set; }
    }

    public class SameDayShippingModel: ISameDayShippingModel, IShipmentOwnershipModel
    {
        public int Id { get; set; }
        public bool SameDay { get; set; }
    }

#region Implements Types interfaces
    public class MailRequestModel: IMailRequestModel
    {
        public Guid MailId { get; set; }
    }

    /// <summary>
    /// Adds the task kind to the MailId from MailRequestModel.
    /// </summary>
    public class TaskRequestModel: MailRequestModel, ITaskRequestModel
    {
        public TaskNameId TaskType { get; set; }
    }

    public class TaskRequestWithNotesModel : TaskRequestModel
    {
        public string Notes { get; set; }
    }

    public class TaskCancelModel: ITaskCancelModel
    {
        /// <summary>
        /// An int id, unlike the TaskNameId enum used to name task kinds.
        /// </summary>
        public int TaskId { get; set; }
    }

    public class RescanRequestModel: IRescanRequestModel
    {
        public Guid MailId { get; set; }
        public string Notes { get; set; }
        public bool CreditCard { get; set; }
    }

    public class PackageReturnRequestModel: IPackageReturnRequestModel
    {
        /// <summary>
        /// Raw label bytes; IsImageFile says how they are to be read.
        /// </summary>
        public byte[] LabelData { get; set; }
        public bool IsImageFile { get; set; }
        public Guid MailId { get; set; }
    }

#endregion

    public static class TaskType
    {
        /// <summary>
        /// The internal constructor means it can be applied only within this assembly.
        /// </summary>
        public class ConfigurationAttribute: Attribute
        {
            internal ConfigurationAttribute(string PastTense, int Order)
            {
                this.PastTense = PastTense;
                this.Order = Order;
            }

            public string PastTense { get; private set; }
            public int Order { get; private set; }
        }

        /// <summary>
        /// Takes PastTense from the first ConfigurationAttribute on taskName's enum member, or ""
        /// when that element is null.
        /// </summary>
        public static string GetPastTense(TaskNameId taskName) => GetTaskTypeConfigurationAttribute(taskName)[0]?.PastTense ?? "";

        public static int GetOrder(TaskNameId taskName) => GetTaskTypeConfigurationAttribute(taskName)[0]?.Order ?? 0;

        /// <summary>
        /// Finds the enum member's field by its name and reads attributes declared directly on it.
        /// </summary>
        internal static ConfigurationAttribute[] GetTaskTypeConfigurationAttribute(TaskNameId taskName) => (ConfigurationAttribute[])taskName.GetType().GetField(taskName.ToString()).GetCustomAttributes(typeof(ConfigurationAttribute), false);

    }
}
