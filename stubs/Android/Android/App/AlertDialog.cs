// Stand-in for the Android platform: Android.App.AlertDialog of Mono.Android.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A dialog with a message or view and up to three buttons; a button calls its handler and
    /// then dismisses the dialog, as on Android.
    /// </summary>
    public class AlertDialog : Dialog
    {
        /// <summary>
        /// Which: the positive button.
        /// </summary>
        internal const int ButtonPositive = -1;

        /// <summary>
        /// Which: the negative button.
        /// </summary>
        internal const int ButtonNegative = -2;

        /// <summary>
        /// Which: the neutral button.
        /// </summary>
        internal const int ButtonNeutral = -3;

        private readonly Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> _Buttons = new Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        internal AlertDialog(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// The message, or null.
        /// </summary>
        internal string Message { get; private set; }

        /// <summary>
        /// The buttons' texts by which (-1 positive, -2 negative, -3 neutral).
        /// </summary>
        internal IReadOnlyDictionary<int, string> ButtonTexts
        {
            get
            {
                Dictionary<int, string> texts = new Dictionary<int, string>();
                foreach (KeyValuePair<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> button in _Buttons)
                {
                    texts[button.Key] = button.Value.Key;
                }
                return texts;
            }
        }

        /// <summary>
        /// Presses the button as the user would: its handler runs, then the dialog closes.
        /// </summary>
        internal void PerformButtonClick(int which)
        {
            KeyValuePair<string, EventHandler<DialogClickEventArgs>> button;
            if (_Buttons.TryGetValue(which, out button))
            {
                button.Value?.Invoke(this, new DialogClickEventArgs(which));
            }
            Dismiss();
        }

        /// <summary>
        /// Builds alert dialogs.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            private readonly Context _Context;
            private readonly Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> _Buttons = new Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
            private string _Title;
            private string _Message;
            private View _View;

            /// <summary>
            /// Starts a dialog in the context.
            /// </summary>
            public Builder(Context context)
            {
                _Context = context;
            }

            /// <summary>
            /// Sets the title.
            /// </summary>
            public Builder SetTitle(string title)
            {
                _Title = title;
                return this;
            }

            /// <summary>
            /// Sets the message.
            /// </summary>
            public Builder SetMessage(string message)
            {
                _Message = message;
                return this;
            }

            /// <summary>
            /// Sets a custom view.
            /// </summary>
            public Builder SetView(View view)
            {
                _View = view;
                return this;
            }

            /// <summary>
            /// Adds the positive button.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _Buttons[ButtonPositive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
                return this;
            }

            /// <summary>
            /// Adds the negative button.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _Buttons[ButtonNegative] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
                return this;
            }

            /// <summary>
            /// Adds the neutral button.
            /// </summary>
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _Buttons[ButtonNeutral] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
                return this;
            }

            /// <summary>
            /// Creates the dialog without showing it.
            /// </summary>
            internal AlertDialog Create()
            {
                AlertDialog dialog = new AlertDialog(_Context);
                dialog.SetTitle(_Title);
                dialog.Message = _Message;
                if (_View != null)
                {
                    dialog.SetContentView(_View);
                }
                foreach (KeyValuePair<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> button in _Buttons)
                {
                    dialog._Buttons[button.Key] = button.Value;
                }
                return dialog;
            }

            /// <summary>
            /// Creates and shows the dialog.
            /// </summary>
            public AlertDialog Show()
            {
                AlertDialog dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
