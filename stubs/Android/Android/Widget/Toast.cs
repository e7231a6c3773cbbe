// Stand-in for the Android platform: Android.Widget.Toast of Mono.Android.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A short message; showing it prints one line "toast: TEXT" on standard output, TEXT being
    /// the toast's text or, for a custom view, the text of its first text view.
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        private string _Text;

        /// <summary>
        /// Creates an empty toast.
        /// </summary>
        public Toast(Context context)
        {
        }

        /// <summary>
        /// How long the toast shows.
        /// </summary>
        public ToastLength Duration { get; set; }

        /// <summary>
        /// A custom view to show instead of the text.
        /// </summary>
        public View View { get; set; }

        /// <summary>
        /// A toast with the text.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(context) { _Text = text, Duration = duration };
        }

        /// <summary>
        /// Shows the toast: prints its line.
        /// </summary>
        public void Show()
        {
            string text = View != null ? FirstText(View) : _Text;
            Console.WriteLine("toast: " + (text ?? string.Empty));
        }

        private static string FirstText(View view)
        {
            if (view is TextView textView)
            {
                return textView.Text;
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    string text = FirstText(group.GetChildAt(i));
                    if (text != null)
                    {
                        return text;
                    }
                }
            }
            return null;
        }
    }
}
