// Stand-in for the Android platform: Android.Graphics.Drawables.Drawable of Mono.Android.
namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Something that can be drawn; the stand-in's drawables are blank placeholders that
    /// remember the resource they stand for.
    /// </summary>
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The resource name, or a description such as "#FFFF0000" for a colour.
        /// </summary>
        internal string Name { get; }

        /// <summary>
        /// The name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
