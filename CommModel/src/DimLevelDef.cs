/*
 * Dimension records are kept without duplicates and then stacked into levels, so that dimensions
 * on one level never overlap. Callers add each record with AddList, which treats records with the
 * same end points as duplicates, or with AddListExs, which treats records with the same span along
 * their direction as duplicates. SetDimLevel is then called once on the finished list and writes
 * Level on every record. Both duplicate checks and the overlap test use the same 0.1 tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommModel
{
    /// <summary>
    /// 一条要分层排列的标注：起点、终点和层号。
    /// 构造时复制两点（调用方之后还会改写传入的点）；Length 由两点算出，不用传入的长度。
    /// </summary>
    public class DimLevelDef
    {
        /// <summary>
        /// Tolerance in drawing units for point matching, span matching and the overlap test.
        /// </summary>
        const double Tol = 0.1;

        public Point3d StartPoint { get; private set; }
        public Point3d EndPoint { get; private set; }
        public int Level { get; set; }

        public DimLevelDef(Point3d start, Point3d end, double length = 0, int level = 0, bool isHorizontal = false)
        {
            StartPoint = start.Clone();
            EndPoint = end.Clone();
            Level = level;
        }

        /// <summary>
        /// 标注值：水平标注取 |ΔX|，竖直标注取 |ΔY|，其他取两点距离
        /// </summary>
        public double Length
        {
            get
            {
                double dx = Math.Abs(EndPoint.X - StartPoint.X), dy = Math.Abs(EndPoint.Y - StartPoint.Y);
                // Direction is judged here with a 0.001 cutoff but in GetRange with a plain
                // comparison; for example (0,0) to (300,0.0005) gives 300.
                if (dy < 0.001) return dx;
                if (dx < 0.001) return dy;
                return Math.Sqrt(dx * dx + dy * dy);
            }
        }

        /// <summary>
        /// 沿标注方向的区间（水平取 X，竖直取 Y）
        /// </summary>
        void GetRange(out bool horizontal, out double min, out double max)
        {
            // Ties count as horizontal: a diagonal from (0,0) to (50,50) is ranged on X as 0..50.
            horizontal = Math.Abs(EndPoint.X - StartPoint.X) >= Math.Abs(EndPoint.Y - StartPoint.Y);
            double a = horizontal ? StartPoint.X : StartPoint.Y, b = horizontal ? EndPoint.X : EndPoint.Y;
            min = Math.Min(a, b);
            max = Math.Max(a, b);
        }

        bool SamePoints(DimLevelDef d)
        {
            // Either orientation matches, so A to B and B to A are the same dimension.
            return (Near(d.StartPoint, StartPoint) && Near(d.EndPoint, EndPoint))
                || (Near(d.StartPoint, EndPoint) && Near(d.EndPoint, StartPoint));
        }

        static bool Near(Point3d a, Point3d b)
        {
            return Math.Abs(a.X - b.X) < Tol && Math.Abs(a.Y - b.Y) < Tol && Math.Abs(a.Z - b.Z) < Tol;
        }

        /// <summary>
        /// 加入列表；已有起止点相同（任一顺序）的标注时不加
        /// </summary>
        public void AddList(IList<DimLevelDef> list)
        {
            if (!list.Any(d => SamePoints(d))) list.Add(this);
        }

        public void AddListEx(IList<DimLevelDef> list)
        {
            AddList(list);
        }

        /// <summary>
        /// 开距用：只比较沿标注方向的区间
        /// </summary>
        public void AddListExs(IList<DimLevelDef> list)
        {
            bool h, h2;
            double min, max, min2, max2;
            GetRange(out h, out min, out max);
            foreach (DimLevelDef d in list)
            {
                d.GetRange(out h2, out min2, out max2);
                // Same direction with both span ends within Tol counts as a duplicate even when
                // the lines sit at different offsets, e.g. X 0..600 at Y=0 and at Y=-80.
                if (h == h2 && Math.Abs(min - min2) < Tol && Math.Abs(max - max2) < Tol) return;
            }
            list.Add(this);
        }

        /// <summary>
        /// 分层：按长度从短到长，每条放到与已放标注（开区间）不重叠的最低层。
        /// 首尾相接的分段同在 0 层，总长落到上一层。列表顺序不变。
        /// </summary>
        public static void SetDimLevel(IList<DimLevelDef> list)
        {
            List<DimLevelDef> placed = new List<DimLevelDef>();
            // OrderBy is stable, so equal lengths keep their list order, and sorting a copy leaves
            // the caller's list order intact.
            foreach (DimLevelDef d in list.OrderBy(a => a.Length).ToList())
            {
                bool h, h2;
                double min, max, min2, max2;
                d.GetRange(out h, out min, out max);
                int level = 0;
                // Climbs levels until no record already placed on that level overlaps this span by
                // more than Tol; overlap is judged on the ranges alone.
                while (placed.Any(p =>
                {
                    if (p.Level != level) return false;
                    p.GetRange(out h2, out min2, out max2);
                    // Example: [0,100] and [100,300] overlap by 0, so both stay on level 0;
                    // [0,300] then overlaps [0,100] by 100 and goes to level 1.
                    return Math.Min(max, max2) - Math.Max(min, min2) > Tol;
                }))
                {
                    level++;
                }
                d.Level = level;
                placed.Add(d);
            }
        }

        /// <summary>
        /// 旧版 ParseS2 用，规则同 SetDimLevel
        /// </summary>
        public static void FixDim(IList<DimLevelDef> list)
        {
            SetDimLevel(list);
        }
    }
}
