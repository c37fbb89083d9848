/*
 * Immutable holder of a username, password and optional MFA id; Exists is true only when Username
 * is non-empty, so a parameterless instance reports that nothing is saved.
 */
using System;

namespace TorneVex.MobileApp.Services
{
    public class SavedCredentials
    {
        public string Username { get; }
        public string Password { get; }
        public Guid? MFA { get; }
        public bool Exists => !String.IsNullOrEmpty(Username);
        public SavedCredentials()
        {

        }

        public SavedCredentials(string username, string password, Guid? mfa = null)
        {
            Username = username;
            Password = password;
            MFA = mfa;
        }
    }
}
