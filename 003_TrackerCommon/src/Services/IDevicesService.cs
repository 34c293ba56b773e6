/*
 * Declares device listing, detail lookup and command sending. The list comes as an observable or
 * as a task, and a single device's detail as an observable. Commands are sent by numeric type id,
 * optionally with a boolean value.
 */
using System;
using System.Threading.Tasks;
using Tracker.Common.Enums.Api;
using Tracker.Common.Models.Api;

namespace Tracker.Common.Services
{
    public interface IDevicesService
    {
        IObservable<ResponseApiDevices> GetDevicesListFromCacheAndServer(bool sortAsc, DeviceStatus? status = null);

        Task<ResponseApiDevices> GetDevicesList(bool sortAsc, DeviceStatus? status = null);

        IObservable<DeviceData> GetDeviceDetail(string id);

        Task<ResponseApiMessage> SendMessageAsync(string deviceId, int commandTypeId);

        Task<ResponseApiMessage> SendMessageWithValueAsync(string deviceId, int commandTypeId, bool value);

    }
}
