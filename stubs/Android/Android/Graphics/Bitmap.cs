// Stand-in for the Android platform: Android.Graphics.Bitmap of Mono.Android.
namespace Android.Graphics
{
    /// <summary>
    /// An image of a known size; the stand-in keeps no pixels, only what was drawn on it as text.
    /// </summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        private readonly Config _Config;

        internal Bitmap(int width, int height, Config config)
        {
            Width = width;
            Height = height;
            _Config = config;
        }

        /// <summary>
        /// The width in pixels.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// The height in pixels.
        /// </summary>
        public int Height { get; }

        /// <summary>
        /// What was drawn on the bitmap, as text, or null.
        /// </summary>
        internal string Drawing { get; set; }

        /// <summary>
        /// The bytes the pixels would take: four a pixel.
        /// </summary>
        public int AllocationByteCount => Width * Height * 4;

        /// <summary>
        /// Creates a blank bitmap; throws IllegalArgumentException unless both sides are positive.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
            {
                throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            }
            return new Bitmap(width, height, config);
        }

        /// <summary>
        /// The pixel format.
        /// </summary>
        public Config GetConfig()
        {
            return _Config;
        }

        /// <summary>
        /// A pixel format.
        /// </summary>
        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            /// <summary>
            /// Four bytes a pixel.
            /// </summary>
            internal static Config Argb8888 { get; } = new Config();
        }
    }
}
