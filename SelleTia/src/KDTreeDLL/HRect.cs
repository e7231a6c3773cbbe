/*
 * An axis-aligned box in any number of dimensions, held as a min and a max HPoint with one
 * coordinate per dimension. The constructors store clones of the given bounds, and clone builds
 * its copy through one of them. closest clamps a point into the box, infiniteHRect gives a box
 * that holds every finite point, intersection returns the overlap or null, and area multiplies the
 * side lengths.
 */
using System;

namespace KDTreeDLL
{
    internal class HRect
    {
        public HPoint min,max;
        protected HRect(int ndims)
        {
            min = new HPoint(ndims);
            max = new HPoint(ndims);
        }
        protected HRect(HPoint vmin, HPoint vmax)
        {
            min = (HPoint)vmin.clone();
            max = (HPoint)vmax.clone();
        }
        public object clone()
        {
            return new HRect(min, max);
        }

        /*  From the definition of Euclidean distance, the closest point in
         * rectangle r to point t is:
         * (x1, y1, ..., xn, yn) such that
         * xi = min[i] if t.coord[i] <= min[i]
         * xi = max[i] if t.coord[i] >= max[i]
         * xi = t.coord[i] otherwise
         */
        public HPoint closest(HPoint t)
        {
            // Each coordinate is clamped into [min, max]: for a box from (0,0) to (2,2), t = (3,1)
            // gives (2,1). The loop runs over t's dimensions, so t must not have more coordinates
            // than the box.
            var p = new HPoint(t.coord.Length);
            for (int i = 0; i < t.coord.Length; ++i)
            {
                if (t.coord[i] <= min.coord[i])
                    p.coord[i] = min.coord[i];
                else if (t.coord[i] >= max.coord[i])
                    p.coord[i] = max.coord[i];
                else
                    p.coord[i] = t.coord[i];
            }
            return p;
        } 

        public static HRect infiniteHRect(int d)
        {
            var vmin = new HPoint(d);
            var vmax = new HPoint(d);
            for (int i = 0; i < d; ++i)
            {
                vmin.coord[i] = double.NegativeInfinity;
                vmax.coord[i] = double.PositiveInfinity;
            }
            return new HRect(vmin, vmax);
        }

        protected HRect intersection(HRect r)
        {
            var newmin = new HPoint(min.coord.Length);
            var newmax = new HPoint(min.coord.Length);
            for (int i = 0; i < min.coord.Length; ++i)
            {
                newmin.coord[i] = Math.Max(min.coord[i], r.min.coord[i]);
                newmax.coord[i] = Math.Min(max.coord[i], r.max.coord[i]);
                // A zero-width overlap also counts as none: [0,1] and [1,2] give 1 >= 1 and null,
                // while [0,2] and [1,3] give [1,2].
                if (newmin.coord[i] >= newmax.coord[i])
                {
                    return null;
                }
            }
            return new HRect(newmin, newmax);
        }

        protected double area()
        {
            double a = 1.0;

            // Infinite bounds make the product infinite, and with zero dimensions it stays 1.0.
            for (int i = 0; i < min.coord.Length; ++i)
                a *= (max.coord[i] - min.coord[i]);
            return a;
        }
        public string toString()
        {
            return min?.ToString() + "\n" + max?.ToString() + "\n";
        }

    } /* HRect */
}
