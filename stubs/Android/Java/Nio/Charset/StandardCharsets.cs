// Stand-in for the Android platform: java.nio.charset.StandardCharsets as Mono.Android binds it.
namespace Java.Nio.Charset
{
    /// <summary>
    /// The charsets every Java platform has.
    /// </summary>
    public static class StandardCharsets
    {
        /// <summary>
        /// UTF-8, without a byte order mark.
        /// </summary>
        public static Charset Utf8 { get; } = new Charset(new System.Text.UTF8Encoding(false));
    }
}
