/*
 * Builds the 2D plan view of a cabinet project as XML drawing entities and sizes the drawing sheet
 * for it. For each Part, the plan methods first look for a drawing file named after the part plus
 * "-p". Depending on whether that file exists and whether the part has child parts or models, they
 * insert the file, open a nested block and draw the children into it, or draw a closed outline
 * polyline on layer "LV-2D". CalcCabinetSize reads prj.parts and writes shared fields: the bottom
 * and top extents, the final sheet width and height, the distinct rotation list, the bottom and
 * top index lists and each part's Index. It splits bottom from top cabinets with topHeight and
 * mid_height, and orders parts with ComparePartXY or ComparePartAngle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PlaneComm;
using System.Xml.Linq;
using TorlaVel;
using CommModel;
using Comm;
using System.IO;

namespace Cabinet2
{
    public partial class ParseC2 : ParseCAD
    {
        #region 柜子的平面图
        /// <summary>
        /// Draws one part into xe_block for the plan view. strLineType is passed to every outline
        /// polyline this call draws.
        /// </summary>
        private void CreatePartPlanex(XElement xe_block, Part part, string strLineType = "")
        {
            // Parts of type "functor" return before anything is emitted.
            if (part.type == "functor")
            {
                return;
            }
            // Names containing "衣通" or "背拉条" force the line type "ACAD_ISO03W100" on every outline
            // drawn below, whatever the caller passed.
            if (part.name.IndexOf("衣通") >= 0 || part.name.IndexOf("背拉条") >= 0)
            {
                strLineType = "ACAD_ISO03W100"; ;
            }
            IList<Point3d> pts;
            IList<Point3d> ctps;
            IList<Point2d> pts2d = new List<Point2d>();
            bool gotIt = false;
            string sname = part.name;

            // The lookup key is the part name plus "-p". The part counts as special only when
            // GenParam.GetDwgFromCode gives a non-empty path and that file exists on disk.
            string pdwgfile = sname + "-p";
            bool isspec = false;
            pdwgfile = GenParam.GetDwgFromCode(pdwgfile);
            if (pdwgfile != "" && System.IO.File.Exists(pdwgfile))
            {
                isspec = true;
                // GetMinMaxByWDH gives the part's bounding box after rotateX and rotateY, with [0]
                // as the min corner and [1] as the max corner. The file is inserted at the box's
                // top-left corner and sized to the box. Example: min (-300,-200), max (300,200)
                // and position (1000,500) give insertion point (700,700) and size 600 by 400.
                ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                    part.rotateX, part.rotateY, 0);
                if (isspec)
                {
                    CommOutput.AddFile(xe_block,
                         pdwgfile,
                         CommOutput.ToPoint3dStr(part.posX + ctps[0].X, part.posY + ctps[1].Y, 0),
                         sname + "-p",
                         sname, "模型", ctps[1].X - ctps[0].X, ctps[1].Y - ctps[0].Y, 0, "LV-2D", 1, 0, 0, part.rotateZ);
                }
            }
            // A nested block is opened only for parts that have children or models and no special
            // file. With a special file, the children are not visited here.
            if (part.parts.Count > 0 || part.ms.Count > 0)
            {
                if (!isspec)
                {
                    XElement xn = CommOutput.AddBlock(xe_block,
                            part.name, "类型", 0,
                            CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D");
                    if (xn != null)
                    {
                        // The parent's rotations are added in place to each child object, so the
                        // summed values stay on the children afterwards. Child parts only receive
                        // the rotation here, while models also get drawn into the new block.
                        foreach (Part nPart in part.parts)
                        {
                            nPart.rotateX += part.rotateX;
                            nPart.rotateY += part.rotateY;
                            nPart.rotateZ += part.rotateZ;
                        }
                        foreach (Model nModel in part.ms)
                        {
                            nModel.rotateX += part.rotateX;
                            nModel.rotateY += part.rotateY;
                            nModel.rotateZ += part.rotateZ;
                            CreateModelPlane(xn, nModel);
                        }



                    }


                }

            }

            if (part.type == "functor" && part.ms.Count > 0)
            {
                return;
            }
            // A "cabinet_board" that carries models stops after its models, so it gets no outline
            // of its own.
            if (part.type == "cabinet_board" && part.ms.Count > 0)
            {
                return;
            }
            // Parts with an empty name draw no outline.
            if (!gotIt && part.name != "")
            {

                // An outline is drawn only for these parts: a direct child of the root part (its
                // parent has no parent), a child of a "unit" that sits inside a "frame", a swing
                // door leaf, or a name containing "衣通" or "抽面".
                if ((part.parent != null && part.parent.parent == null) ||
                    (part.parent != null && part.parent.parent != null && part.parent.type == "unit" && part.parent.parent.type == "frame")
                    || part.type == "swingDoorLeafEntity" || part.name.IndexOf("衣通") >= 0 || part.name.IndexOf("抽面") >= 0)
                {
                    string linecolor = "";
                    // Any name containing "门" or "抽面" is drawn in "255,0,0". The "背拉条" test runs
                    // afterwards, so a name that matches both ends up "100,100,100". An empty
                    // string passes no colour.
                    if (part.name.IndexOf("掩门") >= 0
                        || part.name.IndexOf("趟门") >= 0
                        || part.name.IndexOf("门") >= 0 || part.name.IndexOf("抽面") >= 0)
                    {
                        linecolor = "255,0,0";
                    }
                    if (part.name.IndexOf("背拉条") >= 0)
                    {
                        linecolor = "100,100,100";
                    }

                    // Only an untilted part uses its own points from part.fb. Any X or Y rotation
                    // changes the footprint, so the tilted case falls back to the rotated bounding
                    // box instead.
                    if (part.fb != null && part.fb.pts.Count > 0)
                    {
                        if (part.rotateX == 0 && part.rotateY == 0)
                        {
                            // The converted points form a closed polyline placed at posX/posY and
                            // turned by rotateZ.
                            pts = PointDef.CalcPoint3ds(part.fb.pts);
                            CommOutput.AddPolyline(xe_block,
                                CommOutput.ToPoint3dListStr(pts), true, false, strLineType, part.rotateZ,
                                CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", linecolor, "LV-2D", 50);
                        }
                        else
                        {
                            ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                                part.rotateX, part.rotateY, 0);
                            // The rectangle corners run counter-clockwise from the min corner.
                            // With min (-300,-200) and max (300,200) they are (-300,-200),
                            // (300,-200), (300,200), (-300,200).
                            pts2d.Clear();
                            pts2d.Add(new Point2d(ctps[0].X, ctps[0].Y));
                            pts2d.Add(new Point2d(ctps[1].X, ctps[0].Y));
                            pts2d.Add(new Point2d(ctps[1].X, ctps[1].Y));
                            pts2d.Add(new Point2d(ctps[0].X, ctps[1].Y));

                            CommOutput.AddPolyline(xe_block,
                                CommOutput.ToPoint2dListStr(pts2d), true, false, strLineType, part.rotateZ,
                                CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", linecolor, "LV-2D", 50);
                        }
                    }
                    else
                    {
                        // Without outline points the bounding box is used. A part that has a
                        // special file gets that file inserted there in place of the rectangle.
                        ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                            part.rotateX, part.rotateY, 0);
                        if (isspec)
                        {
                            CommOutput.AddFile(xe_block,
                                 pdwgfile,
                                 CommOutput.ToPoint3dStr(part.posX + ctps[0].X, part.posY + ctps[1].Y, 0),
                                 sname + "-p",
                                 sname, "模型", ctps[1].X - ctps[0].X, ctps[1].Y - ctps[0].Y, 0, "LV-2D", 1, 0, 0, part.rotateZ);
                        }
                        else
                        {
                            pts2d.Clear();
                            pts2d.Add(new Point2d(ctps[0].X, ctps[0].Y));
                            pts2d.Add(new Point2d(ctps[1].X, ctps[0].Y));
                            pts2d.Add(new Point2d(ctps[1].X, ctps[1].Y));
                            pts2d.Add(new Point2d(ctps[0].X, ctps[1].Y));
                            CommOutput.AddPolyline(xe_block,
                                CommOutput.ToPoint2dListStr(pts2d), true, false, strLineType, part.rotateZ,
                                CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", linecolor, "LV-2D", 50);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plan drawing that leaves line type and colour empty. It draws child parts through
        /// CreatePartPlane, not through itself, and does not add the parent's rotations to its
        /// children.
        /// </summary>
        private void CreatePartPlaneOld(XElement xe_block, Part part)
        {
            IList<Point3d> ctps;
            IList<Point3d> pts;
            IList<Point2d> pts2d = new List<Point2d>();
            bool gotIt = false;

            string sname = part.name;

            string pdwgfile = sname + "-p";
            bool isspec = false;
            pdwgfile = GenParam.GetDwgFromCode(pdwgfile);
            // Same file lookup as above, but the inserted file is filed under "板件" instead of
            // "模型".
            if (pdwgfile != "" && System.IO.File.Exists(pdwgfile))
            {
                isspec = true;
                ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                    part.rotateX, part.rotateY, 0);
                if (isspec)
                {
                    CommOutput.AddFile(xe_block,
                         pdwgfile,
                         CommOutput.ToPoint3dStr(part.posX + ctps[0].X, part.posY + ctps[1].Y, 0),
                         sname + "-p",
                         sname, "板件", ctps[1].X - ctps[0].X, ctps[1].Y - ctps[0].Y, 0, "LV-2D", 1, 0, 0, part.rotateZ);
                }
            }
            // The block is typed with part.type, not a fixed label.
            if (part.parts.Count > 0 || part.ms.Count > 0)
            {
                if (!isspec)
                {
                    // gotIt is set before AddBlock's result is checked. If AddBlock returns null,
                    // this part draws neither a block nor an outline.
                    gotIt = true;
                    XElement xn = CommOutput.AddBlock(xe_block,
                            part.name, part.type, 0,
                            CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D");
                    if (xn != null)
                    {
                        // Swing door leaves skip their child parts entirely and draw only their
                        // models of type "knob".
                        if (part.type != "swingDoorLeafEntity")
                        {
                            foreach (Part p in part.parts)
                            {
                                CreatePartPlane(xn, p);
                            }
                        }
                        if (part.type == "swingDoorLeafEntity")
                        {
                            foreach (Model m in part.ms)
                            {
                                if (m.type == "knob")  //掩门的把手是作为面板模型放入数据库的
                                {
                                    CreateModelPlane(xn, m);
                                }
                            }
                        }
                        else if (part.type != "door_board")
                        {
                            foreach (Model m in part.ms)
                            {
                                CreateModelPlane(xn, m);
                            }
                        }
                    }


                }

            }

            if (!gotIt && part.name != "")
            {

                // Only direct children of the root part or swing door leaves reach the outline
                // drawing. All other childless parts draw nothing here.
                if ((part.parent != null && part.parent.parent == null) || (part.type == "swingDoorLeafEntity"))
                {
                    if (part.fb != null && part.fb.pts.Count > 0)
                    {
                        if (part.rotateX == 0 && part.rotateY == 0)
                        {
                            pts = PointDef.CalcPoint3ds(part.fb.pts);
                            CommOutput.AddPolyline(xe_block,
                                CommOutput.ToPoint3dListStr(pts), true, false, "", part.rotateZ,
                                CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", "", "LV-2D", 50);
                        }
                        else
                        {
                            // A tilted part uses the corners of its rotated bounding box, in the
                            // same order as the rectangles above.
                            ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                                part.rotateX, part.rotateY, 0);
                            pts2d.Clear();
                            pts2d.Add(new Point2d(ctps[0].X, ctps[0].Y));
                            pts2d.Add(new Point2d(ctps[1].X, ctps[0].Y));
                            pts2d.Add(new Point2d(ctps[1].X, ctps[1].Y));
                            pts2d.Add(new Point2d(ctps[0].X, ctps[1].Y));

                            CommOutput.AddPolyline(xe_block,
                                CommOutput.ToPoint2dListStr(pts2d), true, false, "", part.rotateZ,
                                CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", "", "LV-2D", 50);
                        }
                    }
                    else
                    {
                        ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                            part.rotateX, part.rotateY, 0);
                        if (isspec)
                        {
                            CommOutput.AddFile(xe_block,
                                 pdwgfile,
                                 CommOutput.ToPoint3dStr(part.posX + ctps[0].X, part.posY + ctps[1].Y, 0),
                                 sname + "-p",
                                 sname, "板件", ctps[1].X - ctps[0].X, ctps[1].Y - ctps[0].Y, 0, "LV-2D", 1, 0, 0, part.rotateZ);
                        }
                        else
                        {
                            pts2d.Clear();
                            pts2d.Add(new Point2d(ctps[0].X, ctps[0].Y));
                            pts2d.Add(new Point2d(ctps[1].X, ctps[0].Y));
                            pts2d.Add(new Point2d(ctps[1].X, ctps[1].Y));
                            pts2d.Add(new Point2d(ctps[0].X, ctps[1].Y));
                            CommOutput.AddPolyline(xe_block,
                                CommOutput.ToPoint2dListStr(pts2d), true, false, "", part.rotateZ,
                                CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", "", "LV-2D", 50);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursive plan drawing used for child parts. A part either becomes a nested block
        /// holding its children and models, or is drawn as its bounding rectangle, with a special
        /// "-p" file inserted first when one exists.
        /// </summary>
        private void CreatePartPlane(XElement xe_block, Part part)
        {
            IList<Point3d> ctps;
            IList<Point2d> pts2d = new List<Point2d>();
            bool gotIt = false;
            // A "functor" whose name contains "地脚" is drawn as its bounding rectangle with
            // part.type as its category, and then returns. Other functors go through the normal
            // path below.
            if (part.type == "functor" && part.name.Contains("地脚"))
            {
                ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                    part.rotateX, part.rotateY, 0);
                pts2d.Clear();
                pts2d.Add(new Point2d(ctps[0].X, ctps[0].Y));
                pts2d.Add(new Point2d(ctps[1].X, ctps[0].Y));
                pts2d.Add(new Point2d(ctps[1].X, ctps[1].Y));
                pts2d.Add(new Point2d(ctps[0].X, ctps[1].Y));
                CommOutput.AddPolyline(xe_block,
                    CommOutput.ToPoint2dListStr(pts2d), true, false, "", part.rotateZ,
                    CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, part.type, "", "LV-2D", 50);
                return;
            }


            bool isspec = false;
            string sname = part.name;
            string pdwgfile = sname + "-p";

            pdwgfile = GenParam.GetDwgFromCode(pdwgfile);
            if (pdwgfile != "" && System.IO.File.Exists(pdwgfile))
            {
                isspec = true;
                ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                    part.rotateX, part.rotateY, 0);
                if (isspec)
                {
                    // The file is inserted at the top-left of the rotated bounding box and sized
                    // to it, as in CreatePartPlanex.
                    CommOutput.AddFile(xe_block,
                         pdwgfile,
                         CommOutput.ToPoint3dStr(part.posX + ctps[0].X, part.posY + ctps[1].Y, 0),
                         sname + "-p",
                         sname, "板件", ctps[1].X - ctps[0].X, ctps[1].Y - ctps[0].Y, 0, "LV-2D", 1, 0, 0, part.rotateZ);
                }
            }
            if (part.parts.Count > 0 || part.ms.Count > 0)
            {
                if (!isspec)
                {
                    // gotIt is set before the null check on AddBlock. A null block therefore also
                    // suppresses this part's fallback rectangle.
                    gotIt = true;
                    XElement xn = CommOutput.AddBlock(xe_block,
                            part.name, part.type, 0,
                            CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D");
                    if (xn != null)
                    {
                        // Each level adds its rotations onto its children before recursing, so the
                        // angles accumulate down the tree. Example: parent rotateZ 90 and child
                        // rotateZ 10 draw the child at 100, and 100 stays stored on the child.
                        foreach (Part p in part.parts)
                        {
                            p.rotateX += part.rotateX;
                            p.rotateY += part.rotateY;
                            p.rotateZ += part.rotateZ;
                            CreatePartPlane(xn, p);
                        }
                        foreach (Model m in part.ms)
                        {
                            m.rotateX += part.rotateX;
                            m.rotateY += part.rotateY;
                            m.rotateZ += part.rotateZ;
                            CreateModelPlane(xn, m);
                        }


                    }


                }

            }
            // Every part that did not open a block falls back to its bounding rectangle. This
            // covers leaf parts of any type, including parts with an empty name.
            if (!gotIt)
            {
                ctps = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height,
                    part.rotateX, part.rotateY, 0);
                pts2d.Clear();
                pts2d.Add(new Point2d(ctps[0].X, ctps[0].Y));
                pts2d.Add(new Point2d(ctps[1].X, ctps[0].Y));
                pts2d.Add(new Point2d(ctps[1].X, ctps[1].Y));
                pts2d.Add(new Point2d(ctps[0].X, ctps[1].Y));

                CommOutput.AddPolyline(xe_block,
                    CommOutput.ToPoint2dListStr(pts2d), true, false, "", part.rotateZ,
                    CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", "", "LV-2D", 50);
            }
        }
        #endregion 柜子的平面图


        #region 计算长，宽
        /// <summary>
        /// 计算长，宽
        /// </summary>
        private void CalcCabinetSize()
        {
            ///尺寸计算
            double xlen_bottom = 0;
            double xlen_top = 0;
            // Each min/max pair starts at 0 and is overwritten by the first part of its group. A
            // group with no parts keeps 0 for both, so its span comes out as 0.
            double max_xb = 0;
            double max_xt = 0;

            double min_x_b = 0;
            double min_y_b = 0;
            double min_xt = 0;

            double max_yb = 0;
            double min_yt = 0;
            double max_yt = 0;

            m_dPlaneHeight = 0;
            double ylen_bottom = 0;
            double ylen_top = 0;
            // Both group flags are reset so every call rebuilds the extents from scratch.
            hasBottomCabinet = false;
            hasTopCabinet = false;
            IList<Point2d> realSize;
            int i = 1;

            // tableHeight comes from the first table only. It keeps its previous value when the
            // project has no tables.
            if (prj.tables.Count > 0)
            {
                tableHeight = prj.tables[0].tableThicknessValue;
            }
            IList<Part> movedParts = new List<Part>();
            // A part that starts below topHeight but is taller than mid_height also gets a clone
            // lifted to topHeight + 10. Its footprint then counts in both the bottom and top
            // extents. Example: topHeight 1500 and mid_height 1000 make a part at posZ 0 with
            // height 2200 count in both groups. The clones are never added to prj.parts.
            foreach (Part p in prj.parts)
            {
                if (p.posZ < topHeight && p.height > mid_height)
                {
                    Part tmppart = p.Clone();
                    tmppart.posZ = topHeight + 10;
                    movedParts.Add(tmppart);
                }
            }
            foreach (Part p in prj.parts)
            {
                // Index is numbered 1..n in list order here and overwritten later with the sorted
                // order.
                p.Index = i;
                i++;
                // rotateZ is in degrees and is converted to radians, e.g. 90 becomes π/2. The
                // result gives [0] as min and [1] as max of the rotated width × depth footprint,
                // which is then offset by posX/posY.
                realSize = MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ / 180 * Math.PI);
                // Only posZ strictly above topHeight puts a part in the top group. Equal or lower
                // puts it in the bottom group.
                if (p.posZ > topHeight)
                {
                    // The first top part seeds the extents and later ones only widen them.
                    // Example: footprints spanning x 1000..1600 and 1600..2500 give top x extents
                    // 1000..2500.
                    if (hasTopCabinet == true)
                    {
                        if (min_xt > p.posX + realSize[0].X) { min_xt = p.posX + realSize[0].X; }
                        if (max_xt < p.posX + realSize[1].X) { max_xt = p.posX + realSize[1].X; }
                        if (min_yt > p.posY + realSize[0].Y) { min_yt = p.posY + realSize[0].Y; }
                        if (max_yt < p.posY + realSize[1].Y) { max_yt = p.posY + realSize[1].Y; }
                    }
                    else
                    {
                        hasTopCabinet = true;
                        min_xt = p.posX + realSize[0].X;
                        max_xt = p.posX + realSize[1].X;
                        min_yt = p.posY + realSize[0].Y;
                        max_yt = p.posY + realSize[1].Y;
                    }
                }
                else
                {
                    if (hasBottomCabinet == true)
                    {
                        if (min_x_b > p.posX + realSize[0].X) { min_x_b = p.posX + realSize[0].X; }
                        if (max_xb < p.posX + realSize[1].X) { max_xb = p.posX + realSize[1].X; }
                        if (min_y_b > p.posY + realSize[0].Y) { min_y_b = p.posY + realSize[0].Y; }
                        if (max_yb < p.posY + realSize[1].Y) { max_yb = p.posY + realSize[1].Y; }
                    }
                    else
                    {
                        hasBottomCabinet = true;
                        min_x_b = p.posX + realSize[0].X;
                        max_xb = p.posX + realSize[1].X;
                        min_y_b = p.posY + realSize[0].Y;
                        max_yb = p.posY + realSize[1].Y;
                    }

                }
            }
            if (movedParts.Count > 0)
            {
                foreach (Part p in movedParts)
                {
                    realSize = MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ / 180 * Math.PI);
                    // The clones sit at topHeight + 10, so they land in the top branch and widen
                    // only the top extents.
                    if (p.posZ > topHeight)
                    {
                        if (hasTopCabinet == true)
                        {
                            if (min_xt > p.posX + realSize[0].X) { min_xt = p.posX + realSize[0].X; }
                            if (max_xt < p.posX + realSize[1].X) { max_xt = p.posX + realSize[1].X; }
                            if (min_yt > p.posY + realSize[0].Y) { min_yt = p.posY + realSize[0].Y; }
                            if (max_yt < p.posY + realSize[1].Y) { max_yt = p.posY + realSize[1].Y; }
                        }
                        else
                        {
                            hasTopCabinet = true;
                            min_xt = p.posX + realSize[0].X;
                            max_xt = p.posX + realSize[1].X;
                            min_yt = p.posY + realSize[0].Y;
                            max_yt = p.posY + realSize[1].Y;
                        }
                    }
                    else
                    {
                        if (hasBottomCabinet == true)
                        {
                            if (min_x_b > p.posX + realSize[0].X) { min_x_b = p.posX + realSize[0].X; }
                            if (max_xb < p.posX + realSize[1].X) { max_xb = p.posX + realSize[1].X; }
                            if (min_y_b > p.posY + realSize[0].Y) { min_y_b = p.posY + realSize[0].Y; }
                            if (max_yb < p.posY + realSize[1].Y) { max_yb = p.posY + realSize[1].Y; }
                        }
                        else
                        {
                            hasBottomCabinet = true;
                            min_x_b = p.posX + realSize[0].X;
                            max_xb = p.posX + realSize[1].X;
                            min_y_b = p.posY + realSize[0].Y;
                            max_yb = p.posY + realSize[1].Y;
                        }

                    }
                }

            }

            xlen_top = max_xt - min_xt;
            xlen_bottom = max_xb - min_x_b;
            // The plan width is the wider of the bottom and top spans plus dwg_startx. RemarkX is
            // added to the width only when RemarkX < RemarkY, and RemarkY to the height only when
            // RemarkX > RemarkY. Equal values add neither.
            m_dPlaneWidth = Math.Max(xlen_top, xlen_bottom) + dwg_startx;
            if (RemarkX < RemarkY)
            {
                m_dPlaneWidth += RemarkX;
            }
            ylen_bottom = max_yb - min_y_b;     //下柜与台面长度
            ylen_top = max_yt - min_yt;       //吊柜长度
            m_dPlaneHeight = Math.Max(ylen_top, ylen_bottom) + dwg_starty;
            if (RemarkX > RemarkY)
            {
                m_dPlaneHeight += RemarkY;
            }
            // The bottom and top spans are stored before the totals are enlarged below.
            m_dPlaneBottomWidth = xlen_bottom;
            m_dPlaneTopWidth = xlen_top;
            //计算尺寸位置
            double rypos = -100;
            double rxpos = dwg_starty;
            // RemarkPos 0 and 2 move rypos down by RemarkY, and 1 and 3 move rxpos on by RemarkY.
            // Both apply only when RemarkX >= RemarkY. Any other RemarkPos keeps -100 and
            // dwg_starty.
            switch (cw_param.RemarkPos)
            {
                case 0://左>，右
                    if (RemarkX >= RemarkY)
                    {
                        rypos = rypos - RemarkY;
                    }
                    break;
                case 1://上>下
                    if (RemarkX >= RemarkY)
                    {
                        rxpos = rxpos + RemarkY;
                    }
                    break;
                case 2://右>左
                    if (RemarkX >= RemarkY)
                    {
                        rypos = rypos - RemarkY;
                    }
                    break;
                case 3://下>上
                    if (RemarkX >= RemarkY)
                    {
                        rxpos = rxpos + RemarkY;
                    }
                    break;
            }
            int mlen = 0;
            double widlen = 0;
            int iWarn = 0;
            double tmpxpos = rxpos;
            double totalwidth = m_dPlaneWidth;
            double totalhei = m_dPlaneHeight;
            // rypos takes the plan height before the aspect fit below changes totalhei.
            rypos += totalhei;
            foreach (Part part in prj.parts)
            {
                // The label length is the name length, plus the digits of the rounded width, plus
                // 5. Example: a 4-character name with width 600 ("600") gives 4 + 3 + 5 = 12, and
                // the longest result over all parts wins.
                if ((part.name.Length + part.width.ToString("0").Length + 5) > mlen)
                {
                    mlen = part.name.Length + part.width.ToString("0").Length + 5;
                }

            }
            widlen = mlen * (cw_param.UnitFontSize);
            // The label width plus a fixed 500 is reserved to the right of the plan.
            totalwidth += widlen +500;       //右边预留图形
            // The smaller scale is raised to the larger so the sheet keeps the DwgX:DwgY ratio.
            // Example: DwgX 400, DwgY 300, width 8000 and height 3000 give fwidth 20 and fheight
            // 10, so totalhei becomes 300 × 20 = 6000.
            double fwidth = (totalwidth) / DwgX;
            double fheight = totalhei / DwgY;
            if (fwidth < fheight)
            {
                totalwidth = DwgX * fheight;
            }
            else
            {
                totalhei = DwgY * fwidth;
            }
            // The sheet is never smaller than DwgX by DwgY.
            if (totalwidth < DwgX)
            {
                totalwidth = DwgX;
            }
            if (totalhei < DwgY)
            {
                totalhei = DwgY;
            }

            iWarn = 0;
            // rxpos starts at the plan's right edge and steps 2 × UnitFontSize for each part wider
            // than 50 whose oldPosZ is below topHeight. The first time it passes rypos the loop
            // stops with iWarn at 1.
            rxpos = tmpxpos + m_dPlaneWidth;
            foreach (Part part in prj.parts)
            {
                if (part.width > 50 && part.oldPosZ < topHeight)
                {
                    rxpos += (cw_param.UnitFontSize * 2);
                    if (rxpos > rypos)
                    {
                        iWarn++;
                        break;
                    }
                }
            }
            // On overflow, another label width is added and the aspect ratio is fitted again.
            // Values only grow here, so the minimums set by the clamp above still hold.
            if (iWarn > 0)
            {
                totalwidth += widlen;       //右边预留图形
                fwidth = (totalwidth) / DwgX ;
                fheight = totalhei / DwgY ;
                if (fwidth < fheight)
                {
                    totalwidth = DwgX * fheight ;
                }
                else
                {
                    totalhei = DwgY * fwidth ;
                }
            }
            // The plan fields now hold the final sheet size rather than the plan extents.
            m_dPlaneWidth = totalwidth;
            m_dPlaneHeight = totalhei;

            // Min corners are stored only for the groups that exist. With neither group present,
            // the bottom fields receive 0.
            if (hasBottomCabinet == true && hasTopCabinet == true)
            {
                m_dMinx_b = min_x_b; m_dMiny_b = min_y_b;
                m_dMinx_t = min_xt; m_dMiny_t = min_yt;
            }
            else if (hasTopCabinet == true)
            {
                m_dMinx_t = min_xt; m_dMiny_t = min_yt;
            }
            else
            {
                m_dMinx_b = min_x_b; m_dMiny_b = min_y_b;
            }


            bool isadd = false;
            // m_AngleList collects distinct rotateZ values within 0.2 degrees, keeping the first
            // value seen. Example: 0, 0.1 and 90 give [0, 90].
            m_AngleList.Clear();
            foreach (Part p in prj.parts)
            {
                isadd = false;
                for (i = 0; i < m_AngleList.Count; i++)
                {
                    double a = m_AngleList[i];
                    if (Math.Abs(p.rotateZ - a) < 0.2)
                    {
                        isadd = true;
                        break;
                    }
                }
                if (!isadd)
                {
                    m_AngleList.Add(p.rotateZ);
                }
            }
            //分排
            bottomNos.Clear();
            topNos.Clear();

            // The bottom group is posZ < topHeight and the top group is posZ >= topHeight, so a
            // part exactly at topHeight is ordered with the top group.
            List<Part> lParts = new List<Part>();
            foreach (Part p in prj.parts)
            {
                if (p.posZ < topHeight)
                {
                    lParts.Add(p);
                }
            }
            // m_cen is the centre of the bottom extents and is set before either group is sorted.
            m_cen.X = (min_x_b + max_xb) / 2;
            m_cen.Y = (min_y_b + max_yb) / 2;
            // i is shared across both groups, so top numbering continues after the bottom group.
            // Example: 3 bottom parts get 1..3 and the first top part gets 4.
            i = 0;
            //底柜
            int fromIndex;
            if (lParts.Count > 0)
            {
                // More than one distinct angle selects ComparePartAngle. A single angle or none
                // selects ComparePartXY.
                if (m_AngleList.Count > 1)
                {
                    lParts.Sort(ComparePartAngle);
                    foreach (Part p in lParts)
                    {
                        i++;
                        p.Index = i;
                        // bottomNos records each part's position in prj.parts, in sorted order.
                        // topNos is built the same way below.
                        fromIndex = prj.parts.IndexOf(p);
                        bottomNos.Add(fromIndex);
                    }
                }
                else
                {
                    lParts.Sort(ComparePartXY);
                    foreach (Part p in lParts)
                    {
                        i++;
                        p.Index = i;
                        fromIndex = prj.parts.IndexOf(p);
                        bottomNos.Add(fromIndex);
                    }
                }
            }
            lParts.Clear();
            foreach (Part p in prj.parts)
            {
                if (p.posZ >= topHeight)
                {
                    lParts.Add(p);
                }
            }
            //吊柜
            if (lParts.Count > 0)
            {
                if (m_AngleList.Count > 1)
                {
                    lParts.Sort(ComparePartAngle);
                    foreach (Part p in lParts)
                    {
                        i++;
                        p.Index = i;

                        fromIndex = prj.parts.IndexOf(p);
                        topNos.Add(fromIndex);
                    }
                }
                else
                {
                    lParts.Sort(ComparePartXY);
                    foreach (Part p in lParts)
                    {
                        i++;
                        p.Index = i;

                        fromIndex = prj.parts.IndexOf(p);
                        topNos.Add(fromIndex);
                    }
                }

            }
        }

        /// <summary>
        /// Orders parts by posX + posY ascending. Example: (100,500) sums to 600 and comes before
        /// (400,300) at 700. Ties compare equal, and List.Sort does not keep the order of equal
        /// items.
        /// </summary>
        private int ComparePartXY(Part p1, Part p2)
        {
            return (p1.posX + p1.posY).CompareTo(p2.posX + p2.posY);
        }

        #endregion 计算长，宽
    }
}
