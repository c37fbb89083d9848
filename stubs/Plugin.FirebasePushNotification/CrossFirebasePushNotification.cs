// Stand-in for the Plugin.FirebasePushNotification package (no registry here serves it). The token is one
// made for this install: created on first use and kept in a file under the user's profile, so it stays the
// same across restarts. No push service reaches the phone stand-in, so OnNotificationReceived is never raised.
using System;
using System.Collections.Generic;
using System.IO;

namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public interface IFirebasePushNotification
    {
        string Token { get; }
        event FirebasePushNotificationDataEventHandler OnNotificationReceived;
    }

    public static class CrossFirebasePushNotification
    {
        static readonly Lazy<IFirebasePushNotification> implementation =
            new Lazy<IFirebasePushNotification>(() => new FirebasePushNotificationManager());

        public static IFirebasePushNotification Current => implementation.Value;
    }

    class FirebasePushNotificationManager : IFirebasePushNotification
    {
        static readonly string TokenFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Plugin.FirebasePushNotification", "token");

        string token;

        public string Token
        {
            get
            {
                if (token == null)
                {
                    if (File.Exists(TokenFile))
                        token = File.ReadAllText(TokenFile).Trim();
                    if (string.IsNullOrEmpty(token))
                    {
                        token = Guid.NewGuid().ToString("N");
                        Directory.CreateDirectory(Path.GetDirectoryName(TokenFile));
                        File.WriteAllText(TokenFile, token);
                    }
                }
                return token;
            }
        }

#pragma warning disable CS0067 // raised by the push service, which the phone stand-in does not have
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
#pragma warning restore CS0067
    }
}
