// Stand-in for the SharpKml library, written from its callers in CaltaNo: the
// coordinates element.
using System;
using System.Collections;
using System.Collections.Generic;
using SharpKml.Base;

namespace SharpKml.Dom
{
    /// <summary>
    /// The positions of a line or ring, in order.
    /// </summary>
    public sealed class CoordinateCollection : Element, IEnumerable<Vector>
    {
        private readonly List<Vector> _Points = new List<Vector>();

        /// <summary>
        /// How many positions the collection holds.
        /// </summary>
        public int Count
        {
            get { return _Points.Count; }
        }

        /// <summary>
        /// Appends a position.
        /// </summary>
        public void Add(Vector item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            _Points.Add(item);
        }

        /// <summary>
        /// The positions in order.
        /// </summary>
        public IEnumerator<Vector> GetEnumerator()
        {
            return _Points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
