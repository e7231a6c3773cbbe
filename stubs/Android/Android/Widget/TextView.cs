// Stand-in for the Android platform: Android.Widget.TextView of Mono.Android.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A view that shows text. Every change of the text raises TextChanged, as Android calls
    /// its text watchers.
    /// </summary>
    public class TextView : View
    {
        private string _Text = string.Empty;

        /// <summary>
        /// Creates an empty text view.
        /// </summary>
        public TextView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a text view from a layout element (android:text).
        /// </summary>
        public TextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Raised after each change of the text.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// The text; setting it raises TextChanged.
        /// </summary>
        public virtual string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                string old = _Text;
                _Text = value ?? string.Empty;
                OnTextChanged(0, old.Length, _Text.Length);
            }
        }

        /// <summary>
        /// The number of laid-out lines: 0, as the stand-in never lays text out.
        /// </summary>
        public int LineCount => 0;

        /// <summary>
        /// The text's layout: null, as the stand-in never lays text out.
        /// </summary>
        public Layout Layout => null;

        /// <summary>
        /// The text colour as ARGB.
        /// </summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        /// <summary>
        /// How the text scrolls.
        /// </summary>
        public IMovementMethod MovementMethod { get; set; }

        /// <summary>
        /// Sets the text to a string resource.
        /// </summary>
        public void SetText(int resid)
        {
            Text = Resources.GetString(resid);
        }

        /// <summary>
        /// Adds text at the end; raises TextChanged.
        /// </summary>
        public void Append(string text)
        {
            int start = _Text.Length;
            _Text += text ?? string.Empty;
            OnTextChanged(start, 0, _Text.Length - start);
        }

        /// <summary>
        /// Sets the text colour.
        /// </summary>
        public void SetTextColor(Color color)
        {
            CurrentTextColor = color.ToArgb();
        }

        /// <summary>
        /// Takes android:text besides the common attributes.
        /// </summary>
        internal override void ApplyAttributes(LayoutAttributes attributes)
        {
            base.ApplyAttributes(attributes);
            string text = attributes.GetText("text");
            if (text != null)
            {
                Text = text;
            }
        }

        private void OnTextChanged(int start, int before, int after)
        {
            TextChanged?.Invoke(this, new TextChangedEventArgs(_Text, start, before, after));
        }
    }
}
