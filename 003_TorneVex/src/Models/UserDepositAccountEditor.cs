/*
 * Edits a user's bank deposit account. UserDepositAccountEditor adds account and owner fields to
 * BankBranchEditor, which in turn extends BaseAddress so the branch's address reuses the address
 * fields, limits and validation. The branch editor relabels Address1 and makes the telephone
 * required.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using TorneVex.Models.Api;

namespace TorneVex.Models
{
    public class UserDepositAccountEditor : BankBranchEditor, TorneVex.MobileApp.ViewModels.IUserDepositAccount
    {
        public override System.Guid id { get; set; }

        [DisplayName("Account Nickname")]
        [StringLength(50)]
        public string Nickname { get; set; }

        [System.ComponentModel.DisplayName("Account Owner")]
        [Required]
        [StringLength(50, MinimumLength = 6)]
        public string OwnerName { get; set; }

        [DisplayName("Account Number")]
        [UIHint("AbaAccountNumber")]
        [StringLength(18, MinimumLength = 5)]
        [RegularExpression("^[\\d*]+$", ErrorMessage = "Must be a number. No dashes or spaces.")]
        [Required]
        public string AccountNumber { get; set; }

        [DisplayName("Verified")]
        public bool verified { get; set; }

        public System.Guid UserID { get; set; }
        public bool Electronic { get; set; }
        public bool Admin { get; set; }
        public bool OutboundEnabled { get; set; }
        public string ReturnUrl { get; set; }
    }

    public class BankBranchEditor : BaseAddress
    {
        [DisplayName("Bank Name"), Required]
        public string BankName { get; set; }

        [DisplayName("Branch Name"), StringLength(50), Required]
        public string BranchName { get; set; }

        /// <summary>
        /// Exactly nine digits.
        /// </summary>
        [DisplayName("Routing Number"), UIHint("AbaRoutingNumber"), StringLength(9, MinimumLength = 9), RegularExpression("^[0-9]+$", ErrorMessage = "Must be a number. No dashes or spaces."), Required]
        public string Routing { get; set; }

        [Required, DisplayName("Branch Address"), StringLength(50, MinimumLength = MinAddrLen)]
        public override string Address1 { get => base.Address1; set => base.Address1 = value; }

        [DisplayName("Telephone"), StringLength(50, MinimumLength = 10), Required]
        public override string TelNumber { get; set; }
    }
}
