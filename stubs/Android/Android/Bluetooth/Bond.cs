// Stand-in for the Android platform: Android.Bluetooth.Bond of Mono.Android.
namespace Android.Bluetooth
{
    /// <summary>
    /// The pairing state of a remote device; the values are Android's.
    /// </summary>
    public enum Bond
    {
        /// <summary>
        /// The device is paired.
        /// </summary>
        Bonded = 12
    }
}
