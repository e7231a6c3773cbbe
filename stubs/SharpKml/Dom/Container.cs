// Stand-in for the SharpKml library, written from its callers in CaltaNo: the base of
// Document and Folder.
using System;
using System.Collections.Generic;

namespace SharpKml.Dom
{
    /// <summary>
    /// A feature that holds other features in order.
    /// </summary>
    public abstract class Container : Feature
    {
        private readonly List<Feature> _Features = new List<Feature>();

        internal Container()
        {
        }

        /// <summary>
        /// The child features, in document order.
        /// </summary>
        public IEnumerable<Feature> Features
        {
            get { return _Features.AsReadOnly(); }
        }

        /// <summary>
        /// Appends a child feature.
        /// </summary>
        public void AddFeature(Feature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException(nameof(feature));
            }
            _Features.Add(feature);
        }
    }
}
