// Stand-in for the Android platform: Android.Widget.ProgressBar of Mono.Android.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Shows progress between 0 and Max.
    /// </summary>
    public class ProgressBar : View
    {
        private int _Max = 100;
        private int _Progress;

        /// <summary>
        /// Creates a progress bar at 0 of 100.
        /// </summary>
        public ProgressBar(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a progress bar from a layout element (android:max, android:progress).
        /// </summary>
        public ProgressBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The upper bound; lowering it below the progress lowers the progress.
        /// </summary>
        public int Max
        {
            get
            {
                return _Max;
            }
            set
            {
                _Max = value < 0 ? 0 : value;
                if (_Progress > _Max)
                {
                    SetProgressInternal(_Max, false);
                }
            }
        }

        /// <summary>
        /// The progress, kept within 0 and Max.
        /// </summary>
        public int Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                SetProgressInternal(value, false);
            }
        }

        /// <summary>
        /// Sets the progress, clamped to 0..Max, and reports a change.
        /// </summary>
        internal void SetProgressInternal(int progress, bool fromUser)
        {
            int clamped = progress < 0 ? 0 : progress > _Max ? _Max : progress;
            if (clamped == _Progress)
            {
                return;
            }
            _Progress = clamped;
            OnProgressRefresh(fromUser);
        }

        /// <summary>
        /// Called after the progress changed.
        /// </summary>
        internal virtual void OnProgressRefresh(bool fromUser)
        {
        }

        /// <summary>
        /// Takes android:max and android:progress besides the common attributes.
        /// </summary>
        internal override void ApplyAttributes(LayoutAttributes attributes)
        {
            base.ApplyAttributes(attributes);
            Max = attributes.GetInteger("max") ?? Max;
            Progress = attributes.GetInteger("progress") ?? Progress;
        }
    }
}
