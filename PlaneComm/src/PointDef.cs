/*
 * Holds contour vertices whose bulge describes the segment to the next vertex, and turns them into
 * point lists. CalcPoint3ds packs each bulge into Z unchanged, while CalcSections flattens every
 * bulged segment into short straight pieces. Segments wrap, so the last vertex always connects
 * back to the first.
 */
using System;
using System.Collections.Generic;
using CommModel;

namespace PlaneComm
{
    /// <summary>
    /// 轮廓点定义：x、y（mm）以及到下一点这段的凸度 bulge（AutoCAD 约定 tan(θ/4)，正值为逆时针）。
    /// </summary>
    public class PointDef
    {
        public double x { get; set; }
        public double y { get; set; }
        public double bulge { get; set; }

        public PointDef Clone()
        {
            return new PointDef { x = x, y = y, bulge = bulge };
        }

        /// <summary>
        /// 轮廓顶点，Z 为该点到下一点的凸度。Returns new points; callers change them in place.
        /// </summary>
        public static IList<Point3d> CalcPoint3ds(IList<PointDef> defs)
        {
            IList<Point3d> pts = new List<Point3d>();
            foreach (PointDef d in defs)
            {
                // Z carries the bulge, not a height, so consumers must read it as the segment's
                // curvature.
                pts.Add(new Point3d(d.x, d.y, d.bulge));
            }
            return pts;
        }

        /// <summary>
        /// 平面轮廓（无凸度）：圆弧段按不超过 10 度的折线展开，最后一点到第一点的弧段也展开。
        /// </summary>
        public static IList<Point2d> CalcSections(IList<PointDef> defs)
        {
            IList<Point2d> pts = new List<Point2d>();
            for (int i = 0; i < defs.Count; i++)
            {
                PointDef a = defs[i];
                pts.Add(new Point2d(a.x, a.y));
                // Zero bulge is a straight segment and needs only its start vertex; a single
                // vertex has no segment to expand.
                if (a.bulge == 0 || defs.Count < 2)
                {
                    continue;
                }
                // The modulo wraps the last vertex to the first, which makes the outline closed.
                PointDef b = defs[(i + 1) % defs.Count];
                double cx = b.x - a.x, cy = b.y - a.y;
                double len = Math.Sqrt(cx * cx + cy * cy);
                // Coincident endpoints give no chord direction, and dividing by len below would
                // fail, so no arc is expanded.
                if (len < 1e-9)
                {
                    continue;
                }
                // 圆心在弦中点沿左法线偏移 h = L/2·(1-b²)/(2b)
                double h = len / 2 * (1 - a.bulge * a.bulge) / (2 * a.bulge);
                double ox = (a.x + b.x) / 2 - cy / len * h;
                double oy = (a.y + b.y) / 2 + cx / len * h;
                double r = Math.Sqrt((a.x - ox) * (a.x - ox) + (a.y - oy) * (a.y - oy));
                double a0 = Math.Atan2(a.y - oy, a.x - ox);
                // Example: bulge 1 gives h = 0, so the centre is the chord midpoint, and sweep =
                // 4·atan(1) = π, a half circle.
                double sweep = 4 * Math.Atan(a.bulge);
                // Steps are at most π/18 (10°) and at least 2; the half circle gives n = 18, and k
                // = 1..17 adds the inner points because the endpoint comes from the next vertex.
                int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 18)));
                for (int k = 1; k < n; k++)
                {
                    double t = a0 + sweep * k / n;
                    pts.Add(new Point2d(ox + r * Math.Cos(t), oy + r * Math.Sin(t)));
                }
            }
            return pts;
        }
    }
}
