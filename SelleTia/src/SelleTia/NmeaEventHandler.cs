/*
 * Declares the callback signature taking a sender object and NmeaEventArgs.
 */
namespace SelleTia
{
	public delegate void NmeaEventHandler(object source,NmeaEventArgs e);
}
