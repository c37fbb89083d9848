using System;
using System.Threading.Tasks;

using TorneVex.MobileApp.Util;

namespace TorneVex.MobileApp.Services
{
    public interface ICredentials
    {
        /// <summary>
        /// Checks for saved credentials.
        /// </summary>
        /// <returns>username and password mfa respectively</returns>
        Task<SavedCredentials> CheckForSavedCredentials();

        /// <summary>
        /// The MFA value is optional; null saves only username and password.
        /// </summary>
        Task SaveCredentials(string username, string password, Guid? mfa = null);

        /// <summary>
        /// Removes whatever CheckForSavedCredentials would otherwise return.
        /// </summary>
        void ClearSavedCredentials();

        bool ShouldAutoLogOn { get; }
    }
}
