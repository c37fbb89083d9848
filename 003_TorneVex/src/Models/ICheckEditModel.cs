/*
 * Editable check fields: the image, deposit account and bank are Guids, the number an int and the
 * value a decimal.
 */
using System;

namespace TorneVex.Models
{
    public interface ICheckEditModel
    {
        Guid CheckImageID { get; set; }
        int CheckNumber { get; set; }
        decimal CheckValue { get; set; }
        Guid UserDepositAccount { get; set; }
        Guid SelectedBank { get; set; }
    }
}
