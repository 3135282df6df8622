/*
 * Draws a front elevation of one wall of wardrobe parts into xe_out, looking from angle ang, and
 * works only on prj.Clone(). The rotated parts and line paths give an X/Z extent, and the content
 * is shifted so that extent starts at m_dStartX and m_dTopY; the extent is then measured again,
 * and each part gets a world bounding box. Parts facing the view (rotateZ near 0) are drawn as one
 * group through CreatePartVer and split at topHeight into a lower and an upper band. In each band,
 * side panels at 90 and 270 degrees next to the band's end parts are drawn either as full parts or
 * as crossed outlines, and their widths go to dims_Bottom or dims_Top. After that come the overall
 * size dimensions, a title, hatched sections for lines and the four dimension lists. Finally
 * m_dStartX advances so that the next elevation lands to the right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PlaneComm;
using TorlaVel;
using CommModel;
using Comm;
namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// 生成墙侧板为单块板材的正视图
        /// </summary>
        private void CreateWardrobeVerSingle(double ang)
        {
            // Extent of the qualifying parts in the rotated view: X is horizontal and Z is
            // vertical. The zeros only stand until the first qualifying part seeds all four
            // values.
            double minx = 0, minz = 0, maxx = 0, maxz = 0;

            // pt is scratch: it holds a rotated position here and a dimension text point later.
            Point3d pt;
            int i, j;
            // Every rotation, shift and bounding box below is written to this clone's parts and
            // lines, and nothing after this step reads prj.
            ProjectV2 newPrj = prj.Clone();
            //旋转当前房间为正视图
            #region 房间正视图方向旋转
            //零件
            foreach (var part in newPrj.parts)
            {
                // A null curRoom lets every room's parts through; otherwise only parts whose
                // RoomUID matches the current room are used. The same filter is repeated in every
                // loop below.
                if (null != curRoom && part.RoomUID != curRoom.uid) continue;
                // Turns the part's XY position by -ang degrees, converted to radians. The vertical
                // posZ is left alone because the turn is about the vertical axis.
                pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(part.posX, part.posY, 0), -ang * Math.PI / 180);
                part.posX = pt.X;
                part.posY = pt.Y;
                // Subtracts the view angle from the part's own turn and passes the result through
                // genfunc.CalcAngle. For example, rotateZ 90 seen at ang 90 gives a raw 0, the
                // value the front-facing grouping below looks for.
                part.rotateZ = genfunc.CalcAngle(part.rotateZ - ang);
            }
            //线条
            foreach (var line in newPrj.lines)
            {
                // Lines use the same room filter as parts, so a line from another room is neither
                // turned nor shifted.
                if (null != curRoom && line.RoomUID != curRoom.uid) continue;
                for (i = 0; i < line.paths.Count; i++)
                {
                    for (j = 0; j < line.paths[i].pts.Count; j++)
                    {
                        // Each path point is turned by the same -ang radians as the part
                        // positions, so paths stay lined up with the parts they run along.
                        line.paths[i].pts[j] = MathFunc.RotatePoint(line.paths[i].pts[j], -ang * Math.PI / 180);
                    }
                }
                for (i = 0; i < line.profile.Count; i++)
                {
                    // Profile points are turned with the same angle as the paths; pathZ needs no
                    // change because the turn is horizontal.
                    line.profile[i] = MathFunc.RotatePoint(line.profile[i], -ang * Math.PI / 180);
                }
            }
            #endregion

            #region 重新计算零件2D矩形范围
            // Scratch list that is cleared and refilled for each outline rectangle and hatch
            // boundary drawn below.
            List<Point2d> rect = new List<Point2d>();
            Point2d range;

            // Makes the first qualifying part seed minx..maxz instead of being compared with the
            // starting zeros, which would wrongly pull the extent toward 0.
            bool justOne = true;//只需要获取一个起点
            foreach (var part in newPrj.parts)
            {
                if (null != curRoom && part.RoomUID != curRoom.uid) continue;
                // Parts turned about 180 degrees (within 5 either way, so 178 or -182 both count)
                // are left out of the extent and of the bounding-box pass below.
                if (Math.Abs(part.rotateZ - 180) < 5 ||
                Math.Abs(part.rotateZ + 180) < 5
               ) continue;
                // range.X and range.Y are the horizontal offsets from posX of the part's footprint
                // at its rotation, used as its left and right edges. For example, posX 1000 with
                // offsets -300 and 300 spans 700 to 1300.
                range = MathFunc.RotateLengthWidth(part.width, part.depth, part.rotateZ * Math.PI / 180);
                ///计算范围
                if (justOne)
                {
                    justOne = false;
                    // Seeds the extent from the first qualifying part; later parts only widen it
                    // through the comparisons below.
                    minx = part.posX + range.X;
                    minz = part.posZ;
                    maxx = part.posX + range.Y;
                    maxz = part.posZ + newPrj.parts[0].height;
                    continue;
                }
                // Widens the horizontal extent with this part's left and right edges.
                if (minx > part.posX + range.X) minx = part.posX + range.X;
                if (maxx < part.posX + range.Y) maxx = part.posX + range.Y;
                // Vertical extent runs from the lowest posZ to the highest posZ plus height.
                if (minz > part.posZ) minz = part.posZ;
                if (maxz < part.posZ + part.height) maxz = part.posZ + part.height;
            }
            #endregion

            #region 平移

            // m_dTopY is the vertical level the lowest part is moved to; it starts at a fixed 1500
            // and is raised by the adjustments below.
            m_dTopY = 1500;
            if (cw_param.RemarkPos == 1 && cw_param.RemarkPos == 3 && RemarkX < RemarkY) m_dTopY += RemarkY;
            // Adds the bottom plane height and a 500 margin. With a bottom plane of 200 and
            // nothing added by the line above, the level becomes 1500 + 200 + 500 = 2200.
            m_dTopY += m_dBottomPlaneHeight + 500;

            foreach (var part in newPrj.parts)
            {
                if (null != curRoom && part.RoomUID != curRoom.uid) continue;
                // Moves the extent so its left edge lands on m_dStartX and its bottom on m_dTopY.
                // For example, with minx -400 and m_dStartX 0, a part at posX 100 moves to 500;
                // posY is kept because depth is not drawn.
                part.posX = part.posX - minx + m_dStartX;
                part.posZ = part.posZ - minz + m_dTopY;
            };

            foreach (var item in newPrj.lines)
            {
                if (null != curRoom && item.RoomUID != curRoom.uid) continue;
                for (i = 0; i < item.paths.Count; i++)
                {
                    for (j = 0; j < item.paths[i].pts.Count; j++)
                    {
                        // Line path X values get the same shift as part posX so that hatches stay
                        // aligned; path Y is kept, like part posY.
                        item.paths[i].pts[j].X = item.paths[i].pts[j].X - minx + m_dStartX;
                    }
                }
                // pathZ is the line's single height and is shifted exactly like part posZ.
                item.pathZ = item.pathZ - minz + m_dTopY;
                for (i = 0; i < item.profile.Count; i++)
                {
                    // Profile X gets the same horizontal shift as the paths.
                    item.profile[i].X = item.profile[i].X - minx + m_dStartX;
                }
            }
            #endregion

            #region 平移后重新计算范围
            // Recomputes the extent on the shifted positions. These minx..maxz values are the ones
            // that every dimension, the title, the hatch clamping and the final m_dStartX step
            // below rely on.
            justOne = true;
            foreach (var part in newPrj.parts)
            {
                if (null != curRoom && part.RoomUID != curRoom.uid) continue;
                if (Math.Abs(part.rotateZ - 180) < 5 ||
                Math.Abs(part.rotateZ + 180) < 5
               ) continue;
                // Same footprint calculation as before the shift, now giving edges in drawing
                // coordinates.
                range = MathFunc.RotateLengthWidth(part.width, part.depth, part.rotateZ * Math.PI / 180);
                if (justOne)
                {
                    justOne = false;
                    // Seeds from the first qualifying part after the shift, using its own height
                    // for maxz.
                    minx = part.posX + range.X;
                    minz = part.posZ;
                    maxx = part.posX + range.Y;
                    maxz = part.posZ + part.height;
                    continue;
                }
                if (minx > part.posX + range.X) minx = part.posX + range.X;
                if (maxx < part.posX + range.Y) maxx = part.posX + range.Y;
                if (minz > part.posZ) minz = part.posZ;
                if (maxz < part.posZ + part.height) maxz = part.posZ + part.height;
            }
            #endregion

            #region 计算零件3D外包矩形
            // Gives every qualifying part a world-space box by adding its position to the rotated
            // min/max corners from GetMinMaxByWDH. The side-panel tests below compare these maxy
            // and miny values, and the dimensions take minx and maxx from them; parts turned about
            // 180 degrees get no new box here.
            IList<Point3d> minMax;
            foreach (Part part in newPrj.parts)
            {
                if (null != curRoom && part.RoomUID != curRoom.uid) continue;
                if (Math.Abs(part.rotateZ - 180) < 5 ||
                Math.Abs(part.rotateZ + 180) < 5
               ) continue;
                range = MathFunc.RotateLengthWidth(part.width, part.depth, part.rotateZ * Math.PI / 180);
                //外包立方体
                minMax = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY, part.rotateZ);
                // minMax[0] holds the smaller and minMax[1] the larger corner offsets for each of
                // X, Y and Z.
                part.minx = part.posX + minMax[0].X;
                part.maxx = part.posX + minMax[1].X;
                part.miny = part.posY + minMax[0].Y;
                part.maxy = part.posY + minMax[1].Y;
                part.minz = part.posZ + minMax[0].Z;
                part.maxz = part.posZ + minMax[1].Z;
            }
            #endregion

            #region 添加零件
            ///添加零件
            dims_Bottom.Clear();
            // The four dimension lists are fields, so entries from an earlier elevation would
            // otherwise be drawn again in this one.
            dims_Left.Clear();
            dims_Right.Clear();
            dims_Top.Clear();

            // A new container with zero rotation and zero position that groups the front-facing
            // parts so CreatePartVer can draw them in one call.
            Part part_root = new Part();
            part_root.rotateX = 0;
            part_root.rotateY = 0;
            part_root.rotateZ = 0;
            part_root.posX = 0;
            part_root.posY = 0;
            part_root.posZ = 0;

            #region 添加下衣柜
            // Only parts turned within 5 degrees of 0 after the view rotation are drawn as the
            // front. They are ordered by Index, and the first and last in that order are treated
            // as the left and right end parts below.
            part_root.parts = newPrj.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid) && Math.Abs(p.rotateZ) < 5)
                .OrderBy(p => p.Index).ToList();
            // The container is tagged "root", the same type used for the single-panel wrappers
            // below.
            part_root.type = "root";

            foreach (Part part in part_root.parts)
            {
                // Points each selected part's parent at the container before drawing.
                part.parent = part_root;
            }

            // Turns topHeight from a height above the cabinet bottom into an absolute drawing
            // level. For example, 1000 with minz 2200 gives 3200; parts starting below that are
            // the lower band and all others the upper band.
            topHeight = minz + topHeight;
            // Draws every front-facing part at once; the side panels handled below are not in this
            // group because their rotateZ is near 90 or 270.
            CreatePartVer(xe_out, part_root);

            // Lower band: front-facing parts whose posZ is below the split level, kept in Index
            // order.
            var partsLow = part_root.parts.Where(p => p.posZ < topHeight)
                .OrderBy(p => p.Index).ToList();
            if (partsLow.Count > 0)
            {
                // The band's end parts by Index, against which the side panels are compared in
                // depth.
                var part_left = partsLow[0];
                var part_right = partsLow[partsLow.Count - 1];


                // Side panels turned about 90 degrees are left candidates and those about 270 are
                // right candidates, taken from the same room and the same band.
                var part_leftMask = newPrj.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid)
                    && Math.Abs(p.rotateZ - 90) < 5 && p.posZ < topHeight)
                .OrderBy(p => p.Index).ToList();
                var part_rightMask = newPrj.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid)
                    && Math.Abs(p.rotateZ - 270) < 5 && p.posZ < topHeight)
               .OrderBy(p => p.Index).ToList();
                #region 左侧有背板(Y)
                // The left side uses the last candidate by Index, and a second panel, when
                // present, is the one just before it.
                if (part_leftMask.Count > 0)
                {
                    var part_leftBack = part_leftMask[part_leftMask.Count - 1];
                    minMax = MathFunc.GetMinMaxByWDH(part_leftBack.width, part_leftBack.depth, part_leftBack.height, part_leftBack.rotateX, part_leftBack.rotateY, part_leftBack.rotateZ);
                    // The panel's box and the end part's box are compared in depth. If the panel's
                    // maxy is more than 0.1 past the end part's miny (for example 600 against 18),
                    // it is drawn as a full part. If the two are flush within 0.1, only a crossed
                    // outline is drawn, and if the panel falls short by more than 0.1 nothing is
                    // drawn.
                    if (part_leftBack.maxy - part_left.miny > 0.1)
                    {
                        // Wraps the single panel in a throwaway root so CreatePartVer draws only
                        // that panel.
                        Part copyPart = new Part();
                        copyPart.parts.Add(part_leftBack);
                        copyPart.type = "root";
                        CreatePartVer(xe_out, copyPart);

                        #region 左侧有两层背板(Y)
                        // A second panel is considered only when the first one was drawn in full.
                        if (part_leftMask.Count > 1)
                        {
                            var part_leftBack2 = part_leftMask[part_leftMask.Count - 2];
                            minMax = MathFunc.GetMinMaxByWDH(part_leftBack2.width, part_leftBack2.depth, part_leftBack2.height, part_leftBack2.rotateX, part_leftBack2.rotateY, part_leftBack2.rotateZ);
                            // The second panel is drawn only if its maxy meets the first panel's
                            // miny within 0.1, meaning it lies right behind the first panel in
                            // depth.
                            if (Math.Abs(part_leftBack2.maxy - part_leftBack.miny) < 0.1)
                            {
                                // The block is placed at the panel's posX and posZ, so the
                                // rectangle and diagonals below use coordinates relative to that
                                // point, taken from the X and Z offsets of minMax.
                                XElement xb = CommOutput.AddBlock(this.xe_out, part_leftBack2.name, part_leftBack2.type, 0, CommOutput.ToPoint3dStr(part_leftBack2.posX, part_leftBack2.posZ, 0), "LV-2D");
                                rect.Clear();
                                // Corners in order bottom-left, bottom-right, top-right, top-left.
                                // For example, minMax X -9..9 and Z 0..2000 give an outline 18
                                // wide and 2000 tall.
                                rect.Add(new Point2d(minMax[0].X, minMax[0].Z));
                                rect.Add(new Point2d(minMax[1].X, minMax[0].Z));
                                rect.Add(new Point2d(minMax[1].X, minMax[1].Z));
                                rect.Add(new Point2d(minMax[0].X, minMax[1].Z));
                                CommOutput.AddPolyline(xb, CommOutput.ToPoint2dListStr(rect), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), part_leftBack2.name, part_leftBack2.type, "", "LV-2D", 50);
                                // Two dashed diagonals across the rectangle mark this panel as an
                                // outline rather than a fully drawn part.
                                CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[0].X, minMax[0].Z, 0),
                                    CommOutput.ToPoint3dStr(minMax[1].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                                CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[1].X, minMax[0].Z, 0),
                                    CommOutput.ToPoint3dStr(minMax[0].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");

                                // The panel's box width becomes a bottom dimension; its Y of 0 is
                                // replaced with minz when the bottom list is laid out.
                                Point3d ext1 = new Point3d(part_leftBack2.minx, 0, 0);
                                Point3d ext2 = new Point3d(part_leftBack2.maxx, 0, 0);
                                DimLevelDef dim = new DimLevelDef(ext1, ext2);
                                dim.AddListEx(dims_Bottom);
                            }
                        }
                        #endregion
                    }
                    else if (Math.Abs(part_leftBack.maxy - part_left.miny) < 0.1)
                    {
                        // The flush case reuses the minMax computed for this same panel just
                        // before the depth test.
                        XElement xb = CommOutput.AddBlock(this.xe_out, part_leftBack.name, part_leftBack.type, 0, CommOutput.ToPoint3dStr(part_leftBack.posX, part_leftBack.posZ, 0), "LV-2D");
                        rect.Clear();
                        rect.Add(new Point2d(minMax[0].X, minMax[0].Z));
                        rect.Add(new Point2d(minMax[1].X, minMax[0].Z));
                        rect.Add(new Point2d(minMax[1].X, minMax[1].Z));
                        rect.Add(new Point2d(minMax[0].X, minMax[1].Z));
                        CommOutput.AddPolyline(xb, CommOutput.ToPoint2dListStr(rect), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), part_leftBack.name, part_leftBack.type, "", "LV-2D", 50);
                        CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[0].X, minMax[0].Z, 0),
                            CommOutput.ToPoint3dStr(minMax[1].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                        CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[1].X, minMax[0].Z, 0),
                            CommOutput.ToPoint3dStr(minMax[0].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");

                        // Adds the width of the flush panel to the bottom dimensions in the same
                        // way as for the second panel.
                        Point3d ext1 = new Point3d(part_leftBack.minx, 0, 0);
                        Point3d ext2 = new Point3d(part_leftBack.maxx, 0, 0);
                        DimLevelDef dim = new DimLevelDef(ext1, ext2);
                        dim.AddListEx(dims_Bottom);
                    }
                }
                #endregion

                #region 右侧有背板(Y)
                // Mirrors the left side: the right side uses the first candidate by Index, and a
                // second panel, when present, is the next one.
                if (part_rightMask.Count > 0)
                {
                    var part_rightBack = part_rightMask[0];
                    minMax = MathFunc.GetMinMaxByWDH(part_rightBack.width, part_rightBack.depth, part_rightBack.height, part_rightBack.rotateX, part_rightBack.rotateY, part_rightBack.rotateZ);
                    // Same depth test as on the left, against the right end part's miny.
                    if (part_rightBack.maxy - part_right.miny > 0.1)
                    {
                        Part copyPart = new Part();
                        copyPart.parts.Add(part_rightBack);
                        copyPart.type = "root";
                        CreatePartVer(xe_out, copyPart);

                        #region 右侧有两层背板(Y)
                        if (part_rightMask.Count > 1)
                        {
                            // The second right panel is the one after the first in Index order.
                            var part_rightBack2 = part_rightMask[1];
                            minMax = MathFunc.GetMinMaxByWDH(part_rightBack2.width, part_rightBack2.depth, part_rightBack2.height, part_rightBack2.rotateX, part_rightBack2.rotateY, part_rightBack2.rotateZ);
                            if (Math.Abs(part_rightBack2.maxy - part_rightBack.miny) < 0.1)
                            {
                                XElement xb = CommOutput.AddBlock(this.xe_out, part_rightBack2.name, part_rightBack2.type, 0, CommOutput.ToPoint3dStr(part_rightBack2.posX, part_rightBack2.posZ, 0), "LV-2D");
                                rect.Clear();
                                rect.Add(new Point2d(minMax[0].X, minMax[0].Z));
                                rect.Add(new Point2d(minMax[1].X, minMax[0].Z));
                                rect.Add(new Point2d(minMax[1].X, minMax[1].Z));
                                rect.Add(new Point2d(minMax[0].X, minMax[1].Z));
                                CommOutput.AddPolyline(xb, CommOutput.ToPoint2dListStr(rect), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), part_rightBack2.name, part_rightBack2.type, "", "LV-2D", 50);
                                CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[0].X, minMax[0].Z, 0),
                                    CommOutput.ToPoint3dStr(minMax[1].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                                CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[1].X, minMax[0].Z, 0),
                                    CommOutput.ToPoint3dStr(minMax[0].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");

                                Point3d ext1 = new Point3d(part_rightBack2.minx, 0, 0);
                                Point3d ext2 = new Point3d(part_rightBack2.maxx, 0, 0);
                                DimLevelDef dim = new DimLevelDef(ext1, ext2);
                                dim.AddListEx(dims_Bottom);
                            }
                        }
                        #endregion
                    }
                    else if (Math.Abs(part_rightBack.maxy - part_right.miny) < 0.1)
                    {
                        XElement xb = CommOutput.AddBlock(this.xe_out, part_rightBack.name, part_rightBack.type, 0, CommOutput.ToPoint3dStr(part_rightBack.posX, part_rightBack.posZ, 0), "LV-2D");
                        rect.Clear();
                        rect.Add(new Point2d(minMax[0].X, minMax[0].Z));
                        rect.Add(new Point2d(minMax[1].X, minMax[0].Z));
                        rect.Add(new Point2d(minMax[1].X, minMax[1].Z));
                        rect.Add(new Point2d(minMax[0].X, minMax[1].Z));
                        CommOutput.AddPolyline(xb, CommOutput.ToPoint2dListStr(rect), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), part_rightBack.name, part_rightBack.type, "", "LV-2D", 50);
                        CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[0].X, minMax[0].Z, 0),
                            CommOutput.ToPoint3dStr(minMax[1].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                        CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[1].X, minMax[0].Z, 0),
                            CommOutput.ToPoint3dStr(minMax[0].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");

                        Point3d ext1 = new Point3d(part_rightBack.minx, 0, 0);
                        Point3d ext2 = new Point3d(part_rightBack.maxx, 0, 0);
                        DimLevelDef dim = new DimLevelDef(ext1, ext2);
                        dim.AddListEx(dims_Bottom);
                    }
                }
                #endregion
            }
            #endregion

            #region 添加上衣柜
            // Upper band: front-facing parts at or above the split level. With the lower band's
            // strict test, each front-facing part falls into exactly one band.
            var partsToph = part_root.parts.Where(p => p.posZ >= topHeight)
                .OrderBy(p => p.Index).ToList();
            if (partsToph.Count > 0)
            {
                var part_left = partsToph[0];
                var part_right = partsToph[partsToph.Count - 1];


                // Side-panel candidates for the upper band use the same angle tests as the lower
                // band but the posZ >= split filter.
                var part_leftMask = newPrj.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid)
                    && Math.Abs(p.rotateZ - 90) < 5 && p.posZ >= topHeight)
                .OrderBy(p => p.Index).ToList();
                var part_rightMask = newPrj.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid)
                    && Math.Abs(p.rotateZ - 270) < 5 && p.posZ >= topHeight)
               .OrderBy(p => p.Index).ToList();
                #region 左侧有背板(Y)
                if (part_leftMask.Count > 0)
                {
                    var part_leftBack = part_leftMask[part_leftMask.Count - 1];
                    // In the upper band a panel whose oldParent has type "frame" is skipped
                    // entirely; the lower band has no such check.
                    if (null == part_leftBack.oldParent || part_leftBack.oldParent.type != "frame")
                    {
                        minMax = MathFunc.GetMinMaxByWDH(part_leftBack.width, part_leftBack.depth, part_leftBack.height, part_leftBack.rotateX, part_leftBack.rotateY, part_leftBack.rotateZ);
                        // Same three-way depth test as the lower band: drawn in full, drawn as an
                        // outline when flush, or not drawn.
                        if (part_leftBack.maxy - part_left.miny > 0.1)
                        {
                            Part copyPart = new Part();
                            copyPart.parts.Add(part_leftBack);
                            copyPart.type = "root";
                            CreatePartVer(xe_out, copyPart);

                            #region 左侧有两层背板(Y)
                            if (part_leftMask.Count > 1)
                            {
                                var part_leftBack2 = part_leftMask[part_leftMask.Count - 2];
                                minMax = MathFunc.GetMinMaxByWDH(part_leftBack2.width, part_leftBack2.depth, part_leftBack2.height, part_leftBack2.rotateX, part_leftBack2.rotateY, part_leftBack2.rotateZ);
                                if (Math.Abs(part_leftBack2.maxy - part_leftBack.miny) < 0.1)
                                {
                                    XElement xb = CommOutput.AddBlock(this.xe_out, part_leftBack2.name, part_leftBack2.type, 0, CommOutput.ToPoint3dStr(part_leftBack2.posX, part_leftBack2.posZ, 0), "LV-2D");
                                    rect.Clear();
                                    rect.Add(new Point2d(minMax[0].X, minMax[0].Z));
                                    rect.Add(new Point2d(minMax[1].X, minMax[0].Z));
                                    rect.Add(new Point2d(minMax[1].X, minMax[1].Z));
                                    rect.Add(new Point2d(minMax[0].X, minMax[1].Z));
                                    CommOutput.AddPolyline(xb, CommOutput.ToPoint2dListStr(rect), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), part_leftBack2.name, part_leftBack2.type, "", "LV-2D", 50);
                                    CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[0].X, minMax[0].Z, 0),
                                        CommOutput.ToPoint3dStr(minMax[1].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                                    CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[1].X, minMax[0].Z, 0),
                                        CommOutput.ToPoint3dStr(minMax[0].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");

                                    Point3d ext1 = new Point3d(part_leftBack2.minx, 0, 0);
                                    Point3d ext2 = new Point3d(part_leftBack2.maxx, 0, 0);
                                    DimLevelDef dim = new DimLevelDef(ext1, ext2);
                                    // Widths of upper-band panels go to dims_Top, which is laid
                                    // out along maxz instead of minz.
                                    dim.AddListEx(dims_Top);
                                }
                            }
                            #endregion
                        }
                        else if (Math.Abs(part_leftBack.maxy - part_left.miny) < 0.1)
                        {
                            XElement xb = CommOutput.AddBlock(this.xe_out, part_leftBack.name, part_leftBack.type, 0, CommOutput.ToPoint3dStr(part_leftBack.posX, part_leftBack.posZ, 0), "LV-2D");
                            rect.Clear();
                            rect.Add(new Point2d(minMax[0].X, minMax[0].Z));
                            rect.Add(new Point2d(minMax[1].X, minMax[0].Z));
                            rect.Add(new Point2d(minMax[1].X, minMax[1].Z));
                            rect.Add(new Point2d(minMax[0].X, minMax[1].Z));
                            CommOutput.AddPolyline(xb, CommOutput.ToPoint2dListStr(rect), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), part_leftBack.name, part_leftBack.type, "", "LV-2D", 50);
                            CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[0].X, minMax[0].Z, 0),
                                CommOutput.ToPoint3dStr(minMax[1].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                            CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[1].X, minMax[0].Z, 0),
                                CommOutput.ToPoint3dStr(minMax[0].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");

                            Point3d ext1 = new Point3d(part_leftBack.minx, 0, 0);
                            Point3d ext2 = new Point3d(part_leftBack.maxx, 0, 0);
                            DimLevelDef dim = new DimLevelDef(ext1, ext2);
                            dim.AddListEx(dims_Top);
                        }
                    }
                }
                #endregion

                #region 右侧有背板(Y)
                if (part_rightMask.Count > 0)
                {
                    var part_rightBack = part_rightMask[0];
                    // Same oldParent "frame" exclusion for the right upper panel.
                    if (null == part_rightBack.oldParent || part_rightBack.oldParent.type != "frame")
                    {
                        minMax = MathFunc.GetMinMaxByWDH(part_rightBack.width, part_rightBack.depth, part_rightBack.height, part_rightBack.rotateX, part_rightBack.rotateY, part_rightBack.rotateZ);
                        if (part_rightBack.maxy - part_right.miny > 0.1)
                        {
                            Part copyPart = new Part();
                            copyPart.parts.Add(part_rightBack);
                            copyPart.type = "root";
                            CreatePartVer(xe_out, copyPart);

                            #region 右侧有两层背板(Y)
                            if (part_rightMask.Count > 1)
                            {
                                var part_rightBack2 = part_rightMask[1];
                                minMax = MathFunc.GetMinMaxByWDH(part_rightBack2.width, part_rightBack2.depth, part_rightBack2.height, part_rightBack2.rotateX, part_rightBack2.rotateY, part_rightBack2.rotateZ);
                                if (Math.Abs(part_rightBack2.maxy - part_rightBack.miny) < 0.1)
                                {
                                    XElement xb = CommOutput.AddBlock(this.xe_out, part_rightBack2.name, part_rightBack2.type, 0, CommOutput.ToPoint3dStr(part_rightBack2.posX, part_rightBack2.posZ, 0), "LV-2D");
                                    rect.Clear();
                                    rect.Add(new Point2d(minMax[0].X, minMax[0].Z));
                                    rect.Add(new Point2d(minMax[1].X, minMax[0].Z));
                                    rect.Add(new Point2d(minMax[1].X, minMax[1].Z));
                                    rect.Add(new Point2d(minMax[0].X, minMax[1].Z));
                                    CommOutput.AddPolyline(xb, CommOutput.ToPoint2dListStr(rect), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), part_rightBack2.name, part_rightBack2.type, "", "LV-2D", 50);
                                    CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[0].X, minMax[0].Z, 0),
                                        CommOutput.ToPoint3dStr(minMax[1].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                                    CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[1].X, minMax[0].Z, 0),
                                        CommOutput.ToPoint3dStr(minMax[0].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");

                                    Point3d ext1 = new Point3d(part_rightBack2.minx, 0, 0);
                                    Point3d ext2 = new Point3d(part_rightBack2.maxx, 0, 0);
                                    DimLevelDef dim = new DimLevelDef(ext1, ext2);
                                    // Second right upper panel's width, also placed above the
                                    // cabinet.
                                    dim.AddListEx(dims_Top);
                                }
                            }
                            #endregion
                        }
                        else if (Math.Abs(part_rightBack.maxy - part_right.miny) < 0.1)
                        {
                            XElement xb = CommOutput.AddBlock(this.xe_out, part_rightBack.name, part_rightBack.type, 0, CommOutput.ToPoint3dStr(part_rightBack.posX, part_rightBack.posZ, 0), "LV-2D");
                            rect.Clear();
                            rect.Add(new Point2d(minMax[0].X, minMax[0].Z));
                            rect.Add(new Point2d(minMax[1].X, minMax[0].Z));
                            rect.Add(new Point2d(minMax[1].X, minMax[1].Z));
                            rect.Add(new Point2d(minMax[0].X, minMax[1].Z));
                            CommOutput.AddPolyline(xb, CommOutput.ToPoint2dListStr(rect), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), part_rightBack.name, part_rightBack.type, "", "LV-2D", 50);
                            CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[0].X, minMax[0].Z, 0),
                                CommOutput.ToPoint3dStr(minMax[1].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                            CommOutput.AddDashedLine(xb, CommOutput.ToPoint3dStr(minMax[1].X, minMax[0].Z, 0),
                                CommOutput.ToPoint3dStr(minMax[0].X, minMax[1].Z, 0), "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");

                            Point3d ext1 = new Point3d(part_rightBack.minx, 0, 0);
                            Point3d ext2 = new Point3d(part_rightBack.maxx, 0, 0);
                            DimLevelDef dim = new DimLevelDef(ext1, ext2);
                            dim.AddListEx(dims_Top);
                        }
                    }
                }
                #endregion
            }
            #endregion
            #endregion

            #region 总尺寸标注
            topHeight = 1000;
            // Spacing between stacked dimension levels, used to set each level's offset from the
            // cabinet edge.
            double gap = 150;
            {
                // Overall height dimension from minz to maxz on the left edge. Its trailing flag
                // is false, while the overall width dimension below passes true.
                Point3d ext1 = new Point3d(minx, minz, 0);
                Point3d ext2 = new Point3d(minx, maxz, 0);
                DimLevelDef dim = new DimLevelDef(ext1, ext2, maxz - minz, 0, false);
                dim.AddListEx(dims_Left);
            }
            {
                // Overall width dimension along the bottom edge, from minx to maxx.
                Point3d ext1 = new Point3d(minx, minz, 0);
                Point3d ext2 = new Point3d(maxx, minz, 0);
                DimLevelDef dim = new DimLevelDef(ext1, ext2, maxx - minx, 0, true);
                dim.AddListEx(dims_Bottom);
            }
            #endregion

            #region 绘制备注角度
            // The direction letter is added to the title only when m_AngleList holds more than one
            // angle.
            if (m_AngleList.Count > 1)
            {
                string angcode = "A";
                // The view angle plus m_dMainAngle picks the letter, and a negative sum has 360
                // added. For example, ang -90 with main angle 0 gives 270, which is "D". Sums
                // within 5 degrees of 90, 180 or 270 give B, C or D, and anything else, including
                // sums of 360 or more, keeps "A".
                double ang2 = ang+m_dMainAngle;
                if (ang2 < 0) ang2 += 360;
                if (Math.Abs(ang2 - 90) < 5)
                {
                    angcode = "B";
                }
                else if (Math.Abs(ang2 - 180) < 5)
                {
                    angcode = "C";
                }
                else if (Math.Abs(ang2 - 270) < 5)
                {
                    angcode = "D";
                }
                // The title is centred under the cabinet, 900 below minz, with text height 180.
                CommOutput.AddTextC(xe_out, angcode + "向柜体结构图", "",
                    "三维家文字", 180, 0, CommOutput.ToPoint3dStr((maxx + minx) / 2, minz - 900, 0),
                   "", "", "", "LV-2D");
            }
            else
            {
                CommOutput.AddTextC(xe_out, "柜体结构图", "",
                    "三维家文字", 180, 0, CommOutput.ToPoint3dStr((maxx + minx) / 2, minz - 900, 0),
                   "", "", "", "LV-2D");
            }
            #endregion

            #region 绘制主视图
            // Hatches the cross-section of each line along its path and adds the section's height
            // to the left dimensions.
            IList<Point2d> maxMin;
            IList<Point2d> sectionMinMax;
            foreach (var item in newPrj.lines)
            {
                if (null != curRoom && item.RoomUID != curRoom.uid) continue;
                // A section needs at least 3 points to form an area, and a line with no paths has
                // nothing to hatch.
                if (item.section.Count < 3) continue;
                if (item.paths.Count == 0) continue;
                sectionMinMax = MathFunc.GetPointsMinMax(item.section);
                foreach (var path in item.paths)
                {
                    // Paths with fewer than 2 points have no length and are skipped.
                    if (path.pts.Count < 2) continue;
                    maxMin = MathFunc.GetPointsMinMax(path.pts);
                    // Clamps the path's X range to the cabinet extent so the hatch stops at the
                    // cabinet edges. For example, a path from 100 to 3000 with minx 500 and maxx
                    // 2900 becomes 500 to 2900.
                    if (maxMin[0].X < minx) maxMin[0].X = minx;
                    if (maxMin[1].X > maxx) maxMin[1].X = maxx;

                    // A section reaching to negative X gives a four-sided shape whose top edge
                    // sticks out by that amount at both ends. For a section with X from -20 to 30,
                    // Y from 0 to 50 and a path 1000 long, the points are (0,0), (1000,0),
                    // (1020,50) and (-20,50).
                    if (sectionMinMax[0].X < 0)
                    {
                        rect.Clear();
                        rect.Add(new Point2d(0, sectionMinMax[0].Y));
                        rect.Add(new Point2d(maxMin[1].X - maxMin[0].X, sectionMinMax[0].Y));
                        rect.Add(new Point2d(maxMin[1].X - maxMin[0].X - sectionMinMax[0].X, sectionMinMax[1].Y));
                        rect.Add(new Point2d(sectionMinMax[0].X, sectionMinMax[1].Y));
                        // The hatch's base point is the clamped path start at the line's height,
                        // so the boundary points above are relative to it.
                        CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(rect), "ANSI31", 20, 0, CommOutput.ToPoint3dStr(maxMin[0].X, item.pathZ, 0), item.type, "线型", "0,0,255", "LV-2D");
                        // The section's height, measured from its lowest to its highest Y, is
                        // added to the left-side dimensions at that height.
                        Point3d ext1 = new Point3d(minx, sectionMinMax[0].Y + item.pathZ, 0);
                        Point3d ext2 = new Point3d(minx, sectionMinMax[1].Y + item.pathZ, 0);
                        DimLevelDef dim = new DimLevelDef(ext1, ext2,
                            Math.Abs(sectionMinMax[0].Y - sectionMinMax[1].Y), 0, false);
                        dim.AddListEx(dims_Left);
                        // Skips the plain rectangle below, which is meant only for sections
                        // without negative X.
                        continue;
                    }
                    // Plain rectangle as wide as the clamped path and as tall as the section's Y
                    // range, starting at the path start.
                    rect.Clear();
                    rect.Add(new Point2d(0, sectionMinMax[0].Y));
                    rect.Add(new Point2d(maxMin[1].X - maxMin[0].X, sectionMinMax[0].Y));
                    rect.Add(new Point2d(maxMin[1].X - maxMin[0].X, sectionMinMax[1].Y));
                    rect.Add(new Point2d(0, sectionMinMax[1].Y));
                    CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(rect), "ANSI31", 20, 0, CommOutput.ToPoint3dStr(maxMin[0].X, item.pathZ, 0), item.type, "线型", "0,0,255", "LV-2D");
                    {
                        Point3d ext1 = new Point3d(minx, sectionMinMax[0].Y + item.pathZ, 0);
                        Point3d ext2 = new Point3d(minx, sectionMinMax[1].Y + item.pathZ, 0);
                        DimLevelDef dim = new DimLevelDef(ext1, ext2,
                            Math.Abs(sectionMinMax[0].Y - sectionMinMax[1].Y), 0, false);
                        dim.AddListEx(dims_Left);
                    }
                }
            }
            

            #region 左侧标注
            if (dims_Left.Count > 0)
            {
                foreach (var dim in dims_Left)
                {
                    // Moves every left dimension onto the cabinet's left edge so they all measure
                    // along one vertical line before levels are assigned.
                    dim.StartPoint.X = minx;
                    dim.EndPoint.X = minx;
                }
                // SetDimLevel gets a copy of the list, and the Level values set on its items are
                // then read back through dims_Left's own items.
                DimLevelDef.SetDimLevel(dims_Left.ToList());
                foreach (var dim in dims_Left)
                {
                    // Each level moves the dimension line a further gap outward. For example,
                    // level 2 places it 150 + 150 * 2 = 450 left of minx.
                    pt = new Point3d(dim.StartPoint.X - 150 - gap * dim.Level,
                        dim.StartPoint.Y, 0);
                    // The dimension label is the length rounded to a whole number, for example
                    // 599.6 becomes "600".
                    CommOutput.AddDim(xe_out, Math.Round(dim.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint), CommOutput.ToPoint3dStr(pt),
                        "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            #endregion

            #region 右侧标注
            // Right-side dimensions are drawn only if something has added entries to dims_Right.
            if (dims_Right.Count > 0)
            {
                foreach (var dim in dims_Right)
                {
                    // Right dimensions are snapped to maxx and stacked outward to the right by
                    // level.
                    dim.StartPoint.X = maxx;
                    dim.EndPoint.X = maxx;
                }
                DimLevelDef.SetDimLevel(dims_Right.ToList());
                foreach (var dim in dims_Right)
                {
                    pt = new Point3d(dim.StartPoint.X + 150 + gap * dim.Level,
                        dim.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dim.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint), CommOutput.ToPoint3dStr(pt),
                        "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            #endregion

            #region 下侧标注
            // Bottom dimensions use the same level spacing as the side dimensions.
            gap = 150;
            if (dims_Bottom.Count > 0)
            {
                foreach (var dim in dims_Bottom)
                {
                    // Moves all bottom dimensions, including the panel widths and the overall
                    // width, to the cabinet's bottom edge.
                    dim.StartPoint.Y = minz;
                    dim.EndPoint.Y = minz;
                }
                DimLevelDef.SetDimLevel(dims_Bottom.ToList());
                foreach (var dim in dims_Bottom)
                {
                    // Stacks them downward from minz: level 0 sits 150 below the edge and each
                    // further level another gap below.
                    pt = new Point3d(dim.StartPoint.X,
                        dim.StartPoint.Y - 150 - gap * dim.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dim.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint), CommOutput.ToPoint3dStr(pt),
                        "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                    
                }
            }
            #endregion

            #region 顶部标注
            if (dims_Top.Count > 0)
            {
                foreach (var dim in dims_Top)
                {
                    // Top dimensions, which are the upper-band panel widths, are snapped to maxz.
                    dim.StartPoint.Y = maxz;
                    dim.EndPoint.Y = maxz;
                }
                DimLevelDef.SetDimLevel(dims_Top.ToList());
                foreach (var dim in dims_Top)
                {
                    // Stacked upward from maxz in the same steps as the bottom dimensions.
                    pt = new Point3d(dim.StartPoint.X,
                        dim.StartPoint.Y + 150 + gap * dim.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dim.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint), CommOutput.ToPoint3dStr(pt),
                        "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            #endregion
            #endregion

            //整体偏移
            m_dStartX+= maxx-minx + 2000;
        }
    }
}
