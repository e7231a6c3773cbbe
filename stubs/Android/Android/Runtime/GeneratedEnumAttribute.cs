// Stand-in for the Android platform: Android.Runtime.GeneratedEnumAttribute of Mono.Android.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Marks a parameter or return value whose enum type the binding generated from Java ints.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
