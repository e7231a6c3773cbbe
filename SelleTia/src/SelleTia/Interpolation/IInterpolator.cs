namespace SelleTia.Interpolation
{
	/// <summary>
	/// Contract for interpolating a value at an arbitrary Coordinate point
	/// given a set of sample points
	/// </summary>
	public interface IInterpolator<T>
	{
		T GetValue(Coordinates point);

		/// <summary>
		/// GetValue yields a single estimate at the point; GetValues yields several estimates for
		/// it.
		/// </summary>
		T[] GetValues(Coordinates point);
	}
}
