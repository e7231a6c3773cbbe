/*
 * Declares a disposable link to the grading controller: connect, send commands with loosely typed
 * arguments, disconnect, and receive state changes, GNSS fixes, preset-table and firmware-version
 * notices as events.
 */
using SelleTia;
using System;
using System.Threading.Tasks;

namespace CalmeRo.Comm
{
    public interface IControllerCommService:IDisposable
    {
        bool IsConnected { get; }
        Task SendCommand(ControllerCommand cmd, params object[] paras);
        bool Connect();
        void Disconnect();
        event EventHandler<(DeviceState DeviceState, string Message)> OnDeviceStateChanged;
        event EventHandler<GPSData> OnGnssUpdated;
        event EventHandler<(string presetUUID, string message)> OnAutoPresetsTableUpated;
        event EventHandler<(string version, string json)> OnFirmwareVersionUpdate;
    }
}
