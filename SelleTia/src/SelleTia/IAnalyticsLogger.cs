using System;
using System.Collections.Generic;
namespace SelleTia
{
	/// <summary>
	/// Methods to log data to an external log or logging service
	/// </summary>
	public interface IAnalyticsLogger
	{
		/// <summary>
		/// additionalInfo is optional and may be null; implementations must accept that.
		/// </summary>
		void LogException(Exception ex, IDictionary<string, string> additionalInfo = null);

		void LogEvent(string eventName, IDictionary<string, string> additionalInfo = null);
	}
}
