using System;
using System.Collections.Generic;
using TorneVex.Models;

namespace TorneVex.Types.Models.Api
{
    /// <summary>
    /// Response data for user login.
    /// </summary>
    public class LogInResponse
    {
        /// <summary>
        /// Returns the first name of the mailbox owner.
        /// </summary>
        public string AccountOwnerFirstName { get; set; }
        /// <summary>
        /// returns the Last name of the mailbox owner
        /// </summary>
        public string AccountOwnerLastName { get; set; }

        /// <summary>
        /// returns the activation state of the users account.
        /// </summary>
        public LogInState State { get; set; }

        /// <summary>
        /// fallback message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Id for validating MFA code.
        /// </summary>
        public Guid MFA { get; set; }

        /// <summary>
        /// Type of MFA code.
        /// </summary>
        public MultiFactorAuthenticationTypes MFAType { get; set; }

        /// <summary>
        /// Defaults to false until it is set explicitly.
        /// </summary>
        public bool USPSFormValid { get; set; } = false;

        public IEnumerable<string> Roles { get; set; }

        /// <summary>
        /// True once the user is logged in.
        /// </summary>
        public bool Success => State == LogInState.LoggedIn;

        /// <summary>
        /// The next sign-in step the server asks for, or null when there is none.
        /// </summary>
        public AuthStep auth { get; set; }

        /// <summary>
        /// method is "password" (send the password to url) or "mfa" (pick one of mfa_choices, each a
        /// delivery method's name and id).
        /// </summary>
        public class AuthStep
        {
            public string method { get; set; }
            public Dictionary<string, Guid> mfa_choices { get; set; }
            public string url { get; set; }
        }
    }
}
