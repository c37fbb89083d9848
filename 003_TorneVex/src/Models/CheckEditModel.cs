/*
 * Holds the edit data for one check (image id, number, value, deposit account and bank), with
 * data-annotation rules for model validation on the number, value and account.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TorneVex.Models
{
    public class CheckEditModel : ICheckEditModel
    {

        [Required(ErrorMessage = "Invalid mail image")]
        public Guid CheckImageID { get; set; }

        /// <summary>
        /// The range allows 1 to 100000000, so zero, negatives and anything longer fail with the
        /// message that asks for the last four digits.
        /// </summary>
        [Required]
        [Range(1, 100000000, ErrorMessage = "Too long, enter just the last 4 digits.")]
        [Display(Name = "Check number")]
        public int CheckNumber { get; set; }

        [Required]
        [Range(1, 100000000)]
        [Display(Name = "Value")]
        public decimal CheckValue { get; set; }

        [Required]
        [Display(Name = "Account")]
        public Guid UserDepositAccount { get; set; }

        public Guid SelectedBank { get; set; }
    }
}
