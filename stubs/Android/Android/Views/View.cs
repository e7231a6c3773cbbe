// Stand-in for the Android platform: Android.Views.View of Mono.Android.
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// A view on the screen. It keeps its state (id, tag, visibility, enabled, selected,
    /// pressed, background, layout parameters) and raises Click, LongClick and Touch when
    /// PerformClick, PerformLongClick and DispatchTouchEvent are called, as the host does for the
    /// user. Its laid-out size is its layout size when fixed, or else its parent's (as Android's
    /// default measure gives a view all the room it may take, the stand-in having no content to
    /// measure); a window's content has the window's size and a view on no window size 0.
    /// </summary>
    public class View : Java.Lang.Object
    {
        private ViewStates _Visibility = ViewStates.Visible;

        /// <summary>
        /// Creates a view in the given context.
        /// </summary>
        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Creates a view from a layout element's attributes.
        /// </summary>
        public View(Context context, IAttributeSet attrs)
            : this(context)
        {
            if (attrs is LayoutAttributes attributes)
            {
                ApplyAttributes(attributes);
            }
        }

        /// <summary>
        /// Raised by PerformClick.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Raised by PerformLongClick; a handler may clear Handled.
        /// </summary>
        public event EventHandler<LongClickEventArgs> LongClick;

        /// <summary>
        /// Raised by DispatchTouchEvent while the view is enabled; a handler may clear Handled.
        /// </summary>
        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>
        /// The context the view was created in.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// The app's resources.
        /// </summary>
        public Resources Resources => Context.Resources;

        /// <summary>
        /// The view's id, or -1 (NO_ID).
        /// </summary>
        public virtual int Id { get; set; } = -1;

        /// <summary>
        /// Any object the app attaches to the view; android:tag gives a string.
        /// </summary>
        public virtual Java.Lang.Object Tag { get; set; }

        /// <summary>
        /// Visible, invisible or gone.
        /// </summary>
        public virtual ViewStates Visibility
        {
            get
            {
                return _Visibility;
            }
            set
            {
                _Visibility = value;
            }
        }

        /// <summary>
        /// Whether the view reacts to the user.
        /// </summary>
        public virtual bool Enabled { get; set; } = true;

        /// <summary>
        /// Whether the view is selected.
        /// </summary>
        public virtual bool Selected { get; set; }

        /// <summary>
        /// Whether the view is pressed.
        /// </summary>
        public virtual bool Pressed { get; set; }

        /// <summary>
        /// Whether the screen stays on while the view is shown.
        /// </summary>
        public bool KeepScreenOn { get; set; }

        /// <summary>
        /// The background drawable, or null.
        /// </summary>
        public Drawable Background { get; set; }

        /// <summary>
        /// How the parent lays the view out.
        /// </summary>
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>
        /// The width the last Measure gave.
        /// </summary>
        public int MeasuredWidth { get; private set; }

        /// <summary>
        /// The height the last Measure gave.
        /// </summary>
        public int MeasuredHeight { get; private set; }

        /// <summary>
        /// The laid-out width.
        /// </summary>
        public int Width => LaidOutSize(true);

        /// <summary>
        /// The laid-out height.
        /// </summary>
        public int Height => LaidOutSize(false);

        /// <summary>
        /// The vertical scroll offset.
        /// </summary>
        public int ScrollY { get; private set; }

        /// <summary>
        /// The horizontal scroll offset.
        /// </summary>
        internal int ScrollX { get; private set; }

        /// <summary>
        /// The view group that holds the view, or null.
        /// </summary>
        internal ViewGroup ParentView { get; set; }

        /// <summary>
        /// Sets the background drawable.
        /// </summary>
        public void SetBackgroundDrawable(Drawable background)
        {
            Background = background;
        }

        /// <summary>
        /// Sets a plain colour as the background.
        /// </summary>
        public virtual void SetBackgroundColor(Color color)
        {
            Background = new Drawable("#" + color.ToArgb().ToString("X8"));
        }

        /// <summary>
        /// Measures the view: the size the spec gives, or 0 for an unspecified spec, as the
        /// stand-in's views have no content of their own to measure.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredWidth = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(widthMeasureSpec);
            MeasuredHeight = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(heightMeasureSpec);
        }

        /// <summary>
        /// Scrolls to the position.
        /// </summary>
        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        /// <summary>
        /// Scrolls by the amounts.
        /// </summary>
        public void ScrollBy(int x, int y)
        {
            ScrollTo(ScrollX + x, ScrollY + y);
        }

        /// <summary>
        /// Gives the view the focus; returns true.
        /// </summary>
        public bool RequestFocus()
        {
            return true;
        }

        /// <summary>
        /// The view itself or the first descendant with the id, or null.
        /// </summary>
        public View FindViewById(int id)
        {
            return id == -1 ? null : FindViewTraversal(id);
        }

        /// <summary>
        /// The view with the id as the given type, or null; throws InvalidCastException when the
        /// view is of another type.
        /// </summary>
        public T FindViewById<T>(int id)
            where T : View
        {
            return (T)FindViewById(id);
        }

        /// <summary>
        /// Calls the Click handlers; true when there were any. Like Android, it does not check
        /// Enabled; the host does before acting for the user.
        /// </summary>
        public virtual bool PerformClick()
        {
            EventHandler handlers = Click;
            if (handlers == null)
            {
                return false;
            }
            handlers(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Calls the LongClick handlers; true when one of them left Handled set.
        /// </summary>
        public virtual bool PerformLongClick()
        {
            EventHandler<LongClickEventArgs> handlers = LongClick;
            if (handlers == null)
            {
                return false;
            }
            LongClickEventArgs args = new LongClickEventArgs(true);
            handlers(this, args);
            return args.Handled;
        }

        /// <summary>
        /// Delivers a touch: the Touch handlers get it while the view is enabled; when none
        /// handles it, a press sets Pressed and a release clears it and performs a click.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            EventHandler<TouchEventArgs> handlers = Touch;
            if (Enabled && handlers != null)
            {
                TouchEventArgs args = new TouchEventArgs(true, e);
                handlers(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            if (!Enabled)
            {
                return false;
            }
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    Pressed = true;
                    break;
                case MotionEventActions.Up:
                    Pressed = false;
                    PerformClick();
                    break;
                case MotionEventActions.Cancel:
                    Pressed = false;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Prepares the drawing cache; nothing to do in the stand-in.
        /// </summary>
        public void BuildDrawingCache(bool autoScale)
        {
        }

        /// <summary>
        /// The view's drawing: a bitmap of its laid-out size; null for a view of size 0, as on
        /// Android.
        /// </summary>
        public Bitmap GetDrawingCache(bool autoScale)
        {
            if (Width <= 0 || Height <= 0)
            {
                return null;
            }
            Bitmap bitmap = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
            bitmap.Drawing = Drawing;
            return bitmap;
        }

        /// <summary>
        /// What the view draws, as text, or null; a plain view draws nothing.
        /// </summary>
        internal virtual string Drawing => null;

        private int LaidOutSize(bool width)
        {
            ViewGroup.LayoutParams parameters = LayoutParameters;
            int size = parameters == null ? ViewGroup.LayoutParams.MatchParent : width ? parameters.Width : parameters.Height;
            if (size > 0 || (size == 0 && !parameters.Weighted))
            {
                return size;
            }
            if (ParentView != null)
            {
                return ParentView.LaidOutSize(width);
            }
            Android.App.Dialog dialog = Android.App.ActivityThread.Dialogs.FirstOrDefault(d => d.ContentView == this);
            if (dialog != null && dialog.Window.Width > 0)
            {
                return width ? dialog.Window.Width : dialog.Window.Height;
            }
            bool content = dialog != null || Android.App.ActivityThread.Activities.Any(a => a.Content == this);
            return !content ? 0 : width ? Resources.DisplayMetrics.WidthPixels : Resources.DisplayMetrics.HeightPixels;
        }

        /// <summary>
        /// The view itself when it has the id; view groups search their children too.
        /// </summary>
        internal virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>
        /// Takes the common attributes of a layout element: id, tag, visibility and enabled.
        /// </summary>
        internal virtual void ApplyAttributes(LayoutAttributes attributes)
        {
            int id = attributes.GetId("id");
            if (id != 0)
            {
                Id = id;
            }
            string tag = attributes.GetText("tag");
            if (tag != null)
            {
                Tag = new Java.Lang.String(tag);
            }
            switch (attributes.Get("visibility"))
            {
                case "invisible":
                    Visibility = ViewStates.Invisible;
                    break;
                case "gone":
                    Visibility = ViewStates.Gone;
                    break;
            }
            bool? enabled = attributes.GetBoolean("enabled");
            if (enabled.HasValue)
            {
                Enabled = enabled.Value;
            }
        }

        /// <summary>
        /// Arguments of LongClick.
        /// </summary>
        public class LongClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            /// <summary>
            /// Whether the long click was consumed; set on entry.
            /// </summary>
            public bool Handled { get; set; }
        }

        /// <summary>
        /// Arguments of Touch.
        /// </summary>
        public class TouchEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            /// <summary>
            /// Whether the touch was consumed; set on entry.
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// The touch.
            /// </summary>
            public MotionEvent Event { get; }
        }

        /// <summary>
        /// Packs and unpacks measure specs (mode in the top two bits, size below).
        /// </summary>
        public static class MeasureSpec
        {
            private const int SizeMask = 0x3FFFFFFF;

            /// <summary>
            /// A spec of the size and mode.
            /// </summary>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & SizeMask) | (int)mode;
            }

            /// <summary>
            /// The spec's mode.
            /// </summary>
            internal static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & ~SizeMask);
            }

            /// <summary>
            /// The spec's size.
            /// </summary>
            internal static int GetSize(int measureSpec)
            {
                return measureSpec & SizeMask;
            }
        }
    }
}
