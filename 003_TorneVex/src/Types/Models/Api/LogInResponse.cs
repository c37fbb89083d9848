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
    }
}
