using System;

using System.ComponentModel;

namespace DrataNix
{
    /// <summary>
    /// This interface is used to query the current wifi information
    /// about the device.
    /// </summary>
    public interface IWifiInfo : INotifyPropertyChanged
    {
        bool      WifiEnabled             {get;}
        /// <summary>
        /// When false, DeviceConnectionManager reports IncorrectSsid whatever the device state.
        /// </summary>
        bool      CorrectSsid             {get;}
        String    ConnectedSSID           {get;}

        /// <summary>
        /// Raising this makes the manager recompute its status; the bool it carries is not read
        /// there.
        /// </summary>
        event EventHandler<GenericEventArgs<bool>> ContollerSsidConnectionStatus;
    }
}
