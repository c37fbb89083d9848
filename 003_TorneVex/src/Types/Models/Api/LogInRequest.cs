using System;

namespace TorneVex.Types.Models.Api
{
    /// <summary>
    /// Body of the sign-in steps: the password step sends MFA (a remembered device or a chosen
    /// delivery method), the passcode step sends Remember.
    /// </summary>
    public class LogInRequest
    {
        public string Username { get; set; }
        public string PasswordHash { get; set; }
        public Guid? MFA { get; set; }
        public bool Remember { get; set; }

        public LogInRequest()
        {

        }

        public LogInRequest(string user, string hash, Guid? mfa)
        {
            Username = user;
            PasswordHash = hash;
            MFA = mfa;
        }

        public LogInRequest(string user, string hash, bool remember)
        {
            Username = user;
            PasswordHash = hash;
            Remember = remember;
        }
    }
}
