// Stand-in for the Android platform: Android.Views.ViewGroup of Mono.Android.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// A view that holds child views in order.
    /// </summary>
    public abstract class ViewGroup : View
    {
        private readonly List<View> _Children = new List<View>();

        /// <summary>
        /// Creates an empty group.
        /// </summary>
        protected ViewGroup(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates an empty group from a layout element's attributes.
        /// </summary>
        protected ViewGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The number of children.
        /// </summary>
        public int ChildCount => _Children.Count;

        /// <summary>
        /// The child at the index, or null.
        /// </summary>
        public View GetChildAt(int index)
        {
            return index >= 0 && index < _Children.Count ? _Children[index] : null;
        }

        /// <summary>
        /// Adds the child last; throws when it already has a parent.
        /// </summary>
        public virtual void AddView(View child)
        {
            AddViewAt(child, -1);
        }

        /// <summary>
        /// Adds the child at the index (-1 for last), giving it wrap-content layout parameters
        /// when it has none.
        /// </summary>
        internal virtual void AddViewAt(View child, int index)
        {
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }
            if (child.ParentView != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            if (child.LayoutParameters == null)
            {
                child.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            }
            child.ParentView = this;
            if (index < 0 || index > _Children.Count)
            {
                _Children.Add(child);
            }
            else
            {
                _Children.Insert(index, child);
            }
        }

        /// <summary>
        /// Removes the child.
        /// </summary>
        internal virtual void RemoveChild(View child)
        {
            if (_Children.Remove(child))
            {
                child.ParentView = null;
            }
        }

        /// <summary>
        /// The group itself or the first descendant with the id, depth first.
        /// </summary>
        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (View child in _Children)
            {
                View found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// How a child wants to be laid out.
        /// </summary>
        public class LayoutParams : Java.Lang.Object
        {
            /// <summary>
            /// As big as the parent.
            /// </summary>
            public const int MatchParent = -1;

            /// <summary>
            /// As big as the content.
            /// </summary>
            public const int WrapContent = -2;

            /// <summary>
            /// Creates the parameters with a width and height in pixels or one of the constants.
            /// </summary>
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            /// <summary>
            /// The width.
            /// </summary>
            public int Width { get; set; }

            /// <summary>
            /// The height.
            /// </summary>
            public int Height { get; set; }

            /// <summary>
            /// Whether the view has a layout_weight, so that a size of 0 takes room from the parent.
            /// </summary>
            internal bool Weighted { get; set; }
        }
    }
}
