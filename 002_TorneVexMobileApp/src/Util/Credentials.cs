using System;
using System.Threading.Tasks;
using TorneVex.MobileApp.Services;
using Xamarin.Essentials;

namespace TorneVex.MobileApp.Util
{
    /// <summary>
    /// Keeps the saved sign-in in the device's secure storage under the keys in Constants.
    /// </summary>
    public class Credentials : ICredentials
    {
        /// <summary>
        /// No biometric lock guards the saved sign-in, so a saved one is always used at start.
        /// </summary>
        public bool ShouldAutoLogOn => true;

        public async Task<SavedCredentials> CheckForSavedCredentials()
        {
            var username = await SecureStorage.GetAsync(Constants.UserNameKey);
            var password = await SecureStorage.GetAsync(Constants.PasswordKey);
            var mfa = await SecureStorage.GetAsync(Constants.MFAKey);
            return new SavedCredentials(username, password, Guid.TryParse(mfa, out var id) ? id : (Guid?)null);
        }

        public async Task SaveCredentials(string username, string password, Guid? mfa = null)
        {
            await SecureStorage.SetAsync(Constants.UserNameKey, username);
            await SecureStorage.SetAsync(Constants.PasswordKey, password);
            if (mfa.HasValue)
                await SecureStorage.SetAsync(Constants.MFAKey, mfa.Value.ToString());
            else
                SecureStorage.Remove(Constants.MFAKey);
        }

        public void ClearSavedCredentials()
        {
            SecureStorage.Remove(Constants.UserNameKey);
            SecureStorage.Remove(Constants.PasswordKey);
            SecureStorage.Remove(Constants.MFAKey);
        }
    }
}
