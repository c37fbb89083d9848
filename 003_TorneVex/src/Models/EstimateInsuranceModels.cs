/*
 * Contracts carrying a mail Guid and a decimal new value, one variant adding a read-only address
 * Guid.
 */
using System;

namespace TorneVex.Models
{
    public interface IEstimateInsuranceModel
    {
        Guid MailId { get; set; }
        decimal NewValue { get; set; }
    }

    public interface IEstimateInsuranceAddressModel : IEstimateInsuranceModel
    {
        Guid AddressId { get; }
    }
}
