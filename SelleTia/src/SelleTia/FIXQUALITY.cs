using System;

namespace SelleTia
{
	/// <summary>
	/// Representation of Fix Quality of GGA Nmea String
	/// </summary>
	[Serializable]
	public enum FIXQUALITY
	{
		/// <summary>
		/// Numbers follow the GGA fix quality field, so casting the parsed digit maps directly.
		/// </summary>
		Invalid = 0,
		GPS_Fix = 1,
		DGPS_Fix = 2,
		PPS_Fix = 3,
		RTK = 4,
		Float_RTK = 5,
		DeadReck = 6,
		MAN_Mode = 7,
		SIM_Mode = 8,
		Error = 9,
		Undefined = 10,
		FIX_RTK = RTK,
		RTKFixed = RTK,
		gps = GPS_Fix,
		differential = DGPS_Fix,
		ppp = PPS_Fix,
		rtk = RTK,
		floatrtk = Float_RTK,
		dr = DeadReck
	}
}
