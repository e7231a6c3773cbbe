using Android.Content;
using Android.Locations;
using Android.Net;
using Android.Net.Wifi;
using Android.Widget;
using System;
namespace CaltaNo
{
    /// <summary>
    /// Interface to all wifiable functionality
    /// </summary>
    public interface IWifiable
    {
        /// <summary>
        /// Raised when [on wifi connected].
        /// </summary>
        event EventHandler OnWifiConnected;
        /// <summary>
        /// Raised when [on wifi disconnected].
        /// </summary>
        event EventHandler OnWifiDisconnected;
        /// <summary>
        /// Controller command service this object exposes, of which WifiService is one
        /// implementation.
        /// </summary>
        CalmeRo.Comm.IControllerCommService Service { get; }
    }

}
