/*
 * Each unit carries a short display label; Inches, Meters and METERS reuse earlier members'
 * values, so they are aliases rather than separate units.
 */
using System;

namespace SelleTia
{
	/// <summary>
	/// Representation of distance units for user-input fields
	/// </summary>
	[Serializable]
	public enum DistanceUnits
	{
		[EnumDisplayName("(Not specified)")]
		None = 0,

		[EnumDisplayName("mm")]
		Millimeter = 2,

		[EnumDisplayName("cm")]
		Centimeter = 4,

		[EnumDisplayName("in")]
		Inch = 6,

		/// <summary>
		/// Has the same value as Inch (6), so comparisons treat both as one unit.
		/// </summary>
		[EnumDisplayName("in")]
		Inches = Inch,

		[EnumDisplayName("ft")]
		Feet = 8,

		[EnumDisplayName("m")]
		Meter = 10,

		[EnumDisplayName("m")]
		Meters = Meter,

		[EnumDisplayName("m")]
		METERS = Meter,

		[EnumDisplayName("km")]
		Kilometer = 12,

		[EnumDisplayName("mi")]
		Mile = 14
	}
}
