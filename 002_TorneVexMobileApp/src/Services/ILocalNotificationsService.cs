/*
 * Declares showing a local notification that carries a title, a message and string key-value data.
 */
using System.Collections.Generic;

namespace TorneVex.MobileApp.Services
{
    public interface ILocalNotificationsService
    {
        void ShowNotification(string title, string message, IDictionary<string, string> data);
    }
}
