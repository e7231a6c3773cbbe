// Stand-in for the Android platform: java.util.UUID as Mono.Android binds it.
using System;

namespace Java.Util
{
    /// <summary>
    /// A 128-bit identifier, such as the service id of a Bluetooth profile.
    /// </summary>
    public sealed class UUID
    {
        private readonly Guid _Value;

        private UUID(Guid value)
        {
            _Value = value;
        }

        /// <summary>
        /// Parses the standard form "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx"; throws
        /// IllegalArgumentException on any other text, as Java does.
        /// </summary>
        public static UUID FromString(string name)
        {
            Guid value;
            if (name == null || !Guid.TryParseExact(name, "D", out value))
            {
                throw new Java.Lang.IllegalArgumentException("Invalid UUID string: " + name);
            }
            return new UUID(value);
        }
    }
}
