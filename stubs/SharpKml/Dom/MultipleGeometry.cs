// Stand-in for the SharpKml library, written from its callers in CaltaNo: the
// MultiGeometry element.
using System;
using System.Collections.Generic;

namespace SharpKml.Dom
{
    /// <summary>
    /// Several geometries that belong to one placemark; they may nest.
    /// </summary>
    public sealed class MultipleGeometry : Geometry
    {
        private readonly List<Geometry> _Geometry = new List<Geometry>();

        /// <summary>
        /// The child geometries, in document order.
        /// </summary>
        public IEnumerable<Geometry> Geometry
        {
            get { return _Geometry.AsReadOnly(); }
        }

        /// <summary>
        /// Appends a child geometry.
        /// </summary>
        public void AddGeometry(Geometry geometry)
        {
            if (geometry == null)
            {
                throw new ArgumentNullException(nameof(geometry));
            }
            _Geometry.Add(geometry);
        }
    }
}
