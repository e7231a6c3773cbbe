// Stand-in for the Android platform: java.io.Reader as Mono.Android binds it.
namespace Java.IO
{
    /// <summary>
    /// A source of characters, backed by a .NET TextReader.
    /// </summary>
    public abstract class Reader : Java.Lang.Object
    {
        /// <summary>
        /// Creates a reader over the given text reader.
        /// </summary>
        internal Reader(System.IO.TextReader text)
        {
            Text = text;
        }

        /// <summary>
        /// Where the characters come from.
        /// </summary>
        internal System.IO.TextReader Text { get; }

        /// <summary>
        /// Closes the reader and its source.
        /// </summary>
        public virtual void Close()
        {
            Text.Dispose();
        }

        /// <summary>
        /// Closes the reader when disposed, as a Java try-with-resources does.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }
    }
}
