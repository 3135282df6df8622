/*
 * Draws the wardrobe plan view into xe_out. The code first turns a copy of the project so that the
 * main angle becomes zero. It then splits the cabinets into a lower group and an upper group by
 * comparing oldPosZ with topHeight. Both groups are shifted to start at m_dStartX and m_dDownY,
 * with the upper group placed to the right of the lower one. The bounding box of each group
 * anchors the edge dimensions, which are collected into side lists, stacked by
 * DimLevelDef.SetDimLevel and emitted. After that come cabinet blocks, line profile polylines and
 * a material text list. The method writes m_dDownY and appends to the dims_* and ms_list fields
 * without clearing them here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Web;

using System.Data;

using PlaneComm;
using CommModel;
using TorlaVel;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        #region 平面图
        /// <summary>
        /// Runs in a fixed order: rotate, shift into place, measure group bounds, collect
        /// dimensions while emitting blocks, emit dimensions, draw profiles, list materials. Each
        /// stage reads coordinates produced by the stages before it, so reordering them moves
        /// everything that is drawn. When curRoom is set, only parts and lines whose RoomUID equals
        /// curRoom.uid are laid out and drawn; when it is null, all of them are.
        /// </summary>
        private void CreateWardrobe2DEx2Hor()
        {
            // fMinX to fMaxY first hold the bounds of all room parts after rotation. They are
            // later overwritten with the combined bounds, then with the lower-group or upper-group
            // bounds, and their final values decide where the material list is placed.
            double fMinX = 0;
            double fMinY = 0;

            double fMaxX = 0;
            double fMaxY = 0;

            CommModel.Point3d tPt1;
            // l and k are shared loop indices, and each loop resets them before use.
            int l;
            int k;

            // All geometry edits below go through prj0; prj is only read here to produce this
            // clone.
            ProjectV2 prj0 = prj.Clone();

            l = 0;
            k = 0;

            #region 旋转操作

            // The angle is in degrees, and each rotation below applies its negative, converted
            // with PI / 180, so that geometry drawn at m_dMainAngle becomes axis-aligned.
            double fNewAngle = m_dMainAngle;

            // An angle within 5 degrees of zero skips the whole rotation, so a slightly skewed
            // layout is drawn as it is. Its headings still fall inside the 5-degree tolerance that
            // the orientation tests below use.
            if (Math.Abs(m_dMainAngle) > 5)
            {
                // Only parts are filtered by room during rotation; lines, tables and rooms are
                // turned whatever curRoom is.
                foreach (Part part in prj0.parts)
                {
                    if (curRoom != null)
                    {
                        if (part.RoomUID != curRoom.uid) continue;
                    }

                    // The part position is rotated about the drawing origin (0,0), not about the
                    // part itself, so all parts keep their placement relative to each other.
                    tPt1 = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, new CommModel.Point3d(part.posX, part.posY, 0), -fNewAngle * Math.PI / 180);

                    part.posX = tPt1.X;
                    part.posY = tPt1.Y;

                    // The angle is subtracted from the part's own heading, and the result is
                    // folded back once into the range 0 to 360. For example, rotateZ 10 with
                    // m_dMainAngle 30 gives -20 and then 340, while rotateZ 350 with m_dMainAngle
                    // -20 gives 370 and then 10. The later tests against 0, 90, 180 and 270 expect
                    // headings in this range.
                    part.rotateZ -= fNewAngle;
                    if (part.rotateZ < 0) part.rotateZ += 360;
                    if (part.rotateZ >= 360) part.rotateZ -= 360;
                }

                // Line paths and the line profile are turned by the same angle as the parts so
                // they stay aligned with them; each point is replaced at its index in the list.
                foreach (LineData line in prj0.lines)
                {
                    l = 0;
                    while (l < line.paths.Count)
                    {
                        k = 0;
                        while (k < line.paths[l].pts.Count)
                        {
                            line.paths[l].pts[k] = MathFunc.RotatePoint(line.paths[l].pts[k], -fNewAngle * Math.PI / 180);
                            k++;
                        }
                        l++;
                    }

                    l = 0;
                    while (l < line.profile.Count)
                    {
                        line.profile[l] = MathFunc.RotatePoint(line.profile[l], -fNewAngle * Math.PI / 180);
                        l++;
                    }
                }

                // Table holes, front paths, back paths and the three profile point lists all get
                // the same rotation, which keeps every table point list in the rotated frame.
                foreach (Table tab in prj0.tables)
                {
                    foreach (Path path in tab.holes)
                    {
                        k = 0;
                        while (k < path.pts.Count)
                        {
                            path.pts[k] = MathFunc.RotatePoint(path.pts[k], -fNewAngle * Math.PI / 180);
                            k++;
                        }
                    }

                    foreach (Path path in tab.FrontPaths)
                    {
                        k = 0;
                        while (k < path.pts.Count)
                        {
                            path.pts[k] = MathFunc.RotatePoint(path.pts[k], -fNewAngle * Math.PI / 180);
                            k++;
                        }
                    }

                    foreach (Path path in tab.BackPaths)
                    {
                        k = 0;
                        while (k < path.pts.Count)
                        {
                            path.pts[k] = MathFunc.RotatePoint(path.pts[k], -fNewAngle * Math.PI / 180);
                            k++;
                        }
                    }

                    k = 0;
                    while (k < tab.profile.Count)
                    {
                        tab.profile[k] = MathFunc.RotatePoint(tab.profile[k], -fNewAngle * Math.PI / 180);
                        k++;
                    }

                    k = 0;
                    while (k < tab.frontProfile.Count)
                    {
                        tab.frontProfile[k] = MathFunc.RotatePoint(tab.frontProfile[k], -fNewAngle * Math.PI / 180);
                        k++;
                    }

                    k = 0;
                    while (k < tab.backProfile.Count)
                    {
                        tab.backProfile[k] = MathFunc.RotatePoint(tab.backProfile[k], -fNewAngle * Math.PI / 180);
                        k++;
                    }
                }

                // Room inner points are turned too, so room outlines share the frame of the parts.
                foreach (Room rm in prj0.rooms)
                {
                    k = 0;
                    while (k < rm.InnerPointsList.Count)
                    {
                        rm.InnerPointsList[k] = MathFunc.RotatePoint(rm.InnerPointsList[k], -fNewAngle * Math.PI / 180);
                        k++;
                    }
                }
            }

            #endregion

            #region 自适应布局，柜体与标注的位置

            // firstPt lets the first matching part seed the bounds instead of the initial zeros,
            // which would otherwise stretch the box to include the origin.
            bool firstPt = true;

            IList<Point2d> t2PointList;
            foreach (Part p in prj0.parts)
            {
                if (curRoom != null)
                {
                    if (p.RoomUID != curRoom.uid) continue;
                }

                // RotateLengthWidthMinMax gives two offsets from the part position for the
                // width-by-depth footprint at heading rotateZ. Index 0 is used as the minimum
                // corner and index 1 as the maximum. Only the footprint counts here; height plays
                // no part in the layout bounds.
                t2PointList = TorlaVel.MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * Math.PI / 180);

                if (firstPt)
                {
                    firstPt = false;

                    fMinX = p.posX + t2PointList[0].X;
                    fMinY = p.posY + t2PointList[0].Y;
                    fMaxX = p.posX + t2PointList[1].X;
                    fMaxY = p.posY + t2PointList[1].Y;
                }
                else
                {
                    if (fMinX > p.posX + t2PointList[0].X) fMinX = p.posX + t2PointList[0].X;
                    if (fMaxX < p.posX + t2PointList[1].X) fMaxX = p.posX + t2PointList[1].X;
                    if (fMinY > p.posY + t2PointList[0].Y) fMinY = p.posY + t2PointList[0].Y;
                    if (fMaxY < p.posY + t2PointList[1].Y) fMaxY = p.posY + t2PointList[1].Y;
                }
            }

            //当备注位于下方时偏移板件位置
            m_dDownY = 1500;
            // The shift applies when remarks are placed below the plan.
            if (cw_param.RemarkPos == (int)CommEnum.RemarkPos.Down && RemarkX < RemarkY)
            {
                // RemarkY is added to the 1500 base only when RemarkX is also smaller than
                // RemarkY. For example, RemarkY 800 gives m_dDownY 2300. This vertical offset is
                // applied to both cabinet groups and to every line below.
                m_dDownY += RemarkY;
            }

            //上柜要偏移到下柜的前
            double upMove = m_dStartX + fMaxX - fMinX + 2000;

            // Each part is moved so that the overall minimum corner lands at m_dStartX for the
            // lower group, or at upMove for the upper group, on X, and at m_dDownY on Y. upMove
            // equals m_dStartX plus the overall width plus 2000, so the upper group starts at
            // least 2000 past the lower group's right edge. With overall X bounds 0 to 3000 and
            // m_dStartX 0, an upper part at X 0 moves to 5000, while a lower part ending at 3000
            // stays at 3000.
            foreach (Part p in prj0.parts)
            {
                if (curRoom != null)
                {
                    if (p.RoomUID != curRoom.uid) continue;
                }

                // Parts whose oldPosZ is strictly above topHeight form the upper group in this
                // shift and in the bounds pass below; a part exactly at topHeight is shifted with
                // the lower group.
                if (p.oldPosZ > topHeight)
                {
                    p.posX = p.posX - fMinX + upMove;
                    p.posY = p.posY - fMinY + m_dDownY;
                }
                else
                {
                    p.posX = p.posX - fMinX + m_dStartX;
                    p.posY = p.posY - fMinY + m_dDownY;
                }
            }

            // Lines get the same shift as parts, and pathZ compared with topHeight picks the group
            // offset. That choice is only made when hasTopWardrobe is set; without it, every line
            // takes the lower-group offset whatever its height.
            foreach (LineData line in prj0.lines)
            {
                if (curRoom != null)
                {
                    if (line.RoomUID != curRoom.uid) continue;
                }

                if (hasTopWardrobe)
                {
                    if (line.pathZ > topHeight)
                    {
                        l = 0;
                        while (l < line.paths.Count)
                        {
                            k = 0;
                            while (k < line.paths[l].pts.Count)
                            {
                                // The coordinates are assigned through the list element itself, so
                                // the point objects in pts change their X and Y directly.
                                line.paths[l].pts[k].X = line.paths[l].pts[k].X - fMinX + upMove;
                                line.paths[l].pts[k].Y = line.paths[l].pts[k].Y - fMinY + m_dDownY;
                                k++;
                            }
                            l++;
                        }

                        l = 0;
                        while (l < line.profile.Count)
                        {
                            line.profile[l].X = line.profile[l].X - fMinX + upMove;
                            line.profile[l].Y = line.profile[l].Y - fMinY + m_dDownY;
                            l++;
                        }
                    }
                    else
                    {
                        l = 0;
                        while (l < line.paths.Count)
                        {
                            k = 0;
                            while (k < line.paths[l].pts.Count)
                            {
                                line.paths[l].pts[k].X = line.paths[l].pts[k].X - fMinX + m_dStartX;
                                line.paths[l].pts[k].Y = line.paths[l].pts[k].Y - fMinY + m_dDownY;
                                k++;
                            }
                            l++;
                        }

                        l = 0;
                        while (l < line.profile.Count)
                        {
                            line.profile[l].X = line.profile[l].X - fMinX + m_dStartX;
                            line.profile[l].Y = line.profile[l].Y - fMinY + m_dDownY;
                            l++;
                        }

                    }
                }
                else
                {
                    l = 0;
                    while (l < line.paths.Count)
                    {
                        k = 0;
                        while (k < line.paths[l].pts.Count)
                        {
                            line.paths[l].pts[k].X = line.paths[l].pts[k].X - fMinX + m_dStartX;
                            line.paths[l].pts[k].Y = line.paths[l].pts[k].Y - fMinY + m_dDownY;
                            k++;
                        }
                        l++;
                    }

                    l = 0;
                    while (l < line.profile.Count)
                    {
                        line.profile[l].X = line.profile[l].X - fMinX + m_dStartX;
                        line.profile[l].Y = line.profile[l].Y - fMinY + m_dDownY;
                        l++;
                    }
                }
            }

            // A second bounds pass runs on the shifted positions. b_* collects the lower group and
            // t_* the upper group, and each box is seeded by its own first part, so the two groups
            // can be measured and annotated separately.
            double b_minX = 0;
            double b_minY = 0;

            double b_maxX = 0;
            double b_maxY = 0;

            double t_minX = 0;
            double t_minY = 0;

            double t_maxX = 0;
            double t_maxY = 0;
            firstPt = true;
            bool firstPtTop = true;

            foreach (Part p in prj0.parts)
            {
                if (curRoom != null)
                {
                    if (p.RoomUID != curRoom.uid) continue;
                }

                t2PointList = TorlaVel.MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * Math.PI / 180);

                if (p.oldPosZ > topHeight)
                {
                    if (firstPtTop)
                    {
                        firstPtTop = false;
                        t_minX = p.posX + (double)t2PointList[0].X;
                        t_maxX = p.posX + (double)t2PointList[1].X;
                        t_minY = p.posY + (double)t2PointList[0].Y;
                        t_maxY = p.posY + (double)t2PointList[1].Y;
                    }
                    else
                    {
                        if (t_minX > p.posX + (double)t2PointList[0].X)
                            t_minX = p.posX + (double)t2PointList[0].X;

                        if (t_maxX < p.posX + (double)t2PointList[1].X)
                            t_maxX = p.posX + (double)t2PointList[1].X;

                        if (t_minY > p.posY + (double)t2PointList[0].Y)
                            t_minY = p.posY + (double)t2PointList[0].Y;

                        if (t_maxY <= p.posY + (double)t2PointList[1].Y)
                            t_maxY = p.posY + (double)t2PointList[1].Y;
                    }
                }
                else
                {
                    if (firstPt)
                    {
                        firstPt = false;

                        b_minX = p.posX + (double)t2PointList[0].X;
                        b_maxX = p.posX + (double)t2PointList[1].X;
                        b_minY = p.posY + (double)t2PointList[0].Y;
                        b_maxY = p.posY + (double)t2PointList[1].Y;
                    }
                    else
                    {
                        if (b_minX > p.posX + (double)t2PointList[0].X)
                            b_minX = p.posX + (double)t2PointList[0].X;

                        if (b_maxX < p.posX + (double)t2PointList[1].X)
                            b_maxX = p.posX + (double)t2PointList[1].X;

                        if (b_minY > p.posY + (double)t2PointList[0].Y)
                            b_minY = p.posY + (double)t2PointList[0].Y;

                        if (b_maxY <= p.posY + (double)t2PointList[1].Y)
                            b_maxY = p.posY + (double)t2PointList[1].Y;
                    }
                }
            }
            // The combined bounds are the union of both boxes when both groups exist; for example,
            // b_minX 0 and t_minX 5000 give fMinX 0. Otherwise the one present box is used. With
            // neither flag set, the t_* values are taken, and they remain 0 if no part was above
            // topHeight.
            if (hasBottomWardrobe && hasTopWardrobe)
            {
                fMinX = b_minX < t_minX ? b_minX : t_minX;
                fMinY = b_minY < t_minY ? b_minY : t_minY;
                fMaxX = b_maxX > t_maxX ? b_maxX : t_maxX;
                fMaxY = b_maxY > t_maxY ? b_maxY : t_maxY;
            }
            else if (hasBottomWardrobe)
            {
                fMinX = b_minX;
                fMinY = b_minY;
                fMaxX = b_maxX;
                fMaxY = b_maxY;
            }
            else
            {
                fMinX = t_minX;
                fMinY = t_minY;
                fMaxX = t_maxX;
                fMaxY = t_maxY;
            }
            #endregion

            #region 前期处理标注和标签数据

            CommModel.Point3d ptStart;
            CommModel.Point3d ptEnd;
            // dimDelta is the spacing between stacked dimension rows and is set to 150 again
            // before each later stage.
            double dimDelta = 150;

            IList<Point3d> t3PointList;

            // These four lists collect the lower group's dimensions, while the upper group uses
            // the dims_Top, dims_Left, dims_Right and dims_Bottom fields. Before output, every
            // entry has its coordinate across the side replaced by the group's edge, so the X or Y
            // given when an entry is built, including 0, does not reach the drawing.
            List<DimLevelDef> dimList_Bottom = new List<DimLevelDef>();
            List<DimLevelDef> dimList_Left = new List<DimLevelDef>();
            List<DimLevelDef> dimList_Right = new List<DimLevelDef>();
            List<DimLevelDef> dimList_Top = new List<DimLevelDef>();
            DimLevelDef dld = null;

            foreach (Part p in prj0.parts)
            {
                if (curRoom != null)
                {
                    if (p.RoomUID != curRoom.uid) continue;
                }

                // x1 and y1 record the shifted position and rz the heading; the orientation tests
                // below read rz.
                p.x1 = p.posX;
                p.y1 = p.posY;
                p.rz = p.rotateZ;

                // GetMinMaxByWDH gives the minimum (index 0) and maximum (index 1) offsets of the
                // rotated width-depth-height box. The X extent t3PointList[1].X - t3PointList[0].X
                // and the matching Y extent are the lengths dimensioned below.
                t3PointList = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);

                //判断柜体所在墙面
                if (p.oldPosZ < topHeight)
                {
                    // Headings are matched to 0, 90, 180 or 270 within 5 degrees. Because one rz
                    // can be near only one of these, at most one branch runs per part. A heading
                    // such as 45 or 357 matches no branch, so that part gets no dimensions here,
                    // although its block is still emitted.
                    if (Math.Abs(p.rz) < 5)
                    {
                        //水平的柜体对应底部标注
                        ptStart = new Point3d(p.posX + t3PointList[0].X, b_maxY, 0);
                        ptEnd = new Point3d(p.posX + t3PointList[1].X, b_maxY, 0);
                        // The length is the X extent, and true marks a dimension measured along X.
                        // An X extent within 0.1 of 18, such as 17.95 or 18.05, is built but not
                        // added to the list.
                        dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                        if (Math.Abs((double)(t3PointList[1].X - t3PointList[0].X) - 18) > 0.1)
                        {
                            dld.AddListEx(dimList_Bottom);
                        }

                        // When the part's maxx matches the lower group's right edge b_maxX within
                        // 0.1, its Y extent also goes on the right side. Otherwise, a part whose
                        // minx matches b_minX puts its Y extent on the left; a part touching
                        // neither edge gets no side dimension.
                        if (Math.Abs(p.maxx - b_maxX) < 0.1)
                        {

                            ptStart = new Point3d(b_maxX, p.posY + t3PointList[0].Y, 0);
                            ptEnd = new Point3d(b_maxX, p.posY + t3PointList[1].Y, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                            dld.AddListEx(dimList_Right);
                        }
                        else if (Math.Abs(p.minx - b_minX) < 0.1)
                        {
                            //垂直标注
                            ptStart = new Point3d(b_minX, p.posY + t3PointList[0].Y, 0);
                            ptEnd = new Point3d(b_minX, p.posY + t3PointList[1].Y, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                            dld.AddListEx(dimList_Left);
                        }
                        // Frame cabinets also dimension their first rail child and their first
                        // unit child, but in this heading only when m_AngleList has exactly one
                        // entry. Here the rail match uses the text 导轨, while the other headings
                        // match 导轨板.
                        if (p.type == "frame")
                        {
                            List<Part> lstDaoGui = p.parts.Where(pp => pp.name.Contains("导轨")).ToList();
                            // lstParts holds the children of type unit; the first one gets a side
                            // dimension, and all of them later add width dimensions.
                            List<Part> lstParts = p.parts.Where(pp => pp.type == "unit").ToList();

                            if (m_AngleList.Count == 1)
                            {
                                if (lstDaoGui.Count > 0)
                                {
                                    // Child positions are local to the frame. The clone's position
                                    // is rotated by the frame heading about the origin, offset by
                                    // the frame position, and the frame rotations are added, which
                                    // gives the child's placement and orientation on the plan.
                                    Part p2 = lstDaoGui[0].Clone();
                                    Point3d tPoint = new Point3d(p2.posX, p2.posY, 0);
                                    tPoint = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, tPoint, p.rotateZ * Math.PI / 180);
                                    p2.posX = tPoint.X + p.posX;
                                    p2.posY = tPoint.Y + p.posY;

                                    p2.rotateX += p.rotateX;
                                    p2.rotateY += p.rotateY;
                                    p2.rotateZ += p.rotateZ;

                                    t3PointList = MathFunc.GetMinMaxByWDH(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);

                                    ptStart = new Point3d(b_maxX, p2.posY + t3PointList[0].Y, 0);
                                    ptEnd = new Point3d(b_maxX, p2.posY + t3PointList[1].Y, 0);
                                    dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                                    // This rail dimension is built at b_maxX but goes into
                                    // dimList_Left, whose entries are later moved to b_minX.
                                    dld.AddListEx(dimList_Left);
                                }

                                if (lstParts.Count > 0)
                                {
                                    Part p2 = lstParts[0].Clone();
                                    Point3d tPoint = new Point3d(p2.posX, p2.posY, 0);
                                    tPoint = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, tPoint, p.rotateZ * Math.PI / 180);
                                    p2.posX = tPoint.X + p.posX;
                                    p2.posY = tPoint.Y + p.posY;

                                    p2.rotateX += p.rotateX;
                                    p2.rotateY += p.rotateY;
                                    p2.rotateZ += p.rotateZ;

                                    t3PointList = MathFunc.GetMinMaxByWDH(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);

                                    ptStart = new Point3d(b_minX, p2.posY + t3PointList[0].Y, 0);
                                    ptEnd = new Point3d(b_minX, p2.posY + t3PointList[1].Y, 0);
                                    // This uses the two-argument DimLevelDef constructor, unlike
                                    // the part dimensions, which also pass the length, 0 and the
                                    // axis flag.
                                    dld = new DimLevelDef(ptStart, ptEnd);
                                    dld.AddListEx(dimList_Left);
                                }
                            }

                            //板件标注
                            foreach (Part p2 in lstParts)
                            {
                                // Every unit child of the frame adds its width dimension to the
                                // lower group's bottom list through AddUnitPlaneWidthDim.
                                AddUnitPlaneWidthDim(p2, dimList_Bottom);
                            }
                        }
                        else if (Math.Abs((double)(t3PointList[1].X - t3PointList[0].X) - 18) > 0.1)
                        {
                            //低柜竖向标注
                            AddUnitPlaneWidthDim(p, dimList_Bottom);
                        }
                    }

                    // For a heading near 90, the Y extent goes to the left list at b_minY...
                    // b_minX, unless it is about 18. The X extent goes to the top list when the
                    // part touches b_minY, or to the bottom list when it touches b_maxY.
                    if (Math.Abs(p.rz - 90) < 5)
                    {
                        //垂直的柜体对应竖向标注
                        ptStart = new Point3d(b_minX, p.posY + t3PointList[0].Y, 0);
                        ptEnd = new Point3d(b_minX, p.posY + t3PointList[1].Y, 0);
                        dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                        if (Math.Abs((double)(t3PointList[1].Y - t3PointList[0].Y) - 18) > 0.1)
                        {
                            dld.AddListEx(dimList_Left);
                        }

                        //水平的柜体对应底部标注
                        if (Math.Abs(p.miny - b_minY) < 0.1)
                        {
                            ptStart = new Point3d(p.posX + t3PointList[0].X, b_minY, 0);
                            ptEnd = new Point3d(p.posX + t3PointList[1].X, b_minY, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                            dld.AddListEx(dimList_Top);
                        }
                        else if (Math.Abs(p.maxy - b_maxY) < 0.1)
                        {
                            // The Y of 0 is replaced by b_maxY when the bottom list is aligned
                            // before output.
                            ptStart = new Point3d(p.posX + t3PointList[0].X, 0, 0);
                            ptEnd = new Point3d(p.posX + t3PointList[1].X, 0, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                            dld.AddListEx(dimList_Bottom);
                        }
                        //低柜竖向标注
                        if (p.type == "frame")
                        {
                            // Unlike the 0-degree branch, this one does not check m_AngleList.
                            // Both the rail and the first unit add X extents to the top list at
                            // b_minY.
                            List<Part> lstDaoGui = p.parts.Where(pp => pp.name.Contains("导轨板")).ToList();
                            List<Part> lstParts = p.parts.Where(pp => pp.type == "unit").ToList();

                            if (lstDaoGui.Count > 0)
                            {
                                Part p2 = lstDaoGui[0].Clone();
                                Point3d tPoint = new Point3d(p2.posX, p2.posY, 0);
                                tPoint = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, tPoint, p.rotateZ * Math.PI / 180);
                                p2.posX = tPoint.X + p.posX;
                                p2.posY = tPoint.Y + p.posY;

                                p2.rotateX += p.rotateX;
                                p2.rotateY += p.rotateY;
                                p2.rotateZ += p.rotateZ;

                                t3PointList = MathFunc.GetMinMaxByWDH(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);

                                ptStart = new Point3d(p2.posX + t3PointList[0].X, b_minY, 0);
                                ptEnd = new Point3d(p2.posX + t3PointList[1].X, b_minY, 0);
                                dld = new DimLevelDef(ptStart, ptEnd);
                                dld.AddListEx(dimList_Top);
                            }

                            if (lstParts.Count > 0)
                            {
                                Part p2 = lstParts[0].Clone();
                                Point3d tPoint = new Point3d(p2.posX, p2.posY, 0);
                                tPoint = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, tPoint, p.rotateZ * Math.PI / 180);
                                p2.posX = tPoint.X + p.posX;
                                p2.posY = tPoint.Y + p.posY;

                                p2.rotateX += p.rotateX;
                                p2.rotateY += p.rotateY;
                                p2.rotateZ += p.rotateZ;

                                t3PointList = MathFunc.GetMinMaxByWDH(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);

                                ptStart = new Point3d(p2.posX + t3PointList[0].X, b_minY, 0);
                                ptEnd = new Point3d(p2.posX + t3PointList[1].X, b_minY, 0);
                                dld = new DimLevelDef(ptStart, ptEnd);
                                dld.AddListEx(dimList_Top);

                                //板件标注
                                foreach (Part p2_ in lstParts)
                                {
                                    // In a 90-degree frame, unit widths run along Y, so they go to
                                    // the left list.
                                    AddUnitPlaneWidthDim(p2_, dimList_Left);
                                }
                            }
                        }
                        else if (Math.Abs((double)(t3PointList[1].Y - t3PointList[0].Y) - 18) > 0.1)
                        {
                            //低柜竖向标注
                            AddUnitPlaneWidthDim(p, dimList_Left);
                        }
                    }

                    // For a heading near 180, the Y extent goes left or right depending on which
                    // group edge in X the part touches. The X extent goes to the top list at
                    // b_minY unless it is about 18.
                    if (Math.Abs(p.rz - 180) < 5)
                    {
                        //这种情况只在异形直尺墙才会出现
                        if (Math.Abs(p.minx - b_minX) < 0.1)
                        {
                            // The X of 0 is replaced by b_minX when the left list is aligned
                            // before output.
                            ptStart = new Point3d(0, p.posY + t3PointList[0].Y, 0);
                            ptEnd = new Point3d(0, p.posY + t3PointList[1].Y, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                            dld.AddListEx(dimList_Left);
                        }
                        else if (Math.Abs(p.maxx - b_maxX) < 0.1)
                        {
                            ptStart = new Point3d(b_maxX, p.posY + t3PointList[0].Y, 0);
                            ptEnd = new Point3d(b_maxX, p.posY + t3PointList[1].Y, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                            dld.AddListEx(dimList_Right);
                        }

                        ptStart = new Point3d(p.posX + t3PointList[0].X, b_minY, 0);
                        ptEnd = new Point3d(p.posX + t3PointList[1].X, b_minY, 0);
                        dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                        if (Math.Abs((double)(t3PointList[1].X - t3PointList[0].X) - 18) > 0.1)
                        {
                            dld.AddListEx(dimList_Top);
                        }
                        if (p.type == "frame")
                        {
                            List<Part> lstDaoGui = p.parts.Where(pp => pp.name.Contains("导轨板")).ToList();
                            List<Part> lstParts = p.parts.Where(pp => pp.type == "unit").ToList();

                            if (lstDaoGui.Count > 0)
                            {
                                Part p2 = lstDaoGui[0].Clone();
                                Point3d tPoint = new Point3d(p2.posX, p2.posY, 0);
                                tPoint = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, tPoint, p.rotateZ * Math.PI / 180);
                                p2.posX = tPoint.X + p.posX;
                                p2.posY = tPoint.Y + p.posY;

                                p2.rotateX += p.rotateX;
                                p2.rotateY += p.rotateY;
                                p2.rotateZ += p.rotateZ;

                                t3PointList = MathFunc.GetMinMaxByWDH(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);

                                ptStart = new Point3d(b_minX, p2.posY + t3PointList[0].Y, 0);
                                ptEnd = new Point3d(b_minX, p2.posY + t3PointList[1].Y, 0);
                                dld = new DimLevelDef(ptStart, ptEnd);
                                // This entry is built at b_minX but stored in dimList_Right, whose
                                // entries are later moved to b_maxX.
                                dld.AddListEx(dimList_Right);
                            }

                            if (lstParts.Count > 0)
                            {
                                Part p2 = lstParts[0].Clone();
                                Point3d tPoint = new Point3d(p2.posX, p2.posY, 0);
                                tPoint = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, tPoint, p.rotateZ * Math.PI / 180);
                                p2.posX = tPoint.X + p.posX;
                                p2.posY = tPoint.Y + p.posY;

                                p2.rotateX += p.rotateX;
                                p2.rotateY += p.rotateY;
                                p2.rotateZ += p.rotateZ;

                                t3PointList = MathFunc.GetMinMaxByWDH(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);

                                ptStart = new Point3d(b_minX, p2.posY + t3PointList[0].Y, 0);
                                ptEnd = new Point3d(b_minX, p2.posY + t3PointList[1].Y, 0);
                                dld = new DimLevelDef(ptStart, ptEnd);
                                dld.AddListEx(dimList_Right);

                                foreach (Part p2_ in lstParts)
                                {
                                    // In a 180-degree frame, unit widths run along X and join the
                                    // top list.
                                    AddUnitPlaneWidthDim(p2_, dimList_Top);
                                }
                            }
                        }
                        else if (Math.Abs((double)(t3PointList[1].X - t3PointList[0].X) - 18) > 0.1)
                        {
                            //低柜竖向标注
                            AddUnitPlaneWidthDim(p, dimList_Top);
                        }
                    }

                    // A heading near 270 mirrors the 90-degree case on the right side. The Y
                    // extent goes to b_maxX unless it is about 18, the X extent goes to the top or
                    // bottom list depending on the edge the part touches, and frame unit widths go
                    // to the right list.
                    if (Math.Abs(p.rz - 270) < 5)
                    {
                        //垂直的柜体对应竖向标注
                        ptStart = new Point3d(b_maxX, p.posY + t3PointList[0].Y, 0);
                        ptEnd = new Point3d(b_maxX, p.posY + t3PointList[1].Y, 0);
                        dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                        if (Math.Abs((double)(t3PointList[1].Y - t3PointList[0].Y) - 18) > 0.1)
                        {
                            dld.AddListEx(dimList_Right);
                        }

                        //水平的柜体对应底部标注
                        if (Math.Abs(p.miny - b_minY) < 0.1)
                        {
                            // The Y of 0 is replaced by b_minY when the top list is aligned before
                            // output.
                            ptStart = new Point3d(p.posX + t3PointList[0].X, 0, 0);
                            ptEnd = new Point3d(p.posX + t3PointList[1].X, 0, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                            dld.AddListEx(dimList_Top);
                        }
                        else if (Math.Abs(p.maxy - b_maxY) < 0.1)
                        {
                            ptStart = new Point3d(p.posX + t3PointList[0].X, b_maxY, 0);
                            ptEnd = new Point3d(p.posX + t3PointList[1].X, b_maxY, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                            dld.AddListEx(dimList_Bottom);
                        }
                        if (p.type == "frame")
                        {
                            List<Part> lstDaoGui = p.parts.Where(pp => pp.name.Contains("导轨板")).ToList();
                            List<Part> lstParts = p.parts.Where(pp => pp.type == "unit").ToList();

                            if (lstDaoGui.Count > 0)
                            {
                                Part p2 = lstDaoGui[0].Clone();
                                Point3d tPoint = new Point3d(p2.posX, p2.posY, 0);
                                tPoint = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, tPoint, p.rotateZ * Math.PI / 180);
                                p2.posX = tPoint.X + p.posX;
                                p2.posY = tPoint.Y + p.posY;

                                p2.rotateX += p.rotateX;
                                p2.rotateY += p.rotateY;
                                p2.rotateZ += p.rotateZ;

                                t3PointList = MathFunc.GetMinMaxByWDH(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);

                                ptStart = new Point3d(p2.posX + t3PointList[0].X, b_minY, 0);
                                ptEnd = new Point3d(p2.posX + t3PointList[1].X, b_minY, 0);
                                dld = new DimLevelDef(ptStart, ptEnd);
                                dld.AddListEx(dimList_Top);
                            }

                            if (lstParts.Count > 0)
                            {
                                Part p2 = lstParts[0].Clone();
                                Point3d tPoint = new Point3d(p2.posX, p2.posY, 0);
                                tPoint = MathFunc.GetRotatePoint(CommModel.Point3d.Origin, tPoint, p.rotateZ * Math.PI / 180);
                                p2.posX = tPoint.X + p.posX;
                                p2.posY = tPoint.Y + p.posY;

                                p2.rotateX += p.rotateX;
                                p2.rotateY += p.rotateY;
                                p2.rotateZ += p.rotateZ;

                                t3PointList = MathFunc.GetMinMaxByWDH(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);

                                ptStart = new Point3d(p2.posX + t3PointList[0].X, b_minY, 0);
                                ptEnd = new Point3d(p2.posX + t3PointList[1].X, b_minY, 0);
                                dld = new DimLevelDef(ptStart, ptEnd);
                                dld.AddListEx(dimList_Top);

                                //板件标注
                                foreach (Part p2_ in lstParts)
                                {
                                    AddUnitPlaneWidthDim(p2_, dimList_Right);
                                }
                            }
                        }
                        else if (Math.Abs((double)(t3PointList[1].Y - t3PointList[0].Y) - 18) > 0.1)
                        {
                            //低柜竖向标注
                            AddUnitPlaneWidthDim(p, dimList_Right);
                        }
                    }
                }
                else
                {
                    //顶柜

                    //创建板件标注
                    if (Math.Abs(p.rz) < 5)
                    {
                        //水平的柜体
                        ptStart = new Point3d(p.posX + t3PointList[0].X, t_maxY, 0);
                        ptEnd = new Point3d(p.posX + t3PointList[1].X, t_maxY, 0);
                        // Upper-group cabinets use the dims_* fields and the t_* bounds and get no
                        // frame handling. In this heading the X extent goes to dims_Top, aligned
                        // later on t_maxY, unless it is about 18.
                        dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                        if (Math.Abs((double)(t3PointList[1].X - t3PointList[0].X) - 18) > 0.1)
                        {
                            dld.AddListEx(dims_Top);
                        }

                        // The X of 0 here and in the next branch is replaced by t_maxX or t_minX
                        // when dims_Right or dims_Left is aligned before output.
                        if (Math.Abs(p.maxx - t_maxX) < 0.1)
                        {
                            //垂直标注
                            ptStart = new Point3d(0, p.posY + t3PointList[0].Y, 0);
                            ptEnd = new Point3d(0, p.posY + t3PointList[1].Y, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                            dld.AddListEx(dims_Right);
                        }
                        else if (Math.Abs(p.minx - t_minX) < 0.1)
                        {
                            //垂直标注
                            ptStart = new Point3d(0, p.posY + t3PointList[0].Y, 0);
                            ptEnd = new Point3d(0, p.posY + t3PointList[1].Y, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                            dld.AddListEx(dims_Left);
                        }

                        //板件标注
                        if (Math.Abs((double)(t3PointList[1].X - t3PointList[0].X) - 18) > 0.1)
                        {
                            AddUnitPlaneWidthDim(p, dims_Top);
                        }
                    }

                    // For an upper part heading near 90, the Y extent goes to dims_Left at t_minX
                    // unless it is about 18. The X extent goes to dims_Bottom or dims_Top
                    // depending on whether the part touches t_minY or t_maxY.
                    if (Math.Abs(p.rz - 90) < 5)
                    {
                        //垂直的柜体
                        ptStart = new Point3d(t_minX, p.posY + t3PointList[0].Y, 0);
                        ptEnd = new Point3d(t_minX, p.posY + t3PointList[1].Y, 0);
                        dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                        if (Math.Abs((double)(t3PointList[1].Y - t3PointList[0].Y) - 18) > 0.1)
                        {
                            dld.AddListEx(dims_Left);
                        }

                        if (Math.Abs(p.miny - t_minY) < 0.1)
                        {
                            //水平标注
                            ptStart = new Point3d(p.posX + t3PointList[0].X, 0, 0);
                            ptEnd = new Point3d(p.posX + t3PointList[1].X, 0, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                            dld.AddListEx(dims_Bottom);
                        }
                        else if (Math.Abs(p.maxy - t_maxY) < 0.1)
                        {
                            //水平标注
                            ptStart = new Point3d(p.posX + t3PointList[0].X, 0, 0);
                            ptEnd = new Point3d(p.posX + t3PointList[1].X, 0, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                            dld.AddListEx(dims_Top);
                        }

                        //板件标注
                        if (Math.Abs((double)(t3PointList[1].Y - t3PointList[0].Y) - 18) > 0.1)
                        {
                            AddUnitPlaneWidthDim(p, dims_Left);
                        }
                    }

                    // For an upper part heading near 180, the Y extent goes to dims_Right or
                    // dims_Left depending on the touched X edge. The X extent goes to dims_Bottom;
                    // both the direct dimension and AddUnitPlaneWidthDim skip an X extent of about
                    // 18.
                    if (Math.Abs(p.rz - 180) < 5)
                    {
                        if (Math.Abs(p.maxx - t_maxX) < 0.1)
                        {
                            //水平标注
                            ptStart = new Point3d(0, p.posY + t3PointList[0].Y, 0);
                            ptEnd = new Point3d(0, p.posY + t3PointList[1].Y, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                            dld.AddListEx(dims_Right);
                        }
                        else if (Math.Abs(p.minx - t_minX) < 0.1)
                        {
                            //水平标注
                            ptStart = new Point3d(0, p.posY + t3PointList[0].Y, 0);
                            ptEnd = new Point3d(0, p.posY + t3PointList[1].Y, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                            dld.AddListEx(dims_Left);
                        }

                        ptStart = new Point3d(p.posX + t3PointList[0].X, t_minY, 0);
                        ptEnd = new Point3d(p.posX + t3PointList[1].X, t_minY, 0);
                        dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                        if (Math.Abs((double)(t3PointList[1].X - t3PointList[0].X) - 18) > 0.1)
                        {
                            dld.AddListEx(dims_Bottom);
                        }

                        if (Math.Abs((double)(t3PointList[1].X - t3PointList[0].X) - 18) > 0.1)
                        {
                            AddUnitPlaneWidthDim(p, dims_Bottom);
                        }
                    }

                    // For an upper part heading near 270, the Y extent goes to dims_Right at
                    // t_maxX unless it is about 18. The X extent goes to dims_Bottom or dims_Top
                    // depending on the touched Y edge.
                    if (Math.Abs(p.rz - 270) < 5)
                    {
                        //垂直的柜体
                        ptStart = new Point3d(t_maxX, p.posY + t3PointList[0].Y, 0);
                        ptEnd = new Point3d(t_maxX, p.posY + t3PointList[1].Y, 0);
                        dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].Y - t3PointList[0].Y, 0, false);
                        if (Math.Abs((double)(t3PointList[1].Y - t3PointList[0].Y) - 18) > 0.1)
                        {
                            dld.AddListEx(dims_Right);
                        }

                        //水平的柜体
                        if (Math.Abs(p.miny - t_minY) < 0.1)
                        {
                            ptStart = new Point3d(p.posX + t3PointList[0].X, 0, 0);
                            ptEnd = new Point3d(p.posX + t3PointList[1].X, 0, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                            dld.AddListEx(dims_Bottom);
                        }
                        else if (Math.Abs(p.maxy - t_maxY) < 0.1)
                        {
                            ptStart = new Point3d(p.posX + t3PointList[0].X, 0, 0);
                            ptEnd = new Point3d(p.posX + t3PointList[1].X, 0, 0);
                            dld = new DimLevelDef(ptStart, ptEnd, t3PointList[1].X - t3PointList[0].X, 0, true);
                            dld.AddListEx(dims_Top);
                        }

                        if (Math.Abs((double)(t3PointList[1].Y - t3PointList[0].Y) - 18) > 0.1)
                        {
                            AddUnitPlaneWidthDim(p, dims_Right);
                        }
                    }
                }

                #region 生成柜体的DWG
                // Every room part, lower or upper, becomes a block named after the part at its
                // shifted position on layer LV-2D. The returned element is the container that
                // CreatePartPlane and CreateModelPlane fill with the part's children and models.
                XElement xref = TorlaVel.CommOutput.AddBlock(xe_out, p.name, "柜", 0, TorlaVel.CommOutput.ToPoint3dStr(p.posX, p.posY, 0), "LV-2D");

                foreach (Part part in p.parts)
                {
                    CreatePartPlane(xref, part, "");
                }

                foreach (Model m in p.ms)
                {
                    CreateModelPlane(xref, m, "");
                }
                #endregion
            }
            #endregion

            #region 标注
            dimDelta = 150;

            // These are the overall dimensions for the lower group: its full height on the left
            // list and its full width on the bottom list, both spanning the b_* bounds. They join
            // the per-part entries, so SetDimLevel stacks them together.
            if (hasBottomWardrobe)
            {
                // fMin and fMax are overwritten with the lower-group bounds. If an upper group
                // exists they are overwritten again below, and whichever values remain place the
                // material list.
                fMinX = b_minX;
                fMinY = b_minY;

                fMaxX = b_maxX;
                fMaxY = b_maxY;

                //垂直标注
                ptStart = new Point3d(fMinX, fMinY, 0);
                ptEnd = new Point3d(fMinX, fMaxY, 0);
                dld = new DimLevelDef(ptStart, ptEnd, fMaxY - fMinY, 0, false);
                dld.AddListEx(dimList_Left);

                ptStart = new Point3d(fMinX, fMaxY, 0);
                ptEnd = new Point3d(fMaxX, fMaxY, 0);
                dld = new DimLevelDef(ptStart, ptEnd, fMaxX - fMinX, 0, true);
                dld.AddListEx(dimList_Bottom);


                // When m_AngleList has more than one angle, a direction drawing is inserted at the
                // centre of the lower group, turned by m_dMainAngle. The path comes from
                // GetDwgFromCode, and nothing is inserted when that file does not exist.
                if (m_AngleList.Count > 1)
                {
                    Point2d tPoint = new Point2d((fMaxX + fMinX) / 2, (fMaxY + fMinY) / 2);
                    string fn = "direction";
                    fn = Comm.GenParam.GetDwgFromCode(fn);
                    if (System.IO.File.Exists(fn))
                    {
                        TorlaVel.CommOutput.AddFile(xe_out, fn, TorlaVel.CommOutput.ToPoint3dStr(tPoint.X, tPoint.Y, 0), "direction", "", "板件", 0, 0, 0, "LV-2D", 2, 0, 0, m_dMainAngle);
                    }
                }

                // The title text, of height 180, is centred on the group in X and placed 800 below
                // its minimum Y.
                TorlaVel.CommOutput.AddTextC(xe_out, "地柜平面图", "", "三维家文字", 180, 0, TorlaVel.CommOutput.ToPoint3dStr((fMaxX + fMinX) / 2, (fMinY - 800), 0), "", "", "", "LV-2D");
            }

            // The same overall dimensions and title are produced for the upper group from the t_*
            // bounds; its left overall dimension is added with AddList rather than AddListEx.
            if (hasTopWardrobe)
            {
                fMinX = t_minX;
                fMinY = t_minY;

                fMaxX = t_maxX;
                fMaxY = t_maxY;

                //垂直标注
                ptStart = new Point3d(fMinX, fMinY, 0);
                ptEnd = new Point3d(fMinX, fMaxY, 0);
                dld = new DimLevelDef(ptStart, ptEnd, fMaxY - fMinY, 0, false);
                dld.AddList(dims_Left);

                ptStart = new Point3d(fMinX, fMaxY, 0);
                ptEnd = new Point3d(fMaxX, fMaxY, 0);
                dld = new DimLevelDef(ptStart, ptEnd, fMaxX - fMinX, 0, true);
                dld.AddListEx(dims_Top);

                TorlaVel.CommOutput.AddTextC(xe_out, "顶柜平面图", "", "三维家文字", 180, 0, TorlaVel.CommOutput.ToPoint3dStr((fMaxX + fMinX) / 2, (fMinY - 800), 0), "", "", "", "LV-2D");
            }
            #endregion

            #region 创建标注

            // Output runs the same way for each list. Entries are first aligned on their group
            // edge, then SetDimLevel is called on the list, and each entry's Level places its
            // dimension line dimDelta * (1 + Level) away from the edge. For example, Level 0 sits
            // 150 from the edge and Level 2 sits 450 from it.
            dimDelta = 150;

            if (dimList_Bottom.Count > 0)
            {
                // Every bottom-list entry is set onto b_maxY, which replaces whatever Y it was
                // built with.
                foreach (DimLevelDef d in dimList_Bottom)
                {
                    d.StartPoint.Y = b_maxY;
                    d.EndPoint.Y = b_maxY;
                }
                DimLevelDef.SetDimLevel(dimList_Bottom);
                foreach (DimLevelDef d in dimList_Bottom)
                {
                    // The offset is toward larger Y from b_maxY; this third point only positions
                    // the dimension line, not the measured ends.
                    ptEnd = new Point3d(d.StartPoint.X, d.StartPoint.Y + dimDelta + (double)(dimDelta * d.Level), 0);

                    // The text is the length rounded to whole units with Math.Round's default
                    // round-half-to-even rule, so 599.6 gives 600, 600.5 gives 600 and 601.5 gives
                    // 602.
                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(d.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(d.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(ptEnd), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            if (dimList_Left.Count > 0)
            {
                foreach (DimLevelDef d in dimList_Left)
                {
                    d.StartPoint.X = b_minX;
                    d.EndPoint.X = b_minX;
                }
                DimLevelDef.SetDimLevel(dimList_Left);
                foreach (DimLevelDef d in dimList_Left)
                {
                    // Left-list dimension lines sit on the smaller-X side of b_minX.
                    ptEnd = new Point3d(d.StartPoint.X - dimDelta - (double)(dimDelta * d.Level), d.StartPoint.Y, 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(d.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(d.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(ptEnd), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            if (dimList_Right.Count > 0)
            {
                foreach (DimLevelDef d in dimList_Right)
                {
                    d.StartPoint.X = b_maxX;
                    d.EndPoint.X = b_maxX;
                }
                DimLevelDef.SetDimLevel(dimList_Right);
                foreach (DimLevelDef d in dimList_Right)
                {
                    // Right-list dimension lines sit on the larger-X side of b_maxX.
                    ptEnd = new Point3d(d.StartPoint.X + dimDelta + (double)(dimDelta * d.Level), d.StartPoint.Y, 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(d.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(d.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(ptEnd), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            if (dimList_Top.Count > 0)
            {
                foreach (DimLevelDef d in dimList_Top)
                {
                    d.StartPoint.Y = b_minY;
                    d.EndPoint.Y = b_minY;
                }
                DimLevelDef.SetDimLevel(dimList_Top);
                foreach (DimLevelDef d in dimList_Top)
                {
                    // The lower group's top list is aligned on b_minY and offset toward smaller Y,
                    // the opposite direction from dimList_Bottom.
                    ptEnd = new Point3d(d.StartPoint.X, d.StartPoint.Y - dimDelta - (double)(dimDelta * d.Level), 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(d.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(d.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(ptEnd), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            // The upper-group lists follow the same steps against the t_* bounds: dims_Top toward
            // larger Y from t_maxY, dims_Left left of t_minX, dims_Right right of t_maxX, and
            // dims_Bottom toward smaller Y from t_minY.
            if (dims_Top.Count > 0)
            {
                foreach (DimLevelDef d in dims_Top)
                {
                    d.StartPoint.Y = t_maxY;
                    d.EndPoint.Y = t_maxY;
                }
                DimLevelDef.SetDimLevel(dims_Top);
                foreach (DimLevelDef d in dims_Top)
                {
                    ptEnd = new Point3d(d.StartPoint.X, d.StartPoint.Y + dimDelta + (double)(dimDelta * d.Level), 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(d.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(d.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(ptEnd), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            if (dims_Left.Count > 0)
            {
                foreach (DimLevelDef d in dims_Left)
                {
                    d.StartPoint.X = t_minX;
                    d.EndPoint.X = t_minX;
                }
                DimLevelDef.SetDimLevel(dims_Left);
                foreach (DimLevelDef d in dims_Left)
                {
                    ptEnd = new Point3d(d.StartPoint.X - dimDelta - (double)(dimDelta * d.Level), d.StartPoint.Y, 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(d.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(d.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(ptEnd), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            if (dims_Right.Count > 0)
            {
                foreach (DimLevelDef d in dims_Right)
                {
                    d.StartPoint.X = t_maxX;
                    d.EndPoint.X = t_maxX;
                }
                DimLevelDef.SetDimLevel(dims_Right);
                foreach (DimLevelDef d in dims_Right)
                {
                    ptEnd = new Point3d(d.StartPoint.X + dimDelta + (double)(dimDelta * d.Level), d.StartPoint.Y, 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(d.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(d.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(ptEnd), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            if (dims_Bottom.Count > 0)
            {
                foreach (DimLevelDef d in dims_Bottom)
                {
                    d.StartPoint.Y = t_minY;
                    d.EndPoint.Y = t_minY;
                }
                DimLevelDef.SetDimLevel(dims_Bottom);
                foreach (DimLevelDef d in dims_Bottom)
                {
                    ptEnd = new Point3d(d.StartPoint.X, d.StartPoint.Y - dimDelta - (double)(dimDelta * d.Level), 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(d.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(d.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(ptEnd), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }


            IList<Point2d> hList = new List<Point2d>();

            IList<Point2d> ppList = new List<Point2d>();

            foreach (LineData line in prj0.lines)
            {
                if (curRoom != null)
                {
                    if (line.RoomUID != curRoom.uid) continue;
                }

                // A line with no section points is skipped entirely, including its material entry.
                if (line.section.Count == 0) continue;

                // hList[0] and hList[1] are taken as the minimum and maximum corners of the
                // section, and their X values are the two offsets at which the profile is traced.
                hList = MathFunc.GetPointsMinMax(line.section);

                foreach (Path fp in line.paths)
                {
                    //1.计算线型上方的定位标注
                    MathFunc.GetPointsMinMax(fp.pts);
                    // GetProfileEx traces the path points against line.profile at the section's
                    // minimum X, and the next call repeats this at its maximum X, giving two
                    // offset point runs.
                    ppList = MathFunc.GetProfileEx(fp.pts, line.profile, hList[0].X);

                    //2.计算线型下方的定位标注
                    IList<Point2d> ppList2 = MathFunc.GetProfileEx(fp.pts, line.profile, hList[1].X);
                    // The second run is reversed before being appended, so the combined points go
                    // out along one edge and back along the other. The polyline below is then
                    // drawn closed, with the line type as its name.
                    ppList = Enumerable.ToList<Point2d>(ppList.Concat(ppList2.Reverse<Point2d>()));

                    //3.生成定位线型和标注
                    TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(ppList), true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(0, 0, 0), line.type, "线型", "0,0,255", "LV-2D", 50);
                }

                {
                    // A material entry named after the line type is passed to MaterialList.AddList
                    // for every drawn line, together with ms_list, which may already hold entries.
                    MaterialList m = new MaterialList();
                    m.Series = "线型";
                    m.Name = line.type;
                    m.MaterialId = line.materialId;
                    MaterialList.AddList(ms_list, m);
                }
            }

            #endregion

            #region 创建板件列表
            // ms_list is a field, so the list printed here includes whatever it held before this
            // method added the line entries.
            if (ms_list.Count > 0)
            {
                //板材
                foreach (MaterialList ml in ms_list)
                {
                    // Names are resolved by MaterialId; when GetMaterialById returns null, the
                    // entry keeps its existing MaterialName.
                    Material md = PlaneComm.CommMaterial.GetMaterialById(ml.MaterialId);

                    if (md != null)
                    {
                        ml.MaterialName = md.Name;
                    }
                }

                // The list starts 1000 to the right of the last bounds assigned to fMaxX and at
                // fMinY. That is the upper group when hasTopWardrobe is set, otherwise the lower
                // group, otherwise the combined bounds chosen earlier.
                double x2 = (fMaxX + 1000);
                double y2 = fMinY;
                foreach (MaterialList ml in ms_list)
                {
                    // Each row's text sits half a font size above the row, and each row advances
                    // by twice the font size. With UnitFontSize 100, the rows print at fMinY + 50,
                    // + 250, + 450 and so on.
                    TorlaVel.CommOutput.AddText(xe_out, ml.Series + " " + ml.Name + " " + ml.MaterialName, "0, 0, 0", "三维家文字", (double)cw_param.UnitFontSize, 0, TorlaVel.CommOutput.ToPoint3dStr(x2, y2 + (double)(cw_param.UnitFontSize / 2), 0), "", "", "", "LV-2D");
                    y2 += (double)(cw_param.UnitFontSize * 2);
                }
            }
            #endregion
        }
        #endregion
    }
}
