// Stand-in for the Android platform: Android.Widget.CompoundButton of Mono.Android.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A button with a checked state. Setting Checked to a new value raises CheckedChange; a
    /// click toggles the state before the Click handlers run, as on Android.
    /// </summary>
    public abstract class CompoundButton : Button
    {
        private bool _Checked;

        /// <summary>
        /// Creates an unchecked button.
        /// </summary>
        protected CompoundButton(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a button from a layout element (android:checked).
        /// </summary>
        protected CompoundButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Raised when the checked state changes.
        /// </summary>
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// The checked state; a change raises CheckedChange.
        /// </summary>
        public virtual bool Checked
        {
            get
            {
                return _Checked;
            }
            set
            {
                if (_Checked == value)
                {
                    return;
                }
                _Checked = value;
                OnCheckedStateChanged();
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        /// <summary>
        /// Inverts the checked state.
        /// </summary>
        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        /// <summary>
        /// Toggles the state, then calls the Click handlers.
        /// </summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        /// <summary>
        /// Called after the state changed, before CheckedChange.
        /// </summary>
        internal virtual void OnCheckedStateChanged()
        {
        }

        /// <summary>
        /// Takes android:checked besides the text attributes.
        /// </summary>
        internal override void ApplyAttributes(LayoutAttributes attributes)
        {
            base.ApplyAttributes(attributes);
            bool? isChecked = attributes.GetBoolean("checked");
            if (isChecked.HasValue)
            {
                Checked = isChecked.Value;
            }
        }

        /// <summary>
        /// Arguments of CheckedChange.
        /// </summary>
        public class CheckedChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            /// <summary>
            /// The new state.
            /// </summary>
            public bool IsChecked { get; }
        }
    }
}
