/*
 * Draws tatami and cabinet parts as 2D CAD entities in an XML output tree. CreateTatamiDoorStruct
 * walks a part tree recursively for the plan view. Each part becomes one of three things: an
 * inserted drawing file found by its name, a block holding its drawn children, or a closed outline
 * built from its profile, polygon or bounding box after being rotated through every ancestor.
 * Door-related parts are forced to red, and swing-door leaves get dashed opening marks.
 * TatamiVerDim handles a single part for the elevation view: it places the part by summing
 * ancestor positions, then writes stacked height and width dimensions, an index bubble and a title
 * to xe_out.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Comm;
using System.Data;
using System.Xml.Linq;
using TorlaVel;
using CommModel;
using PlaneComm;
using static TorlaVel.MathFunc;

namespace SystemCabinet2
{
    public partial class ParseS2V2 : ParseCAD
    {
        #region 平面布置图柜体
        /// <summary>
        /// Recursive: each call writes this part under xe, and its children are written into the
        /// block created here. The color in effect at that point is passed down as the children's
        /// default, though a functor child resets it to cyan and door-like leaves force red.
        /// </summary>
        void CreateTatamiDoorStruct(XElement xe, Part p,string color = "")
        {
            // A functor sitting directly in a tatami returns before anything is written when
            // hasTwoPoints matches its XY footprint against the footprints of the tatami's swing
            // or sliding door entities.
            if (p.parent != null && p.parent.type == "tatami" && p.type == "functor")//榻榻米
            {
                var temp = p.parent.parts.Where(d => d.type == "swingDoorEntity" || d.type == "slidingDoorEntity").ToList();
                if (temp.Count > 0)
                {
                    List<TwoPoint> vs = new List<TwoPoint>();
                    foreach (var item in temp)
                    {
                        // The computed bounds are stored on the clone t, and only its XY rectangle
                        // is kept for the comparison.
                        var t = item.Clone();
                        // GetMinMaxByWDH gives the min and max corner offsets of the rotated box
                        // relative to its position. Adding posX/posY turns them into an XY
                        // rectangle in the same coordinates as the part positions.
                        var tmm = MathFunc.GetMinMaxByWDH(t.width, t.depth, t.height, t.rotateX, t.rotateY, t.rotateZ);
                        t.minx = t.posX + tmm[0].X;
                        t.miny = t.posY + tmm[0].Y;
                        t.maxx = t.posX + tmm[1].X;
                        t.maxy = t.posY + tmm[1].Y;
                        vs.Add(new TwoPoint(t.minx, t.miny, t.maxx, t.maxy));
                    }
                    var mm = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                    TwoPoint tp = new TwoPoint(p.posX + mm[0].X, p.posY + mm[0].Y, p.posX + mm[1].X, p.posY + mm[1].Y);
                    if (hasTwoPoints(vs, tp))
                        return;
                }
            }
            // An empty name falls back to the type, so block names and the "-v" lookup key below
            // are built from the type.
            if (p.name == "")
                p.name = p.type;

            // These assignments override any color passed in by the caller.
            if (p.type == "door_board" || p.type == "door_core" || p.type == "swingDoorEntity" || p.type == "slidingDoorEntity")
                color = "255,0,0"; //如果是门芯板或者门板，就设置成红色线条
            if (p.type == "functor")
                color = "0,255,255";//柜体功能区无图
            XElement xeBlock = null;

            // pmm starts as the corners of the part's width/depth/height box under its own
            // rotation, and the loop then applies each ancestor's rotation, innermost first. The
            // position is rotated the same way, but no ancestor position is added, and the result
            // overwrites p.posX/posY/posZ on the part itself, so the part must only pass through
            // here once.
            var pmm = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
            var pt = new Point3d(p.posX, p.posY, p.posZ);
            var ps = p.parent;
            while (ps != null)
            {
                pmm = MathFunc.GetTransformPoints(pmm, ps.rotateX, ps.rotateY, ps.rotateZ);
                pt = MathFunc.GetTransformPostion(pt.X, pt.Y, pt.Z, ps.rotateX, ps.rotateY, ps.rotateZ);
                ps = ps.parent;
            }
            p.posX = pt.X;
            p.posZ = pt.Z;
            p.posY = pt.Y;

            // The key is the part name plus "-v". When GetDwgFromCode maps it to an existing file,
            // that file is inserted at the part's position instead of drawn geometry, carrying the
            // XY width and height of the rotated bounds.
            var fileName = "";
            fileName = p.name + "-v";
            fileName = GenParam.GetDwgFromCode(fileName);
            if (fileName != "" && File.Exists(fileName))
            {
                // GetMaxMin reduces the corner set to [min, max], so pmm[1] minus pmm[0] is the
                // extent along each axis.
                pmm = Maths.GetMaxMin(pmm);
                CommOutput.AddFile(xe, fileName, CommOutput.ToPoint3dStr(p.posX, p.posY),
                    p.name + "-v", p.name, p.type,pmm[1].X - pmm[0].X, pmm[1].Y - pmm[0].Y, 0);
            }
            else
            {
                // A part with child parts or model planes becomes a block at its position and is
                // drawn only through its children. Parts with neither get their own outline in the
                // final else branch.
                if (p.parts.Count > 0 || p.ms.Count > 0)
                {

                    xeBlock = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posY),"LV-2D");

                    // For a functor, door-like children (swing door entities, door boards, door
                    // cores) take precedence. If any exist, only they are drawn and every other
                    // child and model plane is left out; otherwise all children and planes are
                    // drawn.
                    if (p.type == "functor")//柜体功能区显示，添加门板
                    {
                        var temps = p.parts.Where(d => d.type == "swingDoorEntity" || d.type == "door_board" || d.type == "door_core");
                        if (temps.Count() > 0)
                        {
                            foreach (var item in temps)
                            {
                                CreateTatamiDoorStruct(xeBlock, item,color);
                            }
                        }
                        else
                        {
                            foreach (var item in p.parts)
                            {
                                CreateTatamiDoorStruct(xeBlock, item,color);
                            }
                            foreach (var item in p.ms)
                            {
                                CreateModelPlane(xeBlock, item);
                            }
                        }
                    }
                    else
                    {
                        // A swing leaf gets two red dashed lines forming a V inside its XY bounds.
                        // The apex is the midpoint of one edge and the two ends are the corners of
                        // the opposite edge. Any other leafType or openDirection draws no mark,
                        // and the leaf's children are drawn afterwards in every case.
                        if (p.type == "swingDoorLeafEntity")
                        {
                            pmm = Maths.GetMaxMin(pmm);
                            switch (p.leafType)
                            {
                                case 0:
                                    // Example: bounds (0,0)-(400,20) with direction 4 put the apex
                                    // at (0,10) with lines to (400,20) and (400,0); direction 6
                                    // puts the apex at (400,10) instead.
                                    if (p.openDirection == 4)//从右往左开
                                    {
                                        CommOutput.AddDashedLine(xeBlock, CommOutput.ToPoint3dStr(pmm[0].X, (pmm[1].Y + pmm[0].Y) / 2, 0), CommOutput.ToPoint3dStr(pmm[1].X, pmm[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(xeBlock, CommOutput.ToPoint3dStr(pmm[0].X, (pmm[1].Y + pmm[0].Y) / 2, 0), CommOutput.ToPoint3dStr(pmm[1].X, pmm[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    else if (p.openDirection == 6)//从左往右开
                                    {
                                        CommOutput.AddDashedLine(xeBlock, CommOutput.ToPoint3dStr(pmm[0].X, pmm[1].Y, 0), CommOutput.ToPoint3dStr(pmm[1].X, (pmm[1].Y + pmm[0].Y) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(xeBlock, CommOutput.ToPoint3dStr(pmm[0].X, pmm[0].Y, 0), CommOutput.ToPoint3dStr(pmm[1].X, (pmm[1].Y + pmm[0].Y) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    break;
                                // For leafType 2 the apex sits on a horizontal edge. Direction 8
                                // puts it at (midX, maxY) with lines from both bottom corners;
                                // direction 2 puts it at (midX, minY) with lines from both top
                                // corners.
                                case 2://左右开门
                                    if (p.openDirection == 8) //从上往下开
                                    {
                                        CommOutput.AddDashedLine(xeBlock, CommOutput.ToPoint3dStr(pmm[0].X, pmm[0].Y, 0), CommOutput.ToPoint3dStr((pmm[1].X + pmm[0].X) / 2, pmm[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(xeBlock, CommOutput.ToPoint3dStr(pmm[1].X, pmm[0].Y, 0), CommOutput.ToPoint3dStr((pmm[1].X + pmm[0].X) / 2, pmm[1].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    else if (p.openDirection == 2)  //从下往上开
                                    {
                                        CommOutput.AddDashedLine(xeBlock, CommOutput.ToPoint3dStr(pmm[0].X, pmm[1].Y, 0), CommOutput.ToPoint3dStr((pmm[1].X + pmm[0].X) / 2, pmm[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(xeBlock, CommOutput.ToPoint3dStr(pmm[1].X, pmm[1].Y, 0), CommOutput.ToPoint3dStr((pmm[1].X + pmm[0].X) / 2, pmm[0].Y, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        foreach (var item in p.parts)
                        {
                            CreateTatamiDoorStruct(xeBlock, item,color);
                        }
                        foreach (var item in p.ms)
                        {
                            CreateModelPlane(xeBlock, item);
                        }
                    }
                }
                else
                {
                    // A leaf is outlined from its cross-section profile (bb) if present, otherwise
                    // from its polygon footprint (fb), otherwise from the box corners computed
                    // above.
                    if (IsBelongDoor(p))
                        color = "255,0,0";
                    if (p.bb != null && p.bb.section.Count > 0)
                    {
                        #region
                        List<Point3d> pts3d = new List<Point3d>();
                        // pts starts as the section points; for a mirrored section it is rebuilt
                        // with every X negated.
                        IList<Point2d> pts = p.bb.section.ToList();
                        if (p.bb.isMirror)//镜像中心线
                        {
                            pts.Clear();
                            foreach (var pt2d in p.bb.section)
                            {
                                pts.Add(new Point2d(-pt2d.X, pt2d.Y));
                            }
                        }
                        // Vertical profile: the section lies in XY and is extruded along Z up to
                        // the part height. pts3d holds the bottom ring followed by the top ring in
                        // reverse order, so its first half is always the bottom ring.
                        if (p.bb.isVerticalDir)//垂直方向指示
                        {
                            foreach (var pt2d in pts)
                            {
                                pts3d.Add(new Point3d(pt2d.X, pt2d.Y, 0));
                            }
                            pts = pts.Reverse().ToList();
                            foreach (var pt2d in pts)
                            {
                                pts3d.Add(new Point3d(pt2d.X, pt2d.Y, p.height));
                            }
                            // Shifts each axis so its minimum becomes zero, but only on an axis
                            // whose minimum is negative. For example, a min X of -30 adds 30 to
                            // every X, while a min X of 5 is left unchanged.
                            if (p.bb.isResetEdegs)
                            {
                                var pmms = MathFunc.GetPointsMinMax(pts);
                                double x = -pmms[0].X;
                                double y = -pmms[0].Y;
                                if (pmms[0].X < 0)
                                {
                                    foreach (var item in pts3d)
                                    {
                                        item.X += x;
                                    }
                                }
                                if (pmms[0].Y < 0)
                                {
                                    foreach (var item in pts3d)
                                    {
                                        item.Y += y;
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Otherwise the section lies in the YZ plane and is extruded along X
                            // over the width, toward -width when mirrored and toward +width
                            // otherwise. In both cases the point's Y is the negated original
                            // section X, because the mirrored points were already negated above.
                            if (p.bb.isMirror)
                            {
                                foreach (var pt2d in pts)
                                {
                                    pts3d.Add(new Point3d(0, pt2d.X, pt2d.Y));
                                }
                                pts = pts.Reverse().ToList();
                                foreach (var pt2d in pts)
                                {
                                    pts3d.Add(new Point3d(-p.width, pt2d.X, pt2d.Y));
                                }
                            }
                            else
                            {
                                foreach (var pt2d in pts)
                                {
                                    pts3d.Add(new Point3d(0, -pt2d.X, pt2d.Y));
                                }
                                pts = pts.Reverse().ToList();
                                foreach (var pt2d in pts)
                                {
                                    pts3d.Add(new Point3d(p.width, -pt2d.X, pt2d.Y));
                                }
                            }
                            // The reset here works on (Y, Z) pairs, so the same shift-to-zero rule
                            // applies to Y and Z.
                            List<Point2d> pt2s = new List<Point2d>();
                            foreach (var item in pts3d)
                            {
                                pt2s.Add(new Point2d(item.Y, item.Z));
                            }
                            if (p.bb.isResetEdegs)
                            {
                                var pmms = MathFunc.GetPointsMinMax(pt2s);
                                double y = -pmms[0].X;
                                double z = -pmms[0].Y;
                                if (pmms[0].X < 0)
                                {
                                    foreach (var item in pts3d)
                                    {
                                        item.Y += y;
                                    }
                                }
                                if (pmms[0].Y < 0)
                                {
                                    foreach (var item in pts3d)
                                    {
                                        item.Z += z;
                                    }
                                }
                            }
                        }
                        // The outline is rotated by the part's own rotation and then by each
                        // ancestor's, with no translation, because the block below is placed at
                        // p.posX/posY and the outline stays relative to it.
                        pmm = MathFunc.GetTransformPoints(pts3d, p.rotateX, p.rotateY, p.rotateZ);

                        ps = p.parent;
                        while (ps != null)
                        {
                            pmm = MathFunc.GetTransformPoints(pmm.ToList(), ps.rotateX, ps.rotateY, ps.rotateZ);

                            ps = ps.parent;
                        }

                        // After projection, if the bottom ring (first half) is colinear it would
                        // collapse to a line, so the whole point set is replaced by GetRectangle's
                        // result; otherwise only the bottom ring is kept as the outline.
                        pmm = Maths.GetProjection(pmm);

                        if (Maths.IsPointsColine(pmm.ToList().Where(a => pmm.IndexOf(a) < pmm.Count / 2).ToList()))
                        {
                            pmm = Maths.GetRectangle(pmm);
                        }
                        else
                        {
                            pmm = pmm.Where(a => pmm.IndexOf(a) < pmm.Count / 2).ToList();
                        }
                        // Z is zeroed so the polyline lies flat in the drawing plane.
                        for (int i = 0; i < pmm.Count; i++)
                        {
                            pmm[i].Z = 0;
                        }
                        #endregion
                    }
                    else if (p.fb != null && p.fb.pts.Count > 0)
                    {
                        // The fb points are extruded from 0 to the part height with the top ring
                        // reversed, the same layout as the profile case, then rotated and
                        // projected the same way.
                        var pts = PointDef.CalcPoint3ds(p.fb.pts);//鞋柜等特殊部分报错
                        List<Point3d> pts3d = new List<Point3d>();
                        foreach (var item in pts)
                        {
                            pts3d.Add(new Point3d(item.X, item.Y, 0));
                        }
                        foreach (var item in pts.Reverse())
                        {
                            pts3d.Add(new Point3d(item.X, item.Y, p.height));

                        }
                        pmm = MathFunc.GetTransformPoints(pts3d, p.rotateX, p.rotateY, p.rotateZ);
                        ps = p.parent;
                        while (ps != null)
                        {
                            pmm = MathFunc.GetTransformPoints(pmm.ToList(), ps.rotateX, ps.rotateY, ps.rotateZ);
                            ps = ps.parent;
                        }
                        pmm = Maths.GetProjection(pmm);
                        if (Maths.IsPointsColine(pmm.ToList().Where(a => pmm.IndexOf(a) < pmm.Count / 2).ToList()))
                        {
                            pmm = Maths.GetRectangle(pmm);
                            for (int i = 0; i < pmm.Count; i++)
                            {
                                pmm[i].Z = 0;
                            }
                        }
                        else
                        {
                            pmm = pmm.Where(a => pmm.IndexOf(a) < pmm.Count / 2).ToList();
                            // When the ring is kept, each point takes the Z of the matching
                            // computed source point instead of 0, indexing the first pts.Count
                            // entries.
                            for (int i = 0; i < pts.Count; i++)
                            {
                                pmm[i].Z = pts[i].Z;
                            }
                        }
                    }
                    else
                    {
                        // With no profile or polygon, the rotated box corners from above are
                        // projected and reduced to a rectangle.
                        pmm = Maths.GetProjection(pmm);
                        pmm = Maths.GetRectangle(pmm);
                        for (int i = 0; i < pmm.Count; i++)
                        {
                            pmm[i].Z = 0;
                        }
                    }

                    // A leaf therefore produces one block at its position containing one closed
                    // polyline in the chosen color.
                    xeBlock = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posY),"LV-2D");
                    CommOutput.AddPolyline(xeBlock, CommOutput.ToPoint3dListStr(pmm), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0), p.name, p.type, color, "LV-2D", 50);

                }
            }
        }
        #endregion

        #region 柜体立面图
        /// <summary>
        /// Builds the elevation dimensions for one part. Horizontal positions come from X and
        /// vertical positions from Z, which becomes the drawing Y.
        /// </summary>
        private void TatamiVerDim(Part p)
        {
            var vs = new List<DimLevelDef>();
            var vsv = new List<DimLevelDef>();
            var vsh = new List<DimLevelDef>();
            Point3d p1, p2;
            // Ancestor positions are added to the clone tempp while the box corners are rotated by
            // each ancestor, so tempp ends with the X/Z bounds used for every dimension below.
            var tempp = p.Clone();
            var pt = tempp.parent;
            var pmm = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
            while (pt != null)
            {
                pmm = MathFunc.GetTransformPoints(pmm, pt.rotateX, pt.rotateY, pt.rotateZ);
                tempp.posX += pt.posX;
                tempp.posY += pt.posY;
                tempp.posZ += pt.posZ;
                pt = pt.parent;
            }
            pmm = Maths.GetMaxMin(pmm);
            tempp.minx = tempp.posX + pmm[0].X;
            tempp.maxx = tempp.posX + pmm[1].X;
            tempp.minz = tempp.posZ + pmm[0].Z;
            tempp.maxz = tempp.posZ + pmm[1].Z;
            var ptss = new List<Part>();
            var pths = new List<Part>();
            var ptvs = new List<Part>();
            // GetTatamiVerHorBoard fills the three lists from tempp. ptvs drives the vertical
            // dimensions and ptss the horizontal gaps.
            GetTatamiVerHorBoard(tempp, ptss, pths, ptvs);
            double dist;
            Point3d pm;
            #region 垂直部分绘制
            if (ptvs.Count > 0)
            {
                // Each ptvs item adds one dimension along the left edge, spanning its minz to
                // maxz.
                foreach (var item in ptvs)
                {
                    p1 = new Point3d(tempp.minx, item.minz, 0);
                    p2 = new Point3d(tempp.minx, item.maxz, 0);
                    new DimLevelDef(p1, p2).AddListEx(vsv);
                }
            }
            #endregion
            #region 横向尺寸绘制
            if (ptss.Count > 0)
            {
                // Sorted by minx, the items split the width into gaps: left edge to the first
                // item, each item's maxx to the next item's minx, and the last item to the right
                // edge. Example: a width of 0-1200 with one item at 582-600 gives 582 and 600.
                // Gaps of 0.1 or less, including overlaps, are skipped.
                ptss.Sort((a, b) => { return a.minx.CompareTo(b.minx); });
                p1 = new Point3d(tempp.minx, 0, 0);
                p2 = new Point3d(tempp.maxx, 0, 0);
                foreach (var item in ptss)
                {
                    p2.X = item.minx;
                    if (p2.X - p1.X > 0.1)
                    {
                        new DimLevelDef(p1, p2, p2.X - p1.X, 0, true).AddListEx(vs);
                    }
                    p1.X = item.maxx;
                    p2.X = tempp.maxx;
                }
                if (p2.X - p1.X > 0.1)
                {
                    new DimLevelDef(p1, p2, p2.X - p1.X, 0, true).AddListEx(vs);
                }
            }
            else //门板直接成一条线
            {
                p1 = new Point3d(tempp.minx, 0, 0);
                p2 = new Point3d(tempp.maxx, 0, 0);
                new DimLevelDef(p1, p2, tempp.maxx - tempp.minx, 0, true).AddListEx(vs);
            }
            // Pieces of length 18 (±0.1) or about zero are dropped. The rest are moved to the top
            // edge at maxz, then the overall width is added as its own dimension.
            foreach (var item in vs)
            {
                if (Math.Abs(item.Length - 18) < 0.1 || Math.Abs(item.Length) < 0.1)
                    continue;
                item.StartPoint.Y = tempp.maxz;
                item.EndPoint.Y = tempp.maxz;
                item.AddListEx(vsh);
            }
            p1 = new Point3d(tempp.minx, tempp.maxz, 0);
            p2 = new Point3d(tempp.maxx, tempp.maxz, 0);
            new DimLevelDef(p1, p2).AddListEx(vsh);
            #endregion
            #region 整体竖直方向总长度
            p1 = new Point3d(tempp.minx, tempp.minz, 0);
            p2 = new Point3d(tempp.minx, tempp.maxz, 0);
            new DimLevelDef(p1, p2).AddListEx(vsv);
            #endregion
            // SetDimLevel assigns each dimension a Level, and each level moves the dimension line
            // a further dist out from a base offset of 150. For example, a vertical dimension
            // starting at X=0 with Level 2 has its line at 0-150-300 = -450.
            dist = 150;
            #region 竖直
            if (vsv.Count > 0)
            {
                DimLevelDef.SetDimLevel(vsv);
                foreach (var item in vsv)
                {
                    pm = new Point3d(item.StartPoint.X - 150 - dist * item.Level, item.StartPoint.Y, 0);
                    // The label is the length rounded to a whole number.
                    CommOutput.AddDim(xe_out, Math.Round(item.Length, 0).ToString(), CommOutput.ToPoint3dStr(item.StartPoint),
                        CommOutput.ToPoint3dStr(item.EndPoint),
                    CommOutput.ToPoint3dStr(pm), "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            #endregion
            #region 水平
            if (vsh.Count > 0)
            {
                DimLevelDef.SetDimLevel(vsh);
                foreach (var item in vsh)
                {
                    // Horizontal dimensions step upward from the top edge by the same 150 base
                    // plus 150 per level.
                    pm = new Point3d(item.StartPoint.X, item.StartPoint.Y + 150 + dist * item.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(item.Length, 0).ToString(), CommOutput.ToPoint3dStr(item.StartPoint),
                        CommOutput.ToPoint3dStr(item.EndPoint),
                    CommOutput.ToPoint3dStr(pm), "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            #endregion
            // The part's Index is written 350 left of the centre and 200 below minz, with a circle
            // sized 60 drawn at the same point, and the title is placed 450 further right on the
            // same line.
            CommOutput.AddTextC(xe_out, tempp.Index.ToString(), "0,0,0",
                "三维家文字", 80, 0,
                CommOutput.ToPoint3dStr((tempp.maxx + tempp.minx) / 2 - 350, tempp.minz - 200), "", "", "", "LV-2D");
            CommOutput.AddCircle(xe_out, "0,0,0", 60 ,
                 CommOutput.ToPoint3dStr((tempp.maxx + tempp.minx) / 2 - 350, tempp.minz - 200), "", "", "", "LV-2D");
            CommOutput.AddTextC(xe_out, "柜体立面图", "",
               "三维家文字", 100, 0,
               CommOutput.ToPoint3dStr((tempp.maxx + tempp.minx) / 2 + 100, tempp.minz - 200), "", "", "", "LV-2D");
        }
        #endregion
    }
}
