/*
 * An obsolete list of Waypoint that keeps each waypoint's leg values toward the next waypoint in
 * step with the list. Add updates only the waypoint that was last, while Insert, RemoveAt, Remove
 * and the indexer setter recompute every leg through Update. Clear only empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelleTia
{
    /// <summary>
    /// Use PointCollection instead
    /// </summary>
    [Obsolete("Use PointCollection instead")]
    public class Waypoints : IList<Waypoint>
    {
        List<Waypoint> _Waypoints = new List<Waypoint>();

        public Waypoints()
        {
            _Waypoints = new List<Waypoint>();
        }

        public int IndexOf(Waypoint item)
        {
            return _Waypoints.IndexOf(item);
        }

        public void Insert(int index, Waypoint item)
        {
            _Waypoints.Insert(index, item);
            Update();
        }

        public void RemoveAt(int index)
        {
            _Waypoints.RemoveAt(index);
            Update();
        }

        public Waypoint this[int index]
        {
            get
            {
                return _Waypoints[index];
            }
            set
            {
                // Replacing a waypoint recomputes all legs so its predecessor points to the new
                // position.
                _Waypoints[index] = value;
                Update();
            }
        }

        /// <summary>
        /// Only the previous last waypoint needs new leg values, so Add avoids a full pass.
        /// </summary>
        public void Add(Waypoint item)
        {
            if (_Waypoints.Count > 0)
               _Waypoints.Last().Update(item.Position);
            

            _Waypoints.Add(item);
        }

        public void Clear()
        {
            _Waypoints.Clear();
        }

        public bool Contains(Waypoint item)
        {
            return _Waypoints.Contains(item);
        }

        public void CopyTo(Waypoint[] array, int arrayIndex)
        {
            _Waypoints.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get 
            {
                return _Waypoints.Count;
            }
        }

        public bool IsReadOnly
        {
            get 
            {
               return false;
            }
        }

        public bool Remove(Waypoint item)
        {
            // Legs are recomputed even when the item was not found.
            bool success = _Waypoints.Remove(item);
            Update();
            return success;
        }

        public IEnumerator<Waypoint> GetEnumerator()
        {
            return _Waypoints.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _Waypoints.GetEnumerator();
        }

        /// <summary>
        /// Every waypoint but the last is updated from its successor, and the final waypoint's leg
        /// values are left as they were.
        /// </summary>
        private void Update()
        {
            // Iterate through waypoints to assemble delta altitudes and distances.
            for (int i = 0; i < _Waypoints.Count; i++)
            {
                if (i < _Waypoints.Count -1)
                {
                    _Waypoints[i].Update(_Waypoints[i + 1].Position);
                }
            }
        }
    }
}
