/*
 * Carries only a Guid Id naming a check account.
 */
using System;

namespace TorneVex.Types.Models.Requests
{
    public interface ICheckAccountOwnershipModel
    {
        Guid Id { get; set; }
    }
}
