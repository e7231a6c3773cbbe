using System;
namespace DrataNix
{
    /// <summary>
    /// This interface is used to implement a socket interface as used in the actual
    /// firmware.  Both implementation are derived for this interface.
    /// </summary>
    public interface ISocket : IDisposable
    {
        /// <summary>
        /// Connect to the IP and port given
        /// </summary>
        /// <param name="address">The IP address to connect to</param>
        /// <param name="port">The port to connect on</param>
        void ConnectIP(string address, int port);

        /// <summary>
        /// Close the socket.
        /// </summary>
        void Close();
        /// <summary>
        /// As a read only property return the connection status as a boolean
        /// </summary>
        bool Connected { get; }
        /// <summary>
        /// The amount of available data to read.
        /// </summary>
        int Available { get; }

        /// <summary>
        /// Read data.
        /// </summary>
        /// <param name="buffer">Where the data is stored</param>
        /// <param name="size">
        /// The amount of data to read, the connection will try and read until this amount of data or 
        /// exit if no data is found.
        /// </param>
        /// <returns>The number of bytes read.</returns>
        int Receive(byte[] buffer, int size);

        /// <summary>
        /// Send data over the virtual device.
        /// </summary>
        /// <param name="buffer">The data to send</param>
        /// <param name="size">The amount of data to write out.</param>
        /// <returns>Returns the amount sent, should always be equall to the size param</returns>
        int Send(byte[] buffer, int size);

        /// <summary>
        /// Checks an IP address is a valid format.
        /// </summary>
        /// <param name="strIP">The IP address.</param>
        /// <returns>Returns true if valid otherwise false.</returns>
        bool CheckIPValid(string strIP);

    }
}
