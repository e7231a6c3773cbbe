using Android.Content;
using SelleTia;
using SelleTia.Interpolation;
using Android.Graphics;
using Android.Gms.Maps.Model;
using System.Collections.Generic;

namespace CaltaNo
{
    /// <summary>
    /// Interface for classes that contain a map that needs to interact with CaltaNo
    /// </summary>
    public interface IMap
    {
        /// <summary>
        /// Draws the marker.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="position">The position.</param>
        /// <param name="rotation">The rotation.</param>
        /// <param name="resourceId">The resource identifier.</param>
        void DrawMarker(string title, string description, Coordinates position, float rotation, int resourceId);
        /// <summary>
        /// Draws the marker.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="position">The position.</param>
        /// <param name="rotation">The rotation.</param>
        /// <param name="icon">The icon.</param>
        void DrawMarker(string title, string description, Coordinates position, float rotation, BitmapDescriptor icon);
        /// <summary>
        /// Draws the track.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="color">The color.</param>
        void DrawTrack(Coordinates position, Color color);
        /// <summary>
        /// Draws a whole coordinate list in one call, where the other overload takes a single
        /// position. DrawWideTrack is marked obsolete in favour of this method, and implementers
        /// still have to provide it.
        /// </summary>
        void DrawTrack(List<Coordinates> coordinates, Color color);
        /// <summary>
        /// Flies to.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="zoomLevel">The zoom level.</param>
        void FlyTo(Coordinates position, float zoomLevel);

        /// <summary>
        /// Draws the wide track.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="color">The color.</param>
        [System.Obsolete("Test, use DrawTrack")]
        void DrawWideTrack(List<Coordinates> position, Color color);
        /// <summary>
        /// Clears the markers.
        /// </summary>
        void ClearMarkers();
        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();
    }
}
