/*
 * Sends analytics events and exceptions to one logger taken from the app's shared log provider.
 * Events are logged at Info and exceptions at Error with the exception attached, and both add any
 * extra key=value pairs to the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Logging;
using SelleTia;

namespace CaltaNo
{
    /// <summary>
    /// Writes the app's events and exceptions to the rolling log in the app's log folder.
    /// </summary>
    public class AnalyticsLogger : IAnalyticsLogger
    {
        private readonly ILog _Log;

        public AnalyticsLogger()
        {
            _Log = App.LogProvider.GetLogger<AnalyticsLogger>();
        }

        public void LogException(Exception ex, IDictionary<string, string> additionalInfo = null)
        {
            _Log.Error(Describe(ex.Message, additionalInfo), ex);
        }

        public void LogEvent(string eventName, IDictionary<string, string> additionalInfo = null)
        {
            _Log.Info(Describe(eventName, additionalInfo));
        }

        private static string Describe(string text, IDictionary<string, string> additionalInfo)
        {
            // With "Saved" and {a=1, b=2} the message is "Saved a=1, b=2"; null leaves the text
            // alone, while an empty dictionary adds a trailing space.
            return additionalInfo == null ? text : text + " " + string.Join(", ", additionalInfo.Select(i => i.Key + "=" + i.Value));
        }
    }
}
