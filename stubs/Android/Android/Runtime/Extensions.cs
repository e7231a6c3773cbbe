// Stand-in for the Android platform: Android.Runtime.Extensions of Mono.Android.
namespace Android.Runtime
{
    /// <summary>
    /// Conversions between bound Java types.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The object as the given bound type; throws InvalidCastException when it is not one.
        /// </summary>
        public static TResult JavaCast<TResult>(this Java.Lang.Object instance)
            where TResult : class
        {
            return instance == null ? null : (TResult)(object)instance;
        }
    }
}
