// Stand-in for the Android platform: Android.Content.IntentFilter of Mono.Android.
namespace Android.Content
{
    /// <summary>
    /// Selects the broadcasts of one action for a receiver.
    /// </summary>
    public class IntentFilter
    {
        private readonly string _Action;

        /// <summary>
        /// Creates a filter that matches the given action.
        /// </summary>
        public IntentFilter(string action)
        {
            _Action = action;
        }

        /// <summary>
        /// True when the filter's action is the given one.
        /// </summary>
        internal bool MatchesAction(string action)
        {
            return _Action == action;
        }
    }
}
