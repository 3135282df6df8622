/*
 * Draws the top-down plan view of a cabinet part tree into an XML block structure, recursing
 * through child parts and models. CreateCabinetPlane first turns a part's size and rotation into
 * corner points and rotates them, and the part's position, through every ancestor's rotation. It
 * then either places an external 2D drawing, nests a sub-block for parts that have children, or
 * outlines the part itself. The outline comes from one of three sources: a profile section, a
 * free-form outline, or a plain box. The part's stored position is overwritten along the way, so
 * each part should pass through here only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaVel;
using System.IO;
using System.Xml.Linq;

namespace SystemCabinet2
{
    public partial class ParseS2V2:PlaneComm.ParseCAD
    {
        //创建立柜平面图
        private void CreateCabinetPlane(XElement xe_block, PlaneComm.Part part, string strLineType = "")
        {
            // Stays empty unless the part belongs to a door or its name matches one of the later
            // name checks, in which case it becomes an "R,G,B" string.
            var strColor = "";
            if (part.type == "functor")
                return;
            // Parts whose names contain either marker are drawn dashed, and the linetype passed
            // down to the children through recursion keeps that style.
            if (part.name.IndexOf("衣通") >= 0 || part.name.IndexOf("背拉条") >= 0)
                strLineType = "ACAD_ISO03W100";
            if (part.type == "slidingDoorEntity")
                return;
            if (IsBelongDoor(part)) 
                strColor = "255,0,0";
            // The name serves as both the drawing-file key and the block name below, so an empty
            // name falls back to the part type.
            if (part.name == "")  part.name = part.type;
            // Builds the part's corner points from width, depth and height under its own rotation;
            // translation is added later through the block insertion point.
            var pts = TorlaVel.MathFunc.GetTransformPoint(part.width,  part.depth, part.height,part.rotateX,part.rotateY,part.rotateZ);
            var pt = new CommModel.Point3d(part.posX, part.posY, part.posZ);
            var parent_part = part.parent;
            // Walks up to the root, applying each ancestor's rotation to both the corner points
            // and the position. Ancestor positions are not added, because child blocks are nested
            // inside their parent's block.
            while (parent_part != null)
            {
                pts = TorlaVel.MathFunc.GetTransformPoints(pts, parent_part.rotateX, parent_part.rotateY, parent_part.rotateZ);
                pt = TorlaVel.MathFunc.GetTransformPostion(pt.X, pt.Y, pt.Z, parent_part.rotateX, parent_part.rotateY, parent_part.rotateZ);
                parent_part = parent_part.parent;
            }
            // Writes the rotated position back onto the part. A second call on the same part would
            // rotate it again.
            part.posX = pt.X;
            part.posZ = pt.Z;
            part.posY = pt.Y;
            #region  如果模块有模型、则加入模型
            bool flag = false;
            var part_name = part.name;
            // The drawing lookup key is the part name with "-p" appended; an empty result or a
            // missing file means no external 2D drawing is used.
            var file_path = part_name + "-p";
            bool flag_2D_file = false;
            file_path = Comm.GenParam.GetDwgFromCode(file_path);
            if (file_path != "")
            {
                if (File.Exists(file_path))
                {
                    flag_2D_file = true;
                    // From here on pts[0] and pts[1] are used as the minimum and maximum corners.
                    // The file is inserted at (posX + minX, posY + maxY), scaled to the box's X
                    // and Y extents.
                    pts = Comm.Maths.GetMaxMin(pts);
                    if (flag_2D_file)
                    {
                        CommOutput.AddFile(xe_block, file_path, CommOutput.ToPoint3dStr(part.posX + pts[0].X, part.posY + pts[1].Y, 0.00), part_name + "-p", part_name, "模型", pts[1].X - pts[0].X, pts[1].Y - pts[0].Y, 0.00, "LV-2D");
                    }
                }
            }
            #endregion
            // Parts that have child parts or models get their own nested block, unless a 2D
            // drawing was already placed for them. In that case execution falls through and the
            // part is outlined as a single shape.
            if (part.parts.Count > 0 || part.ms.Count > 0)
            {
                if (!flag_2D_file)
                {
                    // Everything drawn for the children goes into this block, which is inserted at
                    // the part's plan position.
                    XElement xe_block_cab = CommOutput.AddBlock(xe_block, part.name, "类型", 0, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D");
                    if (xe_block_cab != null)
                    {
                        // Swing-door leaves get two red dashed lines meeting at the midpoint of
                        // one edge of their plan box. leafType picks the axis and openDirection
                        // picks the side; leafType 1 and unmatched directions draw nothing.
                        if (part.type == "swingDoorLeafEntity")
                        {
                            pts = Comm.Maths.GetMaxMin(pts);
                            switch (part.leafType)
                            {
                                case 0:
                                    if (part.openDirection == 4)
                                    {
                                        // With openDirection 4 the lines run from the middle of
                                        // the left edge to the two right corners. For a box
                                        // spanning x 0..600 and y 0..20, both start at (0,10) and
                                        // end at (600,20) and (600,0).
                                        CommOutput.AddDashedLine(xe_block_cab, CommOutput.ToPoint3dStr(pts[0].X,(pts[1].Y+pts[0].Y)/2,0), CommOutput.ToPoint3dStr(pts[1].X, pts[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0");
                                        CommOutput.AddDashedLine(xe_block_cab, CommOutput.ToPoint3dStr(pts[0].X, (pts[1].Y + pts[0].Y) / 2, 0), CommOutput.ToPoint3dStr(pts[1].X,pts[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0");
                                    }
                                    else if (part.openDirection == 6)
                                    {
                                        // With openDirection 6 the lines run from the two left
                                        // corners to the middle of the right edge.
                                        CommOutput.AddDashedLine(xe_block_cab, CommOutput.ToPoint3dStr(pts[0].X, pts[1].Y, 0), CommOutput.ToPoint3dStr(pts[1].X, (pts[1].Y + pts[0].Y) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0");
                                        CommOutput.AddDashedLine(xe_block_cab, CommOutput.ToPoint3dStr(pts[0].X, pts[0].Y, 0), CommOutput.ToPoint3dStr(pts[1].X, (pts[1].Y + pts[0].Y) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0");
                                    }
                                    break;
                                case 1:
                                    break;
                                case 2:
                                    if (part.openDirection == 8)
                                    {
                                        // With openDirection 8 the lines run from both bottom
                                        // corners to the middle of the top edge. For x 0..600 and
                                        // y 0..20, that is from (0,0) and (600,0) to (300,20).
                                        CommOutput.AddDashedLine(xe_block_cab, CommOutput.ToPoint3dStr(pts[0].X, pts[0].Y, 0), CommOutput.ToPoint3dStr((pts[1].X + pts[0].X) / 2, pts[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0");
                                        CommOutput.AddDashedLine(xe_block_cab, CommOutput.ToPoint3dStr(pts[1].X, pts[0].Y, 0), CommOutput.ToPoint3dStr((pts[1].X + pts[0].X) / 2, pts[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0");
                                    }
                                    else if (part.openDirection == 2)
                                    {
                                        // With openDirection 2 the lines run from both top corners
                                        // to the middle of the bottom edge.
                                        CommOutput.AddDashedLine(xe_block_cab, CommOutput.ToPoint3dStr(pts[0].X, pts[1].Y, 0), CommOutput.ToPoint3dStr((pts[1].X + pts[0].X) / 2, pts[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0");
                                        CommOutput.AddDashedLine(xe_block_cab, CommOutput.ToPoint3dStr(pts[1].X, pts[1].Y, 0), CommOutput.ToPoint3dStr((pts[1].X + pts[0].X) / 2, pts[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0");
                                    }
                                    break;
                            }
                        }
                        // Children are drawn inside the new block, and the current linetype is
                        // passed on so dashed styling reaches the whole subtree.
                        foreach (PlaneComm.Part p in part.parts)
                        {
                            CreateCabinetPlane(xe_block_cab, p, strLineType);
                        }
                        foreach (PlaneComm.Model m in part.ms)
                        {
                            CreateModelPlane(xe_block_cab, m, strLineType);
                        }
                    }
                    // Returns here, so a parent with children and no 2D file never draws an
                    // outline of its own.
                    return;
                }
            }
            // Door boards are recorded in the shared material list under the door-panel series,
            // using their material id.
            if (part.type == "door_board")
            {
                PlaneComm.MaterialList ml = new PlaneComm.MaterialList();
                ml.Series = "门板";
                ml.Name = part.name;
                ml.MaterialId = part.materialMapVoId;
                PlaneComm.MaterialList.AddList(ms_list, ml);
            }
            if (part.type == "functor" )
            {
                if (part.ms.Count > 0) { return; }
            }
            if (!flag)
            {
                if (part.name != "")
                {
                    // Colour overrides apply only to top-level parts, parts directly under a
                    // "unit" whose parent is a "frame", swing-door leaves, and parts whose names
                    // contain the rail or drawer-front markers.
                    if (part.parent != null && part.parent.parent == null || (part.parent != null && part.parent.parent != null && part.parent.type == "unit" && part.parent.parent.type == "frame") || part.type == "swingDoorLeafEntity" || part.name.IndexOf("衣通") >= 0 || part.name.IndexOf("抽面") >= 0)
                    {
                        if (part.name.IndexOf("掩门") >= 0 || part.name.IndexOf("趟门") >= 0 || part.name.IndexOf("门") >= 0 || part.name.IndexOf("抽面") >= 0)
                            strColor = "255,0,0";
                        // This check comes after the red assignment, so a name matching both sets
                        // of markers ends up grey.
                        if (part.name.IndexOf("背拉条") >= 0)
                            strColor = "100,100,100";
                    }
                }
            }
            // A profile section is extruded into two rings. The first ring is the bottom and the
            // second is the same section in reverse order, so the first half of the list always
            // holds one full cross-section.
            if (part.bb!=null && part.bb.section.Count > 0)
            {
                List<CommModel.Point3d> pts_bb = new List<CommModel.Point3d>();
                IList<CommModel.Point2d> pts1 = part.bb.section.ToList();//未镜像原始矩阵
                CommModel.Point2d p1;
                // Mirroring negates the X of every section point, and the mirrored list replaces
                // the original.
                if (part.bb.isMirror)
                {
                    pts1.Clear();
                    foreach (CommModel.Point2d p in part.bb.section)
                    {
                        p1 = new CommModel.Point2d(-p.X, p.Y);
                        pts1.Add(p1);
                    }
                }
                // Vertical profiles lie in the XY plane and are extruded along Z from 0 to the
                // part's height.
                if (part.bb.isVerticalDir)
                {
                    foreach (CommModel.Point2d p in pts1)
                    {
                        pts_bb.Add(new CommModel.Point3d(p.X, p.Y, 0));
                    }
                    pts1 = pts1.Reverse().ToList();
                    foreach (CommModel.Point2d p in pts1)
                    {
                        pts_bb.Add(new CommModel.Point3d(p.X, p.Y, part.height));
                    }
                    // Edge reset shifts the points so that the smallest X and Y become zero. For
                    // example, a minimum X of -15 moves every point +15 in X, while an axis whose
                    // minimum is already non-negative is left as is.
                    if (part.bb.isResetEdegs)
                    {
                        IList<CommModel.Point2d> min_max_v = MathFunc.GetPointsMinMax(pts1);
                        double dbl_xmenus = -min_max_v[0].X;
                        double dbl_ymenus = -min_max_v[0].Y;
                        if (min_max_v[0].X < 0)
                        {
                            foreach (CommModel.Point3d p in pts_bb)
                            {
                                p.X += dbl_xmenus;
                            }
                        };
                        if (min_max_v[0].Y < 0)
                        {
                            foreach (CommModel.Point3d p in pts_bb)
                            {
                                p.Y += dbl_ymenus;
                            }
                        };
                    }
                }
                else
                {
                    // Horizontal profiles lie in the YZ plane, with section X mapped to Y, and are
                    // extruded along X. The mirrored case maps X directly and extrudes toward
                    // -width; the unmirrored case negates X and extrudes toward +width.
                    if (part.bb.isMirror)
                    {
                        foreach (CommModel.Point2d p in pts1)
                        {
                            pts_bb.Add(new CommModel.Point3d(0, p.X, p.Y));
                        }
                        pts1 = pts1.Reverse().ToList();
                        foreach (CommModel.Point2d p in pts1)
                        {
                            pts_bb.Add(new CommModel.Point3d(-part.width, p.X, p.Y));
                        }
                    }
                    else
                    {
                        foreach (CommModel.Point2d p in pts1)
                        {
                            pts_bb.Add(new CommModel.Point3d(0, -p.X, p.Y));
                        }
                        pts1 = pts1.Reverse().ToList();
                        foreach (CommModel.Point2d p in pts1)
                        {
                            pts_bb.Add(new CommModel.Point3d(part.width, -p.X, p.Y));
                        }
                    }
                    // The same reset applied here works on the YZ coordinates, since those now
                    // carry the section.
                    if (part.bb.isResetEdegs)
                    {
                        var pts_p_bb = new List<CommModel.Point2d>();
                        foreach (CommModel.Point3d p in pts_bb)
                        {
                            pts_p_bb.Add(new CommModel.Point2d(p.Y, p.Z));
                        }
                        var min_max_p = MathFunc.GetPointsMinMax(pts_p_bb);
                        double dbl_xmenus = 0 - min_max_p[0].X;
                        double dbl_ymenus = 0 - min_max_p[0].Y;
                        if (min_max_p[0].X < 0)
                        {
                            foreach (CommModel.Point3d p in pts_bb)
                            {
                                p.Y += dbl_xmenus;
                            }
                        };
                        if (min_max_p[0].Y < 0)
                        {
                            foreach (CommModel.Point3d p in pts_bb)
                            {
                                p.Z += dbl_ymenus;
                            }
                        };
                    }
                }
                // The extruded points get the part's own rotation and then every ancestor's
                // rotation, matching the corner-point treatment above.
                pts = TorlaVel.MathFunc.GetTransformPoints(pts_bb, part.rotateX, part.rotateY, part.rotateZ);
                var parent_part_1 = part.parent;
                while (parent_part_1 != null)
                {
                    pts = TorlaVel.MathFunc.GetTransformPoints(pts.ToList(), parent_part_1.rotateX, parent_part_1.rotateY, parent_part_1.rotateZ);
                    parent_part_1 = parent_part_1.parent;
                }
                // After projecting onto the plan, the code checks whether the bottom ring has
                // collapsed into a line, for example a horizontal profile seen edge-on. If so the
                // outline becomes the bounding rectangle of all points; otherwise the bottom ring
                // itself is the outline.
                pts = Comm.Maths.GetProjection(pts, "xy");
                if (Comm.Maths.IsPointsColine(pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList()))
                {
                    pts = Comm.Maths.GetRectangle(pts);
                }
                else
                {
                    pts = pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList();
                }
                for(int i=0;i<pts.Count;i++)
                {
                    pts[i].Z = 0;
                }
            }
            else if(part.fb!=null && part.fb.pts.Count>0)
            {
                // Free-form outlines are built the same way: a bottom ring at Z 0 and a reversed
                // top ring at the part's height.
                var pts1 = PlaneComm.PointDef.CalcPoint3ds(part.fb.pts);
                var pts_p_bb = new List<CommModel.Point3d>();
                foreach (CommModel.Point3d p in pts1)
                {
                    pts_p_bb.Add(new CommModel.Point3d(p.X, p.Y, 0));
                }
                foreach (CommModel.Point3d p in pts1.Reverse())
                {
                    pts_p_bb.Add(new CommModel.Point3d(p.X, p.Y, part.height));
                }
                pts = TorlaVel.MathFunc.GetTransformPoints(pts_p_bb, part.rotateX, part.rotateY, part.rotateZ);
                var parent_part_1 = part.parent;
                while (parent_part_1 != null)
                {
                    pts = TorlaVel.MathFunc.GetTransformPoints(pts.ToList(), parent_part_1.rotateX, parent_part_1.rotateY, parent_part_1.rotateZ);
                    parent_part_1 = parent_part_1.parent;
                }
                pts = Comm.Maths.GetProjection(pts, "xy");
                if (Comm.Maths.IsPointsColine(pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList()))
                {
                    pts = Comm.Maths.GetRectangle(pts);
                    for (int i = 0; i < pts.Count; i++)
                    {
                        pts[i].Z = 0;
                    }
                }
                else
                {
                    // When the bottom ring is kept as the outline, its Z values are copied back
                    // from the computed outline points. Both lists have the same count, since the
                    // bottom ring holds exactly the first half.
                    pts = pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList();
                    for (int i = 0; i < pts1.Count; i++)
                    {
                        pts[i].Z = pts1[i].Z;
                    }
                }
            }
            else
            {
                // Without a profile or outline, the part is drawn as the bounding rectangle of its
                // rotated box, flattened to Z 0.
                pts = Comm.Maths.GetProjection(pts, "xy");
                pts = Comm.Maths.GetRectangle(pts);
                for (int i = 0; i < pts.Count; i++)
                {
                    pts[i].Z = 0;
                }
            }
            // Each outlined part gets its own block at its plan position, holding one closed
            // polyline with the chosen linetype and colour on the "LV-2D" layer.
            CommOutput.AddPolyline(CommOutput.AddBlock(xe_block, part.name, part.type, 0, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D"), CommOutput.ToPoint3dListStr(pts), true, false, strLineType, 0, CommOutput.ToPoint3dStr(0, 0, 0), part.name, part.type, strColor, "LV-2D", 50);
        }
    }
}
