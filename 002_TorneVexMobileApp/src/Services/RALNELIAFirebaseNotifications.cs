using System.Threading.Tasks;
using ElveRo;
using TorneVex.Models;
using TorneVex.Types.Models.Requests;
using Xamarin.Forms;

namespace TorneVex.MobileApp.Services
{
    /// <summary>
    /// Push notifications through Firebase: the service sends pushes to the devices it holds.
    /// </summary>
    public static class RALNELIAFirebaseNotifications
    {
        /// <summary>
        /// Registers this device's push token with the service, as an Apple or an Android device.
        /// </summary>
        public static async Task SendFCMTokenToServer(string token)
        {
            await MobileClient.DeviceAdd(new DeviceAddRequest
            {
                DeviceToken = token,
                DeviceType = Device.RuntimePlatform == Device.iOS ? DeviceType.Apple : DeviceType.Android
            });
        }
    }
}
