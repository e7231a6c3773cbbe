// Stand-in for the Android platform: Android.Text.TextChangedEventArgs of Mono.Android.
using System;
using System.Collections.Generic;

namespace Android.Text
{
    /// <summary>
    /// A change of a text view's text: at Start, BeforeCount characters were replaced by
    /// AfterCount new ones.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        /// <summary>
        /// The whole new text.
        /// </summary>
        public IEnumerable<char> Text { get; }

        /// <summary>
        /// Where the change starts.
        /// </summary>
        public int Start { get; }

        /// <summary>
        /// How many characters were replaced.
        /// </summary>
        public int BeforeCount { get; }

        /// <summary>
        /// How many characters replaced them.
        /// </summary>
        public int AfterCount { get; }
    }
}
