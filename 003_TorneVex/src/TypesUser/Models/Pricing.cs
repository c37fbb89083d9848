namespace TorneVex.TypesUser.Models
{
    /// <summary>
    /// Fees quoted to the user in task tooltips and confirmations.
    /// </summary>
    public static class Pricing
    {
        public const decimal ReturnPackageFee = 5.00m;
        public const decimal ShredPackageFee = 5.00m;
    }
}
