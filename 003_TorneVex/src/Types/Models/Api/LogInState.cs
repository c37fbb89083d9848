namespace TorneVex.Types.Models.Api
{
    /// <summary>
    /// ConnectFailed is pinned at 86 and the others take 0 to 2, so the wire value for a failed
    /// connection stays 86.
    /// </summary>
    public enum LogInState
    {
        Invalid,
        Need2FA,
        LoggedIn,
        ConnectFailed = 86
    }
}
