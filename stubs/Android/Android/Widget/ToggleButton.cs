// Stand-in for the Android platform: Android.Widget.ToggleButton of Mono.Android.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A button that stays on or off; its text follows the state (android:textOn and
    /// android:textOff, "ON" and "OFF" by default).
    /// </summary>
    public class ToggleButton : CompoundButton
    {
        private string _TextOn = "ON";
        private string _TextOff = "OFF";

        /// <summary>
        /// Creates a toggle button that is off.
        /// </summary>
        public ToggleButton(Context context)
            : base(context)
        {
            Text = _TextOff;
        }

        /// <summary>
        /// Creates a toggle button from a layout element.
        /// </summary>
        public ToggleButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Text = Checked ? _TextOn : _TextOff;
        }

        /// <summary>
        /// Shows the text of the new state.
        /// </summary>
        internal override void OnCheckedStateChanged()
        {
            Text = Checked ? _TextOn : _TextOff;
        }

        /// <summary>
        /// Takes android:textOn and android:textOff besides the other attributes.
        /// </summary>
        internal override void ApplyAttributes(LayoutAttributes attributes)
        {
            _TextOn = attributes.GetText("textOn") ?? _TextOn;
            _TextOff = attributes.GetText("textOff") ?? _TextOff;
            base.ApplyAttributes(attributes);
        }
    }
}
