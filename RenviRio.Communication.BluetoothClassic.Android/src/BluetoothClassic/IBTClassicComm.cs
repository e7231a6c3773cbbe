using System;
using System.Threading.Tasks;

namespace RenviRio.Communication.BluetoothClassic
{
    /// <summary>
    /// A byte stream to one paired Bluetooth Classic device.
    /// </summary>
    public interface IBTClassicComm
    {
        /// <summary>
        /// Raised with the new state whenever the link opens or drops.
        /// </summary>
        event EventHandler<bool> ConnectionStatusChanged;

        bool Connected { get; }

        /// <summary>
        /// The name of the bonded device that Open connects to.
        /// </summary>
        string PairedDevice { get; set; }

        string PairedAddress { get; set; }

        bool DisconnectRequested { get; set; }

        Task<bool> OpenAsync();

        bool Open(object args);

        void Close();

        /// <summary>
        /// Writes size bytes of buffer; returns the count written, 0 on failure.
        /// </summary>
        uint Send(byte[] buffer, uint size);

        /// <summary>
        /// The next byte received, or -1 when none could be read.
        /// </summary>
        short Receive();
    }
}
