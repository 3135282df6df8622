/*
 * Writes wardrobe drawing output as XML elements under xe_out: a 2D elevation of one sliding-door
 * set with material labels and dimension chains, the drawing frame and remark template, and 3D
 * solids for the part tree, its models and its swept line profiles. The sliding-door method shares
 * the dims_Bottom, dims_Left, dims_Right and dims_Top lists and the m_dStartX cursor with the rest
 * of the class. It fills the lists while it walks the door leaves, then places every dimension in
 * one pass at the end. The 3D methods read CommOutput.m_Id just before adding an entity, so the
 * rotate and move calls that follow can address that entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlaneComm;
using CommModel;
using TorlaVel;
using Comm;
using System.Xml.Linq;
using System.IO;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        #region 两重

        /// <summary>
        /// Draws one sliding-door set in elevation, with drawing X taken from model X and drawing Y
        /// from model Z. The set is placed at (m_dStartX, m_dTopY). Leaves are visited left to
        /// right by posX, and the first leaf is the reference for the set's height range and for
        /// the left-hand dimensions.
        /// </summary>
        void CreateSingleSlidingDoorEx2(Part sd)
        {
            // A set with no child parts produces no output and does not advance m_dStartX.
            if (sd.parts.Count == 0)
                return;

            Point3d maxPoint;

            // pos is captured before m_dStartX moves, so this set is drawn at the old cursor and
            // only the next set starts further right.
            Point3d pos = new Point3d();
            pos.X = m_dStartX;
            pos.Y = m_dTopY;
            pos.Z = 0;

            double jiange = 150;
            double m_minx;
            double m_minz;
            double m_maxx;
            double m_maxz;

            int seq = 0;

            string s1 = "";
            string s2 = "";
            string s3 = "";
            string s4 = "";
            string s5 = "";

            Material mat = null;

            // The dimension lists are fields, so they are cleared here to drop entries left by an
            // earlier call.
            dims_Bottom.Clear();
            dims_Left.Clear();
            dims_Right.Clear();
            dims_Top.Clear();

            jiange = 150;

            m_minx = 0;
            m_minz = 0;
            m_maxx = sd.width;
            m_maxz = sd.height;

            // When slingdds holds more than one set, the cursor moves by this set's width plus a
            // 2000 gap. For example, a 1800-wide set moves the next set's start 3800 to the right.
            if (slingdds.Count > 1)
                m_dStartX += sd.width + 2000;

            Part currPart = null;
            // Only the up-rail width reaches the output, as the rail length in the first summary
            // line. When no UpRail child exists, that value is 0.
            currPart = sd.parts.FirstOrDefault(p => p.type == "UpRail");
            double urWidth = 0;
            if (currPart != null)
                urWidth = currPart.width;

            currPart = sd.parts.FirstOrDefault(p => p.type == "DownRail");
            double drWidth = 0;
            if (currPart != null)
                drWidth = currPart.width;

            bool firstSlidingDoor = true;//每个dds里面的第一扇门。上面都是以它为准

            double minX2 = 0;
            double maxX2 = 0;

            // Shifts the set so that the minimum corner of its rotated bounding box falls on pos.
            // The set's Z becomes the drawing's Y.
            IList<Point3d> minmaxPoints = MathFunc.GetMinMaxByWDH(sd.width, sd.depth, sd.height, sd.rotateX, sd.rotateY, sd.rotateZ);
            sd.posX = pos.X - minmaxPoints[0].X;
            sd.posZ = pos.Y - minmaxPoints[0].Z;

            XElement xe_part = null;
            string str1;
            string str2;
            foreach (var p in sd.parts
                .Where(p => p.type == "slidingDoorLeafEntity")
                .OrderBy(p => p.posX))
            {
                // These additions change the leaf Part objects themselves, so from here on the
                // leaf positions and rotations include the set's own values.
                p.posX = p.posX + sd.posX;
                p.posZ = p.posZ + sd.posZ;

                p.rotateX = p.rotateX + sd.rotateX;
                p.rotateY = p.rotateY + sd.rotateY;
                p.rotateZ = p.rotateZ + sd.rotateZ;

                minmaxPoints = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                xe_part = CommOutput.AddBlock(xe_out, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");

                // The first leaf sets the Z range (m_minz, m_maxz) used for the rest of the
                // method. It also adds a bottom dimension for that leaf's own width.
                if (firstSlidingDoor)
                {
                    jiange = 150;
                    m_minx = p.posX + minmaxPoints[0].X;
                    m_minz = p.posZ + minmaxPoints[0].Z;
                    m_maxx = p.posX + minmaxPoints[1].X;
                    m_maxz = p.posZ + minmaxPoints[1].Z;

                    minX2 = p.posX + minmaxPoints[0].X;
                    maxX2 = p.posX + minmaxPoints[1].X;

                    Point3d point11 = new Point3d(m_minx, m_minz, 0);
                    maxPoint = new Point3d(m_maxx, m_minz, 0);
                    DimLevelDef dld1 = new DimLevelDef(point11, maxPoint, m_maxx - m_minx, 0, true);
                    dld1.AddListEx(dims_Bottom);
                }
                else
                {
                    // Later leaves only widen the X span. They never change the Z range, so leaves
                    // taller or lower than the first are not measured.
                    if (p.posX + minmaxPoints[0].X < minX2)
                    {
                        minX2 = p.posX + minmaxPoints[0].X;
                    }
                    if (p.posX + minmaxPoints[1].X > maxX2)
                    {
                        maxX2 = p.posX + minmaxPoints[1].X;
                    }
                }

                // m_minx and m_maxx follow the running span. Left dimensions added inside this
                // iteration are anchored at the span known so far, and they are snapped again
                // after the loop.
                m_minx = minX2;
                m_maxx = maxX2;

                if (p.parts.Count > 0)
                {
                    seq = 0;
                    // The leftmost slidingDoor child by posX stands for the whole leaf, and any
                    // other slidingDoor children of the leaf are ignored.
                    var currPart1 = p.parts
                        .Where(ps => ps.type == "slidingDoor")
                        .OrderBy(ps => ps.posX)
                        .ToList()[0];
                    currPart1.rotateX = currPart1.rotateX + p.rotateX;
                    currPart1.rotateY = currPart1.rotateY + p.rotateY;
                    currPart1.rotateZ = currPart1.rotateZ + p.rotateZ;
                    minmaxPoints = MathFunc.GetMinMaxByWDH(currPart1.width, currPart1.depth, currPart1.height, currPart1.rotateX, currPart1.rotateY, currPart1.rotateZ);

                    // Left dimension for the door's rotated height. It runs from the leaf Z plus
                    // the door Z plus the box's min Z, up to the box's max Z.
                    Point3d point9 = new Point3d(m_minx, p.posZ + currPart1.posZ + minmaxPoints[0].Z, 0);
                    maxPoint = new Point3d(m_minx, p.posZ + currPart1.posZ + minmaxPoints[1].Z, 0);
                    DimLevelDef dld2 = new DimLevelDef(point9, maxPoint, minmaxPoints[1].Z - minmaxPoints[0].Z, 0, false);
                    dld2.AddListEx(dims_Left);

                    // The door block is nested inside the leaf block, so its position
                    // (currPart1.posX, currPart1.posZ) is relative to the leaf.
                    xe_part = CommOutput.AddBlock(xe_part, currPart1.name, currPart1.type, 0, CommOutput.ToPoint3dStr(currPart1.posX, currPart1.posZ, 0), "LV-2D");

                    CreateSlidingDoorVer(xe_part, currPart1);

                    foreach (Part dp in currPart1.parts)
                    {
                        if (dp.type == "door_core")
                        {
                            // Core bounds are computed in the door's local frame and stored on the
                            // core part, and the material label is centered in them.
                            minmaxPoints = MathFunc.GetMinMaxByWDH(dp.width, dp.depth, dp.height, dp.rotateX, dp.rotateY, dp.rotateZ);
                            dp.minx = dp.posX + minmaxPoints[0].X;
                            dp.minz = dp.posZ + minmaxPoints[0].Z;
                            dp.maxx = dp.posX + minmaxPoints[1].X;
                            dp.maxz = dp.posZ + minmaxPoints[1].Z;

                            Point2d center = new Point2d((dp.minx + dp.maxx) / 2, (dp.minz + dp.maxz) / 2);

                            mat = CommMaterial.GetMaterialById(dp.materialMapVoId);
                            if (mat != null)
                            {
                                str2 = mat.Name;
                                CommOutput.AddTextC(xe_part, str2, "", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(center.X, center.Y, 0), "", "", "", "LV-2D");

                                // Builds a comma-separated list of core material names, or part
                                // numbers when the material lookup fails. A name is skipped when
                                // s1 already contains it as a substring.
                                if (s1 == "")
                                {
                                    s1 += str2;
                                }
                                else
                                {
                                    if (!s1.Contains(str2))
                                        s1 = s1 + "," + str2;
                                }
                            }
                            else
                            {
                                CommOutput.AddTextC(xe_part, dp.partNumber, "", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(center.X, center.Y, 0), "", "", "", "LV-2D");

                                if (s1 == "")
                                {
                                    s1 += dp.partNumber;
                                }
                                else
                                {
                                    if (!s1.Contains(dp.partNumber))
                                        s1 = s1 + "," + dp.partNumber;
                                }
                            }
                            
                            // Only cores of the first leaf get left dimensions, which gives a
                            // height breakdown beside the set.
                            if (firstSlidingDoor)
                            {
                                // A clone gets the door offset so that dp's stored position stays
                                // local to the door.
                                Part dp1 = dp.Clone();
                                dp1.posX += currPart1.posX;
                                dp1.posZ += currPart1.posZ;
                                minmaxPoints = MathFunc.GetMinMaxByWDH(dp1.width, dp1.depth, dp1.height, dp1.rotateX, dp1.rotateY, dp1.rotateZ);

                                Point3d point7 = new Point3d(m_minx, p.posZ + dp1.posZ + minmaxPoints[0].Z, 0);
                                maxPoint = new Point3d(m_minx, p.posZ + dp1.posZ + minmaxPoints[1].Z, 0);

                                DimLevelDef dld3 = new DimLevelDef(point7, maxPoint, minmaxPoints[1].Z - minmaxPoints[0].Z, 0, false);
                                dld3.AddListEx(dims_Left);
                            } 
                        }
                        else
                        {
                            // Frame members record their material by type. If several members
                            // share a type, the last one visited sets the name. Unknown types and
                            // members without a material are ignored.
                            mat = CommMaterial.GetMaterialById(dp.materialMapVoId);
                            if (mat != null)
                            {
                                switch (dp.type)
                                {
                                    case "mullion":
                                        s2 = mat.Name;
                                        break;
                                    case "down_transom":
                                        s4 = mat.Name;
                                        break;
                                    case "up_transom":
                                        s5 = mat.Name;
                                        break;
                                    case "middle_trabecula":
                                        s3 = mat.Name;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        seq++;
                    }
                }
                firstSlidingDoor = false;
            }

            // Overall width dimension from the leftmost to the rightmost leaf edge, at the bottom
            // of the first leaf.
            Point3d point1 = new Point3d(m_minx, m_minz, 0);
            maxPoint = new Point3d(m_maxx, m_minz, 0);
            DimLevelDef dld = new DimLevelDef(point1, maxPoint, m_maxx - m_minx, 0, true);
            dld.AddListEx(dims_Bottom);

            // Two summary lines: the up-rail width with the mullion and middle-bar materials, then
            // the top and bottom frame materials with the core material list.
            str1 = "上下导轨长度：" + urWidth.ToString() + "，竖框：" + s2 + "，中横条：" + s3;
            str2 = "上横框：" + s5 + "，下横框：" + s4 + "，门芯材料：" + s1;

            // Both lines are placed at pos with fixed offsets of -600 and -800, so they sit below
            // the set.
            CommOutput.AddText(xe_out, str1, "0, -600, 0", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(pos), "", "", "", "LV-2D");
            CommOutput.AddText(xe_out, str2, "0, -800, 0", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(pos), "", "", "", "LV-2D");

            jiange = 150;
            if (dims_Left.Count > 0)
            {
                foreach (DimLevelDef dd in dims_Left)
                {
                    // Left dimensions were created against an intermediate m_minx. Snapping them
                    // all to the final left edge lines them up before levels are assigned.
                    dd.StartPoint.X = m_minx;
                    dd.EndPoint.X = m_minx;
                }
                DimLevelDef.SetDimLevel(dims_Left);

                foreach (DimLevelDef dd in dims_Left)
                {
                    // Each dimension line is drawn 150 + 150 × Level to the left of its anchor.
                    // For example, Level 0 sits 150 out and Level 2 sits 450 out, so stacked
                    // levels do not overlap.
                    maxPoint = new Point3d(dd.StartPoint.X - 150 - jiange * dd.Level, dd.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out,
                        Math.Round(dd.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dd.StartPoint),
                        CommOutput.ToPoint3dStr(dd.EndPoint),
                        CommOutput.ToPoint3dStr(maxPoint),
                        "syrenor-w", 0, CommOutput.ToPoint3dStr(Point3d.Origin), "", "", "0,0,255", "LV-2D");
                }
            }

            if (dims_Right.Count > 0)
            {
                foreach (DimLevelDef dd in dims_Right)
                {
                    // Same pattern as the left side, mirrored: anchors snap to the final right
                    // edge and lines step outward to the right.
                    dd.StartPoint.X = m_maxx;
                    dd.EndPoint.X = m_maxx;
                }
                DimLevelDef.SetDimLevel(dims_Right);

                foreach (DimLevelDef dd in dims_Right)
                {
                    maxPoint = new Point3d(dd.StartPoint.X + 150 + jiange * dd.Level, dd.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out,
                        Math.Round(dd.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dd.StartPoint),
                        CommOutput.ToPoint3dStr(dd.EndPoint),
                        CommOutput.ToPoint3dStr(maxPoint),
                        "syrenor-w", 0, CommOutput.ToPoint3dStr(Point3d.Origin), "", "", "0,0,255", "LV-2D");
                }
            }

            if (dims_Bottom.Count > 0)
            {
                foreach (DimLevelDef dd in dims_Bottom)
                {
                    // Bottom dimensions snap to the first leaf's bottom, m_minz, and step downward
                    // by 150 + 150 × Level. This covers both the first-leaf width and the overall
                    // width.
                    dd.StartPoint.Y = m_minz;
                    dd.EndPoint.Y = m_minz;
                }

                DimLevelDef.SetDimLevel(dims_Bottom);

                foreach (DimLevelDef dd in dims_Bottom)
                {
                    maxPoint = new Point3d(
                        dd.StartPoint.X,
                        dd.StartPoint.Y - 150 - jiange * dd.Level, 0);
                    CommOutput.AddDim(xe_out,
                        Math.Round(dd.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dd.StartPoint),
                        CommOutput.ToPoint3dStr(dd.EndPoint),
                        CommOutput.ToPoint3dStr(maxPoint),
                        "syrenor-w", 0, CommOutput.ToPoint3dStr(Point3d.Origin), "", "", "0,0,255", "LV-2D");
                }
            }

            if (dims_Top.Count > 0)
            {
                foreach (DimLevelDef dd in dims_Top)
                {
                    // Top dimensions snap to m_maxz and step upward in the same way as the other
                    // sides.
                    dd.StartPoint.Y = m_maxz;
                    dd.EndPoint.Y = m_maxz;
                }
                DimLevelDef.SetDimLevel(dims_Top);

                foreach (DimLevelDef dd in dims_Top)
                {
                    maxPoint = new Point3d(
                        dd.StartPoint.X,
                        dd.StartPoint.Y + 150 + jiange * dd.Level, 0);
                    CommOutput.AddDim(xe_out,
                        Math.Round(dd.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dd.StartPoint),
                        CommOutput.ToPoint3dStr(dd.EndPoint),
                        CommOutput.ToPoint3dStr(maxPoint),
                        "syrenor-w", 0, CommOutput.ToPoint3dStr(Point3d.Origin), "", "", "0,0,255", "LV-2D");
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds the frame drawing at StartPoint, sized m_dVerPlaneWidth by m_dPlaneHeight. It then
        /// adds the remark template at the corner chosen by cw_param.RemarkPos.
        /// </summary>
        void ReadTemplateFile()
        {
            // Both drawing paths are built by appending a relative path to Comm.genfunc.path.
            string str1 = Comm.genfunc.path + "template\\wframe.dwg";
            string strId = "Framer_2D_W";
            CommOutput.AddFileEx(xe_out, str1, CommOutput.ToPoint3dStr(StartPoint), strId, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight, 0, 1, "LV-2D", 1);
            str1 = Comm.genfunc.path + "template\\wtemplate.dwg";
            strId = "Template_2D_W";
            // Works on a clone so that the offsets below do not move StartPoint itself.
            Point3d pos = StartPoint.Clone();
            // Values 0 to 3 place the template at the top-left, the frame origin, the top-right
            // and the bottom-right, in that order. Any other value adds no template.
            switch (cw_param.RemarkPos)
            {
                case 0:
                    pos.Y += m_dPlaneHeight;
                    CommOutput.AddFileEx(xe_out, str1, CommOutput.ToPoint3dStr(pos), strId, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight, 0, 0, "LV-2D", 2);
                    break;
                case 1:
                    CommOutput.AddFileEx(xe_out, str1, CommOutput.ToPoint3dStr(pos), strId, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight, 0, 0, "LV-2D", 1);
                    break;
                case 2:
                    pos.Y += m_dPlaneHeight;
                    pos.X += m_dVerPlaneWidth;
                    CommOutput.AddFileEx(xe_out, str1, CommOutput.ToPoint3dStr(pos), strId, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight, 0, 0, "LV-2D", 3);
                    break;
                case 3:
                    pos.X += m_dVerPlaneWidth;
                    CommOutput.AddFileEx(xe_out, str1, CommOutput.ToPoint3dStr(pos), strId, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight, 0, 0, "LV-2D", 4);
                    break;
            }
        }

        #region 3d

        /// <summary>
        /// Builds the 3D view from prj.Clone(). The part tree and line paths are taken from the
        /// clone, and CreateLineFuns rewrites path points in place.
        /// </summary>
        void CreateWardrobe3DEx2()
        {
            ProjectV2 prj_copy = prj.Clone();
            IList<Part> parts_copy = prj_copy.parts;
            Create3DParts(parts_copy, xe_out);

            IList<LineData> lines_copy = prj_copy.lines;
            Create3DLines(lines_copy);
        }

        void Create3DLines(IList<LineData> lines)
        {
            foreach (LineData line in lines)
            {
                CreateLineFuns(line);
            }
        }
        /// <summary>
        /// Sweeps a line's cross-section along each of its paths as one solid. A line needs a
        /// section of at least three points and at least one path. Paths with fewer than two points
        /// are skipped.
        /// </summary>
        void CreateLineFuns(LineData line)
        {
            if (line.section == null || line.section.Count < 3)
                return;
            if (line.paths == null || line.paths.Count == 0)
                return;

            IList<Point3d> lst_path = new List<Point3d>();
            foreach (PlaneComm.Path path1 in line.paths)
            {
                if (path1.pts.Count < 2)
                    continue;
                // lst_path is reused for every path. It is turned into a string before the next
                // Clear, so earlier solids keep their points.
                lst_path.Clear();
                // The origin must be cloned before the loop. The first iteration turns pts[0]
                // itself into (0,0), so a plain reference would shift none of the later points.
                Point2d origin = path1.pts[0].Clone();
                foreach (Point2d pt in path1.pts)
                {
                    pt.X = pt.X - origin.X;
                    pt.Y = pt.Y - origin.Y;
                }
                // The profile is oriented by the first segment only, so later segments of the same
                // path keep the same section orientation.
                IList<Point3d> lst_section = MathFunc.GetVerProfile(line.section, new Point2d(
                    path1.pts[1].X - path1.pts[0].X,
                    path1.pts[1].Y - path1.pts[0].Y));
                foreach (Point2d pt in path1.pts)
                {
                    lst_path.Add(new Point3d(pt.X, pt.Y, 0));
                }
                // A closed path repeats its first point, now (0,0), so the sweep returns to the
                // start.
                if (path1.isClose)
                {
                    lst_path.Add(new Point3d(path1.pts[0].X, path1.pts[0].Y, 0));
                }
                // The solid is built at the local origin and placed at the original first point,
                // at height line.pathZ.
                CommOutput.AddSolidByPath(xe_out, CommOutput.ToPoint3dListStr(lst_section),
                    CommOutput.ToPoint3dListStr(lst_path), 0, 0, 0, CommOutput.ToPoint3dStr(origin.X, origin.Y, line.pathZ), line.type, "线形", "", "LV-3D");
            }
        }

        /// <summary>
        /// Variant that sweeps each segment as its own solid inside one block named after the line.
        /// Every profile is turned to match its own segment.
        /// </summary>
        void CreateLineFunsSection(LineData line)
        {
            if (line.section == null || line.section.Count < 3)
                return;
            if (line.paths == null || line.paths.Count == 0)
                return;

            XElement xe_block = CommOutput.AddBlock(xe_out, line.name, "类型", 0, CommOutput.ToPoint3dStr(), "LV-3D");
            IList<Point3d> lst_section = null;
            IList<Point3d> lst_path1 = new List<Point3d>();
            foreach (PlaneComm.Path path1 in line.paths)
            {
                if (path1.pts.Count < 2)
                    continue;
                // Each segment solid is a straight sweep from (0,0,0) to the segment vector,
                // placed at the segment's start point. For points (0,0), (100,0), (100,50), this
                // gives a (100,0) sweep at (0,0) and a (0,50) sweep at (100,0).
                for (int i = 1; i < path1.pts.Count; i++)
                {
                    lst_section = MathFunc.GetVerProfile(line.section, new Point2d(
                        path1.pts[i].X - path1.pts[i - 1].X,
                        path1.pts[i].Y - path1.pts[i - 1].Y));
                    lst_path1.Clear();
                    lst_path1.Add(new Point3d(0, 0, 0));
                    lst_path1.Add(new Point3d(
                        path1.pts[i].X - path1.pts[i - 1].X,
                        path1.pts[i].Y - path1.pts[i - 1].Y, 0));
                    CommOutput.AddSolidByPath(xe_block, CommOutput.ToPoint3dListStr(lst_section),
                        CommOutput.ToPoint3dListStr(lst_path1), 0, 0, 0, CommOutput.ToPoint3dStr(path1.pts[i - 1].X, path1.pts[i - 1].Y, line.pathZ), line.type, "线形", "", "LV-3D");
                }
                // For a closed path, the last piece is swept from the first point toward the last.
                // In the example above, that is a (100,50) sweep placed at (0,0).
                if (path1.isClose)
                {
                    int index = path1.pts.Count - 1;
                    lst_section = MathFunc.GetVerProfile(line.section, new Point2d(
                        path1.pts[index].X - path1.pts[0].X,
                        path1.pts[index].Y - path1.pts[0].Y));
                    lst_path1.Clear();
                    lst_path1.Add(new Point3d(0, 0, 0));
                    lst_path1.Add(new Point3d(
                        path1.pts[index].X - path1.pts[0].X,
                        path1.pts[index].Y - path1.pts[0].Y, 0));
                    CommOutput.AddSolidByPath(xe_block, CommOutput.ToPoint3dListStr(lst_section),
                        CommOutput.ToPoint3dListStr(lst_path1), 0, 0, 0, CommOutput.ToPoint3dStr(path1.pts[0].X, path1.pts[0].Y, line.pathZ), line.type, "线形", "", "LV-3D");
                    lst_path1.Add(new Point3d(
                        path1.pts[0].X,
                        path1.pts[0].Y, 0));
                }
            }
        }

        #endregion

        /// <summary>
        /// Walks the part tree recursively and makes one block per part. Parts with no children and
        /// no models, and every cabinet_board, are drawn by CreateW3DFuns. Other parts become
        /// transformed containers for their children and models.
        /// </summary>
        void Create3DParts(IList<Part> parts, XElement xe_block)
        {
            int ent_id = 0;
            XElement xe = null;
            foreach (Part part1 in parts)
            {
                // The id is read before AddBlock, so Rotate and Move target the block created
                // next.
                ent_id = CommOutput.m_Id;
                xe = CommOutput.AddBlock(xe_block, part1.name, "类型", 0, CommOutput.ToPoint3dStr(), "LV-3D");

                if ((part1.parts.Count == 0 && part1.ms.Count == 0)
                    || (part1.type == "cabinet_board"))
                {
                    CreateW3DFuns(part1, xe);
                }
                else
                {
                    // The rotation is applied about the local origin before the move to (posX,
                    // posY, posZ), so it does not swing the part around the world origin.
                    CommOutput.Rotate(xe, ent_id, CommOutput.ToPoint3dStr(), part1.rotateX, part1.rotateY, part1.rotateZ);
                    CommOutput.Move(xe, ent_id, CommOutput.ToPoint3dStr(),
                        CommOutput.ToPoint3dStr(part1.posX, part1.posY, part1.posZ));

                    // Children and models are added inside the transformed block, so their
                    // positions are relative to this part.
                    Create3DParts(part1.parts, xe);
                    Create3DModels(part1.ms, xe);
                }
            }
        }
        void Create3DModels(IList<Model> ms, XElement xe)
        {
            foreach (Model model1 in ms)
            {
                Create3DModel(model1, xe);
            }
        }

        /// <summary>
        /// Adds one model as an inserted drawing when a file resolves from its material code.
        /// Otherwise it adds a plain box of the model's size. In both cases the model is then
        /// rotated and moved into place.
        /// </summary>
        void Create3DModel(Model m, XElement xe)
        {
            string name = m.name;
            string dwg = m.materialId;

            // The drawing path comes from the material id. An empty path, or a path to a file that
            // does not exist, falls back to the box.
            dwg = GenParam.GetDwgFromCode(dwg);

            double x1 = m.posX;
            double y1 = m.posY;
            double z1 = m.posZ;
            double rx1 = m.rotateX;
            double ry1 = m.rotateY;
            double rz1 = m.rotateZ;

            // Read before the add, as in CreateW3DFuns, so the rotate and move below address the
            // entity about to be created. Rotation is applied before the move, about the local
            // origin.
            int ent_id1 = CommOutput.m_Id;
            XElement xe1;
            if (dwg != "" && File.Exists(dwg))
            {
                xe1 = CommOutput.AddFile(xe, dwg, CommOutput.ToPoint3dStr(), m.name, name, "名称", m.width, m.depth, m.height, "LV-3D", 2);
            }
            else
            {
                IList<Point3d> lst_path = new List<Point3d>();
                lst_path.Add(new Point3d(0, 0, 0));
                lst_path.Add(new Point3d(0, 0, m.height));

                // The rectangle spans width along X and depth along negative Y, and it is extruded
                // up Z by height. For example, 600×300×2000 fills X 0..600, Y -300..0 and Z
                // 0..2000.
                IList<Point2d> lst_section = new List<Point2d>();
                lst_section.Add(new Point2d(m.width, 0));
                lst_section.Add(new Point2d(m.width, -m.depth));
                lst_section.Add(new Point2d(0, -m.depth));
                lst_section.Add(new Point2d(0, 0));

                xe1 = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(lst_section),
                    CommOutput.ToPoint3dListStr(lst_path), "", 0, 0, 0, CommOutput.ToPoint3dStr(), name, "板件", "", "LV-3D");
            }
            CommOutput.Rotate(xe1, ent_id1, CommOutput.ToPoint3dStr(), rx1, ry1, rz1);
            CommOutput.Move(xe1, ent_id1, CommOutput.ToPoint3dStr(), CommOutput.ToPoint3dStr(x1, y1, z1));
        }
    }
}
