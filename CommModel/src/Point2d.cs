/*
 * Mutable 2D point with value equality; its arithmetic helpers return new points, so the operands
 * stay unchanged.
 */
using System;

namespace CommModel
{
    /// <summary>
    /// 二维点。可变的类：调用方直接改写 X、Y；Equals 按坐标值比较。
    /// </summary>
    public class Point2d
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point2d()
        {
        }

        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// 原点，每次返回新对象（点是可变的）
        /// </summary>
        public static Point2d Origin
        {
            get { return new Point2d(0, 0); }
        }

        public double GetDistanceTo(Point2d p)
        {
            return Math.Sqrt((p.X - X) * (p.X - X) + (p.Y - Y) * (p.Y - Y));
        }

        /// <summary>
        /// this + v，返回新点，不改变自身
        /// </summary>
        public Point2d Add(Point2d v)
        {
            return new Point2d(X + v.X, Y + v.Y);
        }

        /// <summary>
        /// this - v，返回新点
        /// </summary>
        public Point2d Subtract(Point2d v)
        {
            return new Point2d(X - v.X, Y - v.Y);
        }

        /// <summary>
        /// (X/d, Y/d)，返回新点
        /// </summary>
        public Point2d DivideBy(double d)
        {
            // There is no guard on d, so dividing by 0 gives infinities or NaN under IEEE rules.
            return new Point2d(X / d, Y / d);
        }

        public Point2d Clone()
        {
            return new Point2d(X, Y);
        }

        public override bool Equals(object obj)
        {
            Point2d p = obj as Point2d;
            // Exact comparison with no tolerance, e.g. 0.1+0.2 is not equal to 0.3; null or any
            // other type gives false.
            return p != null && X == p.X && Y == p.Y;
        }

        public override int GetHashCode()
        {
            // Built from the same X and Y that Equals tests, so equal points hash alike, which
            // Dictionary and HashSet rely on.
            return X.GetHashCode() * 397 ^ Y.GetHashCode();
        }
    }
}
