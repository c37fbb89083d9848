/*
 * Process-wide static session state. LoginService sets LoggedIn on success, and LoginViewModel
 * stores the login response, username and account info here for other screens to read.
 */
namespace TorneVex.MobileApp.Services
{
    using ElveRo;
    using TorneVex.Models.Api;
    using TorneVex.Types;
    using TorneVex.Types.Models.Api.accountInfoResponses;

    public static class AccountService
    {
        public static bool FCMTokenRefreshed = false;

        public static GetAll AccountInfo { get; set; }
        public static TorneVex.Types.Models.Api.LogInResponse LogInResponse { get; set; }
        public static string Username { get; set; }

        public static bool LoggedIn { get; set; }
    }
}
