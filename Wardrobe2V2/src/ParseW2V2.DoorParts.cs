/*
 * Walks a part tree and writes a flat X/Z elevation drawing into an XML element. The drawing is
 * made of blocks, outline polylines, dashed opening lines on swing-door leaves, name labels and
 * external drawing files. Along the way it appends dimension definitions to the shared dims_Left,
 * dims_Top and dims_Bottom lists. Children covered by swing doors are skipped, and so are units
 * that sit under frames with sliding doors. Each drawn child has its position rewritten in place
 * to its ancestor-rotated value. Nested parts are handled by recursion into CreatePartVerWithDoor,
 * and attached models through CreateModelVer, with each child's new block as the target.
 */
using Comm;
using CommModel;
using TorlaVel;
using PlaneComm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// Draws the children of part into xe. Before drawing, it rotates each child's
        /// posX/posY/posZ through every ancestor's rotation and writes the result back onto the
        /// child, so running it twice on the same tree would apply the rotations twice.
        /// </summary>
        private void CreatePartVerWithDoor(XElement xe, Part part)
        {
            XElement blockEle = null;
            // X/Z rectangles of swing-door entities. Any later child whose own rectangle passes
            // hasTwoPoints against this list is not drawn.
            List<TwoPoint> rects = new List<TwoPoint>();
            if (part.type == "frame" || part.type == "unit")
            {
                // For a unit whose parent or oldParent is a frame, the door rectangles come from
                // that frame's children. The parent is taken when it is a frame; otherwise
                // oldParent is used.
                if (part.type == "unit" && (part.parent != null && part.parent.type == "frame" || part.oldParent != null && part.oldParent.type == "frame"))
                {
                    foreach (Part d in ((Part)(part.parent != null && part.parent.type == "frame" ? part.parent : part.oldParent)).parts.Where(pa => pa.type == "swingDoorEntity").ToList())
                    {
                        Part dd = d.Clone();
                        // Each rectangle is the rotated extent offset by the door's position. For
                        // example, posX 100 with X extents 0 and 450 gives minx 100 and maxx 550.
                        IList<Point3d> minMax = MathFunc.GetMinMaxByWDH(dd.width, dd.depth, dd.height, dd.rotateX, dd.rotateY, dd.rotateZ);
                        dd.minx = dd.posX + minMax[0].X;
                        dd.maxx = dd.posX + minMax[1].X;
                        dd.minz = dd.posZ + minMax[0].Z;
                        dd.maxz = dd.posZ + minMax[1].Z;
                        rects.Add(new TwoPoint(dd.minx, dd.minz, dd.maxx, dd.maxz, 0));
                    }
                }
                else
                {
                    // For frames, and for units not under a frame, the doors are the part's own
                    // direct swingDoorEntity children.
                    foreach (Part d in part.parts.Where(pa => pa.type == "swingDoorEntity").ToList())
                    {
                        Part dd = d.Clone();
                        List<Part> opens = dd.parts.Where(pa => pa.type == "swingDoorLeafEntity").ToList();
                        IList<Point3d> minMax = MathFunc.GetMinMaxByWDH(dd.width, dd.depth, dd.height, dd.rotateX, dd.rotateY, dd.rotateZ);
                        dd.minx = dd.posX + minMax[0].X;
                        dd.maxx = dd.posX + minMax[1].X;
                        dd.minz = dd.posZ + minMax[0].Z;
                        dd.maxz = dd.posZ + minMax[1].Z;
                        rects.Add(new TwoPoint(dd.minx, dd.minz, dd.maxx, dd.maxz, 0));
                    }
                }
            }
            string fillColor = "";
            bool hasDoor = false;
            int slidingCount = 0;
            if (part.type == "functor")
            {
                // A functor with at least one door_board or swingDoorEntity child switches to
                // door-only mode. In that mode only those children are drawn, filled "255,0,0".
                int doorCount = part.parts.Where(p => p.type == "door_board" || p.type == "swingDoorEntity").ToList().Count;
                if (doorCount > 0)
                {
                    hasDoor = true;
                }
            }
            foreach (Part p in part.parts)
            {
                // A unit whose old parent frame holds any sliding door is skipped entirely.
                if (p.type == "unit" && p.oldParent != null && p.oldParent.type == "frame")
                {
                    if (((Part)p.oldParent).parts.Where(pa => pa.type == "slidingDoorEntity").Count() > 0)
                    {
                        continue;
                    }
                }
                // Likewise, while drawing a frame that holds a sliding door, none of its unit
                // children are drawn.
                if (part.type == "frame" && p.type == "unit")
                {
                    if (part.parts.Where(pa => pa.type == "slidingDoorEntity").Count() > 0)
                    {
                        continue;
                    }
                }
                if (part.type == "frame" || part.type == "unit")
                {
                    if (part.type == "unit" && (part.parent != null && part.parent.type == "frame" || part.oldParent != null && part.oldParent.type == "frame"))
                    {
                        IList<Point3d> minm = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                        if (rects.Count > 0)
                        {
                            // The unit's own posX/posZ is added here so the child rectangle lines
                            // up with the door rectangles, which were taken from positions of the
                            // frame's children.
                            TwoPoint hisp = new TwoPoint(p.posX + minm[0].X + part.posX, p.posZ + minm[0].Z + part.posZ, p.posX + minm[1].X + part.posX, p.posZ + minm[1].Z + part.posZ, 0);
                            if (hasTwoPoints(rects, hisp))
                            {
                                continue;
                            }
                        }
                    }
                    else if (rects.Count > 0 && p.type != "swingDoorEntity")
                    {
                        IList<Point3d> minm = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                        TwoPoint hisp = new TwoPoint(p.posX + minm[0].X, p.posZ + minm[0].Z, p.posX + minm[1].X, p.posZ + minm[1].Z, 0);
                        if (hasTwoPoints(rects, hisp))
                        {
                            continue;
                        }
                    }
                }
                // The colour is reset per child so a previous child's fill does not carry over.
                fillColor = "";
                // Starts from the child's own rotated corner points, then applies each ancestor's
                // rotation in turn, from nearest to root, to both the corners and the position.
                IList<Point3d> minMax2 = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                Point3d pos = new Point3d(p.posX, p.posY, p.posZ);
                Entity bparent = p.parent;
                while (bparent != null)
                {
                    minMax2 = MathFunc.GetTransformPoints(minMax2, bparent.rotateX, bparent.rotateY, bparent.rotateZ);
                    pos = MathFunc.GetTransformPostion(pos.X, pos.Y, pos.Z, bparent.rotateX, bparent.rotateY, bparent.rotateZ);
                    bparent = bparent.parent;
                }
                // The rotated position replaces the child's stored position. Every later use of
                // p.posX/p.posZ, including the block insertion points, sees the rotated value.
                p.posX = pos.X;
                p.posZ = pos.Z;
                p.posY = pos.Y;
                // Parts belonging to a functor get fill "0,255,255", unless a later rule overrides
                // it.
                if (IsBelongFunctor(p))
                {
                    fillColor = "0,255,255";
                }
                if (hasDoor)
                {
                    if (p.type == "door_board" || p.type == "swingDoorEntity")
                    {
                        fillColor = "255,0,0";
                    }
                    else
                    {
                        // In door-only mode, non-door children are dropped here, before any block
                        // is written.
                        continue;
                    }
                }
                // An empty name falls back to the type, so the lookup key and block names are
                // never empty.
                if (p.name == "")
                {
                    p.name = p.type;
                }
                string blkPath = "";
                // The lookup key is name + "-v". When GenParam maps it to an existing file, that
                // file is inserted at the child's X/Z position, sized to its X and Z extent, and
                // nothing else is drawn for the child. No dimensions are added and there is no
                // recursion.
                blkPath = p.name + "-v";
                blkPath = GenParam.GetDwgFromCode(blkPath);
                if (blkPath != "" && File.Exists(blkPath))
                {
                    minMax2 = Maths.GetMaxMin(minMax2);
                    CommOutput.AddFile(xe, blkPath, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), p.name + "-v", p.name, p.type, minMax2[1].X - minMax2[0].X, minMax2[1].Z - minMax2[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                }
                else if (p.parent == null || p.parent.type != "garnish" && p.parent.type != "knob")
                {
                    // Names containing either listed fragment are skipped, except for units.
                    if (p.name.Contains("背板") || p.name.Contains("背拉条"))
                    {
                        if (p.type != "unit")
                        {
                            continue;
                        }
                    }
                    // Rails inside a sliding-door entity are not drawn.
                    if (part.type == "slidingDoorEntity" && (p.type == "UpRail" || p.type == "DownRail"))
                    {
                        continue;
                    }
                    else if (part.type == "slidingDoorEntity" && p.type == "slidingDoorLeafEntity")
                    {
                        // A sliding leaf adds a left height dimension and then falls through to
                        // the later checks. Its absolute position is found on a clone by summing
                        // ancestor positions, which is translation only, so p itself is left
                        // unchanged.
                        slidingCount++;
                        Entity pp = p.parent;
                        Part pap = p.Clone();
                        while (pp != null)
                        {
                            pap.posX = pp.posX + pap.posX;
                            pap.posY = pp.posY + pap.posY;
                            pap.posZ = pp.posZ + pap.posZ;
                            pp = pp.parent;
                        }
                        // GetMaxMin is indexed as [0] = minimum corner and [1] = maximum corner
                        // here and below.
                        minMax2 = Maths.GetMaxMin(minMax2);
                        Point3d pts = new Point3d(0, pap.posZ + minMax2[0].Z, 0);
                        Point3d dis = new Point3d(0, pap.posZ + minMax2[1].Z, 0);
                        DimLevelDef dld = new DimLevelDef(pts, dis, minMax2[1].Z - minMax2[0].Z, 0);
                        dld.AddList(dims_Left);
                    }
                    // Swing-door leaves are drawn as a red rectangle inside their own block, with
                    // dashed opening marks chosen by leafType and openDirection.
                    if (p.type == "swingDoorLeafEntity")
                    {
                        fillColor = "255,0,0";
                        // Leaves inside a functor get no dimensions.
                        if (!IsBelongFunctor(p))
                        {
                            Entity pp = p.parent;
                            Part pap = p.Clone();
                            while (pp != null)
                            {
                                pap.posX = pp.posX + pap.posX;
                                pap.posY = pp.posY + pap.posY;
                                pap.posZ = pp.posZ + pap.posZ;
                                pp = pp.parent;
                            }
                            minMax2 = Maths.GetMaxMin(minMax2);
                            Point3d pts = new Point3d(0, pap.posZ + minMax2[0].Z, 0);
                            Point3d dis = new Point3d(0, pap.posZ + minMax2[1].Z, 0);
                            DimLevelDef dld = new DimLevelDef(pts, dis, minMax2[1].Z - minMax2[0].Z, 0);
                            // The left height dimension is added only when the height is not
                            // within 0.1 of 18 and rotateZ is below 5. For example, a height of
                            // 18.05 is skipped and a height of 720 is added.
                            if (Math.Abs(minMax2[1].Z - minMax2[0].Z - 18) > 0.1 && pap.rotateZ < 5)
                            {
                                dld.AddList(dims_Left);
                            }
                            pts = new Point3d(pap.posX + minMax2[0].X, 0, 0);
                            dis = new Point3d(pap.posX + minMax2[1].X, 0, 0);
                            dld = new DimLevelDef(pts, dis, minMax2[1].X - minMax2[0].X, 0, true);
                            // The width dimension follows the same 0.1-of-18 rule. It goes to
                            // dims_Top when the accumulated posZ is above topHeight, and otherwise
                            // to dims_Bottom.
                            if (Math.Abs(minMax2[1].X - minMax2[0].X - 18) > 0.1)
                            {
                                if (pap.posZ > this.topHeight)
                                {
                                    dld.AddListEx(dims_Top);
                                }
                                else
                                {
                                    dld.AddListEx(dims_Bottom);
                                }
                            }
                        }
                        // The block sits at the child's rotated X/Z position. The outline inside
                        // it uses the local extent corners, with layer priority 50.
                        blockEle = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                        minMax2 = Maths.GetMaxMin(minMax2);
                        IList<Point2d> edges = new List<Point2d>();
                        edges.Add(new Point2d(minMax2[0].X, minMax2[0].Z));
                        edges.Add(new Point2d(minMax2[1].X, minMax2[0].Z));
                        edges.Add(new Point2d(minMax2[1].X, minMax2[1].Z));
                        edges.Add(new Point2d(minMax2[0].X, minMax2[1].Z));
                        CommOutput.AddPolyline(blockEle, CommOutput.ToPoint2dListStr(edges), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p.name, p.type, fillColor, "LV-2D", 50);
                        // Guards the [1] index before the opening marks are drawn.
                        if (minMax2.Count > 1)
                        {
                            // Only leafType 0 and 2 draw marks, and only for the listed
                            // openDirection values. Any other combination leaves just the outline.
                            switch (p.leafType)
                            {
                                case 0:
                                    // For openDirection 4, both lines start on the left edge at Z
                                    // = (maxZ - minZ) / 2 and run to the right edge's top and to Z
                                    // 0. For a span of 0..2000, the apex is at Z 1000.
                                    if (p.openDirection == 4)
                                    {
                                        CommOutput.AddDashedLine(blockEle, CommOutput.ToPoint3dStr(minMax2[0].X, (minMax2[1].Z - minMax2[0].Z) / 2, 0), CommOutput.ToPoint3dStr(minMax2[1].X, minMax2[1].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(blockEle, CommOutput.ToPoint3dStr(minMax2[0].X, (minMax2[1].Z - minMax2[0].Z) / 2, 0), CommOutput.ToPoint3dStr(minMax2[1].X, 0, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    else if (p.openDirection == 6)
                                    {
                                        // For openDirection 6, the apex is mirrored: both lines
                                        // end on the right edge at half the Z span, coming from
                                        // the left top and from Z 0.
                                        CommOutput.AddDashedLine(blockEle, CommOutput.ToPoint3dStr(minMax2[0].X, minMax2[1].Z, 0), CommOutput.ToPoint3dStr(minMax2[1].X, (minMax2[1].Z - minMax2[0].Z) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(blockEle, CommOutput.ToPoint3dStr(minMax2[0].X, 0, 0), CommOutput.ToPoint3dStr(minMax2[1].X, (minMax2[1].Z - minMax2[0].Z) / 2, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    break;
                                case 2:
                                    if (p.openDirection == 8)
                                    {
                                        // For leafType 2 with openDirection 8, lines run from both
                                        // bottom corners to X = (maxX - minX) / 2 at the top. For
                                        // an X span of 0..600, they meet at X 300.
                                        CommOutput.AddDashedLine(blockEle, CommOutput.ToPoint3dStr(minMax2[0].X, minMax2[0].Z, 0), CommOutput.ToPoint3dStr((minMax2[1].X - minMax2[0].X) / 2, minMax2[1].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(blockEle, CommOutput.ToPoint3dStr(minMax2[1].X, minMax2[0].Z, 0), CommOutput.ToPoint3dStr((minMax2[1].X - minMax2[0].X) / 2, minMax2[1].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    else if (p.openDirection == 2)
                                    {
                                        // For openDirection 2, they run from both top corners down
                                        // to the same half-span X at the bottom.
                                        CommOutput.AddDashedLine(blockEle, CommOutput.ToPoint3dStr(minMax2[0].X, minMax2[1].Z, 0), CommOutput.ToPoint3dStr((minMax2[1].X - minMax2[0].X) / 2, minMax2[0].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                        CommOutput.AddDashedLine(blockEle, CommOutput.ToPoint3dStr(minMax2[1].X, minMax2[1].Z, 0), CommOutput.ToPoint3dStr((minMax2[1].X - minMax2[0].X) / 2, minMax2[0].Z, 0), cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0), "", "", "255,0,0", "LV-2D");
                                    }
                                    break;
                            }
                        }
                    }
                    // A name label is added only for functor children whose name contains none of
                    // the listed fragments, and only when the part being drawn is not itself a
                    // functor.
                    if (p.type == "functor" && !p.name.Contains("层板") && !p.name.Contains("衣杆") && !p.name.Contains("衣通") && !p.name.Contains("左转角板") && !p.name.Contains("倒角") && !p.name.Contains("立板") && !p.name.Contains("中竖板") && !p.name.Contains("隔板") && part.type != "functor")
                    {
                        // Labels taller than 60 are centred in the part. Lower parts get the label
                        // 40 below posZ. For example, posX 0, posZ 1000, width 600, height 400
                        // puts the label at (300, 1200).
                        if (p.height > 60)
                        {
                            CommOutput.AddTextC(xe, p.name, "", "三维家文字", 40, 0, CommOutput.ToPoint3dStr(p.posX + p.width / 2, p.posZ + p.height / 2, 0), "", "", "", "LV-2D");
                        }
                        else
                        {
                            CommOutput.AddTextC(xe, p.name, "", "三维家文字", 40, 0, CommOutput.ToPoint3dStr(p.posX + p.width / 2, p.posZ - 40, 0), "", "", "", "LV-2D");
                        }
                    }
                    // Frames, units and sliding-door entities each get a width dimension, a block,
                    // and recursion into their contents.
                    if (p.type == "frame" || p.type == "unit" || p.type == "slidingDoorEntity")
                    {
                        Entity pp = p.parent;
                        Part pap = p.Clone();
                        while (pp != null)
                        {
                            pap.posX = pp.posX + pap.posX;
                            pap.posY = pp.posY + pap.posY;
                            pap.posZ = pp.posZ + pap.posZ;
                            pp = pp.parent;
                        }
                        minMax2 = Maths.GetMaxMin(minMax2);
                        Point3d pts = new Point3d(0, pap.posZ + minMax2[0].Z, 0);
                        Point3d dis = new Point3d(0, pap.posZ + minMax2[1].Z, 0);
                        DimLevelDef dld = new DimLevelDef(pts, dis, minMax2[1].Z - minMax2[0].Z, 0);
                        Point3d psss = new Point3d(pap.posX + minMax2[0].X, 0, 0);
                        dis = new Point3d(pap.posX + minMax2[1].X, 0, 0);
                        // Only this width dimension is registered. Widths within 0.1 of 18 are
                        // skipped, and the top or bottom list is chosen by comparing the summed
                        // posZ with topHeight.
                        dld = new DimLevelDef(psss, dis, minMax2[1].X - minMax2[0].X, 0, true);
                        if (pap.posZ > this.topHeight)
                        {
                            if (Math.Abs(minMax2[1].X - minMax2[0].X - 18) > 0.1)
                            {
                                dld.AddListEx(dims_Top);
                            }
                        }
                        else
                        {
                            if (Math.Abs(minMax2[1].X - minMax2[0].X - 18) > 0.1)
                            {
                                dld.AddListEx(dims_Bottom);
                            }
                        }
                        // Below the root, the block is attached to xe.Parent, one level up, at the
                        // child's position plus its parent's position, so it sits beside the
                        // current block rather than inside it. At root level, it goes into xe at
                        // the child's own position.
                        if (p.parent != null && part.type != "root")
                        {
                            pap = p.Clone();
                            pap.posX = p.parent.posX + p.posX;
                            pap.posY = p.parent.posY + p.posY;
                            pap.posZ = p.parent.posZ + p.posZ;
                            blockEle = CommOutput.AddBlock(xe.Parent, p.name, p.type, 0, CommOutput.ToPoint3dStr(pap.posX, pap.posZ, 0), "LV-2D");
                        }
                        else
                        {
                            blockEle = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                        }
                        // Units also get a nested sub-block holding their outline rectangle in the
                        // current fill colour.
                        if (p.type == "unit")
                        {
                            XElement subBlockEle = CommOutput.AddBlock(blockEle, p.name, p.type, 0, "", "LV-2D");
                            IList<Point2d> edges = new List<Point2d>();
                            edges.Add(new Point2d(minMax2[0].X, minMax2[0].Z));
                            edges.Add(new Point2d(minMax2[1].X, minMax2[0].Z));
                            edges.Add(new Point2d(minMax2[1].X, minMax2[1].Z));
                            edges.Add(new Point2d(minMax2[0].X, minMax2[1].Z));
                            CommOutput.AddPolyline(subBlockEle, CommOutput.ToPoint2dListStr(edges), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p.name, p.type, fillColor, "LV-2D", 50);
                        }
                        // Recursion draws the child's own children into the new block. Its models
                        // are drawn there too via CreateModelVer.
                        if (p.parts.Count > 0)
                        {
                            CreatePartVerWithDoor(blockEle, p);
                        }
                        if (p.ms.Count > 0)
                        {
                            foreach (Model m in p.ms)
                            {
                                CreateModelVer(blockEle, m);
                            }
                        }
                    }
                    else if ((p.parts.Count > 0 || p.ms.Count > 0))
                    {
                        // Swing leaves do not get a new block here. blockEle still points at the
                        // leaf block made above, so the leaf's contents land inside its outline
                        // block.
                        if (p.type != "swingDoorLeafEntity")
                        {
                            blockEle = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                        }
                        if (p.parts.Count > 0)
                        {
                            CreatePartVerWithDoor(blockEle, p);
                        }
                        if (p.ms.Count > 0)
                        {
                            foreach (Model m in p.ms)
                            {
                                CreateModelVer(blockEle, m);
                            }
                        }
                    }
                    else
                    {
                        // Leaf parts get a single outline taken from the bb profile, then the fb
                        // points, and finally the plain bounding rectangle. Door members are
                        // filled "255,0,0".
                        if (IsBelongDoor(p))
                        {
                            fillColor = "255,0,0";
                        }
                        if (p.bb != null && p.bb.section.Count > 0)
                        {
                            List<Point3d> sectionPts = new List<Point3d>();
                            IList<Point2d> section = p.bb.section.ToList();
                            // Mirroring negates each profile X before extrusion.
                            if (p.bb.isMirror)
                            {
                                section.Clear();
                                foreach (Point2d pt in p.bb.section)
                                {
                                    section.Add(new Point2d(-pt.X, pt.Y));
                                }
                            }
                            // For a vertical profile, the points are placed at Z 0 and then
                            // repeated in reverse order at Z = height. This makes a closed ring of
                            // 2n points whose first n points are the bottom copy.
                            if (p.bb.isVerticalDir)
                            {
                                foreach (Point2d pt in section)
                                {
                                    sectionPts.Add(new Point3d(pt.X, pt.Y, 0));
                                }
                                section = section.Reverse().ToList();
                                foreach (Point2d pt in section)
                                {
                                    sectionPts.Add(new Point3d(pt.X, pt.Y, p.height));
                                }
                                // Reset shifts the ring so its minimum X and Y are not negative.
                                // For example, a minimum X of -5 moves every X by +5, while an
                                // already non-negative axis is left alone.
                                if (p.bb.isResetEdegs)
                                {
                                    IList<Point2d> minmax = MathFunc.GetPointsMinMax(section);
                                    double deltax = -minmax[0].X;
                                    double deltaz = -minmax[0].Y;
                                    if (minmax[0].X < 0)
                                    {
                                        foreach (Point3d pt in sectionPts)
                                        {
                                            pt.X += deltax;
                                        }
                                    }
                                    if (minmax[0].Y < 0)
                                    {
                                        foreach (Point3d pt in sectionPts)
                                        {
                                            pt.Y += deltaz;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For other profiles, the profile lies in Y/Z and is copied at X 0
                                // and at X -width when mirrored, or at X +width otherwise. The
                                // second copy is again reversed to close the ring.
                                if (p.bb.isMirror)
                                {
                                    foreach (Point2d pt in section)
                                    {
                                        sectionPts.Add(new Point3d(0, pt.X, pt.Y));
                                    }
                                    section = section.Reverse().ToList();
                                    foreach (Point2d pt in section)
                                    {
                                        sectionPts.Add(new Point3d(-p.width, pt.X, pt.Y));
                                    }
                                }
                                else
                                {
                                    foreach (Point2d pt in section)
                                    {
                                        sectionPts.Add(new Point3d(0, -pt.X, pt.Y));
                                    }
                                    section = section.Reverse().ToList();
                                    foreach (Point2d pt in section)
                                    {
                                        sectionPts.Add(new Point3d(p.width, -pt.X, pt.Y));
                                    }
                                }
                                // The reset check uses each point's Y/Z pair, since that is the
                                // plane the profile occupies here.
                                List<Point2d> spps = new List<Point2d>();
                                foreach (Point3d pt in sectionPts)
                                {
                                    spps.Add(new Point2d(pt.Y, pt.Z));
                                }
                                if (p.bb.isResetEdegs)
                                {
                                    IList<Point2d> minmax = MathFunc.GetPointsMinMax(spps);
                                    double deltax = -minmax[0].X;
                                    double deltaz = -minmax[0].Y;
                                    if (minmax[0].X < 0)
                                    {
                                        foreach (Point3d pt in sectionPts)
                                        {
                                            pt.Y += deltax;
                                        }
                                    }
                                    if (minmax[0].Y < 0)
                                    {
                                        foreach (Point3d pt in sectionPts)
                                        {
                                            pt.Z += deltaz;
                                        }
                                    }
                                }
                            }
                            // The ring is rotated by the part's own rotation, then by every
                            // ancestor's, and projected onto the xz plane.
                            minMax2 = MathFunc.GetTransformPoints(sectionPts, p.rotateX, p.rotateY, p.rotateZ);
                            Entity pp = p.parent;
                            while (pp != null)
                            {
                                minMax2 = MathFunc.GetTransformPoints(minMax2.ToList(), pp.rotateX, pp.rotateY, pp.rotateZ);
                                pp = pp.parent;
                            }
                            minMax2 = Maths.GetProjection(minMax2, "xz");
                            // The first half of the points is the first profile copy. If that half
                            // is collinear, the profile is seen edge-on and the rectangle around
                            // all points is used. Otherwise the first half itself is the outline.
                            if (Maths.IsPointsColine(minMax2.ToList().Where(a => minMax2.IndexOf(a) < minMax2.Count / 2).ToList()))
                            {
                                minMax2 = Maths.GetRectangle(minMax2);
                            }
                            else
                            {
                                minMax2 = minMax2.ToList().Where(a => minMax2.IndexOf(a) < minMax2.Count / 2).ToList();
                            }
                            // Z is cleared on every outline point before output.
                            for (int i = 0; i < minMax2.Count; i++)
                            {
                                minMax2[i].Z = 0;
                            }
                        }
                        else if (p.fb != null && p.fb.pts.Count > 0)
                        {
                            // fb points are extruded the same way: the original ring at Z 0, then
                            // reversed at Z = height, giving 2n points.
                            IList<Point3d> orginSections = PointDef.CalcPoint3ds(p.fb.pts);
                            List<Point3d> sectionPts = new List<Point3d>();
                            foreach (Point3d pt in orginSections)
                            {
                                sectionPts.Add(new Point3d(pt.X, pt.Y, 0));
                            }
                            foreach (Point3d pt in orginSections.Reverse())
                            {
                                sectionPts.Add(new Point3d(pt.X, pt.Y, p.height));
                            }
                            minMax2 = MathFunc.GetTransformPoints(sectionPts, p.rotateX, p.rotateY, p.rotateZ);
                            Entity pp = p.parent;
                            while (pp != null)
                            {
                                minMax2 = MathFunc.GetTransformPoints(minMax2.ToList(), pp.rotateX, pp.rotateY, pp.rotateZ);
                                pp = pp.parent;
                            }
                            minMax2 = Maths.GetProjection(minMax2, "xz");
                            // The collinear test and the fallback work as in the bb branch.
                            if (Maths.IsPointsColine(minMax2.ToList().Where(a => minMax2.IndexOf(a) < minMax2.Count / 2).ToList()))
                            {
                                minMax2 = Maths.GetRectangle(minMax2);
                                for (int i = 0; i < minMax2.Count; i++)
                                {
                                    minMax2[i].Z = 0;
                                }
                            }
                            else
                            {
                                minMax2 = minMax2.ToList().Where(a => minMax2.IndexOf(a) < minMax2.Count / 2).ToList();
                                // For a non-collinear outline, the n points keep the Z of the
                                // matching original point by index. This relies on the first half
                                // holding exactly orginSections.Count points.
                                for (int i = 0; i < orginSections.Count; i++)
                                {
                                    minMax2[i].Z = orginSections[i].Z;
                                }
                            }
                        }
                        else
                        {
                            // With no profile data, the outline is the rectangle around the
                            // rotated corner points.
                            minMax2 = Maths.GetProjection(minMax2, "xz");
                            minMax2 = Maths.GetRectangle(minMax2);
                            for (int i = 0; i < minMax2.Count; i++)
                            {
                                minMax2[i].Z = 0;
                            }
                        }
                        // The block goes at the child's rotated position and holds a closed
                        // polyline of the outline in the chosen fill colour.
                        blockEle = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                        CommOutput.AddPolyline(blockEle, CommOutput.ToPoint3dListStr(minMax2), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p.name, p.type, fillColor, "LV-2D", 50);
                    }
                }
            }
        }
    }
}
