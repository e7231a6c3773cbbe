// Stand-in for the Android platform: Android.Widget.ImageView of Mono.Android.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A view that shows an image; the stand-in keeps which drawable or bitmap it shows.
    /// </summary>
    public class ImageView : View
    {
        /// <summary>
        /// Creates an empty image view.
        /// </summary>
        public ImageView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates an image view from a layout element.
        /// </summary>
        public ImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The drawable shown, or null.
        /// </summary>
        internal Drawable Image { get; private set; }

        /// <summary>
        /// The bitmap shown, or null.
        /// </summary>
        internal Bitmap ImageBitmap { get; private set; }

        /// <summary>
        /// What the view shows, as text: the drawable's resource name, or what was drawn on the
        /// bitmap.
        /// </summary>
        internal override string Drawing => Image?.ToString() ?? ImageBitmap?.Drawing;

        /// <summary>
        /// Shows the drawable resource.
        /// </summary>
        public void SetImageResource(int resId)
        {
            Image = Resources.GetDrawable(resId);
            ImageBitmap = null;
        }

        /// <summary>
        /// Shows the bitmap.
        /// </summary>
        public void SetImageBitmap(Bitmap bm)
        {
            ImageBitmap = bm;
            Image = null;
        }

        /// <summary>
        /// Takes the common attributes and the drawable of android:src.
        /// </summary>
        internal override void ApplyAttributes(LayoutAttributes attributes)
        {
            base.ApplyAttributes(attributes);
            string source = attributes.Get("src");
            if (source != null && source.StartsWith("@drawable/", System.StringComparison.Ordinal))
            {
                Image = new Drawable(source.Substring("@drawable/".Length));
            }
        }
    }
}
