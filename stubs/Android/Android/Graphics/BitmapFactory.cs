// Stand-in for the Android platform: Android.Graphics.BitmapFactory of Mono.Android.
using System;
using System.IO;

namespace Android.Graphics
{
    /// <summary>
    /// Decodes images. The stand-in reads only the size from a PNG, JPEG or BMP header; any
    /// other data decodes to null, as undecodable data does on Android.
    /// </summary>
    public class BitmapFactory : Java.Lang.Object
    {
        private BitmapFactory()
        {
        }

        /// <summary>
        /// Decodes the stream's image, or returns null.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            return Decode(stream, null);
        }

        /// <summary>
        /// Decodes the file's image, or returns null.
        /// </summary>
        public static Bitmap DecodeFile(string pathName)
        {
            return DecodeFile(pathName, null);
        }

        /// <summary>
        /// Decodes the file's image, or returns null; with InJustDecodeBounds only the options'
        /// OutWidth and OutHeight are set and null is returned.
        /// </summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
            {
                return null;
            }
            using (Stream stream = File.OpenRead(pathName))
            {
                return Decode(stream, opts);
            }
        }

        private static Bitmap Decode(Stream stream, Options opts)
        {
            byte[] data;
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                data = copy.ToArray();
            }
            int width;
            int height;
            if (!ReadSize(data, out width, out height))
            {
                return null;
            }
            if (opts != null)
            {
                opts.OutWidth = width;
                opts.OutHeight = height;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }
            return new Bitmap(width, height, Bitmap.Config.Argb8888);
        }

        private static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = BigEndian(data, 16);
                height = BigEndian(data, 20);
            }
            else if (data.Length >= 26 && data[0] == (byte)'B' && data[1] == (byte)'M')
            {
                width = BitConverter.ToInt32(data, 18);
                height = Math.Abs(BitConverter.ToInt32(data, 22));
            }
            else if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + length;
                }
            }
            return width > 0 && height > 0;
        }

        private static int BigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        /// <summary>
        /// Decoding options.
        /// </summary>
        public class Options : Java.Lang.Object
        {
            /// <summary>
            /// When set, decoding only reads the size into OutWidth and OutHeight.
            /// </summary>
            public bool InJustDecodeBounds { get; set; }

            /// <summary>
            /// The decoded image's width.
            /// </summary>
            public int OutWidth { get; set; }

            /// <summary>
            /// The decoded image's height.
            /// </summary>
            public int OutHeight { get; set; }
        }
    }
}
