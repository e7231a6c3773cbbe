namespace DrataNix
{
    /// <summary>
    /// Fixed values of the controller protocol.
    /// </summary>
    public static class DeviceConstants
    {
        /// <summary>
        /// Sent raw (not framed) by LockBus before the first request, to claim the controller's
        /// bus. It holds no start marker byte, so a frame parser skips it as noise.
        /// </summary>
        public static readonly byte[] UsbLockKey = { 0x4C, 0x4F, 0x43, 0x4B };
    }
}
