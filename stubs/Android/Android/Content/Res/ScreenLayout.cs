// Stand-in for the Android platform: Android.Content.Res.ScreenLayout of Mono.Android.
using System;

namespace Android.Content.Res
{
    /// <summary>
    /// Bits of Configuration.ScreenLayout; the values are Android's.
    /// </summary>
    [Flags]
    public enum ScreenLayout
    {
        /// <summary>
        /// A small screen.
        /// </summary>
        SizeSmall = 1,

        /// <summary>
        /// A phone-sized screen.
        /// </summary>
        SizeNormal = 2,

        /// <summary>
        /// A tablet-sized screen.
        /// </summary>
        SizeLarge = 3,

        /// <summary>
        /// A very large screen.
        /// </summary>
        SizeXlarge = 4,

        /// <summary>
        /// The bits that hold the size.
        /// </summary>
        SizeMask = 15
    }
}
