/*
 * Flags enum whose power-of-two values combine bitwise; None is zero.
 */
using System;

namespace VelbeTra.SmartSlope
{
	[Flags]
	public enum PolygonSegmentPosition
	{
		None=0,
		Above=1,
		Below=2,
		Intersects=4,
		Crosses=8
	}
}
