/*
 * Adds a device by token and type, and removes one by token alone, the only field both requests
 * share.
 */
using TorneVex.Models;

namespace TorneVex.Types.Models.Requests
{

    public interface IDeviceAddRequest
    {
        string                      DeviceToken             { get; set; }
        DeviceType                  DeviceType              { get; set; }
    }

    public interface IDeviceRemoveRequest
    {
        string                      DeviceToken             { get; set; }
    }
}
