namespace CalmeRo
{
    public static partial class Utility
    {
        /// <summary>
        /// Helpers for delegates, brought in with using static by the app's screens.
        /// </summary>
        public static class FunctionExtensions
        {
        }
    }
}
