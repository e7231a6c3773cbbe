// Stand-in for the Android platform: Android.Bluetooth.BluetoothManager of Mono.Android.
namespace Android.Bluetooth
{
    /// <summary>
    /// The Bluetooth system service, as Context.GetSystemService returns it.
    /// </summary>
    public sealed class BluetoothManager : Java.Lang.Object
    {
        internal BluetoothManager()
        {
        }
    }
}
