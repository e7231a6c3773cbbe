namespace RenviRio.Communication.BluetoothClassic
{
    /// <summary>
    /// A device that discovery found.
    /// </summary>
    public class BTClassicDeviceInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// The device's address.
        /// </summary>
        public string Id { get; set; }

        public bool IsBound { get; set; }
    }
}
