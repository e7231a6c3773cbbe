// Stand-in for the Android platform: Android.Text.Method.IMovementMethod of Mono.Android.
namespace Android.Text.Method
{
    /// <summary>
    /// How a text view moves its cursor and scrolls.
    /// </summary>
    public interface IMovementMethod
    {
    }
}
