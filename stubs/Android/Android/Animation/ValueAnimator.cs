// Stand-in for the Android platform: Android.Animation.ValueAnimator of Mono.Android.
using System;
using Android.OS;

namespace Android.Animation
{
    /// <summary>
    /// Animates a value between numbers. The stand-in's animations take one frame: after Start,
    /// the UI thread sets the final value, raises Update and then AnimationEnd.
    /// </summary>
    public class ValueAnimator : Animator
    {
        private readonly int[] _Values;

        private ValueAnimator(int[] values)
        {
            _Values = values;
            AnimatedValue = Java.Lang.Object.Wrap(values.Length > 0 ? values[0] : 0);
        }

        /// <summary>
        /// Raised on the UI thread for each frame.
        /// </summary>
        public event EventHandler<AnimatorUpdateEventArgs> Update;

        /// <summary>
        /// The current value.
        /// </summary>
        public Java.Lang.Object AnimatedValue { get; private set; }

        /// <summary>
        /// An animation through the integers.
        /// </summary>
        public static ValueAnimator OfInt(params int[] values)
        {
            return new ValueAnimator(values);
        }

        /// <summary>
        /// Queues the animation's one frame and its end on the UI thread.
        /// </summary>
        public override void Start()
        {
            Looper.MainLooper.Post(() =>
            {
                if (_Values.Length > 0)
                {
                    AnimatedValue = Java.Lang.Object.Wrap(_Values[_Values.Length - 1]);
                }
                Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
                RaiseAnimationEnd();
            }, 0);
        }

        /// <summary>
        /// Arguments of Update.
        /// </summary>
        public class AnimatorUpdateEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            /// <summary>
            /// The animation.
            /// </summary>
            public ValueAnimator Animation { get; }
        }
    }
}
