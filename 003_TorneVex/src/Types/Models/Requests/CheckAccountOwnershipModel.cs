/*
 * Carries a single Id for the ownership interface it implements.
 */
using System;

namespace TorneVex.Types.Models.Requests
{
    public class CheckAccountOwnershipModel : ICheckAccountOwnershipModel
    {
        public Guid Id { get; set; }
    }
}
