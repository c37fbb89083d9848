/*
 * A view model for a bank deposit account that implements IUserDepositAccount, filled from an
 * editor through Reflection.CopyProperties or left blank.
 */
using System;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    using Services;
    using TorneVex.Models;

    public class UserDepositAccountViewModel : BaseViewModel, IUserDepositAccount
    {

        #region Apigen
        public Guid id { get; set; }
        public string Nickname { get; set; }
        public string OwnerName { get; set; }
        public string AccountNumber { get; set; }
        public string BankName { get; set; }
        public string BranchName { get; set; }
        public string Routing { get; set; }
        public string TelNumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        /// <summary>
        /// Expression-bodied with no setter, so Country is always US whatever the source account
        /// holds, and no copy can change it.
        /// </summary>
        public Country Country => Country.US;
        #endregion

        public UserDepositAccountViewModel()
        {
        }
        public UserDepositAccountViewModel(UserDepositAccountEditor account)
        {
            Reflection.CopyProperties(account, this);
        }
    }
}
