/*
 * Adding a device sends its token and its type, while removing a device needs only the token.
 */
using TorneVex.Models;

namespace TorneVex.Types.Models.Requests
{
    public class DeviceAddRequest : IDeviceAddRequest
    {
        public string DeviceToken { get; set; }
        public TorneVex.Models.DeviceType DeviceType { get; set; }
    }

    public class DeviceRemoveRequest : IDeviceRemoveRequest
    {
        public string DeviceToken { get; set; }
    }
}
