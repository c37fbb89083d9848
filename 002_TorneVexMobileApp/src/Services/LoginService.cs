/*
 * Runs a login through MobileClient and updates shared state from the outcome. A failed login
 * clears stored credentials through the platform ICredentials service, and a successful one marks
 * AccountService as logged in.
 */
using System;
using Xamarin.Forms;

namespace TorneVex.MobileApp.Services
{
    using Acr.UserDialogs;
    using System;
    using System.Threading.Tasks;
    using ElveRo;
    using TorneVex.Types.Models.Api;

    public static class LoginService
    {

        public static async Task<LogInResponse> LogIn(string username, string password, bool remember = false, string passcode = null, Guid? mfa = null)
        {
            // Without a passcode, the mfa id goes to TryLogin and remember is ignored; with a
            // passcode, TryPasscode gets remember and mfa is ignored.
            LogInResponse result =
                string.IsNullOrEmpty(passcode) ?
                    await MobileClient.TryLogin(username, password, mfa)
                :
                    await MobileClient.TryPasscode(username, password, passcode, remember);


            // Other states, such as two-factor or error, leave saved credentials and LoggedIn
            // untouched.
            if (result.State == LogInState.FAIL)
            {
                DependencyService.Get<ICredentials>().ClearSavedCredentials();
            }
            else if (result.State == LogInState.SUCCESS)
            {
                AccountService.LoggedIn = true;
            }

            return result;
        }
        public static async Task SaveCredentials(string username, string password)
        {

        }

        public static void ClearSavedCredentials()
        {
            DependencyService.Get<ICredentials>().ClearSavedCredentials();
        }
    }
}
