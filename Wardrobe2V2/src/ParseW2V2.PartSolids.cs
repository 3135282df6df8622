/*
 * Builds the 3D geometry element for one wardrobe part under a parent XML element, choosing by
 * what data is available: a drawing file resolved by GenParam.GetDwgFromCode, a section profile
 * from part.bb, a free outline from part.fb, or a plain width-by-depth rectangle. Both methods
 * then rotate the new element by the part's rotations and move it to the part's position, using
 * the id read from CommOutput.m_Id before anything was added. The two methods differ only when
 * part.bb holds a non-vertical section: one sweeps it along a path in the YZ plane, the other
 * extrudes it by width and turns it. The fields at the end hold instance state shared across the
 * partial class.
 */
using System.Collections.Generic;
using PlaneComm;
using CommModel;
using Comm;
using TorlaVel;
using System.Xml.Linq;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// Section edits in both bb branches write to the points of part.bb.section themselves
        /// (assigning through a foreach variable compiles only for a reference type), so mirroring
        /// and edge resets stay on the part after the call returns.
        /// </summary>
        private void CreateW3DFuns(Part part, XElement xe)
        {
            string name = part.name;
            name = GenParam.GetDwgFromCode(name);
            double x = part.posX, y = part.posY, z = part.posZ;
            double rx = part.rotateX, ry = part.rotateY, rz = part.rotateZ;

            XElement _xe;
            int _id = CommOutput.m_Id;
            // A non-empty resolved name that points at an existing file takes priority over every
            // geometry description on the part; the file is placed with the part's width, depth
            // and height.
            if (!string.IsNullOrEmpty(name) && System.IO.File.Exists(name))
            {
                _xe = CommOutput.AddFile(xe, name, CommOutput.ToPoint3dStr(), part.name, part.name, "名称", part.width, part.depth, part.height, "LV-3D", 2, 0, 0, 0);
            }
            else
            {
                var pt3ds = new List<Point3d>();
                // bb is used only when it exists and has at least one section point; otherwise the
                // fb outline or the rectangle fallback below is used.
                if (part.bb != null && part.bb.section.Count > 0)
                {
                    if (part.bb.isVerticalDir)
                    {
                        var pls = part.bb.section;
                        // Mirroring negates every X, e.g. a point (20, 5) becomes (-20, 5); it
                        // runs before the reset, so the reset sees the mirrored coordinates.
                        if (part.bb.isMirror)
                        {
                            foreach (var pt in pls)
                                pt.X = -pt.X;
                        }
                        if (part.bb.isResetEdegs)
                        {
                            // When lsm[0].X is negative, every X is shifted by its negation, e.g.
                            // lsm[0].X = -30 moves X values -30 and 50 to 0 and 80; Y is handled
                            // the same way on its own, and non-negative values leave the section
                            // unchanged.
                            var lsm = MathFunc.GetPointsMinMax(pls);
                            if (lsm[0].X < 0)
                                foreach (var pt in pls)
                                    pt.X = pt.X - lsm[0].X;
                            if (lsm[0].Y < 0)
                                foreach (var pt in pls)
                                    pt.Y = pt.Y - lsm[0].Y;
                        }
                        // The two-point path runs from the origin straight up by part.height, so
                        // the 2D section is extruded along Z.
                        pt3ds.Add(new Point3d(0, 0, 0));
                        pt3ds.Add(new Point3d(0, 0, part.height));

                        _xe = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(pls), CommOutput.ToPoint3dListStr(pt3ds),
                            "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }
                    else
                    {
                        var pls = part.bb.section;
                        var nls = new List<Point3d>();
                        if (part.bb.isMirror)
                        {
                            foreach (var pt in pls)
                                pt.X = -pt.X;
                        }
                        // Each section point (X, Y) becomes (0, -X, Y) in the YZ plane, so the
                        // profile's X turns into negative Y; this copy is made before the reset,
                        // so the reset below shifts only nls and leaves pls as mirrored.
                        foreach (var pt in pls)
                            nls.Add(new Point3d(0, -pt.X, pt.Y));
                        if (part.bb.isResetEdegs)
                        {
                            // The shift amounts are read from pls but applied to nls: a positive
                            // lsm[1].X is added to every Y, e.g. lsm[1].X = 40 moves the point
                            // with X 40 from Y -40 to 0; a negative lsm[0].Y is subtracted from
                            // every Z.
                            var lsm = MathFunc.GetPointsMinMax(pls);
                            if (lsm[1].X > 0)
                                foreach (var pt in nls)
                                    pt.Y = pt.Y + lsm[1].X;
                            if (lsm[0].Y < 0)
                                foreach (var pt in nls)
                                    pt.Z = pt.Z - lsm[0].Y;
                        }
                        // This path runs along X by part.width, sweeping the YZ profile across the
                        // part's width; here the element's type label is part.type rather than the
                        // fixed board label used by the other branches.
                        pt3ds.Add(new Point3d(0, 0, 0));
                        pt3ds.Add(new Point3d(part.width, 0, 0));

                        _xe = CommOutput.AddSolidByPath(xe, CommOutput.ToPoint3dListStr(nls), CommOutput.ToPoint3dListStr(pt3ds),
                            0, 0, 0, CommOutput.ToPoint3dStr(), part.name, part.type, "", "LV-3D");
                    }
                }
                else
                {
                    pt3ds.Add(new Point3d(0, 0, 0));
                    pt3ds.Add(new Point3d(0, 0, part.height));

                    // Without a section, the fb outline points are turned into 3D points by
                    // PointDef.CalcPoint3ds and extruded by height along the same Z path.
                    if (part.fb != null && part.fb.pts.Count > 0)
                    {
                        var _pts = PointDef.CalcPoint3ds(part.fb.pts);
                        _xe = CommOutput.AddSolid(xe, CommOutput.ToPoint3dListStr(_pts), CommOutput.ToPoint3dListStr(pt3ds),
                            "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }
                    else
                    {
                        // Fallback footprint: a width by depth rectangle with one corner at the
                        // origin, spanning positive X and negative Y, extruded by height.
                        var pls = new List<Point2d>()
                        {
                            new Point2d(part.width, 0),
                            new Point2d(part.width, -part.depth),
                            new Point2d(0, -part.depth),
                            new Point2d(0, 0),
                        };
                        _xe = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(pls), CommOutput.ToPoint3dListStr(pt3ds),
                            "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }
                }
            }
            // Rotation is applied before the move, so the part turns about the point given by the
            // no-argument ToPoint3dStr and is then carried from that point to (posX, posY, posZ);
            // swapping the two calls would rotate the already moved position.
            CommOutput.Rotate(_xe, _id, CommOutput.ToPoint3dStr(), rx, ry, rz);
            CommOutput.Move(_xe, _id, CommOutput.ToPoint3dStr(), CommOutput.ToPoint3dStr(x, y, z));
        }
        private void CreateW3DFun(Part part, XElement xe)
        {
            string name = part.name;
            name = GenParam.GetDwgFromCode(name);
            double x = part.posX, y = part.posY, z = part.posZ;
            double rx = part.rotateX, ry = part.rotateY, rz = part.rotateZ;

            XElement _xe;
            int _id = CommOutput.m_Id;
            if (!string.IsNullOrEmpty(name) && System.IO.File.Exists(name))
            {
                _xe = CommOutput.AddFile(xe, name, CommOutput.ToPoint3dStr(), part.name, part.name, "名称", part.width,part.depth, part.height, "LV-3D", 2, 0, 0, 0);
            }
            else
            {
                var pt3ds = new List<Point3d>();
                if (part.bb != null && part.bb.section.Count > 0)
                {
                    if (part.bb.isVerticalDir)
                    {
                        var pls = part.bb.section;
                        if (part.bb.isMirror)
                        {
                            foreach (var pt in pls)
                                pt.X = -pt.X;
                        }
                        if (part.bb.isResetEdegs)
                        {
                            var lsm = MathFunc.GetPointsMinMax(pls);
                            if (lsm[0].X < 0)
                                foreach (var pt in pls)
                                    pt.X = pt.X - lsm[0].X;
                            if (lsm[0].Y < 0)
                                foreach (var pt in pls)
                                    pt.Y = pt.Y - lsm[0].Y;
                        }
                        pt3ds.Add(new Point3d(0, 0, 0));
                        pt3ds.Add(new Point3d(0, 0, part.height));

                        _xe = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(pls), CommOutput.ToPoint3dListStr(pt3ds),
                            "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }
                    else
                    {
                        // In this variant a non-vertical section stays a 2D profile and gets the
                        // same mirror and X/Y reset as the vertical branch, instead of being
                        // mapped into the YZ plane.
                        var pls = part.bb.section;
                        if (part.bb.isMirror)
                        {
                            foreach (var pt in pls)
                                pt.X = -pt.X;
                        }
                        if (part.bb.isResetEdegs)
                        {
                            var lsm = MathFunc.GetPointsMinMax(pls);
                            if (lsm[0].X < 0)
                                foreach (var pt in pls)
                                    pt.X = pt.X - lsm[0].X;
                            if (lsm[0].Y < 0)
                                foreach (var pt in pls)
                                    pt.Y = pt.Y - lsm[0].Y;
                        }
                        // The profile is extruded along Z by part.width rather than part.height,
                        // so the extrusion length matches the part's width before it is turned.
                        pt3ds.Add(new Point3d(0, 0, 0));
                        pt3ds.Add(new Point3d(0, 0, part.width));

                        _xe = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(pls), CommOutput.ToPoint3dListStr(pt3ds),
                            "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                        // This fixed 90, 0, 90 rotation is applied to the new element right after
                        // it is created, so it comes before the part's own rotation and move
                        // below; since rotations do not commute, moving it after them would give a
                        // different orientation.
                        CommOutput.Rotate(_xe, _id, CommOutput.ToPoint3dStr(), 90, 0, 90);
                    }

                }
                else
                {
                    pt3ds.Add(new Point3d(0, 0, 0));
                    pt3ds.Add(new Point3d(0, 0, part.height));

                    if (part.fb != null && part.fb.pts.Count > 0)
                    {
                        var _pts = PointDef.CalcPoint3ds(part.fb.pts);
                        _xe = CommOutput.AddSolid(xe, CommOutput.ToPoint3dListStr(_pts), CommOutput.ToPoint3dListStr(pt3ds),
                            "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }
                    else
                    {
                        var pls = new List<Point2d>()
                        {
                            new Point2d(part.width, 0),
                            new Point2d(part.width, -part.depth),
                            new Point2d(0, -part.depth),
                            new Point2d(0, 0),
                        };
                        _xe = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(pls), CommOutput.ToPoint3dListStr(pt3ds),
                            "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }
                }
            }
            // Shared tail for every branch; for a non-vertical section this is the second rotation
            // on the same element, applied after the fixed one.
            CommOutput.Rotate(_xe, _id, CommOutput.ToPoint3dStr(), rx, ry, rz);
            CommOutput.Move(_xe, _id, CommOutput.ToPoint3dStr(), CommOutput.ToPoint3dStr(x, y, z));
        }

        /// <summary>
        /// Numeric defaults kept as instance state for the whole parse; their units and roles are
        /// set by the code that reads them.
        /// </summary>
        private double DwgX = 10000;
        private double DwgY = 80000;
        private double RemarkX = 10000;
        private double RemarkY = 2300;
        private CWParam cw_param = new CWParam();
        private double m_dRealFrameLength = 12000;
        private double m_dTopY = 2000;
        private double m_dDownY = 800;
        /// <summary>
        /// String-keyed lookups sit beside flat lists: angles per key in angs next to m_AngleList,
        /// and per-key heights and top/bottom flags in the dictionaries that follow.
        /// </summary>
        private Dictionary<string, double> main_angs = new Dictionary<string, double>();
        private List<double> m_AngleList = new List<double>();
        private Dictionary<string, List<double>> angs = new Dictionary<string, List<double>>();
        private List<double> m_dVerWidthList = new List<double>();
        private Dictionary<string, double> bottomHeightList = new Dictionary<string, double>();
        private Dictionary<string, double> verPlaneHeightList = new Dictionary<string, double>();
        private Dictionary<string, bool> hasTopWardrobeList = new Dictionary<string, bool>();
        private Dictionary<string, bool> hasBottomWardrobeList = new Dictionary<string, bool>();
        private double topHeight = 1000;
        /// <summary>
        /// Each flat part list has a string-keyed counterpart holding one list of parts per key.
        /// </summary>
        private IList<Part> slingdds = new List<Part>();
        private Dictionary<string, IList<Part>> room_slingdds = new Dictionary<string, IList<Part>>();
        private IList<Part> swingdds = new List<Part>();
        private Dictionary<string, IList<Part>> room_swingdds = new Dictionary<string, IList<Part>>();
        private Point3d StartPoint = new Point3d(0, 0, 0);
        private IList<MaterialList> ms_list = new List<MaterialList>();
        private IList<PlaneComm.Room> rooms = new List<PlaneComm.Room>();
        /// <summary>
        /// Four dimension lists, one for each side named by the suffix.
        /// </summary>
        private List<DimLevelDef> dims_Left = new List<DimLevelDef>();
        private List<DimLevelDef> dims_Right = new List<DimLevelDef>();
        private List<DimLevelDef> dims_Top = new List<DimLevelDef>();
        private List<DimLevelDef> dims_Bottom = new List<DimLevelDef>();
    }
}
