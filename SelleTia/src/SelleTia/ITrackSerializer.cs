namespace SelleTia
{
	/// <summary>
	/// Contract for saving and reading tracks from an external source
	/// </summary>
	public interface ITrackSerializer
	{
		/// <summary>
		/// Serialize writes a track and Deserialize reads one back from the same external source.
		/// </summary>
		void Serialize(Track track);

		Track Deserialize();
	}
}
