/*
 * Static 2D and 3D geometry helpers over the CommModel point types: direction angles and
 * rotations, offsetting a polyline to one side of a closed profile, a point-in-polygon test,
 * bounding boxes of point sets, rotated boxes and extruded boards, and parsing of delimited
 * coordinate strings. Most 2D helpers take radians, while the System.Windows.Media.Media3D
 * rotations take degrees, as AxisAngleRotation3D does. GetProfileEx chains most of the 2D helpers:
 * LineNormal and Normalize build the first offset vector, InsidePolygon1 picks its side,
 * TwoPointXAngle and RotatePoint0 turn it for each later segment, and InterSection joins the
 * offset segments at the corners. Many results pass through FormatPoint or FormatPoint3d, which
 * round to three decimals. The only shared value is the tolerance constant Esp.
 */
using System;
using System.Collections.Generic;
using CommModel;
using System.Windows;
using System.Security;
namespace TorlaVel
{
    /// <summary>
    /// All members are static and keep no state between calls.
    /// </summary>
    public class MathFunc
    {
        /// <summary>
        /// Returns the direction of the vector p1→p2 in radians, measured counterclockwise from +X,
        /// in the range (-π/2, 3π/2].
        /// </summary>
        public static double TwoPointXAngle(Point2d p1, Point2d p2)
        {
            Point2d p3 = new Point2d((p2.X - p1.X), (p2.Y - p1.Y));
            // A zero vector has no direction, and dividing by its zero length in Asin would give
            // NaN, so the result is defined as 0 here.
            if (p3.X == 0 && p3.Y == 0)
            {
                return 0;
            }
            //精度处理
            p3 = FormatPoint(p3);
            // The vector was rounded to three decimals first, so a component such as 0.0004 counts
            // as 0 and a nearly axis-aligned vector gives an exact 0, ±π/2 or π.
            double length = p3.GetDistanceTo(Point2d.Origin);
            //第1,2象限
            double xAngle = Math.Asin(p3.Y / length);
            //第3,4象限
            if (p3.X < 0)
            {
                // Asin only covers quadrants 1 and 4 ([-π/2, π/2]), so vectors pointing left are
                // mirrored across the Y axis. Example: (-1,-1) gives Asin(-0.707) = -π/4, then π +
                // π/4 = 5π/4.
                xAngle = Math.PI - xAngle;
            }
            return xAngle;
        }
		// 获得3点的角度
        public static double ThreeDegreeAngle(Point2d p0, Point2d p1, Point2d p2)
        {
            // Both vectors start at p0, so the result is the angle at vertex p0 between the rays
            // to p1 and p2, in degrees within [0, 180].
            Point2d p3 = p1.Subtract(p0);
            Point2d p4 = p2.Subtract(p0);

            double length = p3.GetDistanceTo(Point2d.Origin);

            // The same Asin-plus-mirror step as TwoPointXAngle, without its rounding and zero
            // check, gives each ray a direction in (-π/2, 3π/2].
            double angle3 = Math.Asin(p3.Y / length);

            if (p3.X < 0)
            {
                angle3 = Math.PI - angle3;
            }
            length = p4.GetDistanceTo(Point2d.Origin);

            double angle4 = Math.Asin(p4.Y / length);

            if (p4.X < 0)
            {
                angle4 = Math.PI - angle4;
            }
            // The difference of two directions in that range lies in (-2π, 2π). Taking its
            // absolute value and folding anything above 180° gives the smaller angle. Example:
            // directions 0 and 3π/2 differ by 270°, and 360 - 270 gives 90.
            double degree = angle3 - angle4;
            if (degree < 0)
            {
                degree = -degree;
            }
            degree = degree * 180 / Math.PI;
            if (degree > 180)
            {
                degree = 360 - degree;
            }
            return degree;
        }

