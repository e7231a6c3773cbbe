// Stand-in for the Android platform: Android.Graphics.Canvas of Mono.Android.
namespace Android.Graphics
{
    /// <summary>
    /// Draws on a bitmap; the stand-in's bitmaps keep no pixels, only what was drawn on them as
    /// text ("gguideArrowUp + 2\"").
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        private readonly Bitmap _Bitmap;

        /// <summary>
        /// Creates a canvas that draws on the bitmap.
        /// </summary>
        public Canvas(Bitmap bitmap)
        {
            _Bitmap = bitmap;
        }

        /// <summary>
        /// Draws the bitmap with its top left corner at the point.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            Draw(bitmap.Drawing);
        }

        /// <summary>
        /// Draws the text with its baseline starting at the point.
        /// </summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
            Draw(text);
        }

        private void Draw(string drawing)
        {
            if (drawing != null)
            {
                _Bitmap.Drawing = _Bitmap.Drawing == null ? drawing : _Bitmap.Drawing + " + " + drawing;
            }
        }
    }
}
