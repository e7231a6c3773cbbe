// Stand-in for the Android platform: Android.OS.ParcelUuid of Mono.Android.
using Java.Util;

namespace Android.OS
{
    /// <summary>
    /// A UUID as passed between components, such as a Bluetooth service id.
    /// </summary>
    public sealed class ParcelUuid : Java.Lang.Object
    {
        /// <summary>
        /// Wraps the UUID.
        /// </summary>
        public ParcelUuid(UUID uuid)
        {
            Uuid = uuid;
        }

        /// <summary>
        /// The UUID.
        /// </summary>
        public UUID Uuid { get; }
    }
}