        /// <summary>
        /// Returns the centre of the circle through three points by intersecting two perpendicular
        /// bisectors. If any two of the points share an X value, it returns (0,0).
        /// </summary>
        public static Point2d ArcCenter(Point2d p1, Point2d p2, Point2d p3)
        {
            double Yc = 0;
            double Xc = 0;
            double x1 = p1.X;
            double y1 = p1.Y;
            double x2 = p2.X;
            double y2 = p2.Y;
            double x3 = p3.X;
            double y3 = p3.Y;

            // Both divisors use (x1-x2) and (x1-x3), so the check excludes x1==x2 and x1==x3, as
            // well as x2==x3. When the points are collinear, the division goes to Infinity or
            // NaN.
            if (x1 != x2 && x2 != x3 && x1 != x3)
            {
                // The perpendicular bisector of p1p2 is (x1-x2)x + (y1-y2)y = (x1²-x2²+y1²-y2²)/2,
                // which rewritten gives x = tmp1 - tmp2·y. The bisector of p1p3 likewise gives x =
                // tmp3 - tmp4·y.
                double tmp1 = (x1 * x1 - x2 * x2 + y1 * y1 - y2 * y2) / (2 * x1 - 2 * x2);
                double tmp2 = (y1 - y2) / (x1 - x2);
                double tmp3 = (x1 * x1 - x3 * x3 + y1 * y1 - y3 * y3) / (2 * x1 - 2 * x3);
                double tmp4 = (y1 - y3) / (x1 - x3);
                // Setting the two bisector equations equal solves for Yc, and Xc = tmp3 - tmp4·Yc.
                // Example: (2,0),(1,1),(0,0) give tmp1=1, tmp2=-1, tmp3=1 and tmp4=0, so Yc=0 and
                // Xc=1, which is centre (1,0).
                Yc = (tmp1 - tmp3) / (tmp2 - tmp4);
                Xc = tmp3 - (tmp1 - tmp3) * tmp4 / (tmp2 - tmp4);
            }
            return new Point2d(Xc, Yc);
        }
        /// <summary>
        /// 格式化点
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static Point2d FormatPoint(Point2d p)
        {
            // Rounds each coordinate to three decimals with Math.Round's default midpoint-to-even
            // rule. Example: 1.23456 becomes 1235/1000 = 1.235.
            double X=p.X;
            double Y=p.Y;
            X=System.Math.Round(X*1000)/1000;
            Y=System.Math.Round(Y*1000)/1000;
            // After rounding, a value below 0.001 in size can only be zero, so this step turns a
            // -0 into +0. Later Equals comparisons and sign tests then see a single zero.
            if(System.Math.Abs(X)<0.001)
            {
                X=0;
            }
            if(System.Math.Abs(Y)<0.001)
            {
                Y=0;
            }
            return new Point2d(X,Y);

        }
        /// <summary>
        /// 两点间距离
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double TwoDistance(Point2d p1, Point2d p2)
        {
            return p1.GetDistanceTo(p2);
        }
        public static IList<Point2d> GetProfileEx(IList<Point2d> poList, IList<Point2d> profilePointList, double dis)
        {
            // Both early exits return the caller's own list instance, not a copy.
            if (dis == 0)
            {
                return poList;
            }
            if(poList.Count<2)
            {
                return poList;
            }
            // Positive dis offsets away from the inside of profilePointList, and negative dis
            // offsets toward it. The side is decided once, from the first segment only.
            bool isinter = true;
            if (dis < 0)
            {//内部修剪
                isinter = false;
            }
            dis = Math.Abs(dis);
            Point2d pk = new Point2d(0, 0);
            IList<Point2d> newv2PL = new List<Point2d>();
            int i = 0;
            int ii=1;
            IList<Point2d> myNewPv2 = new List<Point2d>();

            // The direction of the first segment is the reference. Each later segment's offset is
            // this first offset turned by that segment's change in direction.
            double xAngle = TwoPointXAngle(poList[i], poList[ii]);
            double deltaAngle = 0;
            // Unit normal of the first segment, turned +90° from its direction and rounded to
            // three decimals.
            Point2d oldVer = LineNormal(poList[i], poList[ii]);
            //偏移方向
            Point2d px = new Point2d((poList[i].X+poList[ii].X)/2, (poList[i].Y+poList[ii].Y)/2).Add( oldVer);
            // The probe point px was taken one unit along the unscaled normal from the first
            // segment's midpoint. Only after that is the normal stretched to length dis.
            oldVer = Normalize(oldVer, dis);
            // If the probe lands inside the profile and an outward offset is wanted, or lands
            // outside and an inward offset is wanted, the normal is reversed.
            if (InsidePolygon1(profilePointList, px))
            {
                if (isinter)
                {
                    oldVer = new Point2d(-oldVer.X, -oldVer.Y);
                }
            }
            else if (!isinter)
            {
                oldVer = new Point2d(-oldVer.X, -oldVer.Y);
            }
            // newv2PL receives two points per segment: both ends of the segment, shifted by the
            // same turned offset pk. With n input points it holds 2(n-1) points.
            for (i = 0; i < poList.Count - 1; i++)
            {
                ii = i + 1;
                // The absolute direction range of TwoPointXAngle does not matter here, because a
                // turn differing by 2π gives the same rotated vector.
                deltaAngle = TwoPointXAngle(poList[i], poList[ii]) - xAngle;
                 pk = RotatePoint0(oldVer, deltaAngle);
                newv2PL.Add(poList[i].Add(pk));
                newv2PL.Add(poList[ii].Add(pk));
            }
            // The result is the first shifted start point, then one corner for each pair of
            // neighbouring shifted segments, then the last shifted end point. Example: path
            // (0,0),(10,0),(10,10), dis=2, inside a 10×10 square. Segments shift to y=-2 and x=12,
            // and the output is (0,-2),(12,-2),(12,10).
            myNewPv2.Add(newv2PL[0]);
            i = 0;
            for (i = 0; i < newv2PL.Count-2; i+=2)
            {
                ii = i + 2;
                // When the end of one shifted segment already coincides with the start of the
                // next, no corner point is added for that pair.
                if (!newv2PL[i+1].Equals(newv2PL[ii]))
                {
                    Point2d interp = InterSection(newv2PL[i], newv2PL[i+1], newv2PL[ii], newv2PL[ii+1]);
                    myNewPv2.Add(interp);
                }
            }
            myNewPv2.Add(newv2PL[newv2PL.Count - 1]);
            return myNewPv2;
        }


