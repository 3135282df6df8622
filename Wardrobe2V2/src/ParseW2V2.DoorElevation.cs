/*
 * Draws a door-panel elevation of the wardrobe parts that face one view direction, and writes it
 * into xe_out. A clone of the project is turned by the view angle, and parts and lines outside
 * curRoom are ignored. The view is dropped when no face-on unit or frame holds a swing or sliding
 * door. Otherwise the face-on parts are shifted so their extent starts at (m_dStartX, m_dTopY),
 * split at topHeight into a lower and an upper row, and passed to CreatePartVerWithDoor; side
 * panels near 90 or 270 degrees at the row ends are drawn either through that same call or as
 * crossed outlines. A title, hatched wall-line bands and stacked dimensions follow, and m_dStartX
 * is advanced so the next view lands to the right, while the dims_ lists are cleared before
 * drawing and written out at the end.
 */
using CommModel;
using TorlaVel;
using PlaneComm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// ang is in degrees; each rotation below negates it and converts it to radians, so ang =
        /// 90 turns everything by -π/2 about the origin.
        /// </summary>
        private void CreateWardrobeVerSingleWithDoor(double ang)
        {
            // x1..x2 is the horizontal extent in plan X and y1..y2 the vertical extent in part Z;
            // both are found twice, once before and once after the shift into the drawing slot.
            double x1 = 0;
            double y1 = 0;
            double x2 = 0;
            double y2 = 0;
            // All edits below go to prj1, and only prj1's parts and lines are drawn.
            var prj1 = prj.Clone();
            foreach (Part el in prj1.parts)
            {
                // Parts of other rooms are skipped whenever curRoom is set; with curRoom null
                // every part counts. The same filter opens every loop and query below.
                if (null != curRoom)
                {
                    if (el.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                }

                // Only the plan position is turned; posZ is kept because the elevation uses Z as
                // its vertical axis.
                Point3d origin = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(el.posX, el.posY, 0), -ang * Math.PI / 180.0);
                el.posX = origin.X;
                el.posY = origin.Y;
                // The part's own Z rotation is reduced by the same angle, so the later tests
                // against 0, 90, 180 and 270 are relative to this view.
                el.rotateZ = Comm.genfunc.CalcAngle(el.rotateZ - ang);
                
            }

            // Lines get the same turn as parts so that walls stay aligned with the cabinets.
            foreach (var el in prj1.lines)
            {
                if (null != curRoom)
                {
                    if (el.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                }

                for (int i = 0; i < el.paths.Count; i++)
                {
                    for (int j = 0; j < el.paths[i].pts.Count; j++)
                    {
                        // Every point of every path is rotated in place.
                        el.paths[i].pts[j] = MathFunc.RotatePoint(el.paths[i].pts[j], -ang * Math.PI / 180.0);
                    }
                }
                for (int i = 0; i < el.profile.Count; i++)
                {
                    el.profile[i] = MathFunc.RotatePoint(el.profile[i], -ang * Math.PI / 180.0);
                }

            }

            // Scratch list for outline and hatch corners; it is cleared before each reuse.
            IList<Point2d> pts2 = new List<Point2d>();

            // first makes the first counted part seed the extent; ok records whether a doored
            // cabinet was found.
            bool first = true;
            bool ok=false;
            foreach (Part el in prj1.parts)
            {
                if (null != curRoom)
                {
                    if (el.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                }

                // Only face-on parts, within 5 degrees of 0, can make the view qualify.
                if (Math.Abs(el.rotateZ) >= 5)
                {
                    continue;
                }
                // A unit or frame qualifies when any direct child is a swing or sliding door
                // entity; one hit is enough, so the loop breaks.
                if (el.type == EntType.unit.ToString() || el.type == EntType.frame.ToString())
                {
                    //包含柜门就是开口衣柜
                    if (el.parts.Where(d=>d.type==EntType.swingDoorEntity.ToString()|| d.type == EntType.slidingDoorEntity.ToString()).Count()>0)
                    {
                        ok = true;
                        break;
                    }
                }
               
            }
            // With no door found, nothing is drawn and m_dStartX is not advanced, so no space is
            // reserved for this view.
            if (!ok)
            {
                //没有柜门 直接返回
                return;
            }
            // First extent pass, on rotated but unshifted coordinates; its x1 and y1 are the
            // offsets removed in the shift below.
            foreach (Part el in prj1.parts)
            {
                if (null != curRoom)
                {
                    if (el.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                }

                // Parts within 5 degrees of 180 or -180 do not widen the extent; side parts near
                // 90 or 270 still do.
                if (Math.Abs(el.rotateZ - 180) < 5)
                {
                    continue;
                }
                if (Math.Abs(el.rotateZ + 180) < 5)
                {
                    continue;
                }

                // RotateLengthWidth gives two X offsets for the turned footprint: X is used as the
                // left edge and Y as the right edge relative to posX.
                var point2 = MathFunc.RotateLengthWidth(el.width, el.depth, el.rotateZ * Math.PI / 180.0);

                // The first counted part seeds all four bounds.
                if (first)
                {
                    first = false;
                    x1 = el.posX + point2.X;
                    y1 = el.posZ;
                    x2 = el.posX + point2.Y;
                    y2 = el.posZ + prj1.parts[0].height;
                }
                else
                {
                    // Later parts can only widen the box, with a smaller left edge or bottom, or a
                    // larger right edge or top of posZ + height.
                    if (x1 > el.posX + point2.X)
                    {
                        x1 = el.posX + point2.X;
                    }
                    if (x2 < el.posX + point2.Y)
                    {
                        x2 = el.posX + point2.Y;
                    }
                    if (y1 > el.posZ)
                    {
                        y1 = el.posZ;
                    }
                    if (y2 < el.posZ + el.height)
                    {
                        y2 = el.posZ + el.height;
                    }
                }
            }

            // m_dTopY is the bottom of this view's slot, built from 1500, an optional remark
            // allowance, the plan height and a 500 gap.
            m_dTopY = 1500;



            // The remark allowance RemarkY is added only for remark positions 1 or 3, and only
            // when RemarkX is smaller than RemarkY.
            if (cw_param.RemarkPos == 1 || cw_param.RemarkPos == 3)
            {
                //平面上左右打标的情况下
                if (RemarkX < RemarkY)
                {
                    m_dTopY =m_dTopY + RemarkY;

                }
            }
            // Example: RemarkPos 1, RemarkX 200, RemarkY 300 and m_dBottomPlaneHeight 4000 give
            // 1500 + 300 + 4000 + 500 = 6300.
            m_dTopY = m_dTopY + m_dBottomPlaneHeight + 500;

            foreach (Part el in prj1.parts)
            {
                if (null != curRoom)
                {
                    if (el.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                }

                // Moves the extent's left edge to m_dStartX; with x1 = -600 and m_dStartX = 10000,
                // a part at posX 0 ends up at 10600.
                el.posX = el.posX - x1 + m_dStartX;
                // The lowest part bottom lands on m_dTopY, so part Z serves directly as the
                // drawing's Y.
                el.posZ = el.posZ - y1 + m_dTopY;

            }

            foreach (var el in prj1.lines)
            {
                if (null != curRoom)
                {
                    if (el.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                }
                // Lines get the same X and height shift as the parts.
                for (int i = 0; i < el.paths.Count; i++)
                {
                    for (int j = 0; j < el.paths[i].pts.Count; j++)
                    {
                        // Only X of path and profile points is shifted; their Y stays a plan
                        // depth, and height is carried by pathZ.
                        el.paths[i].pts[j].X = el.paths[i].pts[j].X - x1 + m_dStartX;
                    }
                }
                // pathZ is the line's height, shifted like posZ.
                el.pathZ = el.pathZ - y1 + m_dTopY;
                for (int i = 0; i < el.profile.Count; i++)
                {
                    el.profile[i].X = el.profile[i].X - x1 + m_dStartX;
                }
            }

            // Second extent pass on shifted coordinates; it also fills each counted part's min/max
            // fields, which the side-panel tests below read.
            first = true;
            foreach (Part el in prj1.parts)
            {
                if (null != curRoom)
                {
                    if (el.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                }

                if (Math.Abs(el.rotateZ - 180) < 5)
                {
                    continue;
                }
                if (Math.Abs(el.rotateZ + 180) < 5)
                {
                    continue;
                }
                var pt2 = MathFunc.RotateLengthWidth(el.width, el.depth, el.rotateZ * Math.PI / 180.0);
                // GetMinMaxByWDH returns the turned box's low corner at [0] and high corner at
                // [1]; they are offset by the part position to give absolute bounds.
                var pts3 = MathFunc.GetMinMaxByWDH(el.width, el.depth, el.height, el.rotateX, el.rotateY, el.rotateZ);
                el.minx = el.posX+pts3[0].X;
                el.maxx = el.posX + pts3[1].X;
                el.miny = el.posY + pts3[0].Y;
                el.maxy = el.posY + pts3[1].Y;
                el.minz = el.posZ + pts3[0].Z;
                el.maxz = el.posZ + pts3[1].Z;
                // Same widening rules as the first pass, now in drawing coordinates.
                if (first)
                {
                    first = false;
                    x1 = el.posX + pt2.X;
                    y1 = el.posZ;
                    x2 = el.posX + pt2.Y;
                    y2 = el.posZ + el.height;
                }
                else
                {
                    if (x1 > el.posX + pt2.X)
                    {
                        x1 = el.posX + pt2.X;
                    }
                    if (x2 < el.posX + pt2.Y)
                    {
                        x2 = el.posX + pt2.Y;
                    }
                    if (y1 > el.posZ)
                    {
                        y1 = el.posZ;
                    }
                    if (y2 < el.posZ + el.height)
                    {
                        y2 = el.posZ + el.height;
                    }
                }


            }

            // Dimension lists start empty for this view; in this method only Left and Bottom get
            // entries.
            dims_Bottom.Clear();
            dims_Left.Clear();
            dims_Right.Clear();
            dims_Top.Clear();

           
            //把所有元素归为一类
            Part p1 = new Part();
            // The synthetic root sits at the origin with no rotation, so its children keep their
            // own shifted positions.
            p1.rotateX = 0;
            p1.rotateY = 0;
            p1.rotateZ = 0;
            p1.posX = 0;
            p1.posY = 0;
            p1.posZ = 0;
            // Collects every face-on part of the room under one root, so CreatePartVerWithDoor
            // receives them as one tree.
            p1.parts = prj1.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid) && Math.Abs(p.rotateZ) < 5 ).ToList();
            p1.type = EntType.root.ToString();
            foreach (Part p in p1.parts)
            {
                // Re-parents these prj1 parts to the synthetic root, replacing their parent link
                // for the rest of this method.
                p.parent = p1;
            }


            // topHeight becomes absolute by adding the shifted bottom y1, so the row split depends
            // on its incoming value; it is set to 1000 again before the dimensions.
            topHeight = y1 + topHeight;
            // The whole face-on set is drawn first; the row lists below only decide which side
            // panels to add.
            CreatePartVerWithDoor(xe_out, p1);

            // Lower row: face-on parts whose posZ is under the split, ordered by Index.
            var parts0 = p1.parts.Where(p => p.posZ < topHeight).OrderBy(p=>p.Index).ToList();
            if (parts0.Count > 0)
            {
                //下面一排
                 Part p_left = parts0[0];
                 // The first and last lower-row parts by Index serve as the left and right ends
                 // that side panels are compared with.
                 Part p_right = parts0[parts0.Count - 1];

                // Side panels of the lower row are those near 90 degrees for the left list and
                // near 270 for the right list, also ordered by Index.
                List<Part> parts_top_left = prj1.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid) && Math.Abs(p.rotateZ - 90) < 5 && p.posZ < topHeight).OrderBy(p => p.Index).ToList();
                List<Part> parts_top_right = prj1.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid) && Math.Abs(p.rotateZ - 270) < 5 && p.posZ < topHeight).OrderBy(p => p.Index).ToList();

                // With no left side panel, the left side adds nothing.
                if (parts_top_left.Count > 0)
                {
                    // On the left, the last panel by Index is taken; the right side below takes
                    // the first one instead.
                    var p_left_00 = parts_top_left.Last();
                    //最上面是顶部封板
                    var ps = MathFunc.GetMinMaxByWDH(p_left_00.width, p_left_00.depth, p_left_00.height, p_left_00.rotateX, p_left_00.rotateY, p_left_00.rotateZ);
                    // Compares plan depth. If the panel's maxy exceeds the end part's miny by more
                    // than 0.1, it is drawn in full; if the two are within 0.1, only a crossed
                    // outline is drawn; otherwise it is not drawn. Example: maxy 620 against miny
                    // 600 gives 20, so it is drawn in full.
                    if (p_left_00.maxy - p_left.miny > 0.1)
                    {

                        // A one-part root wraps the panel so it can be drawn alone; unlike p1, its
                        // position, rotation and the panel's parent are not set here.
                        Part pp1 = new Part();
                        pp1.parts.Add(p_left_00);
                        pp1.type = EntType.root.ToString();
                        // Draws this single panel into xe_out through the same routine as the
                        // face-on set.
                        CreatePartVerWithDoor(xe_out, pp1);
                        //上面一排
                        if (parts_top_left.Count > 1)
                        {
                            // The panel just before it by Index is outlined only when its maxy
                            // meets the first panel's miny within 0.1, so the two sit back to back
                            // in depth.
                            var p_left_01 = parts_top_left[parts_top_left.Count - 2];
                            ps = MathFunc.GetMinMaxByWDH(p_left_01.width, p_left_01.depth, p_left_01.height, p_left_01.rotateX, p_left_01.rotateY, p_left_01.rotateZ);
                            // Note that ps now holds this second panel's box, which the outline
                            // below uses.
                            if (Math.Abs(p_left_01.maxy - p_left_00.miny) < 0.1)
                            {

                                // The block is inserted at the panel's posX and posZ, so the
                                // outline corners below are relative offsets taken from
                                // GetMinMaxByWDH.
                                XElement block1 = CommOutput.AddBlock(xe_out, p_left_01.name, p_left_01.type, 0, CommOutput.ToPoint3dStr(p_left_01.posX, p_left_01.posZ, 0), "LV-2D");

                                // Rectangle corners from the X and Z extremes, counter-clockwise
                                // from the low corner; ps X 0..18 and Z 0..2000 give (0,0),
                                // (18,0), (18,2000), (0,2000).
                                pts2.Clear();
                                pts2.Add(new Point2d(ps[0].X, ps[0].Z));
                                pts2.Add(new Point2d(ps[1].X, ps[0].Z));
                                pts2.Add(new Point2d(ps[1].X, ps[1].Z));
                                pts2.Add(new Point2d(ps[0].X, ps[1].Z));


                                // Closed polyline of the outline on layer LV-2D.
                                CommOutput.AddPolyline(block1, CommOutput.ToPoint2dListStr(pts2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p_left_01.name, p_left_01.type, "", "LV-2D", 50);

                                // Two dashed diagonals, low-left to high-right and low-right to
                                // high-left, cross the outline.
                                CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[1].Z, 0)),
                                    "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                                CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[1].Z, 0)),
                                    "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");


                            }

                        }
                    }
                    else if (Math.Abs(p_left_00.maxy - p_left.miny) < 0.1)
                    {
                        // Flush case: the panel ends within 0.1 of the end part's miny, so only
                        // its crossed outline is drawn, using the panel's own ps.
                        XElement block1 = CommOutput.AddBlock(xe_out, p_left_00.name, p_left_00.type, 0, CommOutput.ToPoint3dStr(p_left_00.posX, p_left_00.posZ, 0), "LV-2D");

                        pts2.Clear();
                        pts2.Add(new Point2d(ps[0].X, ps[0].Z));
                        pts2.Add(new Point2d(ps[1].X, ps[0].Z));
                        pts2.Add(new Point2d(ps[1].X, ps[1].Z));
                        pts2.Add(new Point2d(ps[0].X, ps[1].Z));


                        CommOutput.AddPolyline(block1, CommOutput.ToPoint2dListStr(pts2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p_left_00.name, p_left_00.type, "", "LV-2D", 50);

                        CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[1].Z, 0)),
                            "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                        CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[1].Z, 0)),
                            "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                    }
                }


                //左右
                if (parts_top_right.Count > 0)
                {
                    // The right side repeats the left logic but starts from the first right panel
                    // by Index and compares it with the last part of the row.
                    var p_right_00 = parts_top_right[0];

                    var ps = MathFunc.GetMinMaxByWDH(p_right_00.width, p_right_00.depth, p_right_00.height, p_right_00.rotateX, p_right_00.rotateY, p_right_00.rotateZ);


                    // Same depth test as on the left, against the right end part's miny.
                    if (p_right_00.maxy - p_right.miny > 0.1)
                    {

                        Part pp1 = new Part();
                        pp1.parts.Add(p_right_00);
                        pp1.type = EntType.root.ToString();
                        CreatePartVerWithDoor(xe_out, pp1);



                        //下面一排
                        if (parts_top_right.Count > 1)
                        {
                            // The neighbour here is the second right panel by Index.
                            var p_right_01 = parts_top_right[1];

                            ps = MathFunc.GetMinMaxByWDH(p_right_01.width, p_right_01.depth, p_right_01.height, p_right_01.rotateX, p_right_01.rotateY, p_right_01.rotateZ);

                            // It is outlined only when its maxy meets the first panel's miny
                            // within 0.1.
                            if (Math.Abs(p_right_01.maxy - p_right_00.miny) < 0.1)
                            {
                                XElement block1 = CommOutput.AddBlock(xe_out, p_right_01.name, p_right_01.type, 0, CommOutput.ToPoint3dStr(p_right_01.posX, p_right_01.posZ, 0), "LV-2D");



                                pts2.Clear();
                                pts2.Add(new Point2d(ps[0].X, ps[0].Z));
                                pts2.Add(new Point2d(ps[1].X, ps[0].Z));
                                pts2.Add(new Point2d(ps[1].X, ps[1].Z));
                                pts2.Add(new Point2d(ps[0].X, ps[1].Z));


                                CommOutput.AddPolyline(block1, CommOutput.ToPoint2dListStr(pts2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p_right_01.name, p_right_01.type, "", "LV-2D", 50);

                                CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[1].Z, 0)),
                                    "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                                CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[1].Z, 0)),
                                    "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");


                            }

                        }
                    }
                    else if (Math.Abs(p_right_00.maxy - p_right.miny) < 0.1)
                    {
                        // Flush right panel: only its crossed outline is drawn.
                        XElement block1 = CommOutput.AddBlock(xe_out, p_right_00.name, p_right_00.type, 0, CommOutput.ToPoint3dStr(p_right_00.posX, p_right_00.posZ, 0), "LV-2D");

                        pts2.Clear();
                        pts2.Add(new Point2d(ps[0].X, ps[0].Z));
                        pts2.Add(new Point2d(ps[1].X, ps[0].Z));
                        pts2.Add(new Point2d(ps[1].X, ps[1].Z));
                        pts2.Add(new Point2d(ps[0].X, ps[1].Z));


                        CommOutput.AddPolyline(block1, CommOutput.ToPoint2dListStr(pts2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p_right_00.name, p_right_00.type, "", "LV-2D", 50);

                        CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[1].Z, 0)),
                            "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                        CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[1].Z, 0)),
                            "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                    }
                }
            }



           
            
            //上面一排

            var parts1=p1.parts.Where(p => p.posZ >=topHeight).OrderBy(p => p.Index).ToList();
           
            // Upper row: face-on parts at or above the split, handled like the lower row apart
            // from the frame filter.
            if (parts1.Count>0)
            {
                //下面一排
                Part p_left = parts1[0];
                Part p_right = parts1[parts1.Count - 1];

                // Upper-row side panels are those whose posZ is at or above the split.
                List<Part> parts_top_left = prj1.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid) && Math.Abs(p.rotateZ - 90) < 5 && p.posZ >= topHeight).OrderBy(p => p.Index).ToList();
                List<Part> parts_top_right = prj1.parts.Where(p => (null == curRoom || p.RoomUID == curRoom.uid) && Math.Abs(p.rotateZ - 270) < 5 && p.posZ >= topHeight).OrderBy(p => p.Index).ToList();

                if (parts_top_left.Count > 0)
                {
                    // As below the split, the last left panel by Index is used.
                    var p_left_00 = parts_top_left.Last();
                    // Panels whose oldParent is a frame are skipped entirely; a null oldParent
                    // counts as not coming from a frame.
                    if ( null== p_left_00.oldParent ||  p_left_00.oldParent.type != EntType.frame.ToString())
                    {//不是由框产生的

                     //最上面是顶部封板
                        var ps = MathFunc.GetMinMaxByWDH(p_left_00.width, p_left_00.depth, p_left_00.height, p_left_00.rotateX, p_left_00.rotateY, p_left_00.rotateZ);
                        // Same depth test and full, outlined or skipped outcomes as in the lower
                        // row.
                        if (p_left_00.maxy - p_left.miny > 0.1)
                        {

                            Part pp1 = new Part();
                            pp1.parts.Add(p_left_00);
                            pp1.type = EntType.root.ToString();
                            CreatePartVerWithDoor(xe_out, pp1);
                            //上面一排
                            if (parts_top_left.Count > 1)
                            {
                                var p_left_01 = parts_top_left[parts_top_left.Count - 2];
                                ps = MathFunc.GetMinMaxByWDH(p_left_01.width, p_left_01.depth, p_left_01.height, p_left_01.rotateX, p_left_01.rotateY, p_left_01.rotateZ);
                                if (Math.Abs(p_left_01.maxy - p_left_00.miny) < 0.1)
                                {

                                    XElement block1 = CommOutput.AddBlock(xe_out, p_left_01.name, p_left_01.type, 0, CommOutput.ToPoint3dStr(p_left_01.posX, p_left_01.posZ, 0), "LV-2D");

                                    pts2.Clear();
                                    pts2.Add(new Point2d(ps[0].X, ps[0].Z));
                                    pts2.Add(new Point2d(ps[1].X, ps[0].Z));
                                    pts2.Add(new Point2d(ps[1].X, ps[1].Z));
                                    pts2.Add(new Point2d(ps[0].X, ps[1].Z));


                                    CommOutput.AddPolyline(block1, CommOutput.ToPoint2dListStr(pts2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p_left_01.name, p_left_01.type, "", "LV-2D", 50);

                                    CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[1].Z, 0)),
                                        "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                                    CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[1].Z, 0)),
                                        "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");


                                }

                            }
                        }
                        else if (Math.Abs(p_left_00.maxy - p_left.miny) < 0.1)
                        {
                            XElement block1 = CommOutput.AddBlock(xe_out, p_left_00.name, p_left_00.type, 0, CommOutput.ToPoint3dStr(p_left_00.posX, p_left_00.posZ, 0), "LV-2D");

                            pts2.Clear();
                            pts2.Add(new Point2d(ps[0].X, ps[0].Z));
                            pts2.Add(new Point2d(ps[1].X, ps[0].Z));
                            pts2.Add(new Point2d(ps[1].X, ps[1].Z));
                            pts2.Add(new Point2d(ps[0].X, ps[1].Z));


                            CommOutput.AddPolyline(block1, CommOutput.ToPoint2dListStr(pts2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p_left_00.name, p_left_00.type, "", "LV-2D", 50);

                            CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[1].Z, 0)),
                                "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                            CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[1].Z, 0)),
                                "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                        }
                    }
                }

              
                //左右
                if (parts_top_right.Count > 0)
                {
                    // First right panel by Index, as in the lower row.
                    var p_right_00 = parts_top_right[0];

                    // The same frame-origin filter applies on the right.
                    if (null == p_right_00.oldParent || p_right_00.oldParent.type != EntType.frame.ToString())
                    {//不是由框产生的
                        var ps = MathFunc.GetMinMaxByWDH(p_right_00.width, p_right_00.depth, p_right_00.height, p_right_00.rotateX, p_right_00.rotateY, p_right_00.rotateZ);


                        if (p_right_00.maxy - p_right.miny > 0.1)
                        {

                            Part pp1 = new Part();
                            pp1.parts.Add(p_right_00);
                            pp1.type = EntType.root.ToString();
                            CreatePartVerWithDoor(xe_out, pp1);



                            //下面一排
                            if (parts_top_right.Count > 1)
                            {
                                var p_right_01 = parts_top_right[1];

                                ps = MathFunc.GetMinMaxByWDH(p_right_01.width, p_right_01.depth, p_right_01.height, p_right_01.rotateX, p_right_01.rotateY, p_right_01.rotateZ);

                                if (Math.Abs(p_right_01.maxy - p_right_00.miny) < 0.1)
                                {
                                    XElement block1 = CommOutput.AddBlock(xe_out, p_right_01.name, p_right_01.type, 0, CommOutput.ToPoint3dStr(p_right_01.posX, p_right_01.posZ, 0), "LV-2D");



                                    pts2.Clear();
                                    pts2.Add(new Point2d(ps[0].X, ps[0].Z));
                                    pts2.Add(new Point2d(ps[1].X, ps[0].Z));
                                    pts2.Add(new Point2d(ps[1].X, ps[1].Z));
                                    pts2.Add(new Point2d(ps[0].X, ps[1].Z));


                                    CommOutput.AddPolyline(block1, CommOutput.ToPoint2dListStr(pts2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p_right_01.name, p_right_01.type, "", "LV-2D", 50);

                                    CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[1].Z, 0)),
                                        "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                                    CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[1].Z, 0)),
                                        "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");


                                }

                            }
                        }
                        else if (Math.Abs(p_right_00.maxy - p_right.miny) < 0.1)
                        {
                            XElement block1 = CommOutput.AddBlock(xe_out, p_right_00.name, p_right_00.type, 0, CommOutput.ToPoint3dStr(p_right_00.posX, p_right_00.posZ, 0), "LV-2D");

                            pts2.Clear();
                            pts2.Add(new Point2d(ps[0].X, ps[0].Z));
                            pts2.Add(new Point2d(ps[1].X, ps[0].Z));
                            pts2.Add(new Point2d(ps[1].X, ps[1].Z));
                            pts2.Add(new Point2d(ps[0].X, ps[1].Z));


                            CommOutput.AddPolyline(block1, CommOutput.ToPoint2dListStr(pts2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p_right_00.name, p_right_00.type, "", "LV-2D", 50);

                            CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[1].Z, 0)),
                                "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                            CommOutput.AddDashedLine(block1, CommOutput.ToPoint3dStr(new Point3d(ps[1].X, ps[0].Z, 0)), CommOutput.ToPoint3dStr(new Point3d(ps[0].X, ps[1].Z, 0)),
                                "ACAD_ISO03W100", 0, 0, "", "", "", "91,91,91", "LV-2D");
                        }
                    }
                }
            }


            //寸头
            topHeight = 1000;

            // gap1 is the spacing between dimension levels; the first level sits 150 from the
            // extent edge.
            double gap1 = 150;


            // Overall height dimension along the left edge, from y1 to y2.
            Point3d p00 = new Point3d(x1, y1, 0);
            Point3d p11 = new Point3d(x1, y2, 0);

             new DimLevelDef(p00, p11, (y2 - y1),0).AddListEx(dims_Left);


            p00 = new Point3d(x1, y1, 0);
            p11 = new Point3d(x2, y1, 0);


            // Overall width dimension along the bottom edge; only this one passes the extra true
            // argument.
            new DimLevelDef(p00, p11, (x2 - x1),0,true).AddListEx(dims_Bottom);

        
            // A side letter is added to the title only when more than one angle is listed.
            if (m_AngleList.Count > 1)
            {
                string s = "A";
                // The view angle plus m_dMainAngle is raised by 360 once if negative. Within 5
                // degrees of 90, 180 or 270 it picks B, C or D, and anything else keeps A.
                // Example: ang -90 with m_dMainAngle 0 gives 270, so D.
                double ang1 = ang + m_dMainAngle;
                if (ang1 < 0)
                {
                    ang1 = ang1 + 360;
                }
                if (Math.Abs(ang1 - 90) < 5)
                {
                    s = "B";
                }
                else if (Math.Abs(ang1 - 180) < 5)
                {
                    s = "C";
                }
                else if (Math.Abs(ang1 - 270) < 5)
                {
                    s = "D";
                }

                // Title centred under the extent at y1 - 900.
                CommOutput.AddTextC(xe_out, s + "向门板结构图", "", "三维家文字", 180, 0, CommOutput.ToPoint3dStr((x2 + x1) / 2, y1 - 900, 0), "", "", "", "LV-2D");
            }
            else
            {
                // The single-angle title sits a little higher, at y1 - 800.
                CommOutput.AddTextC(xe_out, "门板结构图", "", "三维家文字", 180, 0, CommOutput.ToPoint3dStr((x2 + x1) / 2, y1 - 800, 0), "", "", "", "LV-2D");
            }

            // Wall-line hatching: each room line with a section of at least three points and at
            // least one path gets a hatched band and a left height dimension for each path.
            IList<Point2d> boundBoxs = new List<Point2d>();
            IList<Point2d> boundBoxs1= new List<Point2d>();
            pts2 = new List<Point2d>();

            //light墙进线
            foreach (var el in prj1.lines)
            {
                if (null != curRoom)
                {
                    if (el.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                }
                // Sections with fewer than three points give no band.
                if (el.section.Count < 3)
                {
                    continue;
                }
                if (el.paths.Count == 0)
                {
                    continue;
                }
                // Section extremes give the band's range: [0] is the low corner and [1] the high
                // corner.
                boundBoxs1 = MathFunc.GetPointsMinMax(el.section);
                foreach (var el1 in el.paths)
                {
                    // Paths with fewer than two points are skipped.
                    if (el1.pts.Count < 2)
                    {
                        continue;
                    }
                    // Path extremes are clamped in X to x1..x2 before use as the band's length.
                    boundBoxs = MathFunc.GetPointsMinMax(el1.pts);
                    if (boundBoxs[0].X < x1)
                    {
                        boundBoxs[0].X = x1;
                    }
                    if (boundBoxs[1].X > x2)
                    {
                        boundBoxs[1].X = x2;
                    }

                    // A negative section X start slants the band. Example: section X -20..30 and Y
                    // 0..50 with a clamped path 1000..1800 give corners (0,0), (800,0), (820,50),
                    // (-20,50).
                    if (boundBoxs1[0].X < 0)
                    {

                        pts2.Clear();
                        pts2.Add(new Point2d(0, boundBoxs1[0].Y));
                        pts2.Add(new Point2d(boundBoxs[1].X - boundBoxs[0].X, boundBoxs1[0].Y));
                        pts2.Add(new Point2d(boundBoxs[1].X - boundBoxs[0].X - boundBoxs1[0].X, boundBoxs1[1].Y));
                        pts2.Add(new Point2d(boundBoxs1[0].X, boundBoxs1[1].Y));

                        // Hatch corners are relative to a base point at the clamped path start and
                        // the line's pathZ.
                        CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(pts2), "ANSI31", 20, 0, CommOutput.ToPoint3dStr(boundBoxs[0].X, el.pathZ, 0), el.type, "线型", "0,0,255", "LV-2D");


                        // Each band adds a left dimension for its section height, placed at pathZ
                        // plus the section's Y range.
                        p00 = new Point3d(x1, boundBoxs1[0].Y + el.pathZ, 0);
                        p11 = new Point3d(x1, boundBoxs1[1].Y + el.pathZ, 0);

                        new DimLevelDef(p00, p11, Math.Abs(boundBoxs1[0].Y - boundBoxs1[1].Y),0).AddListEx(dims_Left);

                    }
                    else
                    {



                        // Otherwise the band is a plain rectangle, the clamped path length by the
                        // section height.
                        pts2.Clear();
                        pts2.Add(new Point2d(0, boundBoxs1[0].Y));
                        pts2.Add(new Point2d(boundBoxs[1].X - boundBoxs[0].X, boundBoxs1[0].Y));
                        pts2.Add(new Point2d(boundBoxs[1].X - boundBoxs[0].X, boundBoxs1[1].Y));
                        pts2.Add(new Point2d(0, boundBoxs1[1].Y));

                        CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(pts2), "ANSI31", 20, 0, CommOutput.ToPoint3dStr(boundBoxs[0].X, el.pathZ, 0), el.type, "线型", "0,0,255", "LV-2D");


                        p00 = new Point3d(x1, boundBoxs1[0].Y + el.pathZ, 0);
                        p11 = new Point3d(x1, boundBoxs1[1].Y + el.pathZ, 0);

                        new DimLevelDef(p00, p11, Math.Abs(boundBoxs1[0].Y - boundBoxs1[1].Y),0).AddListEx(dims_Left);

                    }

                }
            }
            // Left dimensions are all pinned to x1 before levels are assigned.
            if (dims_Left.Count > 0)
            {
                foreach (var d in dims_Left)
                {
                    d.StartPoint.X = x1;
                    d.EndPoint.X = x1;
                }
                // SetDimLevel is given a list of the dims, and each dim's Level is then read back
                // below.
                DimLevelDef.SetDimLevel(dims_Left.ToList());
                foreach (var el in dims_Left)
                {



                    // The dimension line sits left of x1 by 150 plus 150 per level, so Level 2
                    // puts it at x1 - 450; the text is the length rounded to a whole number.
                    var p22 = new Point3d(el.StartPoint.X - 150 - gap1 * el.Level, el.StartPoint.Y, 0);

                    CommOutput.AddDim(xe_out, Math.Round(el.Length, 0).ToString(), CommOutput.ToPoint3dStr(el.StartPoint),
                        CommOutput.ToPoint3dStr(el.EndPoint), CommOutput.ToPoint3dStr(p22), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            // Right dims are pinned to x2 and pushed outward to the right the same way.
            if (dims_Right.Count > 0)
            {
                foreach (var d in dims_Right)
                {
                    d.StartPoint.X = x2;
                    d.EndPoint.X = x2;
                }
                DimLevelDef.SetDimLevel(dims_Right.ToList());
                foreach (var el in dims_Right)
                {
                    var p22 = new Point3d(el.StartPoint.X + 150 + gap1 * el.Level, el.StartPoint.Y, 0);

                    CommOutput.AddDim(xe_out, Math.Round(el.Length, 0).ToString(), CommOutput.ToPoint3dStr(el.StartPoint), CommOutput.ToPoint3dStr(el.EndPoint),
                        CommOutput.ToPoint3dStr(p22), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            gap1 =150;
            
            // Bottom dims are pinned to y1 and stacked downward; Level 1 sits at y1 - 300.
            if (dims_Bottom.Count > 0)
            {
                foreach (var d in dims_Bottom)
                {
                    d.StartPoint.Y = y1;
                    d.EndPoint.Y = y1;
                }
                DimLevelDef.SetDimLevel(dims_Bottom.ToList());
                foreach (var el in dims_Bottom)
                {

                    var p22 = new Point3d(el.StartPoint.X, el.StartPoint.Y - 150 - gap1 * el.Level, 0);

                    CommOutput.AddDim(xe_out, Math.Round(el.Length, 0).ToString(), CommOutput.ToPoint3dStr(el.StartPoint), CommOutput.ToPoint3dStr(el.EndPoint),
                        CommOutput.ToPoint3dStr(p22), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            // Top dims are pinned to y2 and stacked upward from y2 + 150.
            if (dims_Top.Count > 0)
            {
                //设置层次
                foreach (var d in dims_Top)
                {
                    d.StartPoint.Y = y2;
                    d.EndPoint.Y = y2;
                }
                DimLevelDef.SetDimLevel(dims_Top.ToList());

                //输出
                foreach (var el in dims_Top)
                {
                    var p22 = new Point3d(el.StartPoint.X, el.StartPoint.Y + 150 + gap1 * el.Level, 0);

                    CommOutput.AddDim(xe_out, Math.Round(el.Length, 0).ToString(), CommOutput.ToPoint3dStr(el.StartPoint),
                        CommOutput.ToPoint3dStr(el.EndPoint), CommOutput.ToPoint3dStr(p22), "syrenor-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }



            // The next view starts 2000 past this one's width; with x1 10000 and x2 12400,
            // m_dStartX moves from 10000 to 14400.
            m_dStartX = m_dStartX + x2 - x1 + 2000;
        }

    }

}
