using DaPelsalixWifiCommLib2.Interfaces;
using System.IO;

namespace DaPelsalixWifiCommLib2.General
{
    /// <summary>
    /// Gives the logger the folder where it writes its rolling log files on the device.
    /// </summary>
    public class StorageWrapper : IStorage
    {
        public StorageWrapper() { }

        /// <summary>
        /// The folder is "CaltaNo/App_Logs" under the external storage root, so logs go outside
        /// the app's private storage.
        /// </summary>
        public string Path => System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "CaltaNo", "App_Logs");
    }
}
