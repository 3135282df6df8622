/*
 * Mutable 3D point with value equality and a total ordering on X, then Y, then Z. Add and Clone
 * return new points, so a shared original stays untouched.
 */
using System;

namespace CommModel
{
    /// <summary>
    /// 三维点。可变的类；Equals 按坐标值比较；排序先 X，再 Y，再 Z（Maths.IsPointsColine 用 Min/Max）。
    /// </summary>
    public class Point3d : IComparable<Point3d>, IComparable
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3d()
        {
        }

        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// 原点，每次返回新对象（点是可变的）
        /// </summary>
        public static Point3d Origin
        {
            get { return new Point3d(0, 0, 0); }
        }

        /// <summary>
        /// this + v，返回新点，不改变自身
        /// </summary>
        public Point3d Add(Point3d v)
        {
            return new Point3d(X + v.X, Y + v.Y, Z + v.Z);
        }

        public Point3d Add(double x, double y, double z)
        {
            return new Point3d(X + x, Y + y, Z + z);
        }

        public Point3d Clone()
        {
            return new Point3d(X, Y, Z);
        }

        public int CompareTo(Point3d other)
        {
            // Any point sorts after null: a non-null point compared with null gives 1.
            if (other == null) return 1;
            // Example: (1,5,0) against (1,2,9) ties on X, so Y decides and the result is positive.
            int c = X.CompareTo(other.X);
            if (c == 0) c = Y.CompareTo(other.Y);
            if (c == 0) c = Z.CompareTo(other.Z);
            return c;
        }

        public int CompareTo(object obj)
        {
            // Objects that are not a Point3d become null through the as cast, so they compare the
            // way null does.
            return CompareTo(obj as Point3d);
        }

        public override bool Equals(object obj)
        {
            Point3d p = obj as Point3d;
            return p != null && X == p.X && Y == p.Y && Z == p.Z;
        }

        public override int GetHashCode()
        {
            // Mixes all three coordinates, matching Equals.
            return (X.GetHashCode() * 397 ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode();
        }
    }
}
