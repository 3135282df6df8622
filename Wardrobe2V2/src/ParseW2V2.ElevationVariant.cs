/*
 * Builds one 2D elevation of the current room's furniture and writes its blocks, outlines,
 * hatches, labels and dimensions to xe_out on layer "LV-2D". CreateWardrobeVerSingle2 first turns
 * a clone of prj by -ang degrees about the origin, then shifts it so the leftmost edge sits at
 * m_dStartX and the lowest base at m_dTopY. It then walks each top-level part. Facing parts are
 * drawn square-on, parts turned to about ±180 are skipped, and other angled parts carrying d1/d2
 * values have their children drawn with extents turned by the part's heading. While drawing,
 * dimension requests are only queued in four side-specific lists; they are levelled and emitted
 * after the overall dimensions, labels, title and line hatches. The method reads shared fields
 * such as curRoom, cw_param, topHeight, m_AngleList and m_dMainAngle, overwrites m_dTopY, and
 * advances m_dStartX for the next elevation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Comm;
using PlaneComm;
using CommModel;
using PlaneComm.Offer;
using System.IO;
using System.Collections;
using TorlaVel;
namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// Renders one elevation for the view angle ang, given in degrees. Geometry changes go to
        /// the clone prj2 and not to prj, but layout fields (x1, z1, minx..maxz, rz) are written
        /// onto the clone's entities as they are measured. Every DimLevelDef must be queued before
        /// the emit loops near the end, because those loops run once and level each list as a
        /// whole.
        /// </summary>
        private void CreateWardrobeVerSingle2(double ang)
        {
            // Bounding values that later anchor every dimension line. After the second bounding
            // pass, minX holds the smallest left edge and maxZ the largest right edge along X.
            // minZ holds the lowest base and minY the highest top. The names do not match these
            // axes, so read them by these roles.
            double minX = 0;
            double minZ = 0, minY = 0;
            double maxZ = 0;
            Point3d p1;
            int i, j;
            // All rotation, translation and per-entity layout fields below go to prj2, the object
            // returned by prj.Clone(), rather than to prj itself.
            ProjectV2 prj2 = prj.Clone();
            foreach ( Part par in prj2.parts)
            {
                // When curRoom is null, every part is taken. Otherwise only parts whose RoomUID
                // matches curRoom.uid are taken. The same filter is repeated in every later loop
                // over parts and lines, so all passes work on one consistent set.
                if (curRoom != null && par.RoomUID != curRoom.uid) continue;
                // Turns the plan position about the origin by -ang, converted from degrees to
                // radians (ang 90 gives -π/2), so the view direction lines up with the drawing's X
                // axis. Only posX and posY are written back; posZ stays as it was.
                p1 = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(par.posX, par.posY, 0), -ang * Math.PI / 180);
                par.posX = p1.X;
                par.posY = p1.Y;
                // The part's heading turns by the same amount, and this later picks its drawing
                // branch. A part at rotateZ 90 viewed with ang 90 ends at 0 and is drawn facing.
                // One at 270 ends at 180 and is skipped.
                par.rotateZ -= ang;
            }
            foreach (LineData line in prj2.lines)
            {
                if (curRoom != null && line.RoomUID != curRoom.uid) continue;
                // Each path point and each profile point of the line is turned by the same -ang,
                // so lines stay aligned with the parts. RotatePoint's result replaces the stored
                // point.
                for (i = 0; i < line.paths.Count; i++)
                { 
                    for (j = 0; j < line.paths[i].pts.Count; j++)
                    {
                        line.paths[i].pts[j] = MathFunc.RotatePoint(line.paths[i].pts[j], -ang * Math.PI / 180);
                    }
                }
                for (i = 0; i < line.profile.Count; i++)
                {
                    line.profile[i] = MathFunc.RotatePoint(line.profile[i], -ang * Math.PI / 180);
                }
            }
            //平移所有实体到坐标原点
            List<Point2d> lstXY = new List<Point2d>();
            // first marks that the next included part seeds the bounds instead of being compared
            // with them. It is reset before the second bounding pass.
            bool first = true;
            foreach (Part par in prj2.parts)
            {
                if (curRoom != null && par.RoomUID != curRoom.uid) continue;
                // Parts turned within 5 degrees of +180 or -180 are left out of the bounds, and
                // later out of the drawing. For example, 178 and -182 are excluded, while 170 is
                // included.
                if (Math.Abs(par.rotateZ - 180) < 5 || Math.Abs(par.rotateZ + 180) < 5) continue;

                // p2d comes from the part's width and depth turned by its heading. posX + p2d.X is
                // taken as the left-edge candidate and posX + p2d.Y as the right-edge candidate,
                // so minX and maxZ span the turned footprint along X.
                Point2d p2d = MathFunc.RotateLengthWidth(par.width, par.depth, par.rotateZ * Math.PI / 180);
                if (first == true)
                {
                    first = false;
                    minX = par.posX + p2d.X;
                    minZ = par.posZ;

                    maxZ = par.posX + p2d.Y;
                    minY = par.posZ + prj2.parts[0].height;
                }
                else
                {
                    // Widens the running bounds: the smallest left edge goes into minX, the
                    // largest right edge into maxZ, the lowest posZ into minZ, and the highest
                    // posZ + height into minY.
                    if (minX > par.posX + p2d.X)
                        minX = par.posX + p2d.X;
                    if (maxZ < par.posX + p2d.Y)
                        maxZ = par.posX + p2d.Y;
                    if (minZ > par.posZ)
                        minZ = par.posZ;
                    if (minY < par.posZ + par.height)
                        minY = par.posZ + par.height;
                }
            }


            // m_dTopY is rebuilt on every call from a base of 1500. RemarkY is added when
            // RemarkPos is 1 or 3 and RemarkX < RemarkY; then m_dBottomPlaneHeight and 500 are
            // added. Example: RemarkPos 3, RemarkX 200, RemarkY 300 and m_dBottomPlaneHeight 100
            // give 1500 + 300 + 100 + 500 = 2400.
            m_dTopY = 1500;
            if ((cw_param.RemarkPos == 1 || cw_param.RemarkPos == 3) && RemarkX < RemarkY)
                m_dTopY += RemarkY;

            m_dTopY += m_dBottomPlaneHeight + 500;
            foreach (Part par in prj2.parts)
            {
                if (curRoom != null && par.RoomUID != curRoom.uid) continue;
                // Shifts each included part so the leftmost edge from the first pass lands at
                // m_dStartX and the lowest base at m_dTopY. Example: with minX 320, minZ 0,
                // m_dStartX 0 and m_dTopY 2400, a part at posX 320, posZ 0 moves to (0, 2400).
                par.posX = par.posX - minX + m_dStartX;
                par.posZ = par.posZ - minZ + m_dTopY;
            }
            foreach (LineData line in prj2.lines)
            {
                if (curRoom != null && line.RoomUID != curRoom.uid) continue;
                for (i = 0; i < line.paths.Count; i++)
                {
                    for (j = 0; j < line.paths[i].pts.Count; j++)
                    {
                        // Line paths and profiles only get their X shifted. Their height lives in
                        // pathZ, which gets the same vertical shift as the parts' posZ.
                        line.paths[i].pts[j].X = line.paths[i].pts[j].X - minX + m_dStartX;
                    }
                }
                line.pathZ = line.pathZ - minZ+ m_dTopY;
                for (i = 0; i < line.profile.Count; i++)
                {
                    line.profile[i].X = line.profile[i].X - minX + m_dStartX;
                }
            }
            // Second bounding pass over the shifted positions, so minX, maxZ, minZ and minY are
            // now in drawing coordinates. They anchor every dimension line, the title and the line
            // hatch clipping. This pass must follow the shift, because the first-pass values are
            // in turned plan coordinates.
            first = true;
            foreach (Part par in prj2.parts)
            {
                if (curRoom != null && par.RoomUID != curRoom.uid) continue;
                if (Math.Abs(par.rotateZ - 180) < 5 || Math.Abs(par.rotateZ + 180) < 5) continue;

                Point2d p2d = MathFunc.RotateLengthWidth(par.width, par.depth, par.rotateZ * Math.PI / 180);
                if (first == true)
                {
                    first = false;
                    minX = par.posX + p2d.X;
                    minZ = par.posZ;

                    maxZ = par.posX + p2d.Y;
                    minY = par.posZ + par.height;
                }
                else
                {
                    if (minX > par.posX + p2d.X)
                        minX = par.posX + p2d.X;
                    if (maxZ < par.posX + p2d.Y)
                        maxZ = par.posX + p2d.Y;
                    if (minZ > par.posZ)
                        minZ = par.posZ;
                    if (minY < par.posZ + par.height)
                        minY = par.posZ + par.height;
                }
            }
            // p3dMin and p3dMax are scratch points reused for the two ends of each queued
            // dimension and for the cabinet inner-span searches.
            Point3d p3dMin, p3dMax;
            p3dMin = new Point3d(0, 0, 0);
            // level2Dim is the spacing added per dimension Level when vertical dimensions are
            // pushed away from their anchor line. It starts at 150 and becomes 300 once any angled
            // unit or garnish outline is drawn. It is set back to 150 before the horizontal
            // dimensions are emitted.
            double level2Dim = 150;
            // entityArea is handed to hasTwoPoint before most outlines are drawn. An outline is
            // drawn only when hasTwoPoint reports false for the rectangle tp.
            List<TwoPoint> entityArea = new List<TwoPoint>();
            TwoPoint tp;
            string file_nm = "";
            bool file_exist = false;
            Dictionary<Entity, IList<Entity>> has = new Dictionary<Entity, IList<Entity>>();
            // mt holds the material looked up for each model in the angled branch; its Name
            // replaces the model name there when searching for a block file.
            Material mt = null;
            // lstValidEntity gathers the drawn children that are not a functor inside a functor.
            IList<Entity> lstValidEntity = new List<Entity>();
            // The dimension queues are split by side of the drawing, as the emit loops at the end
            // show. lstDimLevel_0 sits on the minY line and is pushed upward. lstDimLevel_0_2 sits
            // on the minZ line and is pushed downward. lstDimLevel_90 sits on the minX line and is
            // pushed left. lstDimLevel_A_90 sits on the maxZ line and is pushed right.
            List<DimLevelDef> lstDimLevel_0 = new List<DimLevelDef>();
            List<DimLevelDef> lstDimLevel_0_2 = new List<DimLevelDef>();
            List<DimLevelDef> lstDimLevel_90 = new List<DimLevelDef>();

            List<DimLevelDef> lstDimLevel_A_90 = new List<DimLevelDef>();


            // Labels from the angled branch are queued here and written together after the overall
            // dimensions, each centred on its TextDef point.
            IList<TextDef> lstText = new List<TextDef>();

            double f1;
            Point2d xy_width_MinMax_min, xy_width_MinMax_max;
            // Running bounds of the outlines drawn in the angled branch. They are seeded with
            // MaxValue and MinValue so the first point always replaces them. If nothing is
            // accumulated, min.X stays MaxValue and the final frame is not drawn.
            xy_width_MinMax_min = new Point2d(double.MaxValue, double.MaxValue);
            xy_width_MinMax_max = new Point2d(double.MinValue, double.MinValue);
            foreach (Part par in prj2.parts)
            {
                if (curRoom != null && par.RoomUID != curRoom.uid) continue;
                // x1 and z1 cache the part's shifted drawing position. The dimension anchors and
                // the inner-span calculations below read them rather than posX and posZ.
                par.x1 = par.posX;
                par.z1 = par.posZ;
                // Three cases by heading. Within 5 degrees of 0, the part faces the view and is
                // drawn square-on. Within 5 degrees of ±180, it is skipped. Otherwise it is drawn
                // only if it carries both d1 and d2, with child extents turned by its heading.
                if (Math.Abs(par.rotateZ) < 5)
                {
                    // tp is the part's front rectangle in drawing coordinates, from (posX, posZ)
                    // to (posX + width, posZ + height). It is the key hasTwoPoint checks against
                    // entityArea.
                    tp = new TwoPoint(par.posX, par.posZ, par.posX + par.width, par.posZ + par.height, 0);
                    if (!hasTwoPoint(entityArea, tp))
                    {
                        // A block file is looked up from the part name plus "-v". When
                        // GetDwgFromCode gives an empty string or a path that does not exist on
                        // disk, a plain rectangle is drawn instead.
                        file_nm = par.name + "-v";
                        file_nm = GenParam.GetDwgFromCode(file_nm);
                        file_exist = false;
                        if (file_nm != "" && File.Exists(file_nm))
                        {
                            file_exist = true;
                            // The block is inserted at the lower-left corner of tp and is given
                            // the part's own width and height.
                            CommOutput.AddFile(xe_out, file_nm, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), par.name + "-v", par.name, par.type, par.width, par.height, 0, "LV-2D", 1, 0, 0, 0);
                        }
                        else
                        {

                            i = 0;
                            lstXY.Clear();
                            // Corners are relative to the insertion point (posX, posZ), starting
                            // at the lower-left and going round through (width, 0), (width,
                            // height) and (0, height); the polyline is closed.
                            lstXY.Add(new Point2d(0, 0));
                            lstXY.Add(new Point2d(par.width, 0));
                            lstXY.Add(new Point2d(par.width, par.height));
                            lstXY.Add(new Point2d(0, par.height));
                            CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
CommOutput.ToPoint3dStr(par.posX, par.posZ, 0), par.name, par.type, "", "LV-2D");
                        }


                        // For a part whose name contains "柜", a vertical dimension is queued
                        // between the child named "顶板" and the child named "底板". Its top is par.z1
                        // + that child's oldPosZ + its box minimum Z. Its bottom is par.z1 + the
                        // other child's oldPosZ + its box maximum Z. Both children must be found;
                        // if several share a name, the last one wins.
                        if (par.name.Contains("柜"))
                        {
                            bool top = false;
                            bool bot = false;
                            p3dMin = new Point3d();
                            p3dMax = new Point3d();
                            foreach (Part kPart in par.parts)
                            {
                                if (kPart.name == "顶板")
                                {
                                    // GetMinMaxByWDH returns the rotated box's corners, read here
                                    // as [0] the minimum and [1] the maximum. The X stored in
                                    // p3dMax is the drawing's left edge, so the dimension stands
                                    // on the minX line with the other left-side dimensions.
                                    IList<Point3d> xls = MathFunc.GetMinMaxByWDH(kPart.width, kPart.depth, kPart.height,
                                      kPart.rotateX, kPart.rotateY, kPart.rotateZ);
                                    p3dMax.X = minX;
                                    p3dMax.Y = par.z1 + kPart.oldPosZ + xls[0].Z;
                                    top = true;
                                }
                                if (kPart.name == "底板")
                                {
                                    IList<Point3d> xls = MathFunc.GetMinMaxByWDH(kPart.width, kPart.depth, kPart.height,
                                      kPart.rotateX, kPart.rotateY, kPart.rotateZ);
                                    p3dMin.X = minX;
                                    p3dMin.Y = par.z1 + kPart.oldPosZ + xls[1].Z;
                                    bot = true;
                                }

                            }
                            if (top && bot)
                                new DimLevelDef(p3dMin, p3dMax, p3dMax.Y - p3dMin.Y, 0, false).AddListEx(lstDimLevel_90);
                        }
                        // Parts whose width is within 0.1 of 18 get neither a width nor a height
                        // dimension. For example, widths 18.05 and 17.95 are skipped, while 18.2
                        // is dimensioned.
                        if (Math.Abs(par.width - 18) > 0.1)
                        {
                            p3dMin = new Point3d(0, 0, 0);
                            p3dMax = new Point3d(par.width, 0, 0);
                            // The width dimension goes to the nearer edge of the drawing. It goes
                            // below along minZ when the part's base is closer to minZ than to
                            // minY, and otherwise above along minY. Example: minZ 2400, minY 4800
                            // and z1 2400 give 0 < 2400, so below. z1 4000 gives 1600 > 800, so
                            // above.
                            if (Math.Abs(par.z1 - minZ) < Math.Abs(minY - par.z1))
                                new DimLevelDef(p3dMin.Add(par.x1, minZ, 0), p3dMax.Add(par.x1, minZ, 0), par.width, 0, true).AddListEx(lstDimLevel_0_2);

                            else
                                new DimLevelDef(p3dMin.Add(par.x1, minY, 0), p3dMax.Add(par.x1, minY, 0), par.width, 0, true).AddListEx(lstDimLevel_0);

                            // The part's full height is queued on the minX line, from its base to
                            // base plus height.
                            p3dMin = new Point3d(minX, par.z1, 0);
                            p3dMax = new Point3d(minX, par.z1 + par.height, 0);
                            new DimLevelDef(p3dMin, p3dMax, par.height, 0, false).AddListEx(lstDimLevel_90);
                        }
                    }

                    // ListMS and ListPS fill these lists with the part's models and sub-parts,
                    // using an extra angle of 0 for the facing case. Each collected entity is then
                    // handled by its type below.
                    IList<Model> lstM = new List<Model>();
                    IList<Part> lstP = new List<Part>();
                    ListMS(par, lstM, 0);
                    ListPS(par, lstP, lstM, 0);

                    if (lstM.Count > 0)
                    {
                        foreach (Model m in lstM)
                        {
                            // Models whose direct parent is a door board, garnish or knob are left
                            // out entirely, before any bounds are stored.
                            if (m.parent != null && (m.parent.type == "door_board" || m.parent.type == "garnish" || m.parent.type == "knob")) continue;

                            // xls starts as the model's own rotated box. Each rotated ancestor
                            // then turns the box's current size again by its own rotation, so
                            // nested rotations compound up the parent chain. needReCalc records
                            // that at least one ancestor had a non-zero rotation.
                            IList<Point3d> xls = MathFunc.GetMinMaxByWDH(m.width, m.depth, m.height,
       m.rotateX, m.rotateY, m.rotateZ);
                            Entity top = m.parent;
                            bool needReCalc = false;
                            while (top != null)
                            {
                                if (top.rotateX != 0 || top.rotateY != 0 || top.rotateZ != 0)
                                {
                                    xls = MathFunc.GetMinMaxByWDH(Math.Abs(xls[1].X - xls[0].X),
                                           Math.Abs(xls[1].Y - xls[0].Y), Math.Abs(xls[1].Z - xls[0].Z), top.rotateX,
                                           top.rotateY, top.rotateZ);
                                    needReCalc = true;
                                }
                                top = top.parent;
                            }
                            double oldPosZ = 0;
                            if (needReCalc == true)
                            {
                                // For a model under a rotated ancestor, the vertical insertion
                                // point is taken as the parent's z1 minus the model's posY instead
                                // of the model's own z1.
                                oldPosZ = m.parent.z1 + (m.posY * -1);
                            }
                            // Absolute bounds are stored on the model itself, as x1/y1/z1 plus the
                            // box corners, so later steps can compare entities by minx..maxz.
                            m.minx = m.x1 + xls[0].X;
                            m.maxx = m.x1 + xls[1].X;
                            m.miny = m.y1 + xls[0].Y;
                            m.maxy = m.y1 + xls[1].Y;
                            m.minz = m.z1 + xls[0].Z;
                            m.maxz = m.z1 + xls[1].Z;
                            // Models with oldPosY above -20 and a box depth under 20 are neither
                            // drawn nor recorded. For example, oldPosY -10 with depth 15 is
                            // skipped, while oldPosY -30 or depth 25 is kept. Their bounds have
                            // already been written by this point.
                            if (m.oldPosY > -20 && xls[1].Y - xls[0].Y < 20) continue;

                            // An entity is recorded unless both it and its parent are functors;
                            // the same test recurs in every later branch that records entities.
                            if (m.parent != null)
                            {
                                if (m.type != "functor" || m.parent.type != "functor")
                                    lstValidEntity.Add(m);
                            }

                            file_exist = false;
                            // tp uses the model's unturned width and height, while the block size
                            // and the outline below use the turned box.
                            tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height, 0);
                            file_nm = m.name + "-v";
                            file_nm = GenParam.GetDwgFromCode(file_nm);
                            if (file_nm != "" && File.Exists(file_nm))
                                file_exist = true;

                            // A found block file is inserted without consulting entityArea; only
                            // the fallback outline checks hasTwoPoint.
                            if (file_exist == true)
                            {
                                CommOutput.AddFile(xe_out, file_nm, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name + "-v", m.name, "模型", xls[1].X - xls[0].X, xls[1].Z - xls[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                            }
                            else if (!hasTwoPoint(entityArea, tp))
                            {
                                i = 0;
                                lstXY.Clear();
                                // Outline corners come from the turned box's X and Z and are
                                // relative to the insertion point. When the box minimum is
                                // negative, the outline starts left of or below that point.
                                lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                lstXY.Add(new Point2d(xls[1].X, xls[0].Z));

                                string bianse = "";
                                // Models that are functors, or that sit inside a functor, are
                                // drawn in colour "0,255,255"; others keep the default colour.
                                if (m.type == "functor" || m.parent.type == "functor") bianse = "0,255,255";

                                // Models under a rotated ancestor are inserted at oldPosZ instead
                                // of tp.y1.
                                if (needReCalc)
                                    CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, oldPosZ, 0), m.name, "模型", bianse, "LV-2D");
                                else
                                    CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "模型", bianse, "LV-2D");
                            }
                        }
                    }
                    if (lstP.Count > 0)
                    {
                        foreach (Part m in lstP)
                        {
                            // Sub-parts use the same parent-type exclusion and the same
                            // compounding of ancestor rotations as models, but without the
                            // needReCalc placement change or the thin-model skip.
                            if (m.parent != null && (m.parent.type == "door_board" || m.parent.type == "garnish" || m.parent.type == "knob")) continue;
                            IList<Point3d> xls = MathFunc.GetMinMaxByWDH(m.width, m.depth, m.height,
       m.rotateX, m.rotateY, m.rotateZ);
                            Entity top = m.parent;
                            while (top != null)
                            {
                                if (top.rotateX != 0 || top.rotateY != 0 || top.rotateZ != 0)
                                {
                                    xls = MathFunc.GetMinMaxByWDH(Math.Abs(xls[1].X - xls[0].X),
                                           Math.Abs(xls[1].Y - xls[0].Y), Math.Abs(xls[1].Z - xls[0].Z), top.rotateX,
                                           top.rotateY, top.rotateZ);
                                }
                                top = top.parent;
                            }
                            m.minx = m.x1 + xls[0].X;
                            m.maxx = m.x1 + xls[1].X;
                            m.miny = m.y1 + xls[0].Y;
                            m.maxy = m.y1 + xls[1].Y;
                            m.minz = m.z1 + xls[0].Z;
                            m.maxz = m.z1 + xls[1].Z;
                            // Parts whose name contains "背板" or "背拉条" get their bounds stored but
                            // are neither drawn nor dimensioned.
                            if (!m.name.Contains("背板") && !m.name.Contains("背拉条"))
                            {
                                tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height, 0);
                                // A non-functor part whose name contains "柜" gets one width
                                // dimension and two vertical ones: the inner span between its "顶板"
                                // and "底板" children, and its full height from minz to maxz.
                                if (m.name.Contains("柜")
                                    && m.type != "functor")
                                {
                                    // The side of the width dimension is chosen by comparing the
                                    // part's oldPosZ with the topHeight field. Below topHeight,
                                    // the dimension goes along minZ; otherwise it goes along minY.
                                    if (m.oldPosZ < topHeight)
                                    {

                                        p3dMin = new Point3d(m.minx, minZ, 0);
                                        p3dMax = new Point3d(m.maxx, minZ, 0);
                                        new DimLevelDef(p3dMin, p3dMax, m.width, 0, true).AddListEx(lstDimLevel_0_2);
                                    }
                                    else
                                    {
                                        p3dMin = new Point3d(m.minx, minY, 0);
                                        p3dMax = new Point3d(m.maxx, minY, 0);
                                        new DimLevelDef(p3dMin, p3dMax, m.width, 0, true).AddListEx(lstDimLevel_0);
                                    }

                                    // Both ends start at the part's own maxz and minz. When a "顶板"
                                    // or "底板" child is missing, that end falls back to the outer
                                    // edge rather than to zero.
                                    p3dMax = new Point3d(minX, m.maxz, 0);
                                    p3dMin = new Point3d(minX, m.minz, 0);
                                    foreach (Part kPart in m.parts)
                                    {
                                        if (kPart.name == "顶板")
                                        {
                                            IList<Point3d> xls1 = MathFunc.GetMinMaxByWDH(kPart.width, kPart.depth, kPart.height,
                                              kPart.rotateX, kPart.rotateY, kPart.rotateZ);
                                            p3dMax.Y = m.z1 + kPart.oldPosZ + xls1[0].Z;
                                        }
                                        if (kPart.name == "底板")
                                        {
                                            IList<Point3d> xls1 = MathFunc.GetMinMaxByWDH(kPart.width, kPart.depth, kPart.height,
                                              kPart.rotateX, kPart.rotateY, kPart.rotateZ);
                                            p3dMin.Y = m.z1 + kPart.oldPosZ + xls1[1].Z;
                                        }
                                    }
                                    new DimLevelDef(p3dMin, p3dMax, p3dMax.Y - p3dMin.Y, 0, false).AddListEx(lstDimLevel_90);

                                    p3dMin = new Point3d(minX, m.minz, 0);
                                    p3dMax = new Point3d(minX, m.maxz, 0);
                                    new DimLevelDef(p3dMin, p3dMax, m.height, 0, false).AddListEx(lstDimLevel_90);
                                }
                                // unit parts are drawn as a plain rectangle from tp's corner.
                                // Their width dimension follows the same nearer-edge rule as
                                // top-level parts, based on m.z1, and skips widths within 0.1 of
                                // 18.
                                if (m.type == "unit")
                                {
                                    if (!hasTwoPoint(entityArea, tp))
                                    {
                                        i = 0;
                                        lstXY.Clear();
                                        lstXY.Add(new Point2d(0, 0));
                                        lstXY.Add(new Point2d(m.width, 0));
                                        lstXY.Add(new Point2d(m.width, m.height));
                                        lstXY.Add(new Point2d(0, m.height));
                                        CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "单元", "", "LV-2D");

                                        p3dMin = new Point3d(0, 0, 0);
                                        p3dMax = new Point3d(m.width, 0, 0);
                                        if (Math.Abs(m.width - 18) > 0.1)
                                        {
                                            if (Math.Abs(m.z1 - minZ) < Math.Abs(minY - m.z1))
                                                new DimLevelDef(p3dMin.Add(m.x1, minZ, 0), p3dMax.Add(m.x1, minZ, 0), m.width, 0, true).AddListEx(lstDimLevel_0_2);

                                            else
                                                new DimLevelDef(p3dMin.Add(m.x1, minY, 0), p3dMax.Add(m.x1, minY, 0), m.width, 0, true).AddListEx(lstDimLevel_0);
                                        }
                                    }
                                }
                                else if (m.type == "garnish")
                                {
                                    // garnish parts try a block file first, then fall back to a
                                    // turned-box outline, coloured cyan when the parent is a
                                    // functor. The side of their width dimension is decided by the
                                    // enclosing top-level part's z1, not by the garnish's own.
                                    if (!hasTwoPoint(entityArea, tp))
                                    {
                                        file_exist = false;
                                        tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height, 0);
                                        file_nm = m.name + "-v";
                                        file_nm = GenParam.GetDwgFromCode(file_nm);
                                        if (file_nm != "" && File.Exists(file_nm))
                                            file_exist = true;

                                        if (file_exist == true)
                                        {
                                            CommOutput.AddFile(xe_out, file_nm, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name + "-v", m.name, "功能件", m.width, xls[1].Z - xls[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                        }
                                        else
                                        {
                                            lstXY.Clear();
                                            lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                            lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                            lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                            lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                            string bianse = "";
                                            if (m.parent.type == "functor") bianse = "0,255,255";
                                            CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "单元", bianse, "LV-2D");
                                        }

                                        p3dMin = new Point3d(0, 0, 0);
                                        p3dMax = new Point3d(m.width, 0, 0);
                                        if (Math.Abs(m.width - 18) > 0.1)
                                        {
                                            if (Math.Abs(par.z1 - minZ) < Math.Abs(minY - par.z1))
                                                new DimLevelDef(p3dMin.Add(m.x1, minZ, 0), p3dMax.Add(m.x1, minZ, 0), m.width, 0, true).AddListEx(lstDimLevel_0_2);
                                            else
                                                new DimLevelDef(p3dMin.Add(m.x1, minY, 0), p3dMax.Add(m.x1, minY, 0), m.width, 0, true).AddListEx(lstDimLevel_0);
                                        }
                                    }
                                }
                                else if (m.type == "functor" || m.type == "swingDoorEntity")//功能件可能包含板件和五金件
                                {
                                    if (m.parts.Count == 0 && m.ms.Count == 0) //在有子件或者五金的情况下不绘制功能件边框
                                    {
                                        // The block or outline of a childless functor or door
                                        // entity is placed at tp's lower-left corner. A block gets
                                        // the part's width and the turned box's height.
                                        file_exist = false;
                                        tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height, 0);
                                        file_nm = m.name + "-v";
                                        file_nm = GenParam.GetDwgFromCode(file_nm);
                                        if (file_nm != "" && File.Exists(file_nm))
                                            file_exist = true;
                                        if (file_exist == true)
                                        {
                                            CommOutput.AddFile(xe_out, file_nm, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name + "-v", m.name, "功能件", m.width, xls[1].Z - xls[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                        }
                                        else if (!hasTwoPoint(entityArea, tp))
                                        {
                                            i = 0;
                                            lstXY.Clear();
                                            lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                            lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                            lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                            lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                            // Outline style defaults to the grey dashed
                                            // "ACAD_ISO03W100" linetype, becomes solid cyan for
                                            // functors, and becomes default linetype and colour
                                            // when the name contains "层板". The last check wins, so
                                            // a functor named with "层板" is drawn plain.
                                            string lineType = "ACAD_ISO03W100";
                                            string lineColor = "100,100,100";
                                            if (m.type == "functor")
                                            {
                                                lineType = "";
                                                lineColor = "0, 255, 255";
                                            }
                                            if (m.name.IndexOf("层板") > -1)
                                            {
                                                lineType = "";
                                                lineColor = "";
                                            }
                                            CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, lineType, 0,
            CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "功能件", lineColor, "LV-2D");
                                        }
                                    }

                                    if (m.parent != null)
                                    {
                                        if (m.type != "functor" || m.parent.type != "functor")
                                            lstValidEntity.Add(m);
                                    }

                                    // A functor gets its name as a label unless the name contains
                                    // any of the listed words. Parts taller than 60 are labelled
                                    // at their centre; shorter ones are labelled 40 below their
                                    // base. This text is written at once rather than queued in
                                    // lstText.
                                    if (m.type == "functor" && !m.name.Contains("层板") && !m.name.Contains("衣杆") && !m.name.Contains("衣通") && !m.name.Contains("左转角板") && !m.name.Contains("倒角") && !m.name.Contains("立板") && !m.name.Contains("中竖板") && !m.name.Contains("隔板"))
                                    {
                                        if (m.height > 60)
                                            CommOutput.AddTextC(xe_out, m.name, "", "三维家文字", 40, 0, CommOutput.ToPoint3dStr(m.x1 + m.width / 2, m.z1 + m.height / 2, 0), "", "", "", "LV-2D");
                                        else
                                            CommOutput.AddTextC(xe_out, m.name, "", "三维家文字", 40, 0, CommOutput.ToPoint3dStr(m.x1 + m.width / 2, m.z1 - 40, 0), "", "", "", "LV-2D");
                                    }
                                }
                                else if (m.type == "hardware")
                                {

                                    // Hardware is recorded, then drawn as a block file, as its
                                    // stored profile, or as its turned box, in that order of
                                    // preference. No entityArea check is made in this branch.
                                    if (m.parent != null)
                                    {
                                        if (m.type != "functor" || m.parent.type != "functor")
                                            lstValidEntity.Add(m);
                                    }

                                    file_exist = false;
                                    file_nm = m.name + "-v";
                                    file_nm = GenParam.GetDwgFromCode(file_nm);
                                    if (file_nm != "" && File.Exists(file_nm))
                                        file_exist = true;
                                    string bianse = "";
                                    if (m.parent.type == "functor") bianse = "0, 255, 255";
                                    if (file_exist == true)
                                    {
                                        CommOutput.AddFile(xe_out, file_nm, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name + "-v", m.name, "功能件", m.width, xls[1].Z - xls[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                    }
                                    else if (m.fb != null && m.fb.pts.Count > 0)
                                    {
                                        // The stored profile fb is used only when rotateX is
                                        // exactly 270 and rotateZ exactly 0; any other rotation
                                        // falls back to the box outline.
                                        if (m.rotateX == 270 && m.rotateZ == 0)
                                        {
                                            // The assignment to p.Y inside foreach is only allowed
                                            // because Point3d is a class, so the negation changes
                                            // the points in p3ds themselves before they are
                                            // written as the outline.
                                            IList<Point3d> p3ds = PointDef.CalcPoint3ds(m.fb.pts);
                                            foreach (Point3d p in p3ds)
                                            {
                                                p.Y = -p.Y;
                                            }
                                            CommOutput.AddPolyline(xe_out, CommOutput.ToPoint3dListStr(p3ds), true, false, "", 0, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", bianse, "LV-2D");
                                        }
                                        else
                                        {
                                            lstXY.Clear();
                                            lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                            lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                            lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                            lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                            CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", bianse, "LV-2D");
                                        }
                                    }
                                    else
                                    {
                                        lstXY.Clear();
                                        lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                        lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                        lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                        lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                        CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
         CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", bianse, "LV-2D");
                                    }
                                }
                                else if (m.type == "cabinet_board" || m.type == "door_board")
                                {

                                    // Boards whose parent is a cabinet_board are skipped before
                                    // anything is recorded or drawn.
                                    if (m.parent != null && m.parent.type == "cabinet_board") continue;
                                    if (m.parent != null)
                                    {
                                        if (m.type != "functor" || m.parent.type != "functor")
                                            lstValidEntity.Add(m);
                                    }

                                    file_exist = false;
                                    file_nm = m.name + "-v";
                                    file_nm = GenParam.GetDwgFromCode(file_nm);
                                    if (file_nm != "" && File.Exists(file_nm))
                                        file_exist = true;
                                    string bianse = "";
                                    if (m.parent.type == "functor") bianse = "0,255,255";
                                    // Drawer fronts ("抽面"), and doors ("门") whose parent is a
                                    // swingDoorLeafEntity, are drawn in red. Only the door case
                                    // also gets dimensions.
                                    if (m.name.IndexOf("抽面") >= 0 || (m.name.IndexOf("门") >= 0 && m.parent.type == "swingDoorLeafEntity"))
                                    {
                                        bianse = "255,0,0";
                                        if (m.name.IndexOf("抽面") < 0)
                                        {
                                            // The door's width is dimensioned when it is not
                                            // within 0.1 of 18. It goes above along minY when the
                                            // door's base is above the middle of the drawing's
                                            // height, and below otherwise. Example: minZ 2400 and
                                            // minY 4800 put the middle at 3600, so a door at z1
                                            // 3700 goes above and one at 2500 below.
                                            if (Math.Abs(xls[1].X - xls[0].X - 18) > .1)
                                            {
                                                if (m.z1 > (minZ + minY) / 2)
                                                {
                                                    p3dMin = new Point3d(xls[0].X + m.x1, minY, 0);
                                                    p3dMax = new Point3d(xls[1].X + m.x1, minY, 0);
                                                    new DimLevelDef(p3dMin, p3dMax, xls[1].X - xls[0].X, 0, true).AddListEx(lstDimLevel_0);
                                                }
                                                else
                                                {
                                                    p3dMin = new Point3d(xls[0].X + m.x1, minZ, 0);
                                                    p3dMax = new Point3d(xls[1].X + m.x1, minZ, 0);
                                                    new DimLevelDef(p3dMin, p3dMax, xls[1].X - xls[0].X, 0, true).AddListEx(lstDimLevel_0_2);
                                                }
                                            }
                                            // A door with a non-zero height extent also gets a
                                            // vertical dimension on the minX line, from its turned
                                            // bottom to its turned top.
                                            if (Math.Abs(xls[1].Z - xls[0].Z) > .1)
                                            {
                                                p3dMin = new Point3d(minX, m.z1 + xls[0].Z, 0);
                                                p3dMax = new Point3d(minX, xls[1].Z + m.z1, 0);
                                                new DimLevelDef(p3dMin, p3dMax, xls[1].Z - xls[0].Z, 0, false).AddListEx(lstDimLevel_90);
                                            }
                                        }
                                    }

                                    // file_color is passed in the position where other AddPolyline
                                    // calls pass a linetype. It stays empty, so boards keep the
                                    // default linetype.
                                    string file_color = "";

                                    if (file_exist == true)
                                    {

                                        CommOutput.AddFile(xe_out, file_nm, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name + "-v", m.name, "功能件", m.width, xls[1].Z - xls[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                    }
                                    else if (m.fb != null && m.fb.pts.Count > 0)
                                    {
                                        if (m.rotateX == 270 && m.rotateZ == 0)
                                        {
                                            IList<Point3d> p3ds = PointDef.CalcPoint3ds(m.fb.pts);
                                            foreach (Point3d p in p3ds)
                                            {
                                                p.Y = -p.Y;
                                            }
                                            CommOutput.AddPolyline(xe_out, CommOutput.ToPoint3dListStr(p3ds), true, false, file_color, 0, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", bianse, "LV-2D");
                                        }
                                        else
                                        {
                                            lstXY.Clear();
                                            lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                            lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                            lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                            lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                            CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, file_color, 0, CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", bianse, "LV-2D");
                                        }
                                    }
                                    else
                                    {
                                        lstXY.Clear();
                                        lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                        lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                        lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                        lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                        CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, file_color, 0,
                                            CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", bianse, "LV-2D");
                                    }

                                }
                                else if (m.type == "swingDoorLeafEntity") //转门叶柜子
                                {
                                    // Door leaves draw only opening marks, with no outline. The
                                    // marks are red dashed lines using cw_param's dashed style and
                                    // scale, placed relative to tp's corner.
                                    if (xls.Count <= 1)
                                        continue;
                                    switch (m.leafType)
                                    {
                                        // leafType 0 with openDirection 4 or 6 draws two lines
                                        // that meet at half the box height on one side and end at
                                        // the top and bottom corners of the other. Example: X
                                        // 0..600, Z 0..2000 and direction 4 give lines from (0,
                                        // 1000) to (600, 2000) and to (600, 0). Other directions
                                        // draw nothing.
                                        case 0:
                                            if (m.openDirection == 4)
                                            {
                                                CommOutput.AddDashedLine(xe_out, CommOutput.ToPoint3dStr(xls[0].X, (xls[1].Z - xls[0].Z) / 2, 0), CommOutput.ToPoint3dStr(xls[1].X, xls[1].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                                    CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), "", "", "255,0,0", "LV-2D");
                                                CommOutput.AddDashedLine(xe_out, CommOutput.ToPoint3dStr(xls[0].X, (xls[1].Z - xls[0].Z) / 2, 0), CommOutput.ToPoint3dStr(xls[1].X, 0, 0), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                                    CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), "", "", "255,0,0", "LV-2D");
                                            }
                                            else if (m.openDirection == 6)
                                            {
                                                CommOutput.AddDashedLine(xe_out, CommOutput.ToPoint3dStr(xls[0].X, xls[1].Z, 0), CommOutput.ToPoint3dStr(xls[1].X, (xls[1].Z - xls[0].Z) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                                    CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), "", "", "255,0,0", "LV-2D");
                                                CommOutput.AddDashedLine(xe_out, CommOutput.ToPoint3dStr(xls[0].X, 0, 0), CommOutput.ToPoint3dStr(xls[1].X, (xls[1].Z - xls[0].Z) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                                   CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), "", "", "255,0,0", "LV-2D");
                                            }

                                            break;
                                        // leafType 2 with openDirection 8 or 2 draws two lines
                                        // from the corners of one horizontal edge, meeting at
                                        // (xls[1].X - xls[0].X) / 2 on the opposite edge. With 8
                                        // they meet on the top edge; with 2 on the bottom. Other
                                        // leaf types or directions draw nothing.
                                        case 2:
                                            if (m.openDirection == 8)
                                            {
                                                CommOutput.AddDashedLine(xe_out, CommOutput.ToPoint3dStr(xls[0].X, xls[0].Z, 0), CommOutput.ToPoint3dStr((xls[1].X - xls[0].X) / 2, xls[1].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                                    CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), "", "", "255,0,0", "LV-2D");
                                                CommOutput.AddDashedLine(xe_out, CommOutput.ToPoint3dStr(xls[1].X, xls[0].Z, 0), CommOutput.ToPoint3dStr((xls[1].X - xls[0].X) / 2, xls[1].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                                    CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), "", "", "255,0,0", "LV-2D");
                                            }
                                            else if (m.openDirection == 2)
                                            {
                                                CommOutput.AddDashedLine(xe_out, CommOutput.ToPoint3dStr(xls[0].X, xls[1].Z, 0), CommOutput.ToPoint3dStr((xls[1].X - xls[0].X) / 2, xls[0].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                                    CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), "", "", "255,0,0", "LV-2D");
                                                CommOutput.AddDashedLine(xe_out, CommOutput.ToPoint3dStr(xls[1].X, xls[1].Z, 0), CommOutput.ToPoint3dStr((xls[1].X - xls[0].X) / 2, xls[0].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                                    CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), "", "", "255,0,0", "LV-2D");
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (Math.Abs(par.rotateZ - 180) < 5 || Math.Abs(par.rotateZ + 180) < 5)
                {
                    // Parts turned away from the view are skipped here as well, matching their
                    // exclusion from the bounds.
                    continue;
                }
                else if (par.vals.ContainsKey("d1") && par.vals.ContainsKey("d2"))
                {
                    // Angled parts are drawn only when they have both d1 and d2, and they are
                    // skipped when both are at most 300. For example, d1 250 with d2 300 is
                    // skipped, while d1 600 with d2 250 is drawn. Parts lacking either key are not
                    // drawn at all.
                    if (Comm.genfunc.ToDouble(par.vals["d1"]) <= 300
                        && Comm.genfunc.ToDouble(par.vals["d2"]) <= 300)
                    {
                        continue;
                    }
                    IList<Model> lstM = new List<Model>();
                    IList<Part> lstP = new List<Part>();
                    // Cabinet inner height as in the facing case, except that each board's box is
                    // turned by its own rotateZ plus the part's heading.
                    if (par.name.Contains("柜"))
                    {
                        bool top = false;
                        bool bot = false;
                        p3dMin = new Point3d();
                        p3dMax = new Point3d();
                        foreach (Part kPart in par.parts)
                        {
                            if (kPart.name == "顶板")
                            {
                                IList<Point3d> xls = MathFunc.GetMinMaxByWDH(kPart.width, kPart.depth, kPart.height,
                                  kPart.rotateX, kPart.rotateY, kPart.rotateZ + par.rotateZ);
                                p3dMax.X = minX;
                                p3dMax.Y = par.z1 + kPart.oldPosZ + xls[0].Z;
                                top = true;
                            }
                            if (kPart.name == "底板")
                            {
                                IList<Point3d> xls = MathFunc.GetMinMaxByWDH(kPart.width, kPart.depth, kPart.height,
                                  kPart.rotateX, kPart.rotateY, kPart.rotateZ + par.rotateZ);
                                p3dMin.X = minX;
                                p3dMin.Y = par.z1 + kPart.oldPosZ + xls[1].Z;
                                bot = true;
                            }
                        }
                        if (top && bot)
                            new DimLevelDef(p3dMin, p3dMax, p3dMax.Y - p3dMin.Y, 0, false).AddListEx(lstDimLevel_90);
                    }
                    //板件和五金个体
                    ListMS(par, lstM, par.rotateZ);
                    // The part's heading is passed as the extra angle here, whereas the facing
                    // case passes 0.
                    ListPS(par, lstP, lstM, par.rotateZ);
                    if (lstM.Count > 0)
                    {
                        foreach (Model m in lstM)
                        {
                            // Besides the door, garnish and knob parents excluded in the facing
                            // case, models under a swingDoorLeafEntity are also left out here.
                            if (m.parent != null && (m.parent.type == "door_board" || m.parent.type == "swingDoorLeafEntity" || m.parent.type == "garnish" || m.parent.type == "knob")) continue;


                            // Every box in this branch is turned by the entity's own rotateZ plus
                            // the part's heading. Ancestors are reapplied only when they have an X
                            // or Y rotation; an ancestor turned about Z alone is not applied
                            // again.
                            IList<Point3d> xls = MathFunc.GetMinMaxByWDH(m.width, m.depth, m.height,
             m.rotateX, m.rotateY, m.rotateZ + par.rotateZ);
                            Entity top = m.parent;
                            while (top != null)
                            {
                                if (top.rotateX != 0 || top.rotateY != 0)
                                {
                                    xls = MathFunc.GetMinMaxByWDH(Math.Abs(xls[1].X - xls[0].X), Math.Abs(xls[1].Y - xls[0].Y), Math.Abs(xls[1].Z - xls[0].Z), top.rotateX, top.rotateY, top.rotateZ + par.rotateZ);
                                }
                                top = top.parent;
                            }
                            m.minx = m.x1 + xls[0].X;
                            m.maxx = m.x1 + xls[1].X;
                            m.miny = m.y1 + xls[0].Y;
                            m.maxy = m.y1 + xls[1].Y;
                            m.minz = m.z1 + xls[0].Z;
                            m.maxz = m.z1 + xls[1].Z;
                            // rz stores the combined heading. Child boards of a unit use it for
                            // their boxes, and cabinet boards use it to decide whether their
                            // profile can be drawn.
                            m.rz = m.rotateZ + par.rotateZ;
                            if (m.oldPosY > -20 && xls[1].Y - xls[0].Y < 20) continue;
                            if (m.parent != null)
                            {
                                if (m.type != "functor" || m.parent.type != "functor")
                                    lstValidEntity.Add(m);
                            }

                            file_exist = false;
                            tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height, 0);

                            // In this branch the block name comes from the model's material rather
                            // than its own name. When GetMaterialById returns null, the model is
                            // still recorded but nothing is drawn for it.
                            mt = CommMaterial.GetMaterialById(m.materialId);
                            if (mt != null)
                            {
                                file_nm = mt.Name + "-v";
                                file_nm = GenParam.GetDwgFromCode(file_nm);
                                if (file_nm != "" && File.Exists(file_nm))
                                    file_exist = true;

                                if (file_exist == true)
                                {
                                    // The block is inserted at the model's absolute minimum corner
                                    // with its absolute extents. The fallback outline instead uses
                                    // absolute corners with its insertion point at the origin.
                                    CommOutput.AddFile(xe_out, file_nm, CommOutput.ToPoint3dStr(m.minx, m.minz, 0), mt.Name + "-v", mt.Name, "模型", m.maxx - m.minx, m.maxz - m.minz, 0, "LV-2D", 1, 0, 0, 0);
                                }
                                else if (!hasTwoPoint(entityArea, tp))
                                {
                                    lstXY.Clear();
                                    lstXY.Add(new Point2d(m.minx, m.minz));
                                    lstXY.Add(new Point2d(m.minx, m.maxz));
                                    lstXY.Add(new Point2d(m.maxx, m.maxz));
                                    lstXY.Add(new Point2d(m.maxx, m.minz));

                                    CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
             CommOutput.ToPoint3dStr(0, 0, 0), mt.Name, "模型", "", "LV-2D");

                                    // Each corner widens the angled-branch frame. These corners
                                    // are already absolute, so no offset is added, unlike the part
                                    // loops below, which add tp's corner.
                                    foreach (Point2d PT in lstXY)
                                    {
                                        if (PT.X < xy_width_MinMax_min.X)
                                            xy_width_MinMax_min.X = PT.X;
                                        if (PT.Y < xy_width_MinMax_min.Y)
                                            xy_width_MinMax_min.Y = PT.Y;
                                        if (PT.X > xy_width_MinMax_max.X)
                                            xy_width_MinMax_max.X = PT.X;
                                        if (PT.Y > xy_width_MinMax_max.Y)
                                            xy_width_MinMax_max.Y = PT.Y;
                                    }
                                }
                            }
                        }
                    }
                    if (lstP.Count > 0)
                    {
                        // Sub-parts here have no parent-type exclusion and no thin-part skip.
                        foreach (Part m in lstP)
                        {
                            IList<Point3d> xls = MathFunc.GetMinMaxByWDH(m.width, m.depth, m.height,
             m.rotateX, m.rotateY, m.rotateZ + par.rotateZ);
                            Entity top = m.parent;
                            while (top != null)
                            {
                                if (top.rotateX != 0 || top.rotateY != 0)
                                {
                                    xls = MathFunc.GetMinMaxByWDH(Math.Abs(xls[1].X - xls[0].X),
                                        Math.Abs(xls[1].Y - xls[0].Y), Math.Abs(xls[1].Z - xls[0].Z), top.rotateX, top.rotateY, top.rotateZ + par.rotateZ);
                                }
                                top = top.parent;
                            }
                            m.minx = m.x1 + xls[0].X;
                            m.maxx = m.x1 + xls[1].X;
                            m.miny = m.y1 + xls[0].Y;
                            m.maxy = m.y1 + xls[1].Y;
                            m.minz = m.z1 + xls[0].Z;
                            m.maxz = m.z1 + xls[1].Z;
                            m.rz = m.rotateZ + par.rotateZ;
                            tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height, 0);


                            if (m.type == "unit")
                            {
                                if (!hasTwoPoint(entityArea, tp))
                                {
                                    lstXY.Clear();
                                    lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                    lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                    lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                    lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                    CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "单元", "", "LV-2D");

                                    // Drawing any angled unit outline widens the vertical
                                    // dimension spacing to 300 per level, and that applies to
                                    // every vertical dimension of this elevation.
                                    level2Dim = 300;
                                    foreach (Point2d PT in lstXY)
                                    {
                                        if (PT.X + tp.x1 < xy_width_MinMax_min.X)
                                            xy_width_MinMax_min.X = PT.X + tp.x1;
                                        if (PT.Y + tp.y1 < xy_width_MinMax_min.Y)
                                            xy_width_MinMax_min.Y = PT.Y + tp.y1;
                                        if (PT.X + tp.x1 > xy_width_MinMax_max.X)
                                            xy_width_MinMax_max.X = PT.X + tp.x1;
                                        if (PT.Y + tp.y1 > xy_width_MinMax_max.Y)
                                            xy_width_MinMax_max.Y = PT.Y + tp.y1;
                                    }

                                    // A cabinet unit again gets the inner span between its "顶板"
                                    // and "底板" children, with each board turned by its rotateZ
                                    // plus the unit's rz. The else-if keeps a single child from
                                    // being taken as both.
                                    if (m.name.Contains("柜"))
                                    {
                                        bool hasTop = false;
                                        bool bot = false;
                                        p3dMin = new Point3d();
                                        p3dMax = new Point3d();

                                        foreach (Part mm in m.parts)
                                        {
                                            if (mm.name == "顶板")
                                            {
                                                IList<Point3d> xls1 = MathFunc.GetMinMaxByWDH(mm.width, mm.depth, mm.height,
                                                  mm.rotateX, mm.rotateY, mm.rotateZ + m.rz);
                                                p3dMax.X = minX;
                                                p3dMax.Y = m.z1 + mm.oldPosZ + xls1[0].Z;
                                                hasTop = true;
                                            }
                                            else if (mm.name == "底板")
                                            {
                                                IList<Point3d> xls1 = MathFunc.GetMinMaxByWDH(mm.width, mm.depth, mm.height,
                                                  mm.rotateX, mm.rotateY, mm.rotateZ + m.rz);
                                                p3dMin.X = minX;
                                                p3dMin.Y = m.z1 + mm.oldPosZ + xls1[1].Z;
                                                bot = true;
                                            }
                                        }

                                        if (hasTop && bot)
                                            new DimLevelDef(p3dMin, p3dMax, p3dMax.Y - p3dMin.Y, 0, false).AddListEx(lstDimLevel_90);
                                    }
                                }
                            }
                            else if (m.type == "garnish")
                            {
                                if (!hasTwoPoint(entityArea, tp))
                                {
                                    lstXY.Clear();
                                    lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                    lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                    lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                    lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                    CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "单元", "", "LV-2D");

                                    // Garnish outlines widen the vertical dimension spacing and
                                    // the frame in the same way as unit outlines.
                                    level2Dim = 300;
                                    foreach (Point2d PT in lstXY)
                                    {
                                        if (PT.X + tp.x1 < xy_width_MinMax_min.X)
                                            xy_width_MinMax_min.X = PT.X + tp.x1;
                                        if (PT.Y + tp.y1 < xy_width_MinMax_min.Y)
                                            xy_width_MinMax_min.Y = PT.Y + tp.y1;
                                        if (PT.X + tp.x1 > xy_width_MinMax_max.X)
                                            xy_width_MinMax_max.X = PT.X + tp.x1;
                                        if (PT.Y + tp.y1 > xy_width_MinMax_max.Y)
                                            xy_width_MinMax_max.Y = PT.Y + tp.y1;
                                    }
                                }
                            }
                            else if (m.type == "functor" || m.type == "swingDoorEntity")
                            {
                                if (m.parts.Count == 0 && m.ms.Count == 0)
                                {
                                    file_exist = false;
                                    tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height, 0);
                                    file_nm = m.name + "-v";
                                    file_nm = GenParam.GetDwgFromCode(file_nm);
                                    if (file_nm != "" && File.Exists(file_nm))
                                        file_exist = true;
                                    if (file_exist)
                                    {
                                        // A childless functor or door entity is inserted at tp
                                        // plus the box minimum, with the box's size, unlike the
                                        // facing case, which inserts at tp itself.
                                        CommOutput.AddFile(xe_out, file_nm, CommOutput.ToPoint3dStr(tp.x1 + xls[0].X, tp.y1 + xls[0].Z, 0), m.name + "-v", m.name, "功能件", xls[1].X - xls[0].X, xls[1].Z - xls[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                    }
                                    else if (!hasTwoPoint(entityArea, tp))
                                    {
                                        lstXY.Clear();
                                        lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                        lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                        lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                        lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                        CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "功能件", "", "LV-2D");

                                        foreach (Point2d PT in lstXY)
                                        {
                                            if (PT.X + tp.x1 < xy_width_MinMax_min.X)
                                                xy_width_MinMax_min.X = PT.X + tp.x1;
                                            if (PT.Y + tp.y1 < xy_width_MinMax_min.Y)
                                                xy_width_MinMax_min.Y = PT.Y + tp.y1;
                                            if (PT.X + tp.x1 > xy_width_MinMax_max.X)
                                                xy_width_MinMax_max.X = PT.X + tp.x1;
                                            if (PT.Y + tp.y1 > xy_width_MinMax_max.Y)
                                                xy_width_MinMax_max.Y = PT.Y + tp.y1;
                                        }
                                    }
                                }
                                if (m.parent != null)
                                {
                                    if (m.type != "functor" || m.parent.type != "functor")
                                        lstValidEntity.Add(m);
                                }
                                // Non-functor children of a unit get a label queued in lstText,
                                // centred on the turned box's X middle. The label sits at half
                                // height when the part is taller than 60, and 40 below its base
                                // otherwise.
                                if (m.parent != null && m.parent.type == "unit" && m.type != "functor")
                                {
                                    if (m.height > 60)
                                        new TextDef(new Point3d(m.x1 + (xls[0].X + xls[1].X) / 2, m.z1 + m.height / 2, 0), m.name).AddList(lstText);
                                    else
                                        new TextDef(new Point3d(m.x1 + (xls[0].X + xls[1].X) / 2, m.z1 - 40, 0), m.name).AddList(lstText);
                                }
                            }
                            else if (m.type == "hardware")
                            {
                                if (m.parent != null)
                                {
                                    if (m.type != "functor" || m.parent.type != "functor")
                                        lstValidEntity.Add(m);
                                }

                                // Hardware directly under a unit is labelled the same way; the
                                // hardware itself is not drawn in this branch.
                                if (m.parent != null && m.parent.type == "unit")
                                {
                                    if (m.height > 60)
                                        new TextDef(new Point3d(m.x1 + (xls[0].X + xls[1].X) / 2, m.z1 + m.height / 2, 0), m.name).AddList(lstText);
                                    else
                                        new TextDef(new Point3d(m.x1 + (xls[0].X + xls[1].X) / 2, m.z1 - 40, 0), m.name).AddList(lstText);
                                }
                            }
                            else if (m.type == "cabinet_board")
                            {
                                if (m.parent != null)
                                {
                                    if (m.type != "functor" || m.parent.type != "functor")
                                        lstValidEntity.Add(m);
                                }

                                if (m.fb != null && m.fb.pts.Count > 0)
                                {
                                    // The stored profile is used when rotateX is -90 or 270 and
                                    // the combined heading rz is exactly 0 or 360. The comparisons
                                    // are exact, so a heading of 359.9 falls back to the box
                                    // outline.
                                    if ((m.rotateX == -90 || m.rotateX == 270) && (m.rz == 360 || m.rz == 0))
                                    {
                                        IList<Point3d> p3ds = PointDef.CalcPoint3ds(m.fb.pts);
                                        foreach (Point3d p in p3ds)
                                        {
                                            p.Y = -p.Y;
                                        }
                                        CommOutput.AddPolyline(xe_out, CommOutput.ToPoint3dListStr(p3ds), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", "", "LV-2D");

                                        foreach (Point3d p3d in p3ds)
                                        {
                                            if (p3d.X + tp.x1 < xy_width_MinMax_min.X)
                                                xy_width_MinMax_min.X = p3d.X + tp.x1;
                                            if (p3d.Y + tp.y1 < xy_width_MinMax_min.Y)
                                                xy_width_MinMax_min.Y = p3d.Y + tp.y1;
                                            if (p3d.X + tp.x1 > xy_width_MinMax_max.X)
                                                xy_width_MinMax_max.X = p3d.X + tp.x1;
                                            if (p3d.Y + tp.y1 > xy_width_MinMax_max.Y)
                                                xy_width_MinMax_max.Y = p3d.Y + tp.y1;
                                        }
                                    }
                                    else
                                    {
                                        lstXY.Clear();
                                        lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                        lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                        lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                        lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                        CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
        CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", "", "LV-2D");
                                        foreach (Point2d PT in lstXY)
                                        {
                                            if (PT.X + tp.x1 < xy_width_MinMax_min.X)
                                                xy_width_MinMax_min.X = PT.X + tp.x1;
                                            if (PT.Y + tp.y1 < xy_width_MinMax_min.Y)
                                                xy_width_MinMax_min.Y = PT.Y + tp.y1;
                                            if (PT.X + tp.x1 > xy_width_MinMax_max.X)
                                                xy_width_MinMax_max.X = PT.X + tp.x1;
                                            if (PT.Y + tp.y1 > xy_width_MinMax_max.Y)
                                                xy_width_MinMax_max.Y = PT.Y + tp.y1;
                                        }
                                    }
                                }
                                else
                                {
                                    lstXY.Clear();
                                    lstXY.Add(new Point2d(xls[0].X, xls[0].Z));
                                    lstXY.Add(new Point2d(xls[1].X, xls[0].Z));
                                    lstXY.Add(new Point2d(xls[1].X, xls[1].Z));
                                    lstXY.Add(new Point2d(xls[0].X, xls[1].Z));
                                    CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
         CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "板件", "", "LV-2D");
                                    foreach (Point2d PT in lstXY)
                                    {
                                        if (PT.X + tp.x1 < xy_width_MinMax_min.X)
                                            xy_width_MinMax_min.X = PT.X + tp.x1;
                                        if (PT.Y + tp.y1 < xy_width_MinMax_min.Y)
                                            xy_width_MinMax_min.Y = PT.Y + tp.y1;
                                        if (PT.X + tp.x1 > xy_width_MinMax_max.X)
                                            xy_width_MinMax_max.X = PT.X + tp.x1;
                                        if (PT.Y + tp.y1 > xy_width_MinMax_max.Y)
                                            xy_width_MinMax_max.Y = PT.Y + tp.y1;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The frame is drawn only when some outline was accumulated (min.X no longer MaxValue
            // and max.X no longer MinValue), when min.X differs from min.Y, and when max.X differs
            // from max.Y. Its eight points trace the rectangle and then both diagonals, in yellow.
            if (xy_width_MinMax_min.X != xy_width_MinMax_min.Y && xy_width_MinMax_min.X != double.MaxValue && xy_width_MinMax_max.X != xy_width_MinMax_max.Y && xy_width_MinMax_max.X != double.MinValue)
            {
                lstXY.Clear();
                lstXY.Add(xy_width_MinMax_min);
                lstXY.Add(new Point2d(xy_width_MinMax_min.X, xy_width_MinMax_max.Y));
                lstXY.Add(xy_width_MinMax_max);
                lstXY.Add(new Point2d(xy_width_MinMax_max.X, xy_width_MinMax_min.Y));
                lstXY.Add(xy_width_MinMax_min);
                lstXY.Add(xy_width_MinMax_max);
                lstXY.Add(new Point2d(xy_width_MinMax_min.X, xy_width_MinMax_max.Y));
                lstXY.Add(new Point2d(xy_width_MinMax_max.X, xy_width_MinMax_min.Y));
                CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(lstXY), true, false, "", 0,
             CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255, 255, 0", "LV-2D", 50);
            }

            lstValidEntity.Clear();
            if (lstValidEntity.Count > 0)
            {
                foreach (Entity o in lstValidEntity)
                {
                    Entity b = GetParentEntity(o); // 通过逆向递归找到合适的y轴平台图元位置
                    if (b == null && !(o.type == "functor" && o.parent.type == "functor" &&
                        o.name.IndexOf("圆弧柜") <= -1 && o.parent.name.IndexOf("圆弧柜") <= -1)) continue;
                    if (has.ContainsKey(b))  //将结果保存出来一并处理
                        has[b].Add(o);
                    else
                    {
                        IList<Entity> lst = new List<Entity>();
                        lst.Add(o);
                        has.Add(b, lst);
                    }
                }
            }
            if (has.Count > 0) //处理有效碰撞点
            {

                level2Dim = 20;
                foreach (KeyValuePair<Entity, IList<Entity>> o in has)
                {
                    IList<Entity> lst = o.Value;

                    IList<Entity> lstA = lst.Where(p => p.maxx - p.minx > 30 && p.maxy - p.miny > 20 && p.maxz - p.minz < 200).ToList<Entity>();

                    IList<Entity> lstB = lst.Where(p => p.maxx - p.minx< 30).ToList<Entity>();

                    IListSort<Entity> srt = new IListSort<Entity>(lstA, "minz");
                    srt.SortBy = true;
                    IList<Entity> item = srt.Sort();

                    for (i = 0; i < item.Count - 1; i++)
                    {
                        Entity e = item[i];
                        if (e.maxx - e.minx < 30) continue;
                        if (e.maxz - e.minz > 200) continue;
                        j = i + 1;
                        Entity ee = item[j];
                        if (!(e.type == "functor" && e.parent.type == "functor"
                            && e.name.IndexOf("圆弧柜") <= -1 && e.parent.name.IndexOf("圆弧柜") <= -1
                            && ee.type == "functor" && ee.parent.type == "functor"
                            && ee.name.IndexOf("圆弧柜") <= -1 && ee.parent.name.IndexOf("圆弧柜") <= -1))
                            continue;
                        while (j < item.Count - 1)
                        {
                            if (ee.minx > e.maxx + 1 || ee.maxx < e.minx - 1)
                            {
                                j += 1;
                                ee = item[j];
                                continue;
                            }
                            break;
                        }
                        if (ee.minx > e.maxx + 1 || ee.maxx < e.minx - 1) continue;
                        if (ee.minz - e.maxz < 100) continue;
                        if (GetParentEntity(e).height - (ee.minz - e.maxz) < 40) continue;

                        f1 = e.minx + (e.maxx - e.minx) / 2;
                        if (e.maxx - e.minx > ee.maxx - ee.minx)
                            f1 = ee.minx + (ee.maxx - ee.minx) / 2;

                        if (lstB.Count > 0)
                        {
                            foreach (Entity eb in lstB)
                            {
                                if (f1 - level2Dim < eb.maxx && f1 - level2Dim > eb.minx)
                                    f1 -= 60;
                            }
                        }
                        p3dMin = new Point3d(f1, e.maxz, 0);
                        p3dMax = new Point3d(f1, ee.minz, 0);
                        if (f1 <= (maxZ + minX) / 2)
                            new DimLevelDef(new Point3d(minX, e.maxz, 0), new Point3d(minX, ee.minz, 0), ee.minz - e.maxz, 0, false).AddListEx(lstDimLevel_90);
                        else
                            new DimLevelDef(new Point3d(maxZ, e.maxz, 0), new Point3d(maxZ, ee.minz, 0), ee.minz - e.maxz, 0, false).AddListEx(lstDimLevel_A_90);
                        j += 1;
                        if (j < item.Count)
                        {
                            Entity eee = item[j];
                            if (eee.minz - e.maxz > 200)
                            {
                                if (ee.minx > eee.maxx + 1 || ee.maxx < eee.minx - 1)
                                {
                                    f1 = e.minx + (e.maxx - e.minx) / 2;
                                    if (e.maxx - e.minx > eee.maxx - eee.minx)
                                        f1 = eee.minx + (eee.maxx - eee.minx) / 2;

                                    if (lstB.Count > 0)
                                    {
                                        foreach (Entity eb in lstB)
                                        {
                                            if (f1 < eb.maxx && f1 > eb.minx)
                                                f1 -= 20;
                                        }
                                    }
                                    p3dMin = new Point3d(f1, e.maxz, 0);
                                    p3dMax = new Point3d(f1, eee.minz, 0);
                                    if (f1 <= (maxZ + minX) / 2)
                                        new DimLevelDef(new Point3d(minX, e.maxz, 0), new Point3d(minX, eee.minz, 0), ee.minz - e.maxz, 0, false).AddListEx(lstDimLevel_90);
                                    else
                                        new DimLevelDef(new Point3d(maxZ, e.maxz, 0), new Point3d(maxZ, eee.minz, 0), ee.minz - e.maxz, 0, false).AddListEx(lstDimLevel_A_90);
                                }
                            }
                        }
                    }
                }
            }


            // Overall height from minZ to minY goes on the left line, and overall width from minX
            // to maxZ goes along the top. For example, minX 0 with maxZ 3000 gives a width
            // dimension of 3000.
            p3dMin = new Point3d(minX, minZ, 0);
            p3dMax = new Point3d(minX, minY, 0);
            new DimLevelDef(p3dMin, p3dMax, minY - minZ, 0, false).AddListEx(lstDimLevel_90);

            p3dMin = new Point3d(minX, minY, 0);
            p3dMax = new Point3d(maxZ, minY, 0);
            new DimLevelDef(p3dMin, p3dMax, maxZ - minX, 0, true).AddListEx(lstDimLevel_0);
            // Queued labels are written here at text height 40, each centred on the point it was
            // queued with.
            if (lstText.Count > 0)
            {
                foreach (TextDef t in lstText)
                {
                    CommOutput.AddTextC(xe_out, t.Content, "", "三维家文字", 40, 0, CommOutput.ToPoint3dStr(t.Center), "", "", "", "LV-2D");
                }
            }
            // A view title is added only when more than one view angle is listed. The heading ang
            // + m_dMainAngle, with 360 added when negative, picks the letter: within 5 degrees of
            // 90 gives B, of 180 gives C, of 270 gives D, and anything else gives A. Example: ang
            // -90 with m_dMainAngle 0 gives 270, so D. The title sits 900 below minZ, centred
            // between minX and maxZ.
            if (m_AngleList.Count > 1)
            {
                string s = "A";
                double aa = ang + m_dMainAngle;
                if (aa < 0) aa += 360;
                if (Math.Abs(aa - 90) < 5)
                    s = "B";
                else if (Math.Abs(aa - 180) < 5)
                    s = "C";
                else if (Math.Abs(aa - 270) < 5)
                    s = "D";
                CommOutput.AddText(xe_out, s + "向立面图", "", "三维家文字", 180, 0, CommOutput.ToPoint3dStr((maxZ + minX) / 2, minZ - 900, 0), "", "", "", "LV-2D");
            }
            IList<Point2d> lstP2 = new List<Point2d>();
            IList<Point2d> lstP3 = new List<Point2d>();
            IList<Point2d> sXY = new List<Point2d>();
            // Each line with a section of at least 3 points and at least one path gets a hatch for
            // every path of at least 2 points, plus a section-height dimension on the left line.
            foreach (LineData line in prj2.lines)
            {
                if (curRoom != null && line.RoomUID != curRoom.uid) continue;
                if (line.section.Count < 3 || line.paths.Count == 0) continue;
                // GetPointsMinMax is read as [0] minimum and [1] maximum. The section bounds give
                // the hatch's height and slant, and the path bounds give its length.
                lstP3 = MathFunc.GetPointsMinMax(line.section);
                foreach (PlaneComm.Path p in line.paths)
                {
                    if (p.pts.Count < 2) continue;
                    lstP2 = MathFunc.GetPointsMinMax(p.pts);
                    // The path's span is clipped to the drawing's width, minX..maxZ, by writing
                    // into the points GetPointsMinMax returned. Example: path X 100..2500 with
                    // minX 500 becomes 500..2500, a length of 2000.
                    if (lstP2[0].X < minX)
                        lstP2[0].X = minX;
                    if (lstP2[1].X > maxZ)
                        lstP2[1].X = maxZ;
                    // When the section reaches into negative X, the top edge is widened by the
                    // section's minimum X on both ends. For example, a minimum of -20 makes the
                    // top 20 longer on each side. Otherwise the hatch is a rectangle of path
                    // length by section height, such as 2000 by 80 for section Y 0..80.
                    if (lstP3[0].X < 0)
                    {
                        sXY.Clear();
                        sXY.Add(new Point2d(0, lstP3[0].Y));
                        sXY.Add(new Point2d(lstP2[1].X - lstP2[0].X, lstP3[0].Y));
                        sXY.Add(new Point2d(lstP2[1].X - lstP2[0].X - lstP3[0].X, lstP3[1].Y));
                        sXY.Add(new Point2d(lstP3[0].X, lstP3[1].Y));
                        // The hatch uses pattern ANSI31 at scale 20 in blue, inserted at the
                        // clipped start X and the line's pathZ.
                        CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(sXY), "ANSI31", 20, 0, CommOutput.ToPoint3dStr(lstP2[0].X, line.pathZ, 0), line.type, "线型", "0,0,255", "LV-2D");

                        p3dMin = new Point3d(minX, lstP3[0].Y + line.pathZ, 0);
                        p3dMax = new Point3d(minX, lstP3[1].Y + line.pathZ, 0);

                        // The dimension value is the section's height, taken as an absolute
                        // difference so point order does not matter. It is anchored at pathZ plus
                        // the section's Y range on the minX line.
                        new DimLevelDef(p3dMin, p3dMax, Math.Abs(lstP3[0].Y - lstP3[1].Y), 0, false).AddListEx(lstDimLevel_90);

                    }
                    else
                    {
                        sXY.Clear();
                        sXY.Add(new Point2d(0, lstP3[0].Y));
                        sXY.Add(new Point2d(lstP2[1].X - lstP2[0].X, lstP3[0].Y));
                        sXY.Add(new Point2d(lstP2[1].X - lstP2[0].X, lstP3[1].Y));
                        sXY.Add(new Point2d(0, lstP3[1].Y));
                        CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(sXY), "ANSI31", 20, 0, CommOutput.ToPoint3dStr(lstP2[0].X, line.pathZ, 0), line.type, "线型", "0,0,255", "LV-2D");
                        p3dMin = new Point3d(minX, lstP3[0].Y + line.pathZ, 0);
                        p3dMax = new Point3d(minX, lstP3[1].Y + line.pathZ, 0);
                        new DimLevelDef(p3dMin, p3dMax, Math.Abs(lstP3[0].Y - lstP3[1].Y), 0, false).AddListEx(lstDimLevel_90);
                    }
                }
            }
            if (lstDimLevel_90.Count > 0)
            {
                DimLevelDef.SetDimLevel(lstDimLevel_90);
                foreach (DimLevelDef d in lstDimLevel_90)
                {
                    p3dMax = new Point3d(d.StartPoint.X - 150 - level2Dim * d.Level, d.StartPoint.Y, 0);

                    CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), CommOutput.ToPoint3dStr(d.StartPoint), CommOutput.ToPoint3dStr(d.EndPoint), CommOutput.ToPoint3dStr(p3dMax), "3vjia-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            if (lstDimLevel_A_90.Count > 0)
            {
                // The right-hand queue mirrors the left one: its lines are moved right of the maxZ
                // anchor by the same 150 + level2Dim × Level.
                DimLevelDef.SetDimLevel(lstDimLevel_A_90);
                foreach (DimLevelDef d in lstDimLevel_A_90)
                {
                    p3dMax = new Point3d(d.StartPoint.X + 150 + level2Dim * d.Level, d.StartPoint.Y, 0);

                    CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), CommOutput.ToPoint3dStr(d.StartPoint), CommOutput.ToPoint3dStr(d.EndPoint), CommOutput.ToPoint3dStr(p3dMax), "3vjia-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            // Horizontal dimensions always use spacing 150 per level, whatever value the vertical
            // ones used.
            level2Dim = 150;
            if (lstDimLevel_0_2.Count > 0)
            {
                DimLevelDef.SetDimLevel(lstDimLevel_0_2);
                foreach (DimLevelDef d in lstDimLevel_0_2)
                {
                    p3dMax = new Point3d(d.StartPoint.X, d.StartPoint.Y - 150 - level2Dim * d.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), CommOutput.ToPoint3dStr(d.StartPoint), CommOutput.ToPoint3dStr(d.EndPoint), CommOutput.ToPoint3dStr(p3dMax), "3vjia-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            if (lstDimLevel_0.Count > 0)
            {
                DimLevelDef.SetDimLevel(lstDimLevel_0);
                foreach (DimLevelDef d in lstDimLevel_0)
                {
                    p3dMax = new Point3d(d.StartPoint.X, d.StartPoint.Y + 150 + level2Dim * d.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), CommOutput.ToPoint3dStr(d.StartPoint), CommOutput.ToPoint3dStr(d.EndPoint), CommOutput.ToPoint3dStr(p3dMax), "3vjia-w", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            // Moves the start point for the next elevation right by this drawing's width plus
            // 2000, so consecutive calls lay their views out side by side.
            m_dStartX += maxZ - minX + 2000;
        }
    }
}
