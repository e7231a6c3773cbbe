// Stand-in for the Android platform: Android.Graphics.Canvas of Mono.Android.
namespace Android.Graphics
{
    /// <summary>
    /// Draws on a bitmap; the stand-in's bitmaps keep no pixels, so drawing changes nothing.
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// Creates a canvas that draws on the bitmap.
        /// </summary>
        public Canvas(Bitmap bitmap)
        {
        }

        /// <summary>
        /// Draws the bitmap with its top left corner at the point.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        /// <summary>
        /// Draws the text with its baseline starting at the point.
        /// </summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
        }
    }
}