        /// <summary>
        /// Intersects the infinite lines u1u2 and v1v2. t is the position along u1→u2 (0 at u1, 1
        /// at u2), found from 2D cross products.
        /// </summary>
        public static Point2d InterSection(Point2d u1, Point2d u2, Point2d v1, Point2d v2)
        {
            // The denominator is the cross product of the two direction vectors, which is zero for
            // parallel lines. InterSectionScale computes the same t, but returns -1 in that case.
            double t = ((u1.X - v1.X) * (v1.Y - v2.Y) - (u1.Y - v1.Y) * (v1.X - v2.X)) / ((u1.X - u2.X) * (v1.Y - v2.Y) - (u1.Y - u2.Y) * (v1.X - v2.X));
            return new Point2d(u1.X + (u2.X - u1.X) * t, u1.Y + (u2.Y - u1.Y) * t);
        }
        /// <summary>
        /// 判断点是否在多边形内部，p为多边形点集合
        /// </summary>
        /// <param name="p"></param>
        /// <param name="p1"></param>
        /// <returns></returns>
        public static bool InsidePolygon1(IList<Point2d> p, Point2d p1)
        {
            // Crossing-number test for point p1 against the closed polygon p, with the last vertex
            // joined back to the first. Points on or within Esp of the polygon's boundary box, or
            // of a vertex, count as outside.
            int i;
            int nvpointcnt = p.Count;
            int endpoint = nvpointcnt - 1;
            double p0x = p[0].X;
            double p0y = p[0].Y;
            double mx = p[0].X;
            double my = p[0].Y;
            double p1Y = p1.Y;
            // Finds the polygon's bounding box: (p0x,p0y) is its minimum corner and (mx,my) its
            // maximum.
            for (i = 1; i < nvpointcnt; i++)
            {
                if (p0x > p[i].X)
                {
                    p0x = p[i].X;
                }
                if (p0y > p[i].Y)
                {
                    p0y = p[i].Y;
                }
                if (mx < p[i].X)
                {
                    mx = p[i].X;
                }
                if (my < p[i].Y)
                {
                    my = p[i].Y;
                }
            }
            // 超出最大小值判断，则是在外侧
            if (LessOrEqual(p1.X, p0x) || LessOrEqual(p1.Y, p0y))
            {
                // Anything on or outside the bounding box, within the Esp tolerance, cannot be
                // strictly inside.
                return false;
            }
            if (GreatOrEqual(p1.X, mx) || GreatOrEqual(p1.Y, my))
            {
                return false;
            }
            int count = 0;
            // 1.是否在点上
            for (i = 0; i < nvpointcnt; i++)
            {
                // A point within Esp of any vertex in both X and Y is treated as outside.
                if (Math.Abs(p[i].X - p1.X) < Esp && Math.Abs(p[i].Y - p1.Y) < Esp)
                {
                    return false;
                }
            }
            // The test ray runs from p1 toward -X along y = p1.Y. Each edge later moves p2 further
            // left, past that edge.
            Point2d p2 = new Point2d(p0x - 1, p1Y);
            // 2.是否在线上
            for (i = 0; i < nvpointcnt; i++)
            {
                endpoint = i + 1;
                if (endpoint == nvpointcnt)
                {
                    endpoint = 0;
                }
                // px and pix hold Y values, not X values: px is the Y of the edge's end vertex and
                // pix the Y of its start vertex.
                double px = p[endpoint].Y;
                double pix = p[i].Y;
                // Edges with nearly equal end Y values run along the ray direction and are never
                // counted.
                if (Math.Abs(pix - px) < Esp)
                {
                    continue;
                }
                // Edges lying wholly above the ray, wholly below it, or wholly to the right of p1
                // (each beyond Esp) cannot cross the leftward ray.
                if (Great(p[i].Y, p1Y) && Great(p[endpoint].Y, p1Y))
                {
                    continue;
                }
                if (Less(p[i].Y, p1Y) && Less(p[endpoint].Y, p1Y))
                {
                    continue;
                }
                if (Great(p[i].X, p1.X) && Great(p[endpoint].X, p1.X))
                {
                    continue;
                }
                // When the ray passes through a vertex, the edge counts only if that vertex is its
                // upper end. A vertex where the boundary passes straight through is then counted
                // once, and a peak or valley twice or not at all, which keeps the parity right.
                if ((Math.Abs(pix - p1Y) < Esp && pix > px) || (Math.Abs(px - p1Y) < Esp && pix < px))
                {//射线通过凸点
                    count++;
                    continue;
                }
                // The lower end of an edge lies on the ray here, and the case is already handled
                // by the upper-end rule above.
                if (Math.Abs(pix - p1Y) < Esp || Math.Abs(px - p1Y) < Esp)
                {
                    continue;
                }
                // The ray's far end is placed 10 units left of this edge's leftmost X, so a real
                // crossing falls strictly between p1 and p2.
                p2 = new Point2d(Math.Min(p[i].X, p[endpoint].X) - 10, p2.Y);
                double dscale = InterSectionScale(p1, p2, p[i], p[endpoint]);
                // dscale is the crossing's position along p1→p2. The -1 returned for near-parallel
                // lines fails the test.
                if (dscale > 0 && dscale < 1)
                {
                    count++;
                    continue;
                }
            }

            // An odd number of crossings means inside. Example: a 10×10 square from (0,0) and
            // point (5,5). Only the left edge (0,10)-(0,0) is crossed, at dscale 1/3, so count=1
            // and the result is true.
            return ((count % 2) == 1);
        }
        /// <summary>
        /// 比例系数
        /// </summary>
        /// <param name="u1"></param>
        /// <param name="u2"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static double InterSectionScale(Point2d u1, Point2d u2, Point2d v1, Point2d v2)
        {
            // f0 is the cross product of the two direction vectors. If it is under 1e-5 in size
            // the lines are treated as parallel and -1 is returned.
            double f0 = (u1.X - u2.X) *(v1.Y - v2.Y) - (u1.Y - u2.Y) *(v1.X - v2.X);
            if(Math.Abs(f0)<0.00001)
            {
                return -1;
            }
            double t = ((u1.X - v1.X) *(v1.Y - v2.Y) - (u1.Y - v1.Y) *(v1.X - v2.X)) / ((u1.X - u2.X) *(v1.Y - v2.Y) -(u1.Y - u2.Y) * (v1.X - v2.X));
            // Snapping a tiny t to exactly 0 makes callers that test t > 0 treat a hit at u1
            // itself as no crossing.
            if (Math.Abs(t) < 0.00001)
            {
                t = 0;
            }
            return t;
        }
        /// <summary>
        /// Tolerance used by InsidePolygon1 and the four comparison helpers below.
        /// </summary>
        const double Esp = 0.1;
        /// <summary>
        /// "Less or equal" and "greater or equal" also accept values within Esp (0.1) of each
        /// other. Less and Great need a gap larger than Esp.
        /// </summary>
        static bool LessOrEqual(double X, double Y)
        {
            return X < Y || (Math.Abs(X - Y) < Esp);
        }
        static bool GreatOrEqual(double X, double Y)
        {
            return X > Y || (Math.Abs(X - Y) < Esp);
        }
        static bool Less(double X, double Y)
        {
            return X + Esp < Y;
        }
        static bool Great(double X, double Y)
        {
            return X - Esp > Y;
        }
        /// <summary>
        /// 归一化处理
        /// </summary>
        /// <param name="p"></param>
        /// <param name="dis"></param>
        /// <returns></returns>
        public static Point2d Normalize(Point2d p,double dis=1)
        {
            // Scales p to length dis, keeping its direction. A zero vector returns the origin.
            // Example: (3,4) with dis=10 gives (6,8).
            double len = p.GetDistanceTo(Point2d.Origin);
            if(len==0)
            {
                return Point2d.Origin;
            }
            return new Point2d(p.X * dis /len,p.Y*dis / len);
        }
        // 求向量 v1-v2 法向量
        public static Point2d LineNormal(Point2d v1,Point2d v2)
        {
            // The direction vector v1→v2 is turned 90° by a GDI+ matrix, which maps (x,y) to
            // (-y,x) in x-right, y-up terms.
            Point2d v= v2.Subtract(v1);

            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();

            m.Rotate(90);

            // The vector passes through float, so the result only has single precision. The
            // rounding at the end removes the float noise, such as cos 90° not being exactly 0.
            System.Drawing.PointF[] qx = new System.Drawing.PointF[] { new System.Drawing.PointF(Convert.ToSingle(v.X),Convert.ToSingle(v.Y)) };

            m.TransformPoints(qx);

            Point2d v1n =new Point2d(qx[0].X,qx[0].Y);
            double len=v1n.GetDistanceTo(Point2d.Origin);

            // The normal is divided by its length, giving a unit vector that is then rounded to
            // three decimals.
            return FormatPoint(v1n.DivideBy(len));

        }

