// Stand-in for the Android platform: Android.Speech.Tts.TextToSpeech of Mono.Android.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Speech.Tts
{
    /// <summary>
    /// Speaks text: each Speak prints one line "speak: TEXT" on standard output. The engine is
    /// ready at once; the listener hears so on the UI thread.
    /// </summary>
    public class TextToSpeech : Java.Lang.Object
    {
        /// <summary>
        /// Starts the engine; the listener's OnInit follows on the UI thread with Success.
        /// </summary>
        public TextToSpeech(Context context, IOnInitListener listener, string engine)
        {
            if (listener != null)
            {
                Looper.MainLooper.Post(() => listener.OnInit(OperationResult.Success), 0);
            }
        }

        /// <summary>
        /// Sets the language; every language is available.
        /// </summary>
        public LanguageAvailableResult SetLanguage(Java.Util.Locale loc)
        {
            return LanguageAvailableResult.CountryAvailable;
        }

        /// <summary>
        /// Speaks the text: prints its line.
        /// </summary>
        public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params)
        {
            Console.WriteLine("speak: " + text);
            return OperationResult.Success;
        }

        /// <summary>
        /// Told when the engine is ready.
        /// </summary>
        public interface IOnInitListener
        {
            /// <summary>
            /// Called with the outcome of starting the engine.
            /// </summary>
            void OnInit([GeneratedEnum] OperationResult status);
        }
    }
}
