using System;

namespace CaltaNo
{
    /// <summary>
    /// Interface to all bluetooth connection functionality
    /// </summary>
    public interface IBluetoothable
    {
        /// <summary>
        /// Raised when [on blue tooth connected].
        /// </summary>
        event EventHandler OnBlueToothConnected;
        /// <summary>
        /// Raised when [on blue tooth disconnected].
        /// </summary>
        event EventHandler OnBlueToothDisconnected;
    }
}
