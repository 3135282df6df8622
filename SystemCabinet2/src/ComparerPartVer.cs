/*
 * Orders parts by the midpoint of their x range, using the midpoint of their z range instead when
 * the x midpoints lie within one unit.
 */
using System;
using System.Collections.Generic;


using PlaneComm;

namespace SystemCabinet2
{
   class ComparerPartVer : IComparer<Part>
    {
        public int Compare(Part p1, Part p2)
        {
            // For example, x midpoints 10 and 11 differ by 1, so the z midpoints decide the order.
            if (Math.Abs(((p1.minx + p1.maxx)/2 - (p2.minx + p2.maxx)/2)) <= 1)
            {
                return ((p1.minz + p1.maxz) / 2).CompareTo((p2.minz + p2.maxz) / 2);
            }
            else
            {
                return ((p1.minx + p1.maxx) / 2).CompareTo((p2.minx + p2.maxx) / 2);
            }
        }
    }
}
