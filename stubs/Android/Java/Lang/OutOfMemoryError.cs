// Stand-in for the Android platform: java.lang.OutOfMemoryError as Mono.Android binds it.
namespace Java.Lang
{
    /// <summary>
    /// Thrown when the Java heap is exhausted; the stand-in never throws it.
    /// </summary>
    public class OutOfMemoryError : Throwable
    {
    }
}
