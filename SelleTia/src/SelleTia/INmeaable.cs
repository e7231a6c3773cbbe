/*
 * Lets a type expose a Nmea instance through a read-only property.
 */
namespace SelleTia
{
	public interface INmeaable
	{
		Nmea Nmea{get;}
	}
}
