// Stand-in for the Android platform: Android.OS.Bundle of Mono.Android.
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// A map of named values passed between components.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

        /// <summary>
        /// Creates an empty bundle.
        /// </summary>
        public Bundle()
        {
        }

        /// <summary>
        /// Stores a string under the key.
        /// </summary>
        public void PutString(string key, string value)
        {
            _Values[key] = value;
        }

        /// <summary>
        /// The string stored under the key, or null when there is none or it is not a string.
        /// </summary>
        public string GetString(string key)
        {
            return Get(key) as string;
        }

        /// <summary>
        /// Stores any value under the key; used for intent extras.
        /// </summary>
        internal void Put(string key, object value)
        {
            _Values[key] = value;
        }

        /// <summary>
        /// The value stored under the key, or null.
        /// </summary>
        internal object Get(string key)
        {
            object value;
            return key != null && _Values.TryGetValue(key, out value) ? value : null;
        }
    }
}
