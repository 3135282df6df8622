/*
 * Static, stateless geometry helpers over Point2d and Point3d, with WPF Media3D used only for
 * rotations. Several methods build on others: GetRectangle picks corners along the extremes from
 * GetMaxMin, GetArcMid rotates about GetArcCenter's result, and anticlockwiseSortList
 * de-duplicates with distinctList before FindBound grows a boundary, testing each edge with
 * isAllPointLeft. Tolerances differ: 0.01 for duplicates, 0.001 for lines and rectangles, 0.1 for
 * the hull start, none in isEqualPoint2d.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using CommModel;

namespace Comm
{
    public class Maths
    {
        /// <summary>
        /// 相邻两点如果距离小于0.01，只剩第一个
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<Point2d> distinctList(List<Point2d> list)
        {
            List<Point2d> newlist = new List<Point2d>();
            // newlist is the caller's list itself, not a copy, so the removals below change the
            // argument.
            newlist = list;
            int sizes;
            sizes = newlist.Count;
            if (sizes <= 1)
            {
                return newlist;
            }
            // Walks from the end so RemoveAt(i) only shifts indices already visited; a point is
            // dropped if any earlier point, not only its neighbour, is within 0.01 in X and Y.
            // Example: [(0,0), (1,1), (0.005,0)] loses (0.005,0) because it matches index 0.
            for (int i = sizes - 1; i > 0; i--)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    if (Math.Abs(newlist[i].X - newlist[j].X) < 0.01 && Math.Abs(newlist[i].Y - newlist[j].Y) < 0.01)
                    {
                        newlist.RemoveAt(i);
                        break;
                    }

                }
            }
            return newlist;
        }
        public static List<Point3d> GetProjection(IList<Point3d> list, string xaris = "xy")
        {
            List<Point3d> ptlist = new List<Point3d>();
            // Reorders rather than drops coordinates: "xz" gives (X, Z, Y) and "yz" gives (Y, Z,
            // X); any value other than the three cases returns an empty list.
            switch (xaris)
            {
                case "xz":
                    foreach (Point3d p in list)
                        ptlist.Add(new Point3d(p.X, p.Z, p.Y));
                    break;
                case "xy":
                    foreach (Point3d p in list)
                        ptlist.Add(new Point3d(p.X, p.Y, p.Z));
                    break;
                case "yz":
                    foreach (Point3d p in list)
                        ptlist.Add(new Point3d(p.Y, p.Z, p.X));
                    break;

            }
            return ptlist;
        }
        public static IList<Point3d> GetRectangle(IList<Point3d> ps)
        {
            //找出矩形的4个点，顺序为左下，右下，右上，左上
            var rect = new List<Point3d>();
            // Each edge filter below holds at least the point that set that extreme, so First and
            // Last cannot fail on non-empty input.
            var mm = GetMaxMin(ps);
            //左边这条线
            var ps1 = ps.Where(a => Math.Abs(a.X - mm[0].X) < 0.001).OrderBy(a => a.Y).ToList();
            //右边那条
            var ps2 = ps.Where(a => Math.Abs(a.X - mm[1].X) < 0.001).OrderBy(a => a.Y).ToList();
            //下边那条
            var ps3 = ps.Where(a => Math.Abs(a.Y - mm[0].Y) < 0.001).OrderBy(a => a.X).ToList();
            //上边那条
            var ps4 = ps.Where(a => Math.Abs(a.Y - mm[1].Y) < 0.001).OrderBy(a => a.X).ToList();
            // Lowest on the left edge, rightmost on the bottom, highest on the right, leftmost on
            // the top: for an axis-aligned rectangle, its vertices counterclockwise whatever order
            // ps had.
            var p1 = ps1.First();
            var p2 = ps3.Last();
            var p3 = ps2.Last();
            var p4 = ps4.First();
            rect.Add(p1);
            rect.Add(p2);
            rect.Add(p3);
            rect.Add(p4);
            return rect;
        }

        /// <summary>
        /// 求矩形的最大点和最小点
        /// </summary>
        /// <param name="pts"></param>
        /// <returns></returns>
        public static IList<Point3d> GetMaxMin(IList<Point3d> pts)
        {
            // pts[0] seeds all six bounds, so at least one point is needed. Results mix components
            // and need not be input points: (1,5,0) and (3,2,4) give (1,2,0) and (3,5,4).
            double xmin = pts[0].X, xmax = xmin; double ymin = pts[0].Y, ymax = ymin; double zmin = pts[0].Z, zmax = zmin;
            for (int i = 1; i < pts.Count; i++)
            {
                if (xmin > pts[i].X) xmin = pts[i].X;
                if (xmax < pts[i].X) xmax = pts[i].X;
                if (ymin > pts[i].Y) ymin = pts[i].Y;
                if (ymax < pts[i].Y) ymax = pts[i].Y;
                if (zmin > pts[i].Z) zmin = pts[i].Z;
                if (zmax < pts[i].Z) zmax = pts[i].Z;
            }
            var rect = new List<Point3d>();
            rect.Add(new Point3d(xmin, ymin, zmin));
            rect.Add(new Point3d(xmax, ymax, zmax));
            return rect;
        }

        /// <summary>
        /// 判断多个点是否穿过一条线
        /// </summary>
        /// <returns></returns>
        public static bool IsPointsColine(IList<Point3d> list)
        {
            // Only X and Y are tested; miny and maxy serve just the flat-range check.
            var minx = list.OrderBy(a => a.X).First();
            var maxx = list.OrderBy(a => a.X).Last();
            var miny = list.OrderBy(a => a.Y).First();
            var maxy = list.OrderBy(a => a.Y).Last();
            // Vertical or horizontal spreads under 0.001 count as collinear; past this, minx and
            // maxx differ in X, so the divisor below is nonzero.
            if (Math.Abs(minx.X - maxx.X) < 0.001 || Math.Abs(maxy.Y - miny.Y) < 0.001) return true;
            foreach (var p in list)
            {
                // Distance from p to the line minx→maxx as |cross product| over length. Example:
                // (0,0), (1,2), (2,0) gives 4/2 = 2 for (1,2), so false.
                var r = Math.Abs((p.X - minx.X) * (maxx.Y - minx.Y) - (p.Y - minx.Y) * (maxx.X - minx.X)) /
                    Math.Sqrt((maxx.X - minx.X) * (maxx.X - minx.X) + (maxx.Y - minx.Y) * (maxx.Y - minx.Y));
                if (r > 0.001) return false;
            }
            return true;
        }

        /// <summary>
        /// 创建轮廓外凸算法
        /// </summary>
        public static List<Point2d> anticlockwiseSortList(List<Point2d> li)
        {
            //得到开始边
            List<Point2d> pslist = li.OrderBy(p => p.X).ToList();//按x排序，以方便查找起点
            // pslist comes from ToList, so distinctList's in-place removals leave li untouched.
            pslist = distinctList(pslist);
            List<Point2d> boundlist = new List<Point2d>();
            // Two or fewer distinct points give an empty result.
            if (pslist.Count > 2)
            {
                //取x最小，且y值最小的
                var pointf = pslist.Where(p => Math.Abs(p.X - pslist[0].X) < 0.1).OrderBy(p => p.Y).ToList()[0];
                boundlist.Add(pointf);
                // Only checks that some point differs from the start, then calls FindBound once.
                foreach (Point2d p in pslist)
                {
                    if (boundlist.Contains(p) == false)
                    {
                        FindBound(pslist, boundlist);
                        break;
                    }
                }
            }


            return boundlist;
        }
        public static void FindBound(List<Point2d> ps, List<Point2d> bounds)
        {
            // Appends the first unused point whose edge from the last boundary point has every
            // point on its left or on it, then recurses from there; stops when none passes, so the
            // boundary comes out counterclockwise.
            foreach (Point2d p in ps)
            {
                if (!bounds.Contains(p))
                {
                    if (isAllPointLeft(ps, bounds[bounds.Count - 1], p))//判断其余点是否都在边的左侧，如果为true则该点为边界点
                    {
                        bounds.Add(p);
                        FindBound(ps, bounds);
                        break;
                    }
                }
            }
        }
        public static bool isAllPointLeft(List<Point2d> list, Point2d s, Point2d e)
        {
            bool rs = true;
            if (isEqualPoint2d(s, e))
            {
                return rs;
            }
            foreach (Point2d p in list)
            {
                if (!(isEqualPoint2d(p, e) || isEqualPoint2d(p, s)))
                {
                    // z of (e−s)×(p−s); negative means p lies strictly right and rejects the edge,
                    // zero is accepted. Example: s=(0,0), e=(1,0), p=(0.5,−1) gives −1.
                    if ((p.Y - s.Y) * (e.X - s.X) - (e.Y - s.Y) * (p.X - s.X) < 0)
                    {
                        rs = false;
                        return rs;
                    }
                }
            }
            return rs;
        }
        /// <summary>
        /// 如果两个点是同一个点,则返回true
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool isEqualPoint2d(Point2d p1, Point2d p2)
        {
            bool isflag = false;
            // Exact comparison, unlike distinctList's 0.01.
            if (p1.X == p2.X && p1.Y == p2.Y)
            {
                return true;
            }
            return isflag;
        }

        /// <summary>
        /// 通过凸度求圆弧的圆心坐标
        /// 通过相交直线的性质，结合坐标系的性质
        /// 圆心必定在矩形EP第一点经顺时针旋转(90°-θ/2)
        /// </summary>
        /// <param name="sp">开始坐标</param>
        /// <param name="ep">结束坐标</param>
        /// <param name="bugle">凸度</param>
        /// <returns></returns>
        public static Point2d GetArcCenter(Point2d sp, Point2d ep, double bugle)
        {
            //中点
            Point2d middlePoint = new Point2d((sp.X + ep.X) / 2.0, (sp.Y + ep.Y) / 2.0);
            //θ为圆心角
            double theta = Math.Atan(bugle) * 4;
            //半径
            double r = sp.GetDistanceTo(ep) / 2 / Math.Sin(theta / 2);
            // Since θ = 4·atan(bulge), r = half chord / sin(θ/2), both signed like the bulge; a
            // zero bulge makes sin(0) the divisor, so callers must pass a nonzero one. v points
            // from sp toward ep with length r.
            Vector3D v = new Vector3D(ep.X - sp.X, ep.Y - sp.Y, 0);
            v.Normalize();
            v = new Vector3D(v.X * r, v.Y * r, v.Z * r);
            //旋转变换
            RotateTransform3D rptf = new RotateTransform3D(
             //旋转的轴为Z轴，旋转角度为(90 - (θ/2))
             //这样就完成了起点不为(0,0)上的圆心计算
             //如果为相对(0,0)的坐标，则仅需计算1个旋转就可以，但是这个方法使用性比较广
             new AxisAngleRotation3D(new Vector3D(0, 0, 1), (Math.PI / 2 - theta / 2) / Math.PI * 180),
             new Point3D(sp.X, sp.Y, 0));
            // AxisAngleRotation3D takes degrees; a positive angle about +Z turns counterclockwise.
            // Example: (0,0)→(2,0), bulge 1: θ=π, r=1, v=(1,0,0), a 0° turn, centre (1,0).
            Transform3DGroup tptf = new Transform3DGroup();
            tptf.Children.Add(rptf);
            Point3D p3 = tptf.Transform(new Point3D(sp.X + v.X, sp.Y + v.Y, 0));
            //结果
            Point2d center = new Point2d(p3.X, p3.Y);
            return center;
        }
        /// <summary>
        /// 通过凸度求圆弧的中点坐标
        /// 起点绕圆心旋转θ/2即为圆弧中点
        /// </summary>
        /// <param name="sp">开始坐标</param>
        /// <param name="ep">结束坐标</param>
        /// <param name="bugle">凸度</param>
        /// <returns></returns>
        public static Point2d GetArcMid(Point2d sp, Point2d ep, double bugle)
        {
            Point2d center = GetArcCenter(sp, ep, bugle);
            //θ为圆心角
            double theta = Math.Atan(bugle) * 4;
            //旋转变换，得到中点坐标
            RotateTransform3D rptf2 = new RotateTransform3D(
             new AxisAngleRotation3D(new Vector3D(0, 0, 1), theta / 2 / Math.PI * 180),
             new Point3D(center.X, center.Y, 0));
            Transform3DGroup tptf2 = new Transform3DGroup();
            tptf2.Children.Add(rptf2);
            // Continuing that example, (0,0) turned 90° about (1,0) gives the midpoint (1,−1).
            Point3D p4 = tptf2.Transform(new Point3D(sp.X, sp.Y, 0));
            Point2d middlePoint = new Point2d(p4.X, p4.Y);

            return middlePoint;
        }


        /// <summary>
        /// 计算二点的距离
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="ep"></param>
        /// <returns></returns>
        public static double GetTwoPointDistance(Point3d sp, Point3d ep)
        {
            double distance;
            // Full 3D distance including Z.
            distance = Math.Sqrt((ep.X - sp.X) * (ep.X - sp.X) + (ep.Y - sp.Y) * (ep.Y - sp.Y) + (ep.Z - sp.Z) * (ep.Z - sp.Z));
            return distance;
        }
    }
}