        /// <summary>
        /// 将一点绕原点旋转指定角度
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public static Point2d RotatePoint0(Point2d v1,double r)
        {
            // Rotates v1 about the origin by r radians, counterclockwise for positive r. The
            // origin and a zero angle return v1 as given, skipping the three-decimal rounding that
            // other results get.
            if(Point2d.Origin.Equals(v1))
            {
                return v1;
            }
            if (r == 0)
            {
                return v1;
            }
            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
            // Matrix.Rotate takes degrees, so r is converted. The values also pass through float,
            // as in LineNormal.
            m.Rotate(Convert.ToSingle(r * 180 / Math.PI));
            System.Drawing.PointF[] qx = new System.Drawing.PointF[] { new System.Drawing.PointF(Convert.ToSingle(v1.X), Convert.ToSingle(v1.Y)) };
            m.TransformPoints(qx);
            return FormatPoint(new Point2d(qx[0].X,qx[0].Y));
         
        }
 
        /// <summary>
        /// 求一个点以某一点为中心旋转多少度
        /// </summary>
        /// <param name="basePoint">基准点</param>
        /// <param name="currPoint">当前点</param>
        /// <param name="dAngle">角度</param>
        /// <returns>目标点</returns>
        public static Point3d GetRotatePoint(Point3d basePoint, Point3d currPoint, double dAngle)
        {
            // Rotates currPoint about basePoint in the XY plane by dAngle radians. The result uses
            // basePoint's Z.
            Point2d v1 = new Point2d(basePoint.X, basePoint.Y);
            Point2d v2 = new Point2d(currPoint.X, currPoint.Y);
            // A zero angle is no rotation. In that case Z is forced to 0, not kept.
            if (dAngle == 0)
            {
                return new Point3d(currPoint.X, currPoint.Y, 0);
            }
            // A point on the centre has no direction, so the centre itself is returned.
            if (v1.Equals(v2))
            {
                return basePoint;
            }

            // Polar form: the new direction is the old direction plus dAngle, with the same
            // radius. Example: base (0,0,5), current (10,0,1) and dAngle π/2 give offsets (0,10),
            // so the result is (0,10,5).
            double xAngle = dAngle+TwoPointXAngle(v1, v2);
            // Both offsets from the centre are rounded to whole units before basePoint is added.
            return new Point3d(v1.X+Math.Round(v1.GetDistanceTo(v2) * Math.Cos(xAngle), 0), v1.Y+Math.Round(v1.GetDistanceTo(v2) * Math.Sin(xAngle), 0), basePoint.Z);
        }
        //原点动点极坐标---根据角度旋转结果
        public static Point3d GetRotatePoint0(Point3d currPoint, double dAngle)
        {
            // The same polar rotation about the origin in radians, keeping currPoint's Z and
            // rounding X and Y to one decimal. Example: (10,0,3) turned by π/2 gives (0,10,3).
            Point2d v2 = new Point2d(currPoint.X, currPoint.Y);
            if (dAngle == 0)
            {
                return new Point3d(currPoint.X, currPoint.Y, currPoint.Z);
            }
            if (Point3d.Origin.Equals(v2))
            {
                return Point3d.Origin;
            }

            double xAngle = dAngle + TwoPointXAngle(Point2d.Origin, v2);
            double tmpLength = Point2d.Origin.GetDistanceTo(v2);
            return new Point3d(Math.Round(tmpLength * Math.Cos(xAngle),1), Math.Round(tmpLength * Math.Sin(xAngle),1), currPoint.Z);
        }
        /// <summary>
        /// 原点动点极坐标---根据角度旋转结果--角度制
        /// </summary>
        /// <param name="currPoint"></param>
        /// <param name="dAngle"></param>
        /// <returns></returns>
        public static Point3d GetRotatePoint0WithDegree(Point3d currPoint, double dAngle)
        {
            // Degree form of GetRotatePoint0. Example: 90 becomes π/2.
            return GetRotatePoint0(currPoint, dAngle * Math.PI / 180);
        }
        //获取点集合最小最大点
        public static IList<Point2d> GetPointsMinMax(IList<Point2d> pts)
        {
            // Returns the bounding box as [minimum corner, maximum corner]. An empty input gives
            // an empty list, and a single point gives two copies of it.
            IList<Point2d> myres = new List<Point2d>();
            if (pts.Count==0)
            {
                return myres;
            }
            double minx, maxx, miny, maxy;
            minx = pts[0].X;
            maxx = pts[0].X;
            miny = pts[0].Y;
            maxy = pts[0].Y;
            int i = 0;
            for ( i  = 1; i < pts.Count; i++)
            {
                if (minx > pts[i].X)
                    minx = pts[i].X;
                if (maxx < pts[i].X)
                    maxx = pts[i].X;
                if (miny > pts[i].Y)
                    miny = pts[i].Y;
                if (maxy < pts[i].Y)
                    maxy = pts[i].Y;
            }
            myres.Add(new Point2d(minx, miny));
            myres.Add(new Point2d(maxx, maxy));
            return myres;
        }
        public static IList<Point3d> GetPoint3dsMinMax(IList<Point3d> pts)
        {
            // The 3D form of GetPointsMinMax, adding the Z range.
            IList<Point3d> myres = new List<Point3d>();
            if (pts.Count == 0)
            {
                return myres;
            }
            double minx, maxx, miny, maxy, minz, maxz;
            minx = pts[0].X;
            maxx = pts[0].X;
            miny = pts[0].Y;
            maxy = pts[0].Y;
            minz = pts[0].Z;
            maxz = pts[0].Z;
            int i = 0;
            for (i = 1; i < pts.Count; i++)
            {
                if (minx > pts[i].X)
                    minx = pts[i].X;
                if (maxx < pts[i].X)
                    maxx = pts[i].X;
                if (miny > pts[i].Y)
                    miny = pts[i].Y;
                if (maxy < pts[i].Y)
                    maxy = pts[i].Y;
                if (minz > pts[i].Z)
                    minz = pts[i].Z;
                if (maxz < pts[i].Z)
                    maxz = pts[i].Z;
            }
            myres.Add(new Point3d(minx, miny, minz));
            myres.Add(new Point3d(maxx, maxy, maxz));
            return myres;
        }
        //按长宽高
        public static IList<Point3d> GetMinMaxByWDH(double w, double d, double h,  double rx, double ry, double rz = 0)
        {
            // Bounding box of a w×d×h box after it is rotated about the origin. The box has a
            // corner at the origin and extends +X by w, -Y by d and +Z by h. The angles are in
            // degrees.
            IList<Point3d> myres = new List<Point3d>();
            // With no rotation the box is its own bounds, so the corners (0,-d,0) and (w,0,h) are
            // returned directly.
            if (rx == 0 && ry == 0 && rz == 0 )
            {
                myres.Add(new Point3d(0, -d, 0));
                myres.Add(new Point3d(w, 0,h));
                return myres;
            }
            // The eight corners: indexes 0-3 are the bottom face and 4-7 the top face, in the same
            // order.
            var points = new[]{
                new System.Windows.Media.Media3D.Point3D(0, 0, 0),
                new System.Windows.Media.Media3D.Point3D(0, -d, 0),
                 new System.Windows.Media.Media3D.Point3D(w, -d, 0),
                 new System.Windows.Media.Media3D.Point3D(w, 0,0),

                new System.Windows.Media.Media3D.Point3D(0, 0, h),
                new System.Windows.Media.Media3D.Point3D(0, -d, h),
                 new System.Windows.Media.Media3D.Point3D(w, -d, h),
                 new System.Windows.Media.Media3D.Point3D(w, 0, h),
            };
            // Transform3DGroup applies its children in the order added, so points turn about X
            // first, then Y, then Z.
            var p3 = new System.Windows.Media.Media3D.Transform3DGroup();
            var xr = new System.Windows.Media.Media3D.RotateTransform3D();
            var xrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), rx);
            xr.Rotation = xrv;
            var yr = new System.Windows.Media.Media3D.RotateTransform3D();
            var yrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 1, 0), ry);
            yr.Rotation = yrv;
            var zr = new System.Windows.Media.Media3D.RotateTransform3D();
            var zrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), rz);
             zr.Rotation = zrv;
            p3.Children.Add(xr);
            p3.Children.Add(yr);
            p3.Children.Add(zr);


            // The array overload transforms the points in place, so points holds the rotated
            // corners from here on.
            p3.Transform(points);
            int i = 0;
            double minx, maxx, miny, maxy, minz, maxz;
            minx = points[0].X;
            maxx = points[0].X;
            miny = points[0].Y;
            maxy = points[0].Y;
            minz = points[0].Z;
            maxz = points[0].Z;
           
            for (i = 1; i < points.Length; i++)
            {
                if (minx > points[i].X)
                    minx = points[i].X;
                if (maxx < points[i].X)
                    maxx = points[i].X;
                if (miny > points[i].Y)
                    miny = points[i].Y;
                if (maxy < points[i].Y)
                    maxy = points[i].Y;
                if (minz > points[i].Z)
                    minz = points[i].Z;
                if (maxz < points[i].Z)
                    maxz = points[i].Z;
            }
            myres.Add(new Point3d(minx, miny, minz));
            myres.Add(new Point3d(maxx, maxy, maxz));
            return myres;
        }
        // 根据长宽高与角度设置，生成旋转后的坐标
        public static IList<Point3d> GetTransformPoint(double w, double d, double h, double rx, double ry, double rz)
        {
            // Returns the eight corners of the same w×d×h box after rotation in degrees (X, then
            // Y, then Z), without rounding.
            var myres = new List<Point3d>();
            // Unlike GetMinMaxByWDH, the top face is listed in reverse: index k (4-7) lies above
            // bottom index 7-k. For example, index 4 (w,0,h) sits over index 3 (w,0,0).
            var points = new[]{
                new System.Windows.Media.Media3D.Point3D(0, 0, 0),
                new System.Windows.Media.Media3D.Point3D(0, -d, 0),
                 new System.Windows.Media.Media3D.Point3D(w, -d, 0),
                 new System.Windows.Media.Media3D.Point3D(w, 0,0),

                new System.Windows.Media.Media3D.Point3D(w, 0, h),
                 new System.Windows.Media.Media3D.Point3D(w, -d, h),
                new System.Windows.Media.Media3D.Point3D(0, -d, h),
             
                new System.Windows.Media.Media3D.Point3D(0, 0, h),
            };
            var p3 = new System.Windows.Media.Media3D.Transform3DGroup();
            var xr = new System.Windows.Media.Media3D.RotateTransform3D();
            var xrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), rx);
            xr.Rotation = xrv;
            var yr = new System.Windows.Media.Media3D.RotateTransform3D();
            var yrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 1, 0), ry);
            yr.Rotation = yrv;
            var zr = new System.Windows.Media.Media3D.RotateTransform3D();
            var zrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), rz);
            zr.Rotation = zrv;
            p3.Children.Add(xr);
            p3.Children.Add(yr);
           p3.Children.Add(zr);
            
            
            p3.Transform(points);
            foreach (var point in points)
            {
                Point3d mypoint = new Point3d(point.X, point.Y, point.Z);
                myres.Add(mypoint);
            }
            return myres;
        }
       // rx,ry,rz 角度单位
        public static IList<Point3d> GetTransformPoints(IList<Point3d> li, double rx, double ry, double rz)
        {
            // Rotates each point of li about the origin by rx, ry and rz degrees, applied in that
            // order, and returns them in the same order. An empty li gives an empty list.
            var myres = new List<Point3d>();
            int iCount = li.Count;
            var p3 = new System.Windows.Media.Media3D.Transform3DGroup();
            var xr = new System.Windows.Media.Media3D.RotateTransform3D();
            var xrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), rx);
            xr.Rotation = xrv;
            var yr = new System.Windows.Media.Media3D.RotateTransform3D();
            var yrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 1, 0), ry);
            yr.Rotation = yrv;
            var zr = new System.Windows.Media.Media3D.RotateTransform3D();
            var zrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), rz);
            zr.Rotation = zrv;
            p3.Children.Add(xr);
            p3.Children.Add(yr);
            p3.Children.Add(zr);

            foreach (var point in li)
            {
                var mymdpoint = p3.Transform(new System.Windows.Media.Media3D.Point3D(point.X, point.Y, point.Z));
                Point3d mypoint = new Point3d(mymdpoint.X, mymdpoint.Y, mymdpoint.Z);
                myres.Add(mypoint);
            }
            return myres;
        }
        /// <summary>
        /// Single-point form of GetTransformPoints: one position rotated about the origin by rx, ry
        /// and rz degrees.
        /// </summary>
        public static Point3d GetTransformPostion(double posX, double posY, double posZ, double rx, double ry, double rz)
        {
            var posPoint = new System.Windows.Media.Media3D.Point3D(posX, posY, posZ);
            var p3 = new System.Windows.Media.Media3D.Transform3DGroup();
            var xr = new System.Windows.Media.Media3D.RotateTransform3D();
            var xrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), rx);
            xr.Rotation = xrv;
            var yr = new System.Windows.Media.Media3D.RotateTransform3D();
            var yrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 1, 0), ry);
            yr.Rotation = yrv;
            var zr = new System.Windows.Media.Media3D.RotateTransform3D();
            var zrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), rz);
            zr.Rotation = zrv;
            p3.Children.Add(xr);
            p3.Children.Add(yr);
            p3.Children.Add(zr);

            posPoint = p3.Transform(posPoint);
            return new Point3d(posPoint.X, posPoint.Y, posPoint.Z);
        }
        //旋转生成任意轮廓
        public static IList<Point3d> GetVerProfile(IList<Point2d> pt, Point2d p0)
        {
            // Stands a 2D profile upright and turns it to face along p0's direction. The points
            // are rounded to three decimals. An empty profile gives an empty list.
            IList<Point3d> myres = new List<Point3d>();
            if (pt.Count == 0)
            {
                return myres;
            }
            var points = new System.Windows.Media.Media3D.Point3D[pt.Count];
            int iCount = 0;
            foreach (var point in pt)
            {
                points[iCount++] = new System.Windows.Media.Media3D.Point3D(point.X, point.Y, 0);
            }
            var p3 = new System.Windows.Media.Media3D.Transform3DGroup();
            var xr = new System.Windows.Media.Media3D.RotateTransform3D();
            // +90° about X sends (x,y,0) to (x,0,y), so the profile's Y becomes height in Z.
            var xrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), 90);
            xr.Rotation = xrv;

            double xAngle =90;
            // The Z turn is 90° plus p0's direction in degrees. Example: p0=(1,0) gives 90°, which
            // sends (x,0,y) to (0,x,y). The profile's X then runs along +Y, square to p0.
            double len=  p0.GetDistanceTo(Point2d.Origin);
            double angle3 = Math.Asin(p0.Y / len);

            if (p0.X < 0)
            {
                angle3 = Math.PI - angle3;
            }
            xAngle = xAngle + angle3*180/Math.PI;

            var yr = new System.Windows.Media.Media3D.RotateTransform3D();
            var yrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), xAngle);
            yr.Rotation = yrv;

            p3.Children.Add(xr);
            p3.Children.Add(yr);


            // Applies both turns in place, in the order added: the X turn first, then the Z turn.
            p3.Transform(points);
            foreach (var point in points)
            {
                myres.Add(new Point3d(Math.Round(point.X, 3), Math.Round(point.Y, 3), Math.Round(point.Z, 3)));
            }
            return myres;
        }
        // 生成板
        public static IList<Point3d> GetBoardProfile(IList<Point2d> pt, double h,  double rx, double ry, double rz)
        {
            // Extrudes the profile pt to height h and optionally rotates it by rx, ry and rz
            // degrees. An empty profile gives an empty list.
            IList<Point3d> myres = new List<Point3d>();
            if (pt.Count == 0)
            {
                return myres;
            }
            // With n profile points, indexes 0..n-1 are the base at z=0 and n..2n-1 the same
            // points at z=h.
            var points = new System.Windows.Media.Media3D.Point3D[pt.Count*2];
            int iCount = 0;
            foreach (var point in pt)
            {
                points[iCount++] = new System.Windows.Media.Media3D.Point3D(point.X, point.Y, 0);
            }
            foreach (var point in pt)
            {
                points[iCount++] = new System.Windows.Media.Media3D.Point3D(point.X, point.Y, h);
            }
           
            // When all angles are zero, the rotation step is skipped and the points stay as built.
            if (rx != 0 || ry != 0 || rz != 0)
            {
                var p3 = new System.Windows.Media.Media3D.Transform3DGroup();
                var xr = new System.Windows.Media.Media3D.RotateTransform3D();
                var xrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), rx);
                xr.Rotation = xrv;
                var yr = new System.Windows.Media.Media3D.RotateTransform3D();
                var yrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 1, 0), ry);
                yr.Rotation = yrv;
                var zr = new System.Windows.Media.Media3D.RotateTransform3D();
                var zrv = new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), rz);
                zr.Rotation = zrv;
                p3.Children.Add(xr);
                p3.Children.Add(yr);
                p3.Children.Add(zr);


                p3.Transform(points);
            }
            // The bounds are found from the unrounded points and rounded only when added.
            double minx, maxx, miny, maxy, minz, maxz;
            minx = points[0].X;
            maxx = points[0].X;
            miny = points[0].Y;
            maxy = points[0].Y;
            minz = points[0].Z;
            maxz = points[0].Z;
            iCount = 1;
            for(;iCount<points.Length;iCount++)
            {
                if (minx > points[iCount].X)
                    minx = points[iCount].X;
                if (maxx < points[iCount].X)
                    maxx = points[iCount].X;
                if (miny > points[iCount].Y)
                    miny = points[iCount].Y;
                if (maxy < points[iCount].Y)
                    maxy = points[iCount].Y;
                if (minz > points[iCount].Z)
                    minz = points[iCount].Z;
                if (maxz < points[iCount].Z)
                    maxz = points[iCount].Z;
            }
            foreach (var point in points)
            {
                myres.Add(new Point3d(Math.Round(point.X, 3), Math.Round(point.Y, 3), Math.Round(point.Z, 3)));
                
            }
             // The result holds 2n rounded points, then the minimum corner, then the maximum
             // corner. Example: 4 profile points give 10 entries, with the bounds at indexes 8 and
             // 9.
             myres.Add(new Point3d(Math.Round(minx, 3), Math.Round(miny, 3), Math.Round(minz, 3)));
             myres.Add(new Point3d(Math.Round(maxx, 3), Math.Round(maxy, 3), Math.Round(maxz, 3)));
            return myres;
        }


        /// <summary>
        /// Parses "x,y|x,y|..." without scaling, rounding each point to three decimals. An empty
        /// string gives an empty list.
        /// </summary>
        public static IList<Point2d> GetPointListFromStr(string PointList)
        {
            IList<Point2d> points = new List<Point2d>();
            if (PointList.Length > 0)
            {
                var list = PointList.Split(new char[] { '|' });
                foreach (string item in list)
                {
                    var xys = item.Split(new char[] { ',' });
                    // Each item needs a comma. Without one, xys[1] throws
                    // IndexOutOfRangeException.
                    Point2d np = new Point2d(Comm.genfunc.ToDouble(xys[0]), Comm.genfunc.ToDouble(xys[1]));
                    np = FormatPoint2d(np);
                    points.Add(np);
                }
            }
            return points;

        }

        /// <summary>
        /// Like GetPointListFromStr, but each coordinate is multiplied by sc. Example: "1.5,2|3,4"
        /// with the default 10 gives (15,20),(30,40).
        /// </summary>
        public static IList<Point2d> ParsePoint(string pf, double sc= 10)
        {
            // There is no empty-string check here: "" splits into one empty item, and pts[1] then
            // throws.
            var li = pf.Split(new char[] { '|' });
            IList<Point2d> points = new List<Point2d>();
            foreach (var pp in li)
            {
                var pts = pp.Split(new char[] { ',' });
                double x = Comm.genfunc.ToDouble(pts[0]) * sc;
                double y = Comm.genfunc.ToDouble(pts[1]) * sc;
                Point2d po = new Point2d(x, y);
                po = FormatPoint2d(po);
                points.Add(po);
            }
            return points;
        }
        /// <summary>
        /// 3D form of ParsePoint. Each item is "x,y" or "x,y,z", scaled by sc and rounded to three
        /// decimals.
        /// </summary>
        public static IList<Point3d> ParsePoint3dList(string pf, double sc = 10)
        {
            var li = pf.Split(new char[] { '|' });
            IList<Point3d> points = new List<Point3d>();
            foreach (var pp in li)
            {
                var pts = pp.Split(new char[] { ',' });
                double x = Comm.genfunc.ToDouble(pts[0]) * sc;
                double y = Comm.genfunc.ToDouble(pts[1]) * sc;
                double z = 0;
                // A missing Z is taken as 0.
                if (pts.Length > 2)
                {
                    z = Comm.genfunc.ToDouble(pts[2]) * sc;
                }
                Point3d po = new Point3d(x, y,z);
                po = FormatPoint3d(po);
                points.Add(po);
            }
            return points;
        }

    /// <summary>
    /// 格式化点
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
        public static Point2d  FormatPoint2d(Point2d p)
        {
            // Same rounding as FormatPoint, which it calls.
            return FormatPoint(p);
        }
    /// <summary>
    /// 格式化三维点
    /// </summary>
    /// <param name="p"></param> 
    /// <returns></returns>
        public static Point3d  FormatPoint3d(Point3d p)
        {
            // Three-decimal rounding with negative-zero clean-up for each axis, as FormatPoint
            // does for two.
            double X=p.X;
            double Y=p.Y;
            double Z=p.Z;
            X=System.Math.Round(X*1000)/1000;
            Y=System.Math.Round(Y*1000)/1000;
            Z=System.Math.Round(Z * 1000) / 1000;
            if(System.Math.Abs(X)<0.001)
            {
                X=0;
            }
            if(System.Math.Abs(Y)<0.001)
            {
                Y=0;
            }
            if (System.Math.Abs(Z) < 0.001)
            {
                Z = 0;
            }
            return new Point3d(X,Y,Z);

        }
        /// <summary>
        /// Parses a single "x,y" scaled by sc and rounded to three decimals.
        /// </summary>
        public static Point2d ParsePoint2d(string s, double sc = 10)
        {
            var pts = s.Split(new char[] { ',' });
            double x = Comm.genfunc.ToDouble(pts[0]) * sc;
            double y = Comm.genfunc.ToDouble(pts[1]) * sc;
            Point2d po = new Point2d(x, y);
            return FormatPoint2d(po);
        }
        public static Point3d ParsePoint3d(string s, double sc = 10)
        {
            // Parses a single "x,y" or "x,y,z" scaled by sc. Unlike ParsePoint3dList, the result
            // is not rounded.
            var pts = s.Split(new char[] { ',' });
            double x = Comm.genfunc.ToDouble(pts[0]) * sc;
            double y = Comm.genfunc.ToDouble(pts[1]) * sc;
            double z = 0;
            if(pts.Length>2)
            {
                z= Comm.genfunc.ToDouble(pts[2]) * sc;
            }
            return new Point3d(x, y,z);
        }

       /// <summary>
       /// 解析点集合,格式为"点集合/点集合/点集合"
       /// </summary>
       /// <param name="pflist"></param>
       /// <param name="sc"></param>
       /// <returns></returns>
        public static IList<IList<Point2d>> ParsePointList(string pflist, double sc = 10)
        {
            // Lists are split on '/', points on '|' and coordinates on ','. Example: "0,0|1,0/2,2"
            // with sc=10 gives [(0,0),(10,0)] and [(20,20)].
            var listpt = pflist.Split(new char[] { '/' });
            IList<IList<Point2d>> lipt = new List<IList<Point2d>>();
            foreach (string s in listpt)
            {
                var liptx = s.Split(new char[] { '|' });
                IList<Point2d> li = new List<Point2d>();
                foreach (var pp in liptx)
                {
                    var pts = pp.Split(new char[] { ',' });
                    double x = Comm.genfunc.ToDouble(pts[0]) * sc;
                    double y = Comm.genfunc.ToDouble(pts[1]) * sc;
                    Point2d po = new Point2d(x, y);
                    po = FormatPoint2d(po);
                    li.Add(po);
                }
                lipt.Add(li);
            }
            return lipt;
        }


        // 将P3点，按角度angle偏移长度len后，与p3同z的点
        public static Point3d GetDistPoint(Point3d p3, double angle, double length)
        {
            // The angle is in radians. Example: (0,0,5) with angle 0 and length 10 gives (10,0,5).
            Point3d p = new Point3d(p3.X + length * Math.Cos(angle), p3.Y + length * Math.Sin(angle), p3.Z);
            return FormatPoint3d(p);
        }



        // L长，W宽，R角度, 根据角度计算左右位置 变换后，距离 最有左点 ，序列(x,y)
        public static Point2d RotateLengthWidth(double L, double W, double R)
        {
            double y;
            // The return value packs the horizontal extent into a point: X is the leftmost x and Y
            // the rightmost x. With no rotation the extent is 0 to L.
            Point2d zynyxResult = new Point2d(0, L);
            if (R == 0)
            {
                return zynyxResult;
            }
            y = L;
            List<Point2d> zqkyx = new List<Point2d>();
            // Rectangle with one corner at the origin, running +X by L and -Y by W, the same
            // layout as the box in GetMinMaxByWDH.
            zqkyx.Add(new Point2d(0, 0));
            zqkyx.Add(new Point2d(L, 0));
            zqkyx.Add(new Point2d(L, -W ));
            zqkyx.Add(new Point2d(0,-W ));
            for (int i = 0;i < zqkyx.Count;i++ )
            {
                // RotatePoint turns each corner about the origin by R radians.
                zqkyx[i] = RotatePoint(zqkyx[i], R);
            }
            double zx = zqkyx[0].X;
            double yx = zqkyx[0].X;
            for ( int j =1;j<zqkyx.Count; j++)
            {
                if (zx > zqkyx[j].X)
                {
                    zx = zqkyx[j].X;
                }
                if(yx<zqkyx[j].X)
                {
                    yx = zqkyx[j].X;
                }
            }
            // Example: L=10, W=4 and R=π/2 turn the corners to (0,0),(0,10),(4,10),(4,0), so the
            // result is (0,4).
            zynyxResult = new Point2d(zx, yx);
            return zynyxResult;
        }
        // L长，W宽，R角度, 根据角度计算左右位置 变换后，距离 最有左点 ，序列(x,y)
        public static Point2d RotateLengthWidth2(double L, double W, double R)
        {
            double y = L;
            // Same packed (left x, right x) result, but for a rectangle centred on the origin.
            // With no rotation the extent is -L/2 to L/2.
            Point2d zynyxResult = new Point2d(-y / 2, y / 2);
            if (R == 0)
            {
                return zynyxResult;
            }
            
            List<Point2d> zqkyx = new List<Point2d>();
            zqkyx.Add(new Point2d(0-L/2, W / 2));
            zqkyx.Add(new Point2d(0-L/2, 0- W /2));
            zqkyx.Add(new Point2d(L / 2, 0 - W / 2));
            zqkyx.Add(new Point2d(L / 2, W / 2));
            for (int i = 0; i < zqkyx.Count; i++)
            {
                zqkyx[i] = RotatePoint(zqkyx[i], R);
            }
            double zx = zqkyx[0].X;
            double yx = zqkyx[0].X;
            for (int j = 1; j < zqkyx.Count; j++)
            {
                if (zx > zqkyx[j].X)
                {
                    zx = zqkyx[j].X;
                }
                if (yx < zqkyx[j].X)
                {
                    yx = zqkyx[j].X;
                }
            }
            // Example: L=10, W=4 and R=π/2 give corners (-2,-5),(2,-5),(2,5),(-2,5), so the result
            // is (-2,2).
            zynyxResult = new Point2d(zx, yx);
            return zynyxResult;
        }

        // L长，W宽，R角度, 根据角度计算旋转后的最小最大点
        public static IList<Point2d> RotateLengthWidthMinMax(double L, double W, double R)
        {
            double y,zx,yx,zy,yy;
            Point2d zynyxResult = new Point2d(0, L);
            if (R == 0)
            {
                // Returns [minimum corner, maximum corner] of the rotated rectangle from
                // RotateLengthWidth. Without rotation that is (0,-W) and (L,0).
                return new List<Point2d>() { new Point2d(0, 0 - W), new Point2d(L, 0) };
            }
            y = L;
            List<Point2d> zqkyx = new List<Point2d>();
            zqkyx.Add(new Point2d(0, 0));
            zqkyx.Add(new Point2d(L, 0));
            zqkyx.Add(new Point2d(L, -W));
            zqkyx.Add(new Point2d(0, -W));
            for (int i = 0; i < zqkyx.Count; i++)
            {
                zqkyx[i] = RotatePoint(zqkyx[i], R);
            }
              zx = zqkyx[0].X;
              yx = zqkyx[0].X;
              zy = zqkyx[0].Y;
              yy = zqkyx[0].Y;
            for (int j = 1; j < zqkyx.Count; j++)
            {
                if (zx > zqkyx[j].X)
                {
                    zx = zqkyx[j].X;
                }
                if (yx < zqkyx[j].X)
                {
                    yx = zqkyx[j].X;
                }
                if (zy > zqkyx[j].Y)
                {
                    zy = zqkyx[j].Y;
                }
                if (yy < zqkyx[j].Y)
                {
                    yy = zqkyx[j].Y;
                }
            }
            // Example: L=10, W=4 and R=π/2 give (0,0) and (4,10).
            return new List<Point2d>() { new Point2d(zx, zy), new Point2d(yx, yy) };
        }
        /// <summary>
        /// 将p点，按r角度旋转
        /// </summary>
        /// <param name="p"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public static Point2d RotatePoint(Point2d p,double r)
        {
            // r is in radians. The result is rounded to three decimals, except for a zero angle or
            // a point at the origin.
            return RotatePoint0(p,r);
        }
    }
}
