/*
 * Keeps a list of waypoints in which every element but the last is given the position of the
 * element after it through Waypoint.Update. Add updates only the previous last element, while
 * Insert, Remove, RemoveAt and the indexer setter rerun Update over the whole list. Add and Insert
 * raise ElementAdded with a null sender and null arguments; removals, replacement and Clear raise
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SelleTia
{
    public class ElementCollection<T> : IList<T> where T : Waypoint
    {
        public event EventHandler<EventArgs> ElementAdded;
        private List<T> _Points;

        public ElementCollection()
        {
            _Points = new List<T>();
        }

        public int IndexOf(T item)
        {
            return _Points.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _Points.Insert(index, item);
            Update();
            ElementAdded?.Invoke(null, null);
        }

        public void RemoveAt(int index)
        {
            _Points.RemoveAt(index);
            Update();
        }

        public T this[int index]
        {
            get
            {
                return _Points[index];
            }
            set
            {
                _Points[index] = value;
                Update();
            }
        }

        public void Add(T item)
        {
            if (_Points.Count > 0)
            {
                // Appending changes only the previous last element's neighbour, so a full Update
                // pass is not needed.
                _Points.Last().Update(item.Position);
            }
            _Points.Add(item);
            ElementAdded?.Invoke(null, null);
        }

        public void Clear()
        {
            _Points.Clear();
        }

        public bool Contains(T item)
        {
            return _Points.Contains(item);
        }


        public void CopyTo(T[] array, int arrayIndex)
        {
            _Points.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _Points.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            var sts = _Points.Remove(item);
            // Runs even when the item was not found.
            Update();
            return sts;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _Points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Points.GetEnumerator();
        }

        /// <summary>
        /// Links each element to its successor's position; the last element is not touched, so
        /// after the tail is removed the new last element keeps its earlier neighbour position.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < _Points.Count; i++)
            {
                if (i < _Points.Count - 1)
                {
                    _Points[i].Update(_Points[i + 1].Position);
                }
            }
        }
    }
}
