namespace TorneVex.Types.Models.Api
{
    /// <summary>
    /// ConnectFailed is pinned at 86 and the others take 0 to 2, so the wire value for a failed
    /// connection stays 86. The upper-case names and MFA_Required are other names for the same
    /// states, as the app and the client call them.
    /// </summary>
    public enum LogInState
    {
        Invalid,
        Need2FA,
        LoggedIn,
        ConnectFailed = 86,
        FAIL = Invalid,
        TWOFACTORNEEDED = Need2FA,
        MFA_Required = Need2FA,
        SUCCESS = LoggedIn,
        ERROR = ConnectFailed
    }
}
