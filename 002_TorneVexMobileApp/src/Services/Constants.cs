/*
 * Three fixed key strings for username, password and MFA, plus a PwdKey string that only this
 * assembly can set.
 */
namespace TorneVex.MobileApp.Services
{
    public static class Constants
    {
        public const string UserNameKey = "tmbusername";
        public const string PasswordKey = "tmbpassword";
        public const string MFAKey = "tmbmfa";
        public static string PwdKey { get; internal set; }
    }
}
