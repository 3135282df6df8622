/*
 * Small helpers shared by the parsers: an order for parts, midpoint filters over one shared range,
 * door direction codes, entity type names and a sort by property name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommModel;

namespace PlaneComm
{
    /// <summary>
    /// 平面计算
    /// </summary>
    public static class PlaneMath
    {
        /// <summary>按 posX + posY 排序（Comparison&lt;Part&gt;）</summary>
        public static int ComparePartXY(Part p1, Part p2)
        {
            // Orders by the sum only, so parts at (100,0) and (0,100) compare equal.
            return (p1.posX + p1.posY).CompareTo(p2.posX + p2.posY);
        }
    }

    /// <summary>
    /// 当前标注范围（minx..maxy）与四个取点过滤：en 左半、eo 右半、ep 上边（Y 小）、eq 下边（Y 大）。
    /// </summary>
    public static class EntityNames
    {
        /// <summary>
        /// Process-wide state: all four bounds must be set before the filters are called, since
        /// each filter reads the current values.
        /// </summary>
        public static double minx;
        public static double miny;
        public static double maxx;
        public static double maxy;

        public static bool en(Point2d p)
        {
            // Example: minx 0 and maxx 1000 give a middle of 500; X=499 passes en and X=500 passes
            // eo, so every point lands in exactly one of the pair.
            return p.X < (minx + maxx) / 2;
        }

        public static bool eo(Point2d p)
        {
            return p.X >= (minx + maxx) / 2;
        }

        public static bool ep(Point2d p)
        {
            return p.Y < (miny + maxy) / 2;
        }

        public static bool eq(Point2d p)
        {
            return p.Y >= (miny + maxy) / 2;
        }
    }

    /// <summary>
    /// 开门方向（小键盘方向）：4 从右往左开，6 从左往右开，8 从上往下开，2 从下往上开。
    /// </summary>
    public static class OpenDirection
    {
        public const int LEFT = 4;
        public const int RIGHT = 6;
        public const int UP = 8;
        public const int DOWN = 2;
    }

    public static class BuildModels
    {
        /// <summary>平开门方向，同 OpenDirection</summary>
        public static class SwingDirection
        {
            public const int LEFT = OpenDirection.LEFT;
            public const int RIGHT = OpenDirection.RIGHT;
            public const int UP = OpenDirection.UP;
            public const int DOWN = OpenDirection.DOWN;
        }
    }

    /// <summary>
    /// 实体类型，名称与 type 字符串一致。
    /// </summary>
    public enum EntType
    {
        root,
        frame,
        unit,
        swingDoorEntity,
        slidingDoorEntity
    }

    /// <summary>
    /// 按属性名对列表排序，SortBy 为 true 时升序。
    /// </summary>
    public class IListSort<T>
    {
        IList<T> list;
        string propertyName;

        public bool SortBy { get; set; }

        public IListSort(IList<T> list, string propertyName)
        {
            this.list = list;
            this.propertyName = propertyName;
        }

        public IList<T> Sort()
        {
            PropertyInfo pi = typeof(T).GetProperty(propertyName);
            // pi is null when T has no public property of that name, and GetValue then throws once
            // the query is enumerated. Values are compared as objects, so the property type must
            // be comparable. SortBy is false by default, which sorts descending.
            IEnumerable<T> sorted = SortBy ? list.OrderBy(x => pi.GetValue(x)) : list.OrderByDescending(x => pi.GetValue(x));
            return sorted.ToList();
        }
    }
}
