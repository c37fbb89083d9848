using System.Collections.Generic;
using TorneVex.Models.Api;
using TorneVex.Models;

namespace TorneVex.MobileApp.Services
{
    /// <summary>
    /// The signed-in user's open shipments and deposit accounts, loaded at login and shared by the
    /// pages.
    /// </summary>
    public static class Shipping
    {
        public static ApiUserMailShipment OpenShipment { get; set; }
        public static ApiUserCheckShipment OpenCheckShipment { get; set; }
        public static IEnumerable<UserDepositAccountEditor> CheckAccounts { get; set; }
    }
}
