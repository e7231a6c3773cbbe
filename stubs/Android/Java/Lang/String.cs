// Stand-in for the Android platform: java.lang.String as Mono.Android binds it.
using System.Text;

namespace Java.Lang
{
    /// <summary>
    /// An immutable Java string.
    /// </summary>
    public sealed class String : Object
    {
        private readonly string _Value;

        /// <summary>
        /// Creates the string with the given text.
        /// </summary>
        public String(string value)
        {
            _Value = value ?? string.Empty;
        }

        /// <summary>
        /// Decodes the bytes as UTF-8, Android's default charset.
        /// </summary>
        public String(byte[] data)
            : this(data, 0, data.Length)
        {
        }

        /// <summary>
        /// Decodes count bytes from offset as UTF-8, Android's default charset.
        /// </summary>
        public String(byte[] data, int offset, int byteCount)
        {
            _Value = Encoding.UTF8.GetString(data, offset, byteCount);
        }

        /// <summary>
        /// The text.
        /// </summary>
        public override string ToString()
        {
            return _Value;
        }

        /// <summary>
        /// True for another Java string with the same text.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is String other && other._Value == _Value;
        }

        /// <summary>
        /// The text's hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return _Value.GetHashCode();
        }
    }
}
