/*
 * Holds the text and image views of one file-list row so they are looked up only once. It derives
 * from `Java.Lang.Object` so it can be stored in an Android view's `Tag`, and `Update` sets the
 * shown name and icon resource.
 */
using Android.Widget;
using Java.Lang;

namespace CaltaNo
{
    public class FileListRowViewHolder : Java.Lang.Object
    {
        public FileListRowViewHolder(TextView textView, ImageView imageView)
        {
            TextView = textView;
            ImageView = imageView;
        }

        public ImageView ImageView { get; private set; }
        public TextView TextView { get; private set; }

        public void Update(string fileName, int fileImageResourceId)
        {
            TextView.Text = fileName;
            ImageView.SetImageResource(fileImageResourceId);
        }
    }
}
