using System;

namespace SelleTia
{
	/// <summary>
	/// Possible measurement systems to display Nmea or headings in
	/// </summary>
	[Serializable]
	public enum MeasurementSystem
	{
		/// <summary>
		/// Imperial is the zero value, so an unset field defaults to it.
		/// </summary>
		Imperial = 0,
		Metric = 1,
		Si = Metric
	}
}
