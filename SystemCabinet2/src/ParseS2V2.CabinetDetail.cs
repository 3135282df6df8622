/*
 * Turns a cabinet model tree of parts and models into 2D drawing entities (blocks, closed
 * polylines, inserted drawing files, dashed opening lines and radial dimensions) in XML output
 * elements. CreateCabinetDetail moves a layout cursor across the sheet and clones each cabinet
 * before drawing its elevation, plan and, when it has swing doors, its door structure. For a plan,
 * CreateBoardPlane recurses through child parts and hands child models to CreateModelPlane. Both
 * plan methods rotate geometry through every ancestor's rotation and write the resulting position
 * back into the part, so they are meant to run on clones.
 */
using Comm;
using CommModel;
using TorlaVel;
using PlaneComm;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;

namespace SystemCabinet2
{
    public partial class ParseS2V2 : ParseCAD
    {
        /// <summary>
        /// Draws one part in plan view into xe_block, or skips it for "functor" and
        /// "slidingDoorEntity" types. A part that has children and no matching "-p" drawing becomes
        /// a block holding its children's drawings. Otherwise it becomes a block holding one closed
        /// polyline, built from the section profile (bb), the point outline (fb) or the rotated
        /// bounding box. strLineType is passed down to every child.
        /// </summary>
        void CreateBoardPlane(XElement xe_block, Part part, string strLineType = "")
        {
            string RgbStr = "";
            if (part.type == "functor") return;
            // Names containing "衣通" or "背拉条" force the named linetype, and it also reaches every
            // child through the recursive calls below.
            if (part.name.IndexOf("衣通") >= 0 || part.name.IndexOf("背拉条") >= 0)
            {
                strLineType = "ACAD_ISO03W100";
            }
            if (part.type == "slidingDoorEntity") return;//窗帘不用添加
            if (IsBelongDoor(part)) RgbStr = "255,0,0";
            if (part.name == "")
            {
                // An empty name falls back to the type so later block and polyline names are never
                // empty; this changes the part itself.
                part.name = part.type;
            }
            IList<Point2d> listP2 = new List<Point2d>();
            // Gets the part's rotated box corners, then applies each ancestor's rotation from
            // nearest to root. The position is rotated by the ancestors only, because the part's
            // own rotation is already in the corner points.
            IList<Point3d> points3D = MathFunc.GetTransformPoint(part.width, part.depth, part.height, part.rotateX, part.rotateY, part.rotateZ);
            Point3d pos_move = new Point3d(part.posX, part.posY, part.posZ);
            Entity p = part.parent;
            while (p != null)
            {
                points3D = MathFunc.GetTransformPoints(points3D, p.rotateX, p.rotateY, p.rotateZ);
                pos_move = MathFunc.GetTransformPostion(pos_move.X, pos_move.Y, pos_move.Z, p.rotateX, p.rotateY, p.rotateZ);
                p = p.parent;
            }
            // Overwrites the part's position with the rotated one, so drawing the same Part object
            // twice would rotate it twice.
            part.posX = pos_move.X;
            part.posZ = pos_move.Z;
            part.posY = pos_move.Y;
            bool qb = false;
            var dwg_code = part.name;
            dwg_code = dwg_code + "-p";
            bool isMoxPlans = false;
            // Looks up a prepared drawing by name plus "-p"; an empty result or a path with no
            // file means nothing is inserted.
            string dwg = GenParam.GetDwgFromCode(dwg_code);
            if (dwg != "" && File.Exists(dwg))//判断工艺图是否存在
            {
                isMoxPlans = true;
                // After GetMaxMin, index 0 is used as the low corner and index 1 as the high
                // corner, as the width and height arguments show. The file goes in at the part's X
                // plus the low X and the part's Y plus the high Y.
                points3D = Maths.GetMaxMin(points3D);
                if (isMoxPlans)
                {
                    CommOutput.AddFile(xe_block, dwg, CommOutput.ToPoint3dStr(part.posX + points3D[0].X, part.posY + points3D[1].Y, 0), part.name + "-p", part.name, "模型", points3D[1].X - points3D[0].X, points3D[1].Y - points3D[0].Y, 0, "LV-2D", 1, 0, 0, 0);
                }
            }

            // Only a part with children and no inserted drawing becomes a group block. A part
            // whose drawing was inserted skips its children and still gets an outline below.
            if (part.parts.Count > 0 || part.ms.Count > 0)
            {
                if (!isMoxPlans)
                {
                    // Block origin is the part's plan position, so child blocks created inside it
                    // are placed relative to this origin.
                    XElement block = CommOutput.AddBlock(xe_block, part.name, "类型", 0, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D");
                    if (block != null)
                    {
                        // Door leaves get red dashed opening marks drawn between the leaf's
                        // bounding-box corners and edge midpoints, in block-local coordinates.
                        if (part.type == "swingDoorLeafEntity")
                        {
                            points3D = Maths.GetMaxMin(points3D);
                            switch (part.leafType) {
                                case 0://单扇门
                                    if (part.openDirection == 4)//向左开掩门
                                    {
                                        // openDirection 4: both lines start at the midpoint of the
                                        // left edge and end at the top-right and bottom-right
                                        // corners.
                                        CommOutput.AddDashedLine(block, CommOutput.ToPoint3dStr(points3D[0].X, (points3D[1].Y + points3D[0].Y) / 2, 0), CommOutput.ToPoint3dStr(points3D[1].X, points3D[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(block, CommOutput.ToPoint3dStr(points3D[0].X, (points3D[1].Y + points3D[0].Y) / 2, 0), CommOutput.ToPoint3dStr(points3D[1].X, points3D[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    else if(part.openDirection == 6)
                                    {
                                        // openDirection 6: lines run from the top-left and
                                        // bottom-left corners to the midpoint of the right edge.
                                        CommOutput.AddDashedLine(block, CommOutput.ToPoint3dStr(points3D[0].X, points3D[1].Y, 0), CommOutput.ToPoint3dStr(points3D[1].X, (points3D[1].Y + points3D[0].Y) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(block, CommOutput.ToPoint3dStr(points3D[0].X, points3D[0].Y, 0), CommOutput.ToPoint3dStr(points3D[1].X, (points3D[1].Y + points3D[0].Y) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    break;
                                case 2://双扇门
                                    if (part.openDirection == 8)
                                    {
                                        // Double leaf, openDirection 8: lines run from the
                                        // bottom-left and bottom-right corners up to the midpoint
                                        // of the top edge.
                                        CommOutput.AddDashedLine(block, CommOutput.ToPoint3dStr(points3D[0].X, points3D[0].Y, 0), CommOutput.ToPoint3dStr((points3D[1].X + points3D[0].X) / 2, points3D[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(block, CommOutput.ToPoint3dStr(points3D[1].X, points3D[0].Y, 0), CommOutput.ToPoint3dStr((points3D[1].X + points3D[0].X) / 2, points3D[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    else if (part.openDirection == 2)
                                    {
                                        // openDirection 2: lines run from the top-left and
                                        // top-right corners down to the midpoint of the bottom
                                        // edge.
                                        CommOutput.AddDashedLine(block, CommOutput.ToPoint3dStr(points3D[0].X, points3D[1].Y, 0), CommOutput.ToPoint3dStr((points3D[1].X + points3D[0].X) / 2, points3D[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(block, CommOutput.ToPoint3dStr(points3D[1].X, points3D[1].Y, 0), CommOutput.ToPoint3dStr((points3D[1].X + points3D[0].X) / 2, points3D[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    break;
                                // Any other leafType or openDirection adds no opening marks, but
                                // the children are still drawn.
                                default:
                                    break;
                            }
                        }
                        // Children are drawn into the new block, so their positions stay relative
                        // to this part's block.
                        foreach (Part p1 in part.parts)
                        {
                            CreateBoardPlane(block, p1, strLineType);
                        }
                        foreach (Model m in part.ms)
                        {
                            CreateModelPlane(block, m, strLineType);
                        }
                    }
                    // The group part gets no outline of its own, even when AddBlock returned null
                    // and nothing was drawn.
                    return;
                }
                
            }
            if (part.type == "door_board")
            {
                // Each "door_board" part adds one entry to ms_list under the "门板" series, using
                // the part's name and material id.
                MaterialList ml = new MaterialList();
                ml.Series = "门板";
                ml.Name = part.name;
                ml.MaterialId = part.materialMapVoId;
                MaterialList.AddList(ms_list, ml);
            }

           

            if (part.type == "functor") {
                if (part.ms.Count > 0)
                    return;
            }

            if (!qb) //独立元素操作
            {
                if (part.name != "")//不为空
                {
                    // Colour rules apply only to top-level parts (parent set, no grandparent) and
                    // to parts in a "unit" directly under a "frame". They also apply to any door
                    // leaf or any part whose name contains "衣通" or "抽面". The && operators bind
                    // before ||.
                    if (part.parent != null && part.parent.parent == null || (part.parent != null && part.parent.parent != null && part.parent.type == "unit" && part.parent.parent.type == "frame") || (part.type == "swingDoorLeafEntity" || part.name.IndexOf("衣通") >= 0 || part.name.IndexOf("抽面") >= 0))
                    {
                        if (part.name.IndexOf("掩门") >= 0 || part.name.IndexOf("趟门") >= 0 || part.name.IndexOf("门") >= 0 || part.name.IndexOf("抽面") >= 0)
                        {
                            // This can override the red already set by IsBelongDoor, but only with
                            // the same red.
                            RgbStr = "255,0,0";//门部件一律变成红色
                        }
                        if (part.name.IndexOf("背拉条") >= 0)
                        {
                            // Checked after the door test, so a name containing both "门" and "背拉条"
                            // ends up grey.
                            RgbStr = "100,100,100";
                        }
                    }
                }
            }


            // Section profile path: the 2D section is extruded into a ring of 2n points, the n
            // section points followed by the same points in reverse at the far end.
            if (part.bb != null && part.bb.section.Count > 0)
            {
                List<Point3d> listP3 = new List<Point3d>();
                IList<Point2d> points = part.bb.section.ToList();
                // Mirroring negates the X of each section point before extrusion.
                if (part.bb.isMirror)
                {
                    points.Clear();
                    foreach(var pt in part.bb.section)
                    {
                        points.Add(new Point2d(-pt.X, pt.Y));
                    }
                }
                // Vertical sections lie in the XY plane and are extruded along Z from 0 to the
                // part height.
                if (part.bb.isVerticalDir)
                {
                    foreach (Point2d p2 in points)
                    {
                        listP3.Add(new Point3d(p2.X, p2.Y, 0));
                    }
                    points = points.Reverse().ToList();
                    foreach (Point2d p2 in points)
                    {
                        listP3.Add(new Point3d(p2.X, p2.Y, part.height));
                    }
                    // Shifts the ring so a negative minimum X or Y becomes 0, e.g. a minimum X of
                    // -20 moves every point +20 in X. The points are changed in place, which works
                    // because Point3d is a reference type here.
                    if (part.bb.isResetEdegs)
                    {
                        var cp2 = MathFunc.GetPointsMinMax(points);
                        var mx = -cp2[0].X;
                        var my = -cp2[0].Y;
                        if(cp2[0].X < 0)
                        {
                            foreach (Point3d pt in listP3)
                            {
                                pt.X += mx;
                            }
                        }
                        if (cp2[0].Y < 0)
                        {
                            foreach (Point3d pt in listP3)
                            {
                                pt.Y += my;
                            }
                        }
                    }
                }else
                {
                    // Horizontal sections map to the YZ plane, with the section's X as Y and its Y
                    // as Z. In both branches Y ends up as the negated original X, e.g. (30,5)
                    // becomes (0,-30,5). Mirroring only flips the extrusion toward -width instead
                    // of +width.
                    if (part.bb.isMirror)
                    {
                        foreach (Point2d p2 in points)
                        {
                            listP3.Add(new Point3d(0, p2.X, p2.Y));
                        }
                        points = points.Reverse().ToList();
                        foreach (Point2d p2 in points)
                        {
                            listP3.Add(new Point3d(-part.width, p2.X, p2.Y));
                        }
                    }
                    else
                    {
                        foreach (Point2d p2 in points)
                        {
                            listP3.Add(new Point3d(0, -p2.X, p2.Y));
                        }
                        points = points.Reverse().ToList();
                        foreach (Point2d p2 in points)
                        {
                            listP3.Add(new Point3d(part.width, -p2.X, p2.Y));
                        }
                    }

                    
                    // Same shift as above, but on Y and Z, because the section lies in the YZ
                    // plane here.
                    if (part.bb.isResetEdegs)
                    {
                        var cp2 = new List<Point2d>();
                        foreach (Point3d pt in listP3)
                        {
                            cp2.Add(new Point2d(pt.Y, pt.Z));
                        }

                        var cp = MathFunc.GetPointsMinMax(cp2);
                        var mx = 0 - cp[0].X;
                        var my = 0 - cp[0].Y;
                        if (cp[0].X < 0)
                        {
                            foreach (Point3d pt in listP3)
                            {
                                pt.Y += mx;
                            }
                        }
                        if (cp[0].Y < 0)
                        {
                            foreach (Point3d pt in listP3)
                            {
                                pt.Z += my;
                            }
                        }
                    }
                }
                // The ring is rotated by the part's own rotation and then by each ancestor's
                // rotation, matching the bounding-box transform earlier.
                points3D = MathFunc.GetTransformPoints(listP3, part.rotateX, part.rotateY, part.rotateZ);
                p = part.parent;
                while (p != null)
                {
                    points3D = MathFunc.GetTransformPoints(points3D.ToList(), p.rotateX, p.rotateY, p.rotateZ);
                    p = p.parent;
                }
                points3D = Maths.GetProjection(points3D, "xy");//等轴侧旋转投影到平面
                // If the first half of the projected ring is collinear, the profile is seen
                // edge-on, so the bounding rectangle of all points is used instead. Otherwise the
                // first half, one end of the extrusion, is the outline.
                if (Maths.IsPointsColine(points3D.ToList().Where(a => (points3D.IndexOf(a) < (points3D.Count / 2))).ToList()))
                {
                    points3D = Maths.GetRectangle(points3D);
                }else
                {
                    points3D = points3D.ToList().Where(a => (points3D.IndexOf(a) < (points3D.Count / 2))).ToList();
                }
                // Flattens every kept point to Z 0 before output.
                for (int i = 0; i < points3D.Count; i++)
                {
                    points3D[i].Z = 0;
                }
            }
            else if (part.fb != null && part.fb.pts.Count > 0)
            {
                // Point-outline path: points from PointDef are extruded from Z 0 to the part
                // height in the same forward-then-reversed order, so the projected first half
                // lines up index by index with pt3ds.
                IList<Point3d> pt3ds = PointDef.CalcPoint3ds(part.fb.pts);
                List<Point3d> cpt3ds = new List<Point3d>();
                foreach(Point3d pt in pt3ds)
                {
                    cpt3ds.Add(new Point3d(pt.X, pt.Y, 0));
                }
                foreach (Point3d pt in pt3ds.Reverse())
                {
                    cpt3ds.Add(new Point3d(pt.X, pt.Y, part.height));
                }
                // Rotation uses the part and all ancestors, but only the rotated points are
                // produced here, not a new position.
                points3D = MathFunc.GetTransformPoints(cpt3ds, part.rotateX, part.rotateY, part.rotateZ);
                p = part.parent;
                while (p != null)
                {
                    points3D = MathFunc.GetTransformPoints(points3D.ToList(), p.rotateX, p.rotateY, p.rotateZ);
                    p = p.parent;
                }
                points3D = Maths.GetProjection(points3D, "xy");//等轴侧旋转投影到平面
                if (Maths.IsPointsColine(points3D.ToList().Where(a => (points3D.IndexOf(a) < (points3D.Count / 2))).ToList()))
                {
                    points3D = Maths.GetRectangle(points3D);
                    // The rectangle fallback discards any arc data and sets every Z to 0.
                    for (int i = 0; i < points3D.Count; i++)
                    {
                        points3D[i].Z = 0;
                    }
                }
                else
                {
                    points3D = points3D.ToList().Where(a => (points3D.IndexOf(a) < (points3D.Count / 2))).ToList();
                    // In the outline case each point's Z is replaced with the source point's Z. A
                    // nonzero value is passed to GetArcCenter and GetArcMid for the segment to the
                    // next point. The last point wraps to point 0.
                    for (int i = 0; i < pt3ds.Count; i++)
                    {
                        points3D[i].Z = pt3ds[i].Z;
                        if (points3D[i].Z != 0)
                        {
                            Point2d p1 = new Point2d(points3D[i].X, points3D[i].Y);
                            Point2d p2 = new Point2d();
                            if (i == pt3ds.Count - 1)
                            {
                                p2 = new Point2d(points3D[0].X, points3D[0].Y);
                            }else
                            {
                                p2 = new Point2d(points3D[i + 1].X, points3D[i + 1].Y);
                            }
                            Point2d center = Comm.Maths.GetArcCenter(p1, p2, points3D[i].Z);
                            Point2d mid = Comm.Maths.GetArcMid(p1, p2, points3D[i].Z);
                            // Center and mid are built in local coordinates, then shifted by the
                            // part position and each ancestor's position to give sheet coordinates
                            // for the dimension.
                            center = new Point2d(center.X +part.posX, center.Y +part.posY);
                            mid = new Point2d(mid.X + part.posX, mid.Y + part.posY);
                            var radius = center.GetDistanceTo(mid);
                            // Arcs with a radius below 0.1 get no dimension.
                            if (!(radius < 0.1))
                            {
                                p = part.parent;
                                while (p != null)
                                {
                                    center = new Point2d(center.X + p.posX, center.Y + p.posY);
                                    mid = new Point2d(mid.X + p.posX, mid.Y + p.posY);
                                    p = p.parent;
                                }
                                // The dimension goes to xe_out, not xe_block, because its
                                // coordinates are already absolute.
                                CommOutput.AddRadialDim(xe_out, radius.ToString(), CommOutput.ToPoint3dStr(center.X, center.Y, 0), CommOutput.ToPoint3dStr(mid.X, mid.Y, 0), 10, "syrenor-s", 0, "", "", "", "", "LV-2D");
                            }
                        }

                    }

                }
                
            }
            else
            {
                // Default path: projects the rotated box corners to XY and takes their bounding
                // rectangle.
                points3D = Maths.GetProjection(points3D, "xy");
                points3D = Maths.GetRectangle(points3D);
                for (int i = 0; i < points3D.Count; i++)
                {
                    points3D[i].Z = 0;
                }
            }
            // Every part drawn by this method ends up as its own block at its plan position,
            // holding one closed polyline of points3D in block-local coordinates. The block is
            // coloured by RgbStr, which stays empty unless a rule above set it.
            CommOutput.AddPolyline(CommOutput.AddBlock(xe_block, part.name, part.type, 0, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D"), CommOutput.ToPoint3dListStr(points3D), true, false, strLineType, 0, CommOutput.ToPoint3dStr(0, 0, 0), part.name, part.type, RgbStr, "LV-2D", 50);
        }
        /// <summary>
        /// Draws one model in plan view as either a prepared "-p" drawing or a rectangle of its
        /// rotated extents, placed straight into xe_block without a block of its own.
        /// </summary>
        void CreateModelPlane(XElement xe_block, Model part, string strLineType = "")
        {//矩形,块中内只有一个元素
            if (part.type == "water_faucet") return;
            string RgbStr = "";
            IList<Point3d> points3D;
            IList<Point2d> listP2 = new List<Point2d>();
            points3D = MathFunc.GetTransformPoint(part.width, part.depth, part.height, part.rotateX, part.rotateY, part.rotateZ);
            Point3d pos_move = new Point3d(part.posX, part.posY, part.posZ);
            // Same ancestor rotation chain as CreateBoardPlane; the model's position is
            // overwritten with the rotated result.
            Entity p = part.parent;
            while (p != null)
            {
                points3D = MathFunc.GetTransformPoints(points3D, p.rotateX, p.rotateY, p.rotateZ);
                pos_move = MathFunc.GetTransformPostion(pos_move.X, pos_move.Y, pos_move.Z, p.rotateX, p.rotateY, p.rotateZ);
                p = p.parent;
            }
            part.posX = pos_move.X;
            part.posY = pos_move.Y;
            part.posZ = pos_move.Z;
            bool qIsMoxPlans = false;
            var name = part.name;
            if (IsBelongDoor(part)) RgbStr = "255,0,0";
            string dwg_code = name + "-p";
            // The name-based drawing is tried first. If it is not found, the type-based code below
            // replaces dwg_code, so an insert always uses whichever of the two was found last.
            dwg_code = Comm.GenParam.GetDwgFromCode(dwg_code);
            if (dwg_code != "" && File.Exists(dwg_code))//判断工艺图是否存在
            {
                qIsMoxPlans = true;
            }
            if (!qIsMoxPlans)
            {
                dwg_code = part.type + "-p";
                dwg_code = Comm.GenParam.GetDwgFromCode(dwg_code);//不同特性的模型生成的工艺图暂时用类型来做区分
                if (dwg_code != "" && File.Exists(dwg_code))//判断工艺图是否存在
                {
                    qIsMoxPlans = true;
                }
            }

            // name was read before this fallback, so the inserted file and polyline keep the
            // original, possibly empty, name.
            if (part.name == "")
            {
                part.name = part.type;
            }

            if (qIsMoxPlans)
            {
                points3D = Maths.GetMaxMin(points3D);
                // Unlike boards, the file goes in at the model's own position, with the model's Z
                // rotation and the extents as its size.
                CommOutput.AddFile(xe_block, dwg_code, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), name + "-p", name, "模型", points3D[1].X - points3D[0].X, points3D[1].Y - points3D[0].Y, 0, "LV-2D", 2, 0, 0, part.rotateZ);
            }
            else
            {
                points3D = Maths.GetMaxMin(points3D);
                listP2.Clear();
                // Rectangle corners go low-left, low-right, high-right, high-left from the
                // extents. They are placed at the model position and rotated by rotateZ at output
                // time.
                listP2.Add(new Point2d(points3D[0].X, points3D[0].Y));
                listP2.Add(new Point2d(points3D[1].X, points3D[0].Y));
                listP2.Add(new Point2d(points3D[1].X, points3D[1].Y));
                listP2.Add(new Point2d(points3D[0].X, points3D[1].Y));
                CommOutput.AddPolyline(xe_block, CommOutput.ToPoint2dListStr(listP2), true, false, strLineType, part.rotateZ, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), name, "模型", RgbStr, "LV-2D", 50);
            }
        }

        /// <summary>
        /// Lays cabinets out left to right from the cursor (pX, pY). The cursor is passed by
        /// reference so recursive calls for group children keep moving the same cursor. Each
        /// cabinet gets an elevation at pY, a plan 1000 above its height and, if it has swing
        /// doors, a door structure view to its right.
        /// </summary>
        void CreateCabinetDetail(IList<Part> parts, ref double pX, ref double pY)
        {
            IList<Point2d> point2ds = new List<Point2d>();
            foreach (Part p in parts)
            {
                // Parts classified "Tatami" are skipped and take no space on the sheet.
                if (p.classify == "Tatami") continue;
                // Gets the min/max corners of the footprint rotated by rotateZ (degrees to
                // radians). Setting posX to pX minus the min X puts the footprint's left edge at
                // the cursor.
                point2ds = MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * Math.PI / 180);
                p.posX = pX - point2ds[0].X;
                p.posZ = pY;
                // The elevation clone is taken before posY is set below, so it keeps the incoming
                // posY.
                Part t = p.Clone();
                if (p.type == "group")
                {
                    // A group is broken up unless every child has exactly one sub-part or model.
                    // Its children are then detached from the group and laid out one by one in its
                    // place.
                    if (p.parts.Where(ps => ps.parts.Count + ps.ms.Count == 1).Count() < p.parts.Count())
                    {
                        IList<Part> par = new List<Part>();
                        foreach (var pat in p.parts)
                        {
                            pat.parent = null;
                            par.Add(pat);
                        }

                        if (par.Count > 0)
                        {
                            CreateCabinetDetail(par, ref pX, ref pY);
                            continue;
                        }
                    }
                }
                //柜身正视图
                CabinetVerDim(t);
                CreateCabinetVer(xe_out, t, "");
                // Moves the cursor up by the cabinet height plus 1000 for the plan view, then
                // aligns the footprint's low Y to it. E.g. pY 0 and height 2000 give a plan band
                // at 3000.
                pY = pY + p.height + 1000;
                p.posY = pY - point2ds[0].Y;
                //柜身平面图
                Part t1 = p.Clone();
                CabinePlaneDim(t1);
                // A cabinet with one child part is drawn as a board plan; any other count goes to
                // CreateCabinetPlane.
                if (t1.parts.Count == 1)
                {
                    CreateBoardPlane(xe_out, t1);
                }
                else
                {
                    CreateCabinetPlane(xe_out, t1);
                }
                // Restores pY for the next cabinet's elevation. pX moves right by the footprint's
                // max X plus 800; with a min X of 0 and a width of 600 that is 1400.
                pY = pY - p.height - 1000;
                pX = pX + point2ds[1].X + 800;
                //掩门结构图
                if (p.parts.Count > 0)
                {
                    // Only a cabinet with a direct "swingDoorEntity" child gets the extra door
                    // structure view. It is placed at the new cursor, on the elevation row, and
                    // the cursor moves right again by the same step.
                    if (p.parts.Where(d => d.type == "swingDoorEntity").Count() > 0)
                    {
                        p.posX = pX - point2ds[0].X;
                        p.posZ = pY;
                        Part t2 = p.Clone();
                        CabineDoorDim(t2);
                        CreatePerCabinetDoorStruct(xe_out, t2, "");
                        pX = pX + point2ds[1].X + 800;
                    }
                }
            }
        }

       
    }
}
