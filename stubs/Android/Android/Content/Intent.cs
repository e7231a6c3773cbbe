// Stand-in for the Android platform: Android.Content.Intent of Mono.Android.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// An action with its extras, as delivered to broadcast receivers.
    /// </summary>
    public class Intent
    {
        private readonly Dictionary<string, object> _Extras = new Dictionary<string, object>();

        /// <summary>
        /// Creates an intent for the given action.
        /// </summary>
        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// The action, such as BluetoothDevice.ActionFound.
        /// </summary>
        public string Action { get; }

        /// <summary>
        /// The extra of the given name, or null when there is none.
        /// </summary>
        public object GetParcelableExtra(string name)
        {
            object value;
            return _Extras.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Adds an extra; used by the stand-in's services that send broadcasts.
        /// </summary>
        internal void PutExtra(string name, object value)
        {
            _Extras[name] = value;
        }
    }
}
