/*
 * Read-only mail view with an ID, three boolean flags and a nullable weight in ounces.
 */
using System;

namespace TorneVex.Models
{
    public interface IMail
    {
        Guid ID { get; }
        bool isPackage { get; }
        bool IsOversized { get; }
        bool deleted { get; }
        decimal? WeightOz { get; }
    }
}
