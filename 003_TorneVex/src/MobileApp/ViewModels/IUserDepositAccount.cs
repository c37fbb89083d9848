/*
 * Contract for a deposit account's owner, bank and address fields; all are read-write except
 * Country.
 */
using System;
using TorneVex.Models;

namespace TorneVex.MobileApp.ViewModels
{
    public interface IUserDepositAccount
    {
        Guid id { get; set; }

        string Nickname { get; set; }

        string OwnerName { get; set; }

        string AccountNumber { get; set; }

        string BankName { get; set; }

        string BranchName { get; set; }

        string Routing { get; set; }

        string TelNumber { get; set; }

        string Address1 { get; set; }

        string Address2 { get; set; }

        string City { get; set; }

        string State { get; set; }

        string Zip { get; set; }

        /// <summary>
        /// No setter is declared, so callers holding this interface cannot change the country.
        /// </summary>
        Country Country { get; }
    }
}
