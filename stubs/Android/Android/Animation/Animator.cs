// Stand-in for the Android platform: Android.Animation.Animator of Mono.Android.
using System;

namespace Android.Animation
{
    /// <summary>
    /// Base of animations.
    /// </summary>
    public abstract class Animator : Java.Lang.Object
    {
        /// <summary>
        /// Creates the animation.
        /// </summary>
        protected Animator()
        {
        }

        /// <summary>
        /// Raised on the UI thread when the animation has ended.
        /// </summary>
        public event EventHandler AnimationEnd;

        /// <summary>
        /// Starts the animation.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Raises AnimationEnd.
        /// </summary>
        internal void RaiseAnimationEnd()
        {
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
    }
}
