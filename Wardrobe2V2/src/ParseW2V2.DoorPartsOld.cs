/*
 * Draws a part's children as a 2D view in the x–z plane into an XML drawing element on layer
 * "LV-2D". For a frame or unit it first gathers the x–z rectangles of the relevant swing-door
 * entities. Each child is then skipped if it matches one of those rectangles or is a unit tied to
 * a frame with sliding doors. Otherwise its corners and position are rotated through every
 * ancestor, and it is drawn one way: a referenced drawing file, a sliding-door profile, a swing
 * leaf with opening lines, a nested block recursed through CreatePartVerWithDoor, or an outline
 * polyline. Dimensions go to the shared dims_Left, dims_Top and dims_Bottom lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Comm;
using CommModel;
using TorlaVel;
using PlaneComm;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : PlaneComm.ParseCAD
    {
        /// <summary>
        /// Writes straight into xe, and for nested frames, units and sliding-door entities under a
        /// non-root part, into xe.Parent. It also overwrites each child's posX/posY/posZ, so
        /// callers should expect the part tree to hold rotated positions afterwards.
        /// </summary>
        private void CreatePartVerWithDoorOld(XElement xe, Part part)
        {
            // Holds the most recent block created for a child; polylines, dashed lines, models and
            // recursive output for that child are attached to it.
            XElement xelementBlock0 = null;
            // Holds x–z rectangles of swing-door entities and is filled only when part is a frame
            // or a unit; while it stays empty the overlap skipping in the child loop never runs.
            List<TwoPoint> topList = new List<TwoPoint>();

            if (part.type == "frame" || part.type == "unit")
            {
                // A unit sitting in a frame takes its door rectangles from the frame, so these
                // rectangles are in the frame's coordinates rather than the unit's.
                if (part.type == "unit" && (part.parent != null && part.parent.type == "frame"
                    || part.oldParent != null && part.oldParent.type == "frame"))
                {
                    // Prefers parent when it is a frame and falls back to oldParent otherwise. If
                    // parent is null, oldParent is used.
                    foreach (var d in ((Part)(part.parent != null && part.parent.type == "frame" ? part.parent : part.oldParent)).parts.Where(pa => pa.type == "swingDoorEntity").ToList())
                    {
                        // Works on a clone so writing minx/maxx/minz/maxz leaves the door entity
                        // in the tree untouched.
                        var p = d.Clone();

                        // Index 0 of the result is used as the minimum corner and index 1 as the
                        // maximum, both relative to the entity's origin; adding posX/posZ moves
                        // them into the parent's space, e.g. posX 100 with x corners 0 and 450
                        // gives minx 100 and maxx 550.
                        IList<Point3d> pts = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);

                        p.minx = p.posX + pts[0].X;
                        p.maxx = p.posX + pts[1].X;
                        p.minz = p.posZ + pts[0].Z;
                        p.maxz = p.posZ + pts[1].Z;

                        topList.Add(new TwoPoint(p.minx, p.minz, p.maxx, p.maxz, 0));
                    }
                }
                else
                {
                    // Any other frame or unit compares its children against its own swing doors.
                    foreach (var d in part.parts.Where(pa => pa.type == "swingDoorEntity").ToList())
                    {
                        var p = d.Clone();

                        IList<Point3d> pts = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);

                        p.minx = p.posX + pts[0].X;
                        p.maxx = p.posX + pts[1].X;
                        p.minz = p.posZ + pts[0].Z;
                        p.maxz = p.posZ + pts[1].Z;

                        topList.Add(new TwoPoint(p.minx, p.minz, p.maxx, p.maxz, 0));
                    }

                }
            }


            string color = "";

            // hasDoor switches the loop into door-only mode: a functor holding door boards or
            // swing doors draws only those children, all in red.
            bool hasDoor = false;
            int slidingIndex = 0;

            if (part.type == "functor")
            {
                var doorList = part.parts.Where(p => p.type == "door_board" || p.type == "swingDoorEntity").ToList();
                if (doorList.Count > 0)
                {
                    hasDoor = true;
                }
            }



            foreach (var d in part.parts)
            {
                // A unit moved out of a frame that carries sliding doors is left out entirely;
                // this is checked through oldParent, not parent.
                if (d.type == "unit" && d.oldParent != null && d.oldParent.type == "frame")
                {
                    if (((Part)d.oldParent).parts.Where(pa => pa.type == "slidingDoorEntity").Count() > 0)
                    {
                        continue;
                    }
                }

                // Likewise a frame with any sliding-door entity draws none of its units.
                if (part.type == "frame" && d.type == "unit")
                {
                    if (part.parts.Where(pa => pa.type == "slidingDoorEntity").Count() > 0)
                    {
                        continue;
                    }
                }


                if (part.type == "frame" || part.type == "unit")
                {
                    if (part.type == "unit" && (part.parent != null && part.parent.type == "frame"
                        || part.oldParent != null && part.oldParent.type == "frame"))
                    {
                        // For a unit inside a frame the child's rectangle is shifted by the unit's
                        // own position so it lands in the frame's space, the same space as
                        // topList; a child at x 10 in a unit at x 600 is compared at x 610 plus
                        // its box offset.
                        var doorPts = MathFunc.GetMinMaxByWDH(d.width, d.depth, d.height, d.rotateX, d.rotateY, d.rotateZ);

                        if (topList.Count > 0)
                        {

                            var b = new TwoPoint(d.posX + doorPts[0].X + part.posX, d.posZ + doorPts[0].Z + part.posZ,
                                d.posX + doorPts[1].X + part.posX, d.posZ + doorPts[1].Z + part.posZ, 0);
                            // When hasTwoPoints reports a match against the collected door
                            // rectangles, the child is not drawn.
                            if (hasTwoPoints(topList, b))
                            {
                                continue;
                            }
                        }
                    }
                    else if (topList.Count > 0)
                    {
                        // Swing doors themselves bypass this check, because topList was built from
                        // them.
                        if (d.type != "swingDoorEntity")
                        {
                            var doorPts = MathFunc.GetMinMaxByWDH(d.width, d.depth, d.height, d.rotateX, d.rotateY, d.rotateZ);

                            var b = new TwoPoint(d.posX + doorPts[0].X, d.posZ + doorPts[0].Z,
                                d.posX + doorPts[1].X, d.posZ + doorPts[1].Z, 0);

                            if (hasTwoPoints(topList, b))
                            {
                                continue;
                            }
                        }
                    }

                }

                // Color is reset for every child so a red or cyan choice never carries over to the
                // next one.
                color = "";
                IList<Point3d> endPts;
                // endPts starts as the child's box corners rotated by its own rotations; the loop
                // below applies each ancestor's rotation in turn, innermost first, to both the
                // corners and the position point.
                endPts = MathFunc.GetTransformPoint(d.width, d.depth, d.height, d.rotateX, d.rotateY, d.rotateZ);

                Point3d pointRoot = new Point3d(d.posX, d.posY, d.posZ);

                Entity dp = d.parent;
                while (dp != null)
                {
                    endPts = MathFunc.GetTransformPoints(endPts, dp.rotateX, dp.rotateY, dp.rotateZ);

                    pointRoot = MathFunc.GetTransformPostion(pointRoot.X, pointRoot.Y, pointRoot.Z, dp.rotateX, dp.rotateY, dp.rotateZ);

                    dp = dp.parent;
                }

                // The rotated position is written back onto d itself, not a clone, so everything
                // below and any later walk of the tree sees it. Only rotations are applied;
                // ancestor offsets are added separately where dimensions need absolute positions.
                d.posX = pointRoot.X;
                d.posZ = pointRoot.Z;
                d.posY = pointRoot.Y;

                // Cyan marks children that IsBelongFunctor accepts; the door and sliding-door
                // branches below may override it with red.
                if (IsBelongFunctor(d))
                {
                    color = "0,255,255";
                }

                if (hasDoor)
                {
                    if (d.type != "door_board" && d.type != "swingDoorEntity")
                    {
                        continue;
                    }

                    color = "255,0,0";
                }


                // Unnamed children take their type as name, so the drawing-code lookup and block
                // names use the type.
                if (d.name == "")
                    d.name = d.type;


                // The name plus "-v" is mapped through GenParam.GetDwgFromCode to a file path;
                // when that file exists it is inserted instead of any generated geometry, sized by
                // the child's x and z extents, e.g. x 0..600 and z 0..2000 give width 600 and
                // height 2000.
                string dwgCode = "";
                dwgCode = d.name + "-v";
                dwgCode = GenParam.GetDwgFromCode(dwgCode);
                if (dwgCode != "" && File.Exists(dwgCode))
                {
                    // GetMaxMin reduces the corner list to a min/max pair, the form every later
                    // read of indexes 0 and 1 expects.
                    endPts = Comm.Maths.GetMaxMin(endPts);
                    CommOutput.AddFile(xe, dwgCode, CommOutput.ToPoint3dStr(d.posX, d.posZ, 0),
                        d.name + "-v", d.name, d.type, endPts[1].X - endPts[0].X, endPts[1].Z - endPts[0].Z, 0, "LV-2D", 1);
                }
                else
                {
                    // Children of garnish or knob parts are not drawn when no drawing file exists.
                    if (d.parent != null && (d.parent.type == "garnish" || d.parent.type == "knob"))
                    {
                        continue;
                    }

                    // Names containing either of these two fragments are skipped.
                    if (d.name.Contains("背板") || d.name.Contains("背拉条"))
                    {
                        continue;
                    }

                    // Rails of a sliding-door entity are not drawn.
                    if (part.type == "slidingDoorEntity" && (d.type == "UpRail" || d.type == "DownRail"))
                    {
                        continue;
                    }

                    // Each sliding leaf adds a height dimension to dims_Left and then carries on
                    // to the later branches, which draw it as a block or an outline.
                    if (part.type == "slidingDoorEntity" && d.type == "slidingDoorLeafEntity")
                    {
                        slidingIndex++;
                        // Ancestor positions are summed onto a clone to get the leaf's absolute
                        // origin without changing the tree; only posZ of that sum is used below.
                        var dd = d.parent;
                        var ddp = d.Clone();
                        while (dd != null)
                        {
                            ((PlaneComm.Entity)ddp).posX += dd.posX;
                            ((PlaneComm.Entity)ddp).posY += dd.posY;
                            ((PlaneComm.Entity)ddp).posZ += dd.posZ;

                            dd = dd.parent;
                        }

                        endPts = Comm.Maths.GetMaxMin(endPts);

                        // Dimension points lie on the Y axis with X 0 and carry the absolute
                        // bottom and top heights; absolute posZ 100 with z extent 0..2000 gives
                        // points at 100 and 2100 and a value of 2000.
                        Point3d pt1 = new Point3d(0, ((PlaneComm.Entity)ddp).posZ + endPts[0].Z, 0);

                        Point3d pt2 = new Point3d(0, ((PlaneComm.Entity)ddp).posZ + endPts[1].Z, 0);

                        // The false flag goes with these height dimensions; the width dimensions
                        // further down, laid on the X axis, pass true.
                        DimLevelDef dimEx = new DimLevelDef(pt1, pt2, endPts[1].Z - endPts[0].Z, 0,false);
                        dimEx.AddList(dims_Left);

                    }

                    // Inside a sliding door everything is red, and endPts is reduced to its
                    // min/max pair before the profile branches; children that match neither
                    // profile branch fall through with that pair.
                    if (part.type == "slidingDoor")
                    {
                        color = "255,0,0";
                        endPts = Comm.Maths.GetMaxMin(endPts);

                        if (d.type == "mullion")
                        {
                            // Mullions with a material profile replace the box: the x and y extent
                            // of the profile's points become width and depth, while the height
                            // stays the child's z extent.
                            if (d.bb != null)
                            {
                                var m = CommMaterial.GetMaterialById(d.bb.edgesVoId);
                                if (m != null)
                                {
                                    // The material's Path attribute is parsed into a point list,
                                    // and GetPointsMinMax reduces it to the profile's min/max
                                    // pair.
                                    var pts = MathFunc.GetPointsMinMax(MathFunc.GetPointListFromStr(m.Point.Element("Path").Attribute("value").Value));

                                    endPts = MathFunc.GetMinMaxByWDH(pts[1].X - pts[0].X, pts[1].Y - pts[0].Y, endPts[1].Z - endPts[0].Z, d.rotateX, d.rotateY, d.rotateZ);

                                    // A mirrored mullion moves its block origin left by the
                                    // profile width, so the outline extends left of posX instead
                                    // of right.
                                    if (d.bb.isMirror)
                                    {
                                        xelementBlock0 = CommOutput.AddBlock(xe, d.name, d.type, 0, CommOutput.ToPoint3dStr(d.posX-(endPts[1].X - endPts[0].X), d.posZ, 0), "LV-2D");
                                    }
                                    else
                                    {
                                        xelementBlock0 = CommOutput.AddBlock(xe, d.name, d.type, 0, CommOutput.ToPoint3dStr(d.posX, d.posZ, 0), "LV-2D");
                                    }
                                    
                                    // Corners run from the minimum corner around the rectangle in
                                    // x and z, relative to the block origin.
                                    IList<Point2d> vpts = new List<Point2d>();
                                    vpts.Add(new Point2d(endPts[0].X, endPts[0].Z));
                                    vpts.Add(new Point2d(endPts[1].X, endPts[0].Z));
                                    vpts.Add(new Point2d(endPts[1].X, endPts[1].Z));
                                    vpts.Add(new Point2d(endPts[0].X, endPts[1].Z));

                                    CommOutput.AddPolyline(xelementBlock0, CommOutput.ToPoint2dListStr(vpts), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0)
                                        , d.name, d.type, color, "LV-2D", 50);
                                    // This ends the mullion; without bb or a material it falls
                                    // through to the generic branches instead.
                                    continue;
                                }
                            }
                        }
                        // Transoms and the middle beam keep the box's x extent and height and take
                        // only the depth from the profile.
                        if (d.type == "up_transom" || d.type == "down_transom" || d.type == "middle_trabecula")
                        {
                            if (d.bb != null)
                            {
                                var m = CommMaterial.GetMaterialById(d.bb.edgesVoId);
                                if (m != null)
                                {
                                    var pts = MathFunc.GetPointsMinMax(MathFunc.GetPointListFromStr(m.Point.Element("Path").Attribute("value").Value));

                                    endPts = MathFunc.GetMinMaxByWDH(endPts[1].X - endPts[0].X, pts[1].Y - pts[0].Y, endPts[1].Z - endPts[0].Z, d.rotateX, d.rotateY, d.rotateZ);

                                    xelementBlock0 = CommOutput.AddBlock(xe, d.name, d.type, 0, CommOutput.ToPoint3dStr(d.posX, d.posZ, 0), "LV-2D");
                                    // These corners are built from the X and Y components of
                                    // endPts, unlike the mullion rectangle, which uses X and Z.
                                    IList<Point2d> vpts = new List<Point2d>();
                                    vpts.Add(new Point2d(endPts[0].X, endPts[0].Y));
                                    vpts.Add(new Point2d(endPts[1].X, endPts[0].Y));
                                    vpts.Add(new Point2d(endPts[1].X, endPts[1].Y));
                                    vpts.Add(new Point2d(endPts[0].X, endPts[1].Y));

                                    CommOutput.AddPolyline(xelementBlock0, CommOutput.ToPoint2dListStr(vpts), true, false, "", 0, "", d.name, d.type, color, "LV-2D", 50);
                                    continue;
                                }
                            }
                        }
                    }
                    // Swing-door leaves are drawn as a red block with their models, optional
                    // opening lines and an outline rectangle.
                    if (d.type == "swingDoorLeafEntity")
                    {
                        color = "255,0,0";
                        // Dimensions are recorded only for leaves that IsBelongFunctor rejects.
                        if (!IsBelongFunctor(d))
                        {
                            var dd = d.parent;
                            var ddp = d.Clone();
                            while (dd != null)
                            {
                                ((PlaneComm.Entity)ddp).posX += dd.posX;
                                ((PlaneComm.Entity)ddp).posY += dd.posY;
                                ((PlaneComm.Entity)ddp).posZ += dd.posZ;

                                dd = dd.parent;
                            }

                            endPts = Comm.Maths.GetMaxMin(endPts);

                            Point3d pt1 = new Point3d(0, ((PlaneComm.Entity)ddp).posZ + endPts[0].Z, 0);

                            Point3d pt2 = new Point3d(0, ((PlaneComm.Entity)ddp).posZ + endPts[1].Z, 0);

                            DimLevelDef dimEx = new DimLevelDef(pt1, pt2, endPts[1].Z - endPts[0].Z, 0, false);
                            // A height dimension reaches dims_Left only when the height differs
                            // from 18 by more than 0.1 and rotateZ is under 5; a 720 leaf
                            // qualifies, an 18.05 one does not.
                            if (Math.Abs((endPts[1].Z - endPts[0].Z) - 18) > 0.1 && ((PlaneComm.Entity)ddp).rotateZ < 5)
                            {
                                dimEx.AddList(dims_Left);
                            }
                            Point3d ppt1 = new Point3d(((PlaneComm.Entity)ddp).posX + endPts[0].X, 0, 0);

                            Point3d ppt2 = new Point3d(((PlaneComm.Entity)ddp).posX + endPts[1].X, 0, 0);
                            dimEx = new DimLevelDef(ppt1, ppt2, endPts[1].X - endPts[0].X, 0, true);
                            // A width dimension goes to dims_Top when the leaf's absolute posZ is
                            // above topHeight and to dims_Bottom otherwise, and is skipped for
                            // widths within 0.1 of 18.
                            if (Math.Abs((endPts[1].X - endPts[0].X) - 18) > 0.1)
                            {
                                if (((PlaneComm.Entity)ddp).posZ > topHeight)
                                    dimEx.AddListEx(dims_Top);
                                else
                                    dimEx.AddListEx(dims_Bottom);
                            }
                        }
                        // The block sits at d's rotated position; its models, lines and outline
                        // use coordinates relative to it.
                        xelementBlock0 = CommOutput.AddBlock(xe, d.name, d.type, 0, CommOutput.ToPoint3dStr(d.posX, d.posZ, 0), "LV-2D");
                        
                        if (d.ms.Count > 0)
                        {
                            foreach (Model m in d.ms)
                            {
                                CreateModelVer(xelementBlock0, m);
                            }
                        }

                        endPts = Comm.Maths.GetMaxMin(endPts);

                        // The opening lines are chosen by leafType and openDirection; any
                        // combination not listed draws none.
                        if (endPts.Count > 1)
                        {
                            switch (d.leafType)
                            {
                                case 0:
                                    // leafType 0, openDirection 4: two lines run from the left
                                    // edge at half the height, measured from 0, to the right
                                    // edge's top and to z 0. With endPts x 0..450 and z 0..720
                                    // they go from (0,360) to (450,720) and to (450,0).
                                    if (d.openDirection == 4)
                                    {
                                        CommOutput.AddDashedLine(xelementBlock0,
                                            CommOutput.ToPoint3dStr(endPts[0].X, (endPts[1].Z - endPts[0].Z) / 2, 0), CommOutput.ToPoint3dStr(endPts[1].X, endPts[1].Z, 0)
                                            , cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                            "", "", "255,0,0","LV-2D");

                                        CommOutput.AddDashedLine(xelementBlock0,
                                            CommOutput.ToPoint3dStr(endPts[0].X, (endPts[1].Z - endPts[0].Z) / 2, 0), CommOutput.ToPoint3dStr(endPts[1].X, 0, 0)
                                            , cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                            "", "", "255,0,0", "LV-2D");
                                    }
                                    else if (d.openDirection == 6)
                                    {
                                        // openDirection 6 mirrors this: lines from the left top
                                        // and from the left edge at z 0 meet on the right edge at
                                        // half the height.
                                        CommOutput.AddDashedLine(xelementBlock0,
                                            CommOutput.ToPoint3dStr(endPts[0].X, endPts[1].Z, 0), CommOutput.ToPoint3dStr(endPts[1].X, (endPts[1].Z - endPts[0].Z) / 2, 0)
                                            , cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                            "", "", "255,0,0", "LV-2D");

                                        CommOutput.AddDashedLine(xelementBlock0,
                                            CommOutput.ToPoint3dStr(endPts[0].X, 0, 0), CommOutput.ToPoint3dStr(endPts[1].X, (endPts[1].Z - endPts[0].Z) / 2, 0)
                                            , cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                            "", "", "255,0,0", "LV-2D");
                                    }
                                    break;
                                case 2:
                                    // leafType 2, openDirection 8: lines from the two bottom
                                    // corners meet on the top edge at half the width, measured
                                    // from 0; for x 0..450 that point is x 225.
                                    if (d.openDirection == 8)
                                    {
                                        CommOutput.AddDashedLine(xelementBlock0,
                                            CommOutput.ToPoint3dStr(endPts[0].X, endPts[0].Z, 0), CommOutput.ToPoint3dStr((endPts[1].X - endPts[0].X) / 2, endPts[1].Z, 0)
                                            , cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                            "", "", "255,0,0", "LV-2D");

                                        CommOutput.AddDashedLine(xelementBlock0,
                                            CommOutput.ToPoint3dStr(endPts[1].X, endPts[0].Z, 0), CommOutput.ToPoint3dStr((endPts[1].X - endPts[0].X) / 2, endPts[1].Z, 0)
                                            , cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                            "", "", "255,0,0", "LV-2D");
                                    }
                                    else if (d.openDirection == 2)
                                    {

                                        // openDirection 2 flips it: lines from the two top corners
                                        // meet on the bottom edge at half the width.
                                        CommOutput.AddDashedLine(xelementBlock0,
                                            CommOutput.ToPoint3dStr(endPts[0].X, endPts[1].Z, 0), CommOutput.ToPoint3dStr((endPts[1].X - endPts[0].X) / 2, endPts[0].Z, 0)
                                            , cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                            "", "", "255,0,0", "LV-2D");

                                        CommOutput.AddDashedLine(xelementBlock0,
                                            CommOutput.ToPoint3dStr(endPts[1].X, endPts[1].Z, 0), CommOutput.ToPoint3dStr((endPts[1].X - endPts[0].X) / 2, endPts[0].Z, 0)
                                            , cw_param.DashedStyle, cw_param.DashedScale, 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                            "", "", "255,0,0", "LV-2D");
                                    }
                                    break;
                            }

                        }

                        // The outline is drawn for every swing leaf, whatever its leafType.
                        IList<Point2d> vpts = new List<Point2d>();
                        vpts.Add(new Point2d(endPts[0].X, endPts[0].Z));
                        vpts.Add(new Point2d(endPts[1].X, endPts[0].Z));
                        vpts.Add(new Point2d(endPts[1].X, endPts[1].Z));
                        vpts.Add(new Point2d(endPts[0].X, endPts[1].Z));

                        CommOutput.AddPolyline(xelementBlock0, CommOutput.ToPoint2dListStr(vpts), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0)
                            , d.name, d.type, color, "LV-2D", 50);
                    }
                    else
                    {
                        // Functor children are labelled with their name unless it contains one of
                        // the listed fragments or the part is itself a functor.
                        if (d.type == "functor")
                        {
                            if (!d.name.Contains("层板") && !d.name.Contains("衣杆") && !d.name.Contains("衣通") && !d.name.Contains("左转角板")&&
                                !d.name.Contains("倒角") && !d.name.Contains("立板") && !d.name.Contains("中竖板") && !d.name.Contains("隔板") && part.type != "functor"
                                )
                            {
                                // Labels of children taller than 60 are centred on the child;
                                // shorter ones sit 40 below its bottom, at text height 40.
                                if (d.height > 60)
                                {



                                    CommOutput.AddTextC(xe, d.name, "", "三维家文字", 40, 0, CommOutput.ToPoint3dStr(d.posX + d.width / 2, d.posZ + d.height / 2, 0)
                                                                                                                       , "", "", "", "LV-2D");
                                }
                                else
                                {
                                    CommOutput.AddTextC(xe, d.name, "", "三维家文字", 40, 0, CommOutput.ToPoint3dStr(d.posX + d.width / 2, d.posZ - 40, 0)
                                                                                                                       , "", "", "", "LV-2D");
                                }
                            }
                        }

                        // Frames, units and sliding-door entities become nested blocks with width
                        // dimensions, and their own children are drawn recursively.
                        if (d.type == "frame" || d.type == "unit" || d.type == "slidingDoorEntity")
                        {
                            var dd = d.parent;
                            var ddp = d.Clone();
                            while (dd != null)
                            {
                                ((PlaneComm.Entity)ddp).posX += dd.posX;
                                ((PlaneComm.Entity)ddp).posY += dd.posY;
                                ((PlaneComm.Entity)ddp).posZ += dd.posZ;

                                dd = dd.parent;
                            }

                            endPts = Comm.Maths.GetMaxMin(endPts);

                            Point3d pt1 = new Point3d(0, ((PlaneComm.Entity)ddp).posZ + endPts[0].Z, 0);

                            Point3d pt2 = new Point3d(0, ((PlaneComm.Entity)ddp).posZ + endPts[1].Z, 0);

                            DimLevelDef dimEx = new DimLevelDef(pt1, pt2, endPts[1].Z - endPts[0].Z, 0, false);

                            Point3d ppt1 = new Point3d(((PlaneComm.Entity)ddp).posX + endPts[0].X, 0, 0);

                            Point3d ppt2 = new Point3d(((PlaneComm.Entity)ddp).posX + endPts[1].X, 0, 0);
                            dimEx = new DimLevelDef(ppt1, ppt2, endPts[1].X - endPts[0].X, 0, true);
                            // The width dimension uses the absolute posZ to pick dims_Top above
                            // topHeight or dims_Bottom otherwise, and is skipped for widths within
                            // 0.1 of 18.
                            if (((PlaneComm.Entity)ddp).posZ > topHeight)
                            {
                                if (Math.Abs((endPts[1].X - endPts[0].X) - 18) > 0.1)
                                    dimEx.AddListEx(dims_Top);
                            }
                            else
                            {
                                if (Math.Abs((endPts[1].X - endPts[0].X) - 18) > 0.1)
                                    dimEx.AddListEx(dims_Bottom);
                            }

                            // Under a non-root part the block is attached to xe's parent element,
                            // and its position adds only the direct parent's position to d's;
                            // without a parent, or under the root, it goes into xe at d's
                            // position.
                            if (d.parent != null && part.type != "root")
                            {

                                ddp = d.Clone();
                                ((PlaneComm.Entity)ddp).posX = d.parent.posX + d.posX;
                                ((PlaneComm.Entity)ddp).posY = d.parent.posY + d.posY;
                                ((PlaneComm.Entity)ddp).posZ = d.parent.posZ + d.posZ;

                                xelementBlock0 = CommOutput.AddBlock(xe.Parent, d.name, d.type, 0, CommOutput.ToPoint3dStr(ddp.posX, ddp.posZ, 0), "LV-2D");
                            }
                            else
                            {
                                xelementBlock0 = CommOutput.AddBlock(xe, d.name, d.type, 0, CommOutput.ToPoint3dStr(d.posX, d.posZ, 0), "LV-2D");
                            }

                            if (d.type == "unit")
                            {
                                // Units also get an inner block holding their outline rectangle.
                                var unitBlock = CommOutput.AddBlock(xelementBlock0, d.name, d.type, 0, "", "LV-2D");
                                IList<Point2d> vpts = new List<Point2d>();
                                vpts.Add(new Point2d(endPts[0].X, endPts[0].Z));
                                vpts.Add(new Point2d(endPts[1].X, endPts[0].Z));
                                vpts.Add(new Point2d(endPts[1].X, endPts[1].Z));
                                vpts.Add(new Point2d(endPts[0].X, endPts[1].Z));

                                CommOutput.AddPolyline(unitBlock, CommOutput.ToPoint2dListStr(vpts), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0)
                                    , d.name, d.type, color, "LV-2D", 50);
                            }

                            // Children are handed to CreatePartVerWithDoor with the new block as
                            // target, and models to CreateModelVer.
                            if(d.parts.Count>0)
                            {
                                CreatePartVerWithDoor(xelementBlock0, d);
                            }

                            if (d.ms.Count > 0)
                            {
                                foreach (Model m in d.ms)
                                {
                                    CreateModelVer(xelementBlock0, m);
                                }
                            }
                        }
                        else
                        {
                            // Other children with parts or models become a plain block at their
                            // position and are drawn recursively in the same way.
                            if (d.parts.Count > 0 || d.ms.Count > 0)
                            {
                                if (d.type != "swingDoorLeafEntity")
                                    xelementBlock0 = CommOutput.AddBlock(xe, d.name, d.type, 0, CommOutput.ToPoint3dStr(d.posX, d.posZ, 0), "LV-2D");

                                if (d.parts.Count > 0)
                                {
                                    CreatePartVerWithDoor(xelementBlock0, d);
                                }

                                if (d.ms.Count > 0)
                                {
                                    foreach (Model m in d.ms)
                                    {
                                        CreateModelVer(xelementBlock0, m);
                                    }
                                }
                            }
                            else
                            {
                                // Boards and door cores turn red when IsBelongDoor accepts them,
                                // but only if the part is a door board or the child is itself a
                                // door core.
                                if (d.type == "cabinet_board" || d.type == "door_board" || d.type == "door_core")
                                {
                                    if (part.type == "door_board" || d.type == "door_core")
                                    {
                                        if (IsBelongDoor(d))
                                        {
                                            color = "255,0,0";
                                        }
                                    }
                                }

                                // Childless, model-less children are drawn as an outline. By
                                // default that is endPts as earlier steps left it: the rotated box
                                // corners, or their min/max pair inside a sliding door. A profile
                                // from bb or fb replaces it when present.
                                IList<Point2d> pts = new List<Point2d>();

                                if (d.bb != null && d.bb.section.Count > 0)
                                {
                                    List<Point3d> pts2 = new List<Point3d>();
                                    IList<Point2d> section = d.bb.section.ToList();

                                    // Mirroring negates the X of every section point before the
                                    // extrusion.
                                    if (d.bb.isMirror)
                                    {
                                        section.Clear();
                                        foreach (var zz in d.bb.section)
                                        {
                                            section.Add(new Point2d(-zz.X, zz.Y));
                                        }
                                    }

                                    // A vertical profile is extruded along Z: the section at z 0,
                                    // then the section reversed at z equal to the height, forming
                                    // one closed loop. Section (0,0),(20,0),(20,5) with height 100
                                    // yields
                                    // (0,0,0),(20,0,0),(20,5,0),(20,5,100),(20,0,100),(0,0,100).
                                    if (d.bb.isVerticalDir)
                                    {
                                        foreach (var z in section)
                                        {                                                
                                            pts2.Add(new Point3d(z.X, z.Y, 0));
                                        }

                                        section = section.Reverse().ToList();

                                        foreach (var z in section)
                                        {
                                            pts2.Add(new Point3d(z.X, z.Y, d.height));

                                        }
                                    }
                                    else
                                    {
                                        // Otherwise the section lies in the Y–Z plane and is
                                        // extruded along X. Because mirroring already negated X,
                                        // both cases put the negated original X into Y; they
                                        // differ only in extruding to -width or to +width.
                                        if (d.bb.isMirror)
                                        {
                                            foreach (var z in section)
                                            {
                                                pts2.Add(new Point3d(0, z.X, z.Y));
                                            }

                                            section = section.Reverse().ToList();

                                            foreach (var z in section)
                                            {
                                                pts2.Add(new Point3d(0 - d.width, z.X, z.Y));
                                            }
                                        }
                                        else
                                        {
                                            foreach (var z in section)
                                            {
                                                pts2.Add(new Point3d(0, -z.X, z.Y));
                                            }

                                            section = section.Reverse().ToList();

                                            foreach (var z in section)
                                            {
                                                pts2.Add(new Point3d(d.width, -z.X, z.Y));
                                            }
                                        }
                                    }

                                    // isResetEdegs forces Y and Z non-negative. Assigning through
                                    // pz changes the points stored in pts2, since this loop only
                                    // compiles when Point3d is a reference type.
                                    if (d.bb.isResetEdegs)
                                    {
                                        foreach(Point3d pz in pts2)
                                        {
                                            pz.Y = Math.Abs(pz.Y);
                                            pz.Z = Math.Abs(pz.Z);
                                        }
                                    }

                                    // The extruded points get d's rotation and then every
                                    // ancestor's, matching the transform applied to the box
                                    // corners earlier.
                                    endPts = MathFunc.GetTransformPoints(pts2, d.rotateX, d.rotateY, d.rotateZ);

                                    dp = d.parent;
                                    while (dp != null)
                                    {
                                        endPts = MathFunc.GetTransformPoints(endPts.ToList(), dp.rotateX, dp.rotateY, dp.rotateZ);

                                        dp = dp.parent;
                                    }

                                }
                                else if (d.fb != null && d.fb.pts.Count > 0)
                                {
                                    // An fb outline goes through PointDef.CalcSections and is
                                    // extruded along Z to the height, the same way as a vertical
                                    // bb section.
                                    var pFb = PointDef.CalcSections(d.fb.pts);
                                    List<Point3d> pts2 = new List<Point3d>();
                                    List<Point2d> section = new List<Point2d>();
                                    foreach (var f in pFb)
                                    {
                                        pts2.Add(new Point3d(f.X, f.Y, 0));
                                    }
                                    var ff = pFb.Reverse().ToList();
                                    foreach (var f in ff)
                                    {
                                        pts2.Add(new Point3d(f.X, f.Y, d.height));

                                    }

                                    endPts = MathFunc.GetTransformPoints(pts2, d.rotateX, d.rotateY, d.rotateZ);

                                    dp = d.parent;
                                    while (dp != null)
                                    {
                                        endPts = MathFunc.GetTransformPoints(endPts.ToList(), dp.rotateX, dp.rotateY, dp.rotateZ);

                                        dp = dp.parent;
                                    }

                                }

                                // The points are projected onto the x–z plane, and the
                                // projection's X and Y become the 2D polyline vertices.
                                endPts = Comm.Maths.GetProjection(endPts, "xz");
                                foreach (Point3d pps in endPts)
                                {
                                    pts.Add(new Point2d(pps.X, pps.Y));
                                }

                                // The outline block sits at d's rotated position, and the closed
                                // polyline uses the color chosen above.
                                xelementBlock0 = CommOutput.AddBlock(xe, d.name, d.type, 0, CommOutput.ToPoint3dStr(d.posX, d.posZ, 0), "LV-2D");

                                CommOutput.AddPolyline(xelementBlock0, CommOutput.ToPoint2dListStr(pts), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0)
                                    , d.name, d.type, color, "LV-2D", 50);

                            }
                        }
                    }
                }


            }
        }
    }

}
