// Stand-in for the Android platform: Android.App.Dialog of Mono.Android.
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A window over the activity. While shown it is among the activity thread's open dialogs,
    /// which the host lists and acts on.
    /// </summary>
    public class Dialog : Java.Lang.Object
    {
        /// <summary>
        /// Creates a dialog in the context.
        /// </summary>
        public Dialog(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Raised when the dialog is dismissed.
        /// </summary>
        internal event EventHandler DismissedInternally;

        /// <summary>
        /// The context the dialog was created in.
        /// </summary>
        internal Context Context { get; }

        /// <summary>
        /// The dialog's window.
        /// </summary>
        public Window Window { get; } = new Window();

        /// <summary>
        /// True while shown.
        /// </summary>
        internal bool IsShowing { get; private set; }

        /// <summary>
        /// The title, or null.
        /// </summary>
        internal string Title { get; private set; }

        /// <summary>
        /// The content view, or null.
        /// </summary>
        internal View ContentView { get; private set; }

        /// <summary>
        /// Sets the title.
        /// </summary>
        public void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public void Show()
        {
            IsShowing = true;
            ActivityThread.AddDialog(this);
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public void Dismiss()
        {
            bool wasOpen = IsShowing || System.Linq.Enumerable.Contains(ActivityThread.Dialogs, this);
            IsShowing = false;
            ActivityThread.RemoveDialog(this);
            if (wasOpen)
            {
                DismissedInternally?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Makes the view the dialog's content.
        /// </summary>
        internal void SetContentView(View view)
        {
            ContentView = view;
        }

        /// <summary>
        /// Hides the dialog without dismissing it.
        /// </summary>
        internal void Hide()
        {
            IsShowing = false;
            ActivityThread.RemoveDialog(this);
        }
    }
}
