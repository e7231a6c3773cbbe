/*
 * Polygon kinds whose values equal their vertex counts; None is zero.
 */
namespace VelbeTra.SmartSlope
{
	public enum PolygonType
	{
		None=0,
		Triangle=3,
		Quadliteral=4
	}
}
