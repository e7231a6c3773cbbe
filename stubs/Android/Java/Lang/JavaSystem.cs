// Stand-in for the Android platform: java.lang.System as Mono.Android binds it (JavaSystem).
namespace Java.Lang
{
    /// <summary>
    /// The Java runtime's system functions.
    /// </summary>
    public static class JavaSystem
    {
        /// <summary>
        /// Ends the process with the given status.
        /// </summary>
        public static void Exit(int status)
        {
            System.Console.Out.Flush();
            System.Environment.Exit(status);
        }
    }
}
