using SelleTia;
using Java.Util;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaltaNo
{
    /// <summary>
    /// Interface for the Slope Graph
    /// </summary>
    public interface ISlopeGraph
    {
        /// <summary>
        /// Gets or sets the target profile.
        /// </summary>
        /// <value>The target profile.</value>
        List<PointD> TargetProfile { get; set; }
        /// <summary>
        /// Gets or sets the terrain profile.
        /// </summary>
        /// <value>The terrain profile.</value>
        List<PointD> TerrainProfile { get; set; }
        /// <summary>
        /// Gets or sets the track.
        /// </summary>
        /// <value>The track.</value>
        List<Coordinates> Track { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
        bool IsInit { get; set; }
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();
        /// <summary>
        /// Updates the marker.
        /// </summary>
        /// <param name="position">The position.</param>
        Task UpdateMarker(Coordinates position);
        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();
    }
}
