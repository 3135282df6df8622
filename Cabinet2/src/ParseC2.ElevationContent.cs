/*
 * Draws one elevation view of a cabinet project and collects its dimension definitions into the
 * four lists passed in. It first measures two groups of unrotated parts, split by oldPosZ against
 * topHeight, into separate left, right, bottom and top bounds. It then finds rotated side pieces
 * touching each group's outermost parts and draws them, and draws hatched outlines for line
 * profiles and tables clipped to those bounds. Last it adds overall, gap and side-piece
 * dimensions, calls DrawSingleCabinetVer for each unrotated part, and writes a numbered legend of
 * parts beside the drawing. The bounds must be final before the dimension and per-part steps read
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlaneComm;
using TorlaVel;
using CommModel;
using System.Xml.Linq;
using System.Xml;

namespace Cabinet2
{
    public partial class ParseC2 : ParseCAD
    {
        /// <summary>
        /// Returns nothing; all output goes into xe_out and the four dims lists, and the
        /// hasBottomCabinet and hasTopCabinet fields are left set for later readers.
        /// </summary>
        private void DrawSingleCabinetVerPlane(double ang, ProjectV2 p_prj, double StartX, double StartY, double minx, double miny, double maxx, double maxy, double topY,
            List<DimLevelDef> dims_left, List<DimLevelDef> dims_right, List<DimLevelDef> dims_top, List<DimLevelDef> dims_bottom)
        {
            //获取尺寸信息
            double minlw = maxx;
            // The min-prefixed bounds hold the lower group and the max-prefixed ones the upper
            // group; the left and bottom values start at maxx and maxy so the first matching part
            // always lowers them.
            double minbw = maxy;
            double maxlw = maxx;
            double maxbw = maxy;

            // The right and top values start at minx and miny so they can only grow; a group with
            // no parts keeps these starting values.
            double minrw = minx;
            double minbhw = miny;
            double maxrw = minx;
            double maxbhw = miny;

            // partVerY keeps every part in Index order; both side-piece scans walk it, so that
            // order decides which crossing part is chosen.
            IEnumerable<Part> p1 = p_prj.parts.OrderBy(p => p.Index);
            List<Part> partVerY = new List<Part>();
            foreach (Part p in p1)
            {
                partVerY.Add(p);

            }
            List<Part> partVer = new List<Part>();
            // Sorted by oldPosY, so lastyValue is the smallest oldPosY and firstyValue the
            // largest; the parts list must not be empty or index 0 throws.
            List<Part> partPose = p_prj.parts.OrderBy(p => p.oldPosY).ToList();
            double lastyValue = partPose[0].oldPosY;
            double firstyValue = partPose[partPose.Count - 1].oldPosY;

            foreach (Part part in partVerY)
            {
                // Taken together these tests pass a part only when rotateZ is strictly between -5
                // and 5 degrees.
                if (Math.Abs(part.rotateZ - 180) >= 5
                    && Math.Abs(part.rotateZ + 180) >= 5 //为了兼容-180度的状况
                    && Math.Abs(part.rotateZ) < 5
                    )
                {
                    // With the view angle within 2 of zero, a part whose rz is under 5 and whose
                    // oldPosY lies more than 0.1 below the midpoint of the oldPosY range is left
                    // out; with oldPosY from 0 to 600 the midpoint is 300, so a part at 100 is
                    // dropped.
                    if (!(Math.Abs(ang) < 2 && Math.Abs(part.rz) < 5 && part.oldPosY - (lastyValue + firstyValue) / 2 < -0.1))
                    {
                        partVer.Add(part);
                        // Parts below topHeight make up the lower group; the rest go to the upper
                        // group branch.
                        if (part.oldPosZ < topHeight)
                        {
                            // Short lower parts only raise the lower top edge, while tall ones
                            // also push the upper top and the upper left and right edges, so a
                            // tall unit sets the upper bounds even without an upper group.
                            if (part.height < mid_height)
                            {
                                if (part.posZ + part.height > minbhw)
                                {
                                    minbhw = part.posZ + part.height;
                                }
                            }
                            else
                            {
                                if (part.posZ + part.height > maxbhw)
                                {
                                    maxbhw = part.posZ + part.height;
                                }
                                if (part.posX < maxlw)
                                {
                                    maxlw = part.posX;
                                }
                                if (part.posX + part.width > maxrw)
                                {
                                    maxrw = part.posX + part.width;
                                }
                            }
                            // Every lower part, short or tall, widens the lower left and right
                            // edges and can lower the lower bottom edge.
                            if (part.posX < minlw)
                            {
                                minlw = part.posX;
                            }
                            if (part.posX + part.width > minrw)
                            {
                                minrw = part.posX + part.width;
                            }
                            if (part.posZ < minbw)
                            {
                                minbw = part.posZ;
                            }
                        }
                        else
                        {
                            // Upper parts set all four upper edges; only upper parts change maxbw.
                            if (part.posZ < maxbw)
                            {
                                maxbw = part.posZ;
                            }
                            if (part.posZ + part.height > maxbhw)
                            {
                                maxbhw = part.posZ + part.height;
                            }
                            if (part.posX < maxlw)
                            {
                                maxlw = part.posX;
                            }
                            if (part.posX + part.width > maxrw)
                            {
                                maxrw = part.width + part.posX;
                            }
                        }
                    }
                }
            }
            // lastlwPart and lastlbwPart are reused by both the lower and upper scans; lastlsdPart
            // and lastlbhwPart keep the lower results and lastbwPart and lastbhwPart the upper
            // ones for the dimensions added later.
            Part lastlwPart = null;
            Part lastlsdPart = null;
            Part lastbwPart = null;
            Part lastbhwPart = null;
            Part lastlbwPart = null;
            Part lastlbhwPart = null;
            // These fields are reset on every call and set only by the split below.
            hasBottomCabinet = false;
            hasTopCabinet = false;

            // Despite its name this list holds both groups, sorted by posX so that index 0 of each
            // filtered list below is its leftmost part.
            List<Part> bottomParts = partVer.OrderBy(par => par.posX).ToList();
            List<Part> bottomFlitedPart = new List<Part>();
            List<Part> topFlitedPart = new List<Part>();

            if (bottomParts.Count > 0)
            {
                foreach (Part p in bottomParts)
                {
                    if (Math.Abs(p.rotateZ) <= 5)
                    {
                        // The split uses the same topHeight test as the bounds pass, so
                        // bottomFlitedPart and topFlitedPart match the lower and upper groups.
                        if (p.oldPosZ < topHeight)
                        {
                            hasBottomCabinet = true;
                            bottomFlitedPart.Add(p);
                        }

                        if (p.oldPosZ >= topHeight)
                        {
                            hasTopCabinet = true;
                            topFlitedPart.Add(p);
                        }
                    }
                }
            }

            if (bottomParts.Count > 0)
            {
                if (hasBottomCabinet)
                {
                    // Scans parts rotated by 5 degrees or more that are not near ±180 and sit in
                    // the lower group, looking for pieces that cross the leftmost or rightmost
                    // lower part.
                    foreach (Part part in partVerY)
                    {
                        if (Math.Abs(part.rotateZ - 180) >= 5
                            && Math.Abs(part.rotateZ + 180) >= 5 //为了兼容-180度的状况
                            && Math.Abs(part.rotateZ) >= 5
                            && part.oldPosZ < topHeight
                            )
                        {
                            // A later crossing part replaces an earlier one, so the last match in
                            // Index order wins on the left side.
                            if (IsPartsCross(part, bottomFlitedPart[0]))
                            {
                                lastlwPart = part;
                                lastlsdPart = lastlwPart;
                            }
                            // The null check keeps the first match in Index order on the right
                            // side, unlike the left side.
                            if (IsPartsCross(part, bottomFlitedPart[bottomFlitedPart.Count - 1]) && lastlbwPart == null)
                            {
                                lastlbwPart = part;
                                lastlbhwPart = lastlbwPart;
                            }
                        }
                    }
                    if (lastlwPart != null)
                    {
                        // The rotation takes degrees converted to radians; the result's [0].X and
                        // [1].X are used as the rotated footprint's horizontal start and end
                        // offsets from posX.
                        IList<Point2d> rotateMinMax = MathFunc.RotateLengthWidthMinMax(lastlwPart.width, lastlwPart.depth, lastlwPart.rotateZ * Math.PI / 180);
                        // The block is placed at the footprint's left edge and the part's posZ, so
                        // the shapes added to it use local coordinates from that corner.
                        System.Xml.Linq.XElement cab = CommOutput.AddBlock(xe_out, lastlwPart.name, lastlwPart.type, 0,
                            CommOutput.ToPoint3dStr(lastlwPart.posX + rotateMinMax[0].X, lastlwPart.posZ, 0), "LV-2D");

                        // Draws the footprint span by the part height, then two dashed lines
                        // ending at the rectangle's corners, the second running from top-left to
                        // bottom-right.
                        CommOutput.AddRec(cab, rotateMinMax[1].X - rotateMinMax[0].X, lastlwPart.height, 0, "", "", "", "", "LV-2D");
                        CommOutput.AddDashedLine(cab, "", CommOutput.ToPoint3dStr((rotateMinMax[1].X - rotateMinMax[0].X), lastlwPart.height, 0), "ACAD_ISO03W100", 10, 0, "", "", "", "91,91,91", "LV-2D");
                        CommOutput.AddDashedLine(cab, CommOutput.ToPoint3dStr(0, lastlwPart.height, 0), CommOutput.ToPoint3dStr((rotateMinMax[1].X - rotateMinMax[0].X), 0, 0), "ACAD_ISO03W100", 10, 0, "", "", "", "91,91,91", "LV-2D");

                        // Pushes the lower left edge out to include the side piece, so later
                        // clipping and dimensions cover it.
                        if (lastlwPart.posX + rotateMinMax[0].X < minlw)
                        {
                            minlw = lastlwPart.posX + rotateMinMax[0].X;
                        }
                    }

                    if (lastlbwPart != null)
                    {
                        IList<Point2d> rotateMinMax = MathFunc.RotateLengthWidthMinMax(lastlbwPart.width, lastlbwPart.depth, lastlbwPart.rotateZ * Math.PI / 180);
                        System.Xml.Linq.XElement cab = CommOutput.AddBlock(xe_out, lastlbwPart.name, lastlbwPart.type, 0,
                            CommOutput.ToPoint3dStr(lastlbwPart.posX + rotateMinMax[0].X, lastlbwPart.posZ, 0), "LV-2D");

                        CommOutput.AddRec(cab, rotateMinMax[1].X - rotateMinMax[0].X, lastlbwPart.height, 0, "", "", "", "", "LV-2D");
                        CommOutput.AddDashedLine(cab, "", CommOutput.ToPoint3dStr((rotateMinMax[1].X - rotateMinMax[0].X), lastlbwPart.height, 0), "ACAD_ISO03W100", 10, 0, "", "", "", "91,91,91", "LV-2D");
                        CommOutput.AddDashedLine(cab, CommOutput.ToPoint3dStr(0, lastlbwPart.height, 0), CommOutput.ToPoint3dStr((rotateMinMax[1].X - rotateMinMax[0].X), 0, 0), "ACAD_ISO03W100", 10, 0, "", "", "", "91,91,91", "LV-2D");

                        // Pushes the lower right edge out to the side piece's right end.
                        if (lastlbwPart.posX + rotateMinMax[1].X > minrw)
                        {
                            minrw = lastlbwPart.posX + rotateMinMax[1].X;
                        }
                    }
                }
                // Clears the shared trackers before the upper scan; the lower results stay in
                // lastlsdPart and lastlbhwPart. If no upper group exists they stay null, which the
                // legend offset later depends on.
                lastlwPart = null;
                lastlbwPart = null;
                if (hasTopCabinet)
                {
                    foreach (Part part in partVerY)
                    {
                        if (Math.Abs(part.rotateZ - 180) >= 5
                        && Math.Abs(part.rotateZ + 180) >= 5 //为了兼容-180度的状况
                        && Math.Abs(part.rotateZ) >= 5

                        && part.oldPosZ >= topHeight
                        )
                        {
                            // Same left and right matching rules as the lower scan, now against
                            // topFlitedPart and only for parts at or above topHeight.
                            if (IsPartsCross(part, topFlitedPart[0]))
                            {
                                lastlwPart = part;
                                lastbwPart = lastlwPart;
                            }
                            if (IsPartsCross(part, topFlitedPart[topFlitedPart.Count - 1]) && lastlbwPart == null)
                            {
                                lastlbwPart = part;
                                lastbhwPart = lastlbwPart;
                            }
                        }
                    }
                    if (lastlwPart != null)
                    {
                        IList<Point2d> rotateMinMax = MathFunc.RotateLengthWidthMinMax(lastlwPart.width, lastlwPart.depth, lastlwPart.rotateZ * Math.PI / 180);
                        System.Xml.Linq.XElement cab = CommOutput.AddBlock(xe_out, lastlwPart.name, lastlwPart.type, 0,
                            CommOutput.ToPoint3dStr(lastlwPart.posX + rotateMinMax[0].X, lastlwPart.posZ, 0), "LV-2D");

                        CommOutput.AddRec(cab, rotateMinMax[1].X - rotateMinMax[0].X, lastlwPart.height, 0, "", "", "", "", "LV-2D");

                        CommOutput.AddDashedLine(cab, "", CommOutput.ToPoint3dStr((rotateMinMax[1].X - rotateMinMax[0].X), lastlwPart.height, 0), "ACAD_ISO03W100", 10, 0, "", "", "", "91,91,91", "LV-2D");
                        CommOutput.AddDashedLine(cab, CommOutput.ToPoint3dStr(0, lastlwPart.height, 0), CommOutput.ToPoint3dStr((rotateMinMax[1].X - rotateMinMax[0].X), 0, 0), "ACAD_ISO03W100", 10, 0, "", "", "", "91,91,91", "LV-2D");

                        // Pushes the upper left edge out to include the side piece.
                        if (lastlwPart.posX + rotateMinMax[0].X < maxlw)
                        {
                            maxlw = lastlwPart.posX + rotateMinMax[0].X;
                        }
                    }

                    // When a single part crossed both the leftmost and rightmost upper parts it
                    // has already been drawn above, so it is not drawn a second time.
                    if (lastlbwPart != null && lastlbwPart != lastlwPart)
                    {
                        IList<Point2d> rotateMinMax = MathFunc.RotateLengthWidthMinMax(lastlbwPart.width, lastlbwPart.depth, lastlbwPart.rotateZ * Math.PI / 180);
                        System.Xml.Linq.XElement cab = CommOutput.AddBlock(xe_out, lastlbwPart.name, lastlbwPart.type, 0,
                            CommOutput.ToPoint3dStr(lastlbwPart.posX + rotateMinMax[0].X, lastlbwPart.posZ, 0), "LV-2D");

                        CommOutput.AddRec(cab, rotateMinMax[1].X - rotateMinMax[0].X, lastlbwPart.height, 0, "", "", "", "", "LV-2D");
                        CommOutput.AddDashedLine(cab, "", CommOutput.ToPoint3dStr((rotateMinMax[1].X - rotateMinMax[0].X), lastlbwPart.height, 0), "ACAD_ISO03W100", 10, 0, "", "", "", "91,91,91", "LV-2D");
                        CommOutput.AddDashedLine(cab, CommOutput.ToPoint3dStr(0, lastlbwPart.height, 0), CommOutput.ToPoint3dStr((rotateMinMax[1].X - rotateMinMax[0].X), 0, 0), "ACAD_ISO03W100", 10, 0, "", "", "", "91,91,91", "LV-2D");
                        // Pushes the upper right edge out to the side piece's right end.
                        if (lastlbwPart.posX + rotateMinMax[1].X > maxrw)
                        {
                            maxrw = lastlbwPart.posX + rotateMinMax[1].X;
                        }
                    }
                }
            }

            // Scratch lists reused for every line and table outline below; lPoints is cleared
            // before each outline is built.
            IList<Point2d> zonglbwMinMax = new List<Point2d>();
            IList<Point2d> zongrbhwMinMax = new List<Point2d>();
            IList<Point2d> lPoints = new List<Point2d>();

            // Tall lower parts in Index order; their shapes are later cut out of light and table
            // outlines. A part exactly mid_height tall counted as tall in the bounds pass but is
            // left out here because this test is strict.
            IEnumerable<Part> p0 = from p in bottomParts.OrderBy(p => p.Index) where p.oldPosZ < topHeight && p.height > mid_height select p;
            List<Part> flitedLightParts = new List<Part>();
            foreach (Part p in p0)
            {
                flitedLightParts.Add(p);
            }
            foreach (LineData lineData in p_prj.lines)
            {
                // A line is used only if its section has at least three points and it has at least
                // one path.
                if ((lineData.section.Count >= 3) && (lineData.paths.Count != 0))
                {
                    // Without an upper group, LightFootLine and TopLine lines are skipped; all
                    // other types pass.
                    if (hasTopCabinet || (!(lineData.oldType == "LightFootLine") && !(lineData.oldType == "TopLine")))
                    {
                        // TopStyle is the default hatch style; a line of an unlisted oldType keeps
                        // it and adds no left dimension.
                        string style = this.cw_param.TopStyle;


                        // The section's [0] and [1] values serve as its low and high corner; Y
                        // gives the profile's height range and [0].X its horizontal offset.
                        zongrbhwMinMax = MathFunc.GetPointsMinMax(lineData.section);
                        if (lineData.oldType == "TopLine")
                        {
                            // A TopLine raises the upper top edge to its highest point, and its
                            // height is dimensioned on the shared left edge MinDouble(maxlw,
                            // minlw).
                            if (lineData.pathZ + zongrbhwMinMax[1].Y > maxbhw)
                            {
                                maxbhw = lineData.pathZ + zongrbhwMinMax[1].Y;
                            }
                            if (zongrbhwMinMax.Count > 0)
                            {
                                new DimLevelDef(new Point3d(MinDouble(maxlw, minlw), zongrbhwMinMax[0].Y + lineData.pathZ, 0), new Point3d(MinDouble(maxlw, minlw), zongrbhwMinMax[1].Y + lineData.pathZ, 0), (zongrbhwMinMax[1].Y - zongrbhwMinMax[0].Y), 0, false).AddListEx(dims_left);
                            }
                        }
                        else if (lineData.oldType == "LightFootLine")
                        {
                            style = this.cw_param.LightStyle;
                            // A LightFootLine lowers the upper bottom edge to its lowest point.
                            if ((lineData.pathZ + zongrbhwMinMax[0].Y) < maxbw)
                            {
                                maxbw = lineData.pathZ + zongrbhwMinMax[0].Y;
                            }
                            if (zongrbhwMinMax.Count > 0)
                            {
                                new DimLevelDef(new Point3d(MinDouble(maxlw, minlw), zongrbhwMinMax[0].Y + lineData.pathZ, 0), new Point3d(MinDouble(maxlw, minlw), zongrbhwMinMax[1].Y + lineData.pathZ, 0), (zongrbhwMinMax[1].Y - zongrbhwMinMax[0].Y), 0, false).AddListEx(dims_left);
                            }
                        }
                        else if (lineData.oldType == "LightLine")
                        {
                            style = this.cw_param.LightStyle;
                            // A LightLine raises the lower top edge to its highest point.
                            if ((lineData.pathZ + zongrbhwMinMax[1].Y) > minbhw)
                            {
                                minbhw = lineData.pathZ + zongrbhwMinMax[1].Y;
                            }
                            if (zongrbhwMinMax.Count > 0)
                            {
                                new DimLevelDef(new Point3d(MinDouble(maxlw, minlw), zongrbhwMinMax[0].Y + lineData.pathZ, 0), new Point3d(MinDouble(maxlw, minlw), zongrbhwMinMax[1].Y + lineData.pathZ, 0), (zongrbhwMinMax[1].Y - zongrbhwMinMax[0].Y), 0, false).AddListEx(dims_left);
                            }
                        }
                        else if (lineData.oldType == "FootLine")
                        {
                            style = this.cw_param.FootStyle;
                            // A FootLine lowers the lower bottom edge to its lowest point.
                            if (lineData.pathZ + zongrbhwMinMax[0].Y < minbw)
                            {
                                minbw = lineData.pathZ + zongrbhwMinMax[0].Y;
                            }
                            if (zongrbhwMinMax.Count > 0)
                            {
                                new DimLevelDef(new Point3d(MinDouble(maxlw, minlw), zongrbhwMinMax[0].Y + lineData.pathZ, 0), new Point3d(MinDouble(maxlw, minlw), zongrbhwMinMax[1].Y + lineData.pathZ, 0), (zongrbhwMinMax[1].Y - zongrbhwMinMax[0].Y), 0, false).AddListEx(dims_left);
                            }
                        }
                        // Each path with at least two points is clipped and drawn as its own
                        // outline.
                        foreach (Path path in lineData.paths)
                        {
                            if (path.pts.Count >= 2)
                            {
                                // Lower-group lines are clipped to [minlw, minrw]; a path from 0
                                // to 3000 with bounds 200 and 2600 becomes 200 to 2600, and one
                                // from 2700 to 3000 is skipped entirely.
                                if ((lineData.oldType == "FootLine") || (lineData.oldType == "LightLine"))
                                {
                                    zonglbwMinMax = MathFunc.GetPointsMinMax(path.pts);
                                    if ((zonglbwMinMax[1].X < minlw) || (zonglbwMinMax[0].X > minrw))
                                    {
                                        continue;
                                    }
                                    if (zonglbwMinMax[0].X < minlw)
                                    {
                                        zonglbwMinMax[0].X = minlw;
                                    }
                                    if (zonglbwMinMax[1].X > minrw)
                                    {
                                        zonglbwMinMax[1].X = minrw;
                                    }
                                }
                                // Upper-group lines are clipped the same way to [maxlw, maxrw].
                                if ((lineData.oldType == "LightFootLine") || (lineData.oldType == "TopLine"))
                                {
                                    zonglbwMinMax = MathFunc.GetPointsMinMax(path.pts);
                                    if ((zonglbwMinMax[1].X < maxlw) || (zonglbwMinMax[0].X > maxrw))
                                    {
                                        continue;
                                    }
                                    if (zonglbwMinMax[0].X < maxlw)
                                    {
                                        zonglbwMinMax[0].X = maxlw;
                                    }
                                    if (zonglbwMinMax[1].X > maxrw)
                                    {
                                        zonglbwMinMax[1].X = maxrw;
                                    }
                                }

                                // For lines whose type equals this string, when tall lower parts
                                // exist, the outline is built in absolute x and then cut around
                                // each of those parts.
                                if (flitedLightParts.Count > 0 && lineData.type == "灯线")
                                {
                                    // A negative section X widens the top edge on both sides; with
                                    // x 200 to 2600, section X -20 and Y 0 to 40 the corners are
                                    // (200,0), (2600,0), (2620,40) and (180,40).
                                    if (zongrbhwMinMax[0].X < 0)
                                    {
                                        lPoints.Clear();
                                        lPoints.Add(new Point2d(zonglbwMinMax[0].X, zongrbhwMinMax[0].Y));
                                        lPoints.Add(new Point2d(zonglbwMinMax[1].X, zongrbhwMinMax[0].Y));
                                        lPoints.Add(new Point2d(zonglbwMinMax[1].X - zongrbhwMinMax[0].X, zongrbhwMinMax[1].Y));
                                        lPoints.Add(new Point2d(zonglbwMinMax[0].X + zongrbhwMinMax[0].X, zongrbhwMinMax[1].Y));
                                    }
                                    else
                                    {
                                        lPoints.Clear();
                                        lPoints.Add(new Point2d(zonglbwMinMax[0].X, zongrbhwMinMax[0].Y));
                                        lPoints.Add(new Point2d(zonglbwMinMax[1].X, zongrbhwMinMax[0].Y));
                                        lPoints.Add(new Point2d(zonglbwMinMax[1].X, zongrbhwMinMax[1].Y));
                                        lPoints.Add(new Point2d(zonglbwMinMax[0].X, zongrbhwMinMax[1].Y));
                                    }
                                    Dictionary<int, IList<Point2d>> flitedLines = new Dictionary<int, IList<Point2d>>();
                                    flitedLines.Add(1, lPoints);
                                    // Parts are sorted with ComparePartXY before the cuts, and
                                    // each CaculateLineCrossPart call takes the pieces left by the
                                    // previous one.
                                    flitedLightParts.Sort(ComparePartXY);
                                    foreach (Part part in flitedLightParts)
                                    {
                                        flitedLines = CaculateLineCrossPart(part, flitedLines);
                                    }
                                    foreach (KeyValuePair<int, IList<Point2d>> pair in flitedLines)
                                    {
                                        // Every remaining piece is hatched with its origin at (0,
                                        // pathZ) because its points are already in absolute x.
                                        CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(pair.Value), style, 20, 0, CommOutput.ToPoint3dStr(0, lineData.pathZ, 0), lineData.type, "线型", "0,255,255", "LV-2D");
                                    }
                                    // Skips the plain drawing below so the line is not drawn
                                    // twice.
                                    continue;
                                }

                                // The plain outline is local to the clipped start x; with width
                                // 2400 and section X -20 the corners are (0,y0), (2400,y0),
                                // (2420,y1) and (-20,y1), inserted at (start x, pathZ).
                                if (zongrbhwMinMax[0].X < 0)
                                {
                                    lPoints.Clear();
                                    lPoints.Add(new Point2d(0, zongrbhwMinMax[0].Y));
                                    lPoints.Add(new Point2d(zonglbwMinMax[1].X - zonglbwMinMax[0].X, zongrbhwMinMax[0].Y));
                                    lPoints.Add(new Point2d(zonglbwMinMax[1].X - zonglbwMinMax[0].X - zongrbhwMinMax[0].X, zongrbhwMinMax[1].Y));
                                    lPoints.Add(new Point2d(zongrbhwMinMax[0].X, zongrbhwMinMax[1].Y));
                                    CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(lPoints), style, 20, 0, CommOutput.ToPoint3dStr(zonglbwMinMax[0].X, lineData.pathZ, 0), lineData.type, "线型", "0,255,255", "LV-2D");
                                }
                                else
                                {
                                    // With a non-negative section X the outline is a plain
                                    // rectangle of the clipped width by the section height.
                                    lPoints.Clear();
                                    lPoints.Add(new Point2d(0, zongrbhwMinMax[0].Y));
                                    lPoints.Add(new Point2d(zonglbwMinMax[1].X - zonglbwMinMax[0].X, zongrbhwMinMax[0].Y));
                                    lPoints.Add(new Point2d(zonglbwMinMax[1].X - zonglbwMinMax[0].X, zongrbhwMinMax[1].Y));
                                    lPoints.Add(new Point2d(0, zongrbhwMinMax[1].Y));
                                    CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(lPoints), style, 20, 0, CommOutput.ToPoint3dStr(zonglbwMinMax[0].X, lineData.pathZ, 0), lineData.type, "线型", "0,255,255", "LV-2D");
                                }
                            }
                        }
                    }
                }
            }

            //画台面
            foreach (Table tab in p_prj.tables)
            {
                // Tables need a profile of at least three points.
                if (tab.profile.Count >= 3)
                {
                    // The table top, ground height plus thickness, raises the lower top edge.
                    if (tab.tableThicknessValue + tab.groundHeightValue > minbhw)
                    {
                        minbhw = tab.groundHeightValue + tab.tableThicknessValue;
                    }
                    string style = this.cw_param.TableStyle;
                    zonglbwMinMax = MathFunc.GetPointsMinMax(tab.profile);
                    // The back profile sets the overhang unless the table has no back paths, in
                    // which case the front profile is used.
                    zongrbhwMinMax = MathFunc.GetPointsMinMax(tab.backProfile);

                    if (tab.BackPaths.Count == 0)
                    {
                        zongrbhwMinMax = MathFunc.GetPointsMinMax(tab.frontProfile);
                    }
                    // The table's x range is clamped to the lower group's bounds.
                    if (zonglbwMinMax[0].X < minlw)
                    {
                        zonglbwMinMax[0].X = minlw;
                    }
                    if (zonglbwMinMax[1].X > minrw)
                    {
                        zonglbwMinMax[1].X = minrw;
                    }
                    if ((zongrbhwMinMax.Count >= 1) && (zonglbwMinMax.Count >= 2))
                    {
                        lPoints.Clear();
                        // A negative profile X widens both ends by its size; otherwise both ends
                        // move out by its max X, so 200 to 2600 with max X 20 becomes 180 to 2620.
                        if (zongrbhwMinMax[0].X < 0)
                        {
                            lPoints.Add(new Point2d(zonglbwMinMax[0].X + zongrbhwMinMax[0].X, 0));
                            lPoints.Add(new Point2d(zonglbwMinMax[1].X - zongrbhwMinMax[0].X, 0));
                            lPoints.Add(new Point2d(zonglbwMinMax[1].X - zongrbhwMinMax[0].X, tab.tableThicknessValue));
                            lPoints.Add(new Point2d(zonglbwMinMax[0].X + zongrbhwMinMax[0].X, tab.tableThicknessValue));
                        }
                        else
                        {
                            lPoints.Add(new Point2d(zonglbwMinMax[0].X - zongrbhwMinMax[1].X, 0));
                            lPoints.Add(new Point2d(zonglbwMinMax[1].X + zongrbhwMinMax[1].X, 0));
                            lPoints.Add(new Point2d(zonglbwMinMax[1].X + zongrbhwMinMax[1].X, tab.tableThicknessValue));
                            lPoints.Add(new Point2d(zonglbwMinMax[0].X - zongrbhwMinMax[1].X, tab.tableThicknessValue));
                        }
                        // Tables are cut around tall lower parts like light lines, and the pieces
                        // are hatched at the table's ground height.
                        Dictionary<int, IList<Point2d>> flitedLines = new Dictionary<int, IList<Point2d>>();
                        flitedLines.Add(1, lPoints);
                        if (flitedLightParts.Count > 0)
                        {
                            flitedLightParts.Sort(ComparePartXY);
                            foreach (Part part in flitedLightParts)
                            {
                                flitedLines = CaculateLineCrossPart(part, flitedLines);
                            }
                            foreach (KeyValuePair<int, IList<Point2d>> pair in flitedLines)
                            {
                                CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(pair.Value), style, 20, 0, CommOutput.ToPoint3dStr(0, tab.groundHeightValue, 0), "台面", "线型", "0,255,255", "LV-2D");
                            }
                        }
                        else
                        {
                            CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(lPoints), style, 20, 0, CommOutput.ToPoint3dStr(0, tab.groundHeightValue, 0), "台面", "线型", "0,255,255", "LV-2D");
                        }
                        // Each table adds a left dimension of its thickness from ground height
                        // upward.
                        new DimLevelDef(new Point3d(MinDouble(minlw, maxlw), tab.groundHeightValue, 0), new Point3d(MinDouble(minlw, maxlw), (tab.tableThicknessValue + tab.groundHeightValue), 0), tab.tableThicknessValue, 0, false).AddListEx(dims_left);
                    }
                }
            }

            if (hasBottomCabinet)
            {
                if (lastlsdPart != null)
                {
                    IList<Point2d> rotateMinMax = MathFunc.RotateLengthWidthMinMax(lastlsdPart.width, lastlsdPart.depth, lastlsdPart.rotateZ * Math.PI / 180);
                    // A bottom dimension is added only when the side piece starts more than 0.2
                    // left of the leftmost lower part; it spans that gap but carries the piece's
                    // rotated footprint span as its value.
                    if (bottomFlitedPart[0].posX - (lastlsdPart.posX + rotateMinMax[0].X) > 0.2)
                    {
                        new DimLevelDef(new Point3d(lastlsdPart.posX + rotateMinMax[0].X, minbw, 0),
                        new Point3d(bottomFlitedPart[0].posX, minbw, 0), rotateMinMax[1].X - rotateMinMax[0].X, 0, true).AddListEx(dims_bottom);
                    }
                }

                if (lastlbhwPart != null)
                {
                    IList<Point2d> rotateMinMax = MathFunc.RotateLengthWidthMinMax(lastlbhwPart.width, lastlbhwPart.depth, lastlbhwPart.rotateZ * Math.PI / 180);
                    // Same rule on the right, measured from the rightmost lower part's right edge
                    // to the side piece's right end.
                    if (lastlbhwPart.posX + rotateMinMax[1].X - (bottomFlitedPart[bottomFlitedPart.Count - 1].posX + bottomFlitedPart[bottomFlitedPart.Count - 1].width) > 0.2)
                    {
                        new DimLevelDef(new Point3d((bottomFlitedPart[bottomFlitedPart.Count - 1].posX + bottomFlitedPart[bottomFlitedPart.Count - 1].width), minbw, 0)
                            , new Point3d((lastlbhwPart.posX + rotateMinMax[1].X), minbw, 0), rotateMinMax[1].X - rotateMinMax[0].X, 0, true).AddListEx(dims_bottom);
                    }
                }
            }

            if (hasTopCabinet)
            {
                if (lastbwPart != null)
                {
                    IList<Point2d> rotateMinMax = MathFunc.RotateLengthWidthMinMax(lastbwPart.width, lastbwPart.depth, lastbwPart.rotateZ * Math.PI / 180);
                    // Upper side pieces get the same gap test, with dimensions placed at the upper
                    // top edge in dims_top.
                    if (topFlitedPart[0].posX - (lastbwPart.posX + rotateMinMax[0].X) > 0.2)
                    {
                        new DimLevelDef(new Point3d(lastbwPart.posX + rotateMinMax[0].X, maxbhw, 0),
                        new Point3d(topFlitedPart[0].posX, maxbhw, 0), rotateMinMax[1].X - rotateMinMax[0].X, 0, true).AddListEx(dims_top);
                    }
                }
                if (lastbhwPart != null)
                {
                    IList<Point2d> rotateMinMax = MathFunc.RotateLengthWidthMinMax(lastbhwPart.width, lastbhwPart.depth, lastbhwPart.rotateZ * Math.PI / 180);
                    if (lastbhwPart.posX + rotateMinMax[1].X - (topFlitedPart[topFlitedPart.Count - 1].posX +
                       topFlitedPart[topFlitedPart.Count - 1].width) > 0.2)
                    {
                        new DimLevelDef(new Point3d((topFlitedPart[topFlitedPart.Count - 1].posX + topFlitedPart[topFlitedPart.Count - 1].width)
                            , maxbhw, 0), new Point3d((lastbhwPart.posX + rotateMinMax[1].X), maxbhw, 0), rotateMinMax[1].X - rotateMinMax[0].X, 0, true).AddListEx(dims_top);
                    }
                }
            }


            // The gap between the lower top and the upper bottom is dimensioned only when both
            // groups exist and it exceeds 50.
            if (hasTopCabinet && hasBottomCabinet && (maxbw - minbhw) > 50)
            {
                new DimLevelDef(new Point3d(MinDouble(minlw, maxlw), minbhw, 0), new Point3d(MinDouble(minlw, maxlw), maxbw, 0), maxbw - minbhw, 0, false).AddListEx(dims_left);
            }

            // The overall height runs from the lower of the two bottom edges to the higher of the
            // two top edges, on the shared left edge.
            new DimLevelDef(new Point3d(MinDouble(minlw, maxlw), MinDouble(minbw, maxbw), 0), new Point3d(MinDouble(minlw, maxlw), MaxDouble(minbhw, maxbhw), 0), MaxDouble(minbhw, maxbhw) - MinDouble(minbw, maxbw), 0, false).AddListEx(dims_left);


            if (hasTopCabinet)
            {
                // The top width uses upper bounds when there is an upper group, else lower bounds;
                // with no unrotated parts at all both keep their starting values and the width
                // equals minx - maxx.
                new DimLevelDef(new Point3d(maxlw, maxbhw, 0), new Point3d(maxrw, maxbhw, 0), maxrw - maxlw, 0, true).AddListEx(dims_top);
            }
            else
            {
                new DimLevelDef(new Point3d(minlw, minbhw, 0), new Point3d(minrw, minbhw, 0), minrw - minlw, 0, true).AddListEx(dims_top);
            }

            if (hasBottomCabinet)
            {
                // The bottom width prefers the lower group and falls back to the upper bounds.
                new DimLevelDef(new Point3d(minlw, minbw, 0), new Point3d(minrw, minbw, 0), minrw - minlw, 0, true).AddListEx(dims_bottom);
            }
            else
            {
                new DimLevelDef(new Point3d(maxlw, maxbw, 0), new Point3d(maxrw, maxbw, 0), maxrw - maxlw, 0, true).AddListEx(dims_bottom);
            }

            //画柜子立面图
            if (bottomParts.Count > 0)
            {
                foreach (Part part in bottomParts)
                {
                    // Each unrotated part is drawn with the final bounds, so this must stay after
                    // every step that widens them.
                    DrawSingleCabinetVer(p_prj, part, minlw, minbw, minrw, maxlw, maxbhw, maxrw, topY, dims_left, dims_right, dims_top, dims_bottom);
                }
            }

            //备注图示化处理
            double XofNote = StartX + (maxx - minx) + 500;
            // These trackers hold only upper-scan results here, so the legend moves a further 500
            // right only when an upper side piece was found.
            if ((lastlwPart != null || lastlbwPart != null))
            {
                XofNote = XofNote + 500;
            }
            // Legend entries stack upward from StartY in columns; maxLength tracks the widest
            // entry of the current column in characters.
            double YofNote = StartY;
            int maxLength = 0;
            if (bottomParts.Count > 0)
            {
                bottomParts.Sort(ComparePartIndex);
                foreach (Part part in bottomParts)
                {
                    // Entry length is name length plus the digits of the rounded width plus 2 for
                    // the separating spaces, so a 4-character name with width 600 gives 9.
                    if (maxLength < part.name.Length + Math.Round(part.width, 0).ToString().Length + 2)
                    {

                        maxLength = part.name.Length + Math.Round(part.width, 0).ToString().Length + 2;
                    }
                    // The part's Index is written at half the font size inside a circle of radius
                    // half the font size plus 10, both centred on the same point.
                    CommOutput.AddTextC(xe_out, part.Index.ToString(), "0, 0, 0", "三维家文字", (double)(cw_param.UnitFontSize / 2), 0, CommOutput.ToPoint3dStr(XofNote, YofNote + cw_param.UnitFontSize / 2, 0), "", "", this.cw_param.NoFontColor, "LV-2D");


                    CommOutput.AddCircle(xe_out, "0, 0, 0", cw_param.UnitFontSize / 2 + 10, CommOutput.ToPoint3dStr(XofNote, YofNote + cw_param.UnitFontSize / 2, 0)
                    , "", "", this.cw_param.NoFontColor, "LV-2D");

                    // The name and rounded width are written one font size plus 20 to the right of
                    // the circle.
                    CommOutput.AddText(xe_out, part.name + "  " + Math.Round(part.width, 0).ToString(), "", "三维家文字", (double)cw_param.UnitFontSize, 0, CommOutput.ToPoint3dStr(XofNote + cw_param.UnitFontSize + 20, YofNote, 0), "", "", "153,114,76", "LV-2D");
                    // Each entry moves the next one up by twice the font size.
                    YofNote = YofNote + cw_param.UnitFontSize * 2;
                    // Past topY the legend starts a new column at StartY, shifted right by
                    // maxLength times the font size plus 500; with font size 100 and maxLength 9
                    // that is 1400.
                    if (YofNote > topY)
                    {
                        YofNote = StartY;
                        XofNote = XofNote + maxLength * cw_param.UnitFontSize + 500;
                        maxLength = 0;
                    }
                }
            }
        }
    }
}
