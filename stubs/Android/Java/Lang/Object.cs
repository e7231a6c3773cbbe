// Stand-in for the Android platform: java.lang.Object as Mono.Android binds it.
using System;

namespace Java.Lang
{
    /// <summary>
    /// Base of the bound Java types. The stand-in has no Java VM, so an instance is a plain .NET
    /// object; a .NET value stored where Java wants an object (a view's Tag, a message's Obj) is
    /// wrapped, as Mono.Android's conversions do.
    /// </summary>
    public class Object : IDisposable
    {
        /// <summary>
        /// Creates the object.
        /// </summary>
        public Object()
        {
        }

        /// <summary>
        /// Releases the object; the stand-in holds nothing outside .NET.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases what a subclass holds.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Wraps a string (java.lang.String).
        /// </summary>
        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        /// <summary>
        /// Wraps a boolean (java.lang.Boolean).
        /// </summary>
        public static implicit operator Object(bool value)
        {
            return new Boxed(value);
        }

        /// <summary>
        /// Unwraps a boolean; throws InvalidCastException for any other value.
        /// </summary>
        public static explicit operator bool(Object value)
        {
            return (bool)Unwrap(value);
        }

        /// <summary>
        /// Unwraps an integer; throws InvalidCastException for any other value.
        /// </summary>
        public static explicit operator int(Object value)
        {
            return (int)Unwrap(value);
        }

        /// <summary>
        /// Wraps a byte array (byte[] in Java).
        /// </summary>
        public static implicit operator Object(byte[] value)
        {
            return value == null ? null : new Boxed(value);
        }

        /// <summary>
        /// Unwraps a byte array; throws InvalidCastException for any other value.
        /// </summary>
        public static explicit operator byte[](Object value)
        {
            return value == null ? null : (byte[])Unwrap(value);
        }

        /// <summary>
        /// The Java object for a .NET value: the value itself when it is one, a Java.Lang.String
        /// for a string, or a wrapper whose ToString is the value's.
        /// </summary>
        internal static Object Wrap(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object javaObject)
            {
                return javaObject;
            }
            if (value is string text)
            {
                return new String(text);
            }
            return new Boxed(value);
        }

        /// <summary>
        /// The .NET value that Wrap wrapped, or the object itself.
        /// </summary>
        internal static object Unwrap(Object value)
        {
            if (value is Boxed boxed)
            {
                return boxed.Value;
            }
            return value;
        }

        /// <summary>
        /// A .NET value held as a Java object.
        /// </summary>
        private sealed class Boxed : Object
        {
            public Boxed(object value)
            {
                Value = value;
            }

            public object Value { get; }

            public override string ToString()
            {
                return Value.ToString();
            }

            public override bool Equals(object obj)
            {
                return obj is Boxed other && Equals(Value, other.Value);
            }

            public override int GetHashCode()
            {
                return Value.GetHashCode();
            }
        }
    }
}
