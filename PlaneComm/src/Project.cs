/*
 * Data classes for a design project: rooms, polylines, line mouldings, countertops and the project
 * that holds them. Each of these classes has a Clone that gives the copy new lists of cloned
 * points and cloned paths, so editing the copy's geometry leaves the source's lists untouched.
 * ProjectV2.Clone calls every member's Clone, and Points.Copy does the per-point work for all of
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using CommModel;

namespace PlaneComm
{
    /// <summary>
    /// 房间：uid 与内轮廓点（平面，mm）。
    /// </summary>
    public class Room
    {
        public string uid { get; set; } = "";
        public IList<Point2d> InnerPointsList { get; set; } = new List<Point2d>();

        public Room Clone()
        {
            // uid is a string and can be shared; only the point list needs a fresh copy.
            return new Room { uid = uid, InnerPointsList = Points.Copy(InnerPointsList) };
        }
    }

    /// <summary>
    /// 平面路径（多段线）。
    /// </summary>
    public class Path
    {
        public IList<Point2d> pts { get; set; } = new List<Point2d>();
        public bool isClose { get; set; }

        public Path Clone()
        {
            return new Path { pts = Points.Copy(pts), isClose = isClose };
        }
    }

    /// <summary>
    /// 线条：顶线、灯线、脚线等。oldType 为类别（TopLine/LightLine/FootLine/LightFootLine），type 为显示名。
    /// </summary>
    public class LineData
    {
        public string type { get; set; } = "";
        public string oldType { get; set; } = "";
        public string name { get; set; } = "";
        public string materialId { get; set; } = "";
        public string sectionId { get; set; } = "";
        public string RoomUID { get; set; } = "";
        /// <summary>离地高度</summary>
        public double pathZ { get; set; }
        /// <summary>
        /// Declared as List rather than IList, which is the type the ToList calls in Clone produce.
        /// </summary>
        public List<Path> paths { get; set; } = new List<Path>();
        public IList<Point2d> profile { get; set; } = new List<Point2d>();
        /// <summary>截面：X 为横向偏移，Y 为高度</summary>
        public IList<Point2d> section { get; set; } = new List<Point2d>();

        public LineData Clone()
        {
            // MemberwiseClone already copies the strings and pathZ, but the list fields would
            // still point at the source's lists, so each one is replaced below.
            LineData l = (LineData)MemberwiseClone();
            l.paths = paths.Select(p => p.Clone()).ToList();
            l.profile = Points.Copy(profile);
            l.section = Points.Copy(section);
            return l;
        }
    }

    /// <summary>
    /// 台面：轮廓、开孔、前沿与后挡。
    /// </summary>
    public class Table
    {
        public IList<Point2d> profile { get; set; } = new List<Point2d>();
        public List<Path> holes { get; set; } = new List<Path>();
        public List<Path> FrontPaths { get; set; } = new List<Path>();
        public List<Path> BackPaths { get; set; } = new List<Path>();
        public IList<Point2d> frontProfile { get; set; } = new List<Point2d>();
        public IList<Point2d> backProfile { get; set; } = new List<Point2d>();
        /// <summary>台面底离地高度</summary>
        public double groundHeightValue { get; set; }
        public double tableThicknessValue { get; set; }
        public string RoomUID { get; set; } = "";

        public Table Clone()
        {
            // Strings and the two heights come across with MemberwiseClone; every list field is
            // replaced below, so a new list field must also be added here or it stays shared.
            Table t = (Table)MemberwiseClone();
            t.profile = Points.Copy(profile);
            t.holes = holes.Select(p => p.Clone()).ToList();
            t.FrontPaths = FrontPaths.Select(p => p.Clone()).ToList();
            t.BackPaths = BackPaths.Select(p => p.Clone()).ToList();
            t.frontProfile = Points.Copy(frontProfile);
            t.backProfile = Points.Copy(backProfile);
            return t;
        }
    }

    /// <summary>
    /// 设计方案：顶层部件、线条、台面与房间。
    /// </summary>
    public class ProjectV2
    {
        public List<Part> parts { get; set; } = new List<Part>();
        public List<LineData> lines { get; set; } = new List<LineData>();
        public List<Table> tables { get; set; } = new List<Table>();
        public List<Room> rooms { get; set; } = new List<Room>();

        /// <summary>深拷贝：部件树、线条、台面、房间及全部点对象</summary>
        public ProjectV2 Clone()
        {
            // Built new instead of MemberwiseClone, so a field not assigned here keeps its empty
            // default in the copy.
            ProjectV2 p = new ProjectV2();
            p.parts = parts.Select(x => x.Clone()).ToList();
            p.lines = lines.Select(x => x.Clone()).ToList();
            p.tables = tables.Select(x => x.Clone()).ToList();
            p.rooms = rooms.Select(x => x.Clone()).ToList();
            return p;
        }
    }

    // 点集复制
    static class Points
    {
        public static IList<Point2d> Copy(IList<Point2d> pts)
        {
            // Each point goes through Point2d.Clone into a new List; a null list makes Select
            // throw ArgumentNullException.
            return pts.Select(p => p.Clone()).ToList();
        }
    }
}
