/*
 * Draws the top-cabinet plan view for the current room into xe_out. It rotates the room's top
 * cabinets, top and light-foot lines, tables and inner points by minus m_dMainAngle, then shifts
 * the cabinets and lines so the footprint's lower-left corner sits at startX, startY. Cabinets are
 * grouped by facing (0, 270, 180 or 90 degrees, each within 5). Corner overlaps between groups
 * decide where each side's dimension run starts and ends. The method reads the shared fields prj,
 * curRoom, m_dMainAngle, startX, startY and xe_out, and it moves startX past the drawing for the
 * next view.
 */
using CommModel;
using PlaneComm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TorlaVel;

namespace SystemCabinet2
{
    public partial class ParseS2V2 : ParseCAD
    {
        // 解析顶柜
        void TopCabinetPlane()
        {
            // Every later rotation and shift edits, in place, the parts, lines, tables and rooms
            // reached through this clone.
            ProjectV2 _prj = prj.Clone();
            var topParts = _prj.parts.Where(p => p.RoomUID == curRoom.uid && p.classify == "TopCabinet");
            // With no top cabinets in the room nothing is drawn and startX is left unchanged, so
            // the next view takes this one's place.
            if (topParts.Count() == 0)
            {
                return;
            }
            // The materialised list is enumerated many times below without re-running the filter.
            IList<Part> topPartList = new List<Part>();
            topPartList = topParts.ToList();

            // This query is lazy, so each loop over toplines re-runs the filter on _prj.lines; the
            // filter fields are never changed here, so every pass sees the same lines.
            var toplines = _prj.lines.Where(l => l.RoomUID == curRoom.uid && (l.oldType == "TopLine"|| l.oldType == "LightFootLine") );

            //平面图将房间和柜体图旋转与墙体垂直
            double fAngle = m_dMainAngle;
            // Angles within 5 degrees of zero count as already square, and nothing is rotated.
            // Otherwise every affected point is turned about the origin by minus the main angle,
            // converted from degrees to radians, and each part's rotateZ drops by the same angle.
            if (Math.Abs(m_dMainAngle) > 5)
            {
                foreach (var p in topPartList)
                {
                    var pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -fAngle * Math.PI / 180);
                    p.posX = pt.X;
                    p.posY = pt.Y;
                    p.rotateZ = p.rotateZ - fAngle;
                    // Keep rotateZ within 0..360. For example, 10 - 30 = -20 becomes 340. A single
                    // +360 or -360 assumes rotateZ was already within 0..360 before.
                    if (p.rotateZ < 0)
                    {
                        p.rotateZ = p.rotateZ + 360;
                    }
                    else if (p.rotateZ >= 360)
                    {
                        p.rotateZ = p.rotateZ - 360;
                    }
                }
                // Path points and profile of each top line are turned by the same angle so they
                // stay aligned with the cabinets.
                foreach (var l in toplines)
                {
                    for (int i = 0; i < l.paths.Count; i++)
                    {
                        for (int m = 0; m < l.paths[i].pts.Count; m++)
                        {
                            l.paths[i].pts[m] = MathFunc.RotatePoint(l.paths[i].pts[m], -fAngle * Math.PI / 180);
                        }
                    }
                    for (int m = 0; m < l.profile.Count; m++)
                    {
                        l.profile[m] = MathFunc.RotatePoint(l.profile[m], -fAngle * Math.PI / 180);
                    }
                }
                // Tables and the room's inner points are rotated too, filtered to the current
                // room; the shift further down is applied only to cabinets and top lines.
                foreach (var d in _prj.tables)
                {
                    if (d.RoomUID != curRoom.uid)
                    {
                        continue;
                    }
                    foreach (var path in d.holes)
                    {
                        for (int m = 0; m < path.pts.Count; m++)
                        {
                            path.pts[m] = MathFunc.RotatePoint(path.pts[m], -fAngle * Math.PI / 180);
                        }
                    }
                    foreach (var path in d.FrontPaths)
                    {
                        for (int m = 0; m < path.pts.Count; m++)
                        {
                            path.pts[m] = MathFunc.RotatePoint(path.pts[m], -fAngle * Math.PI / 180);
                        }
                    }
                    foreach (var path in d.BackPaths)
                    {
                        for (int m = 0; m < path.pts.Count; m++)
                        {
                            path.pts[m] = MathFunc.RotatePoint(path.pts[m], -fAngle * Math.PI / 180);
                        }
                    }
                    for (int m = 0; m < d.profile.Count; m++)
                    {
                        d.profile[m] = MathFunc.RotatePoint(d.profile[m], -fAngle * Math.PI / 180);
                    }
                    for (int m = 0; m < d.frontProfile.Count; m++)
                    {
                        d.frontProfile[m] = MathFunc.RotatePoint(d.frontProfile[m], -fAngle * Math.PI / 180);
                    }
                    for (int m = 0; m < d.backProfile.Count; m++)
                    {
                        d.backProfile[m] = MathFunc.RotatePoint(d.backProfile[m], -fAngle * Math.PI / 180);
                    }
                }
                foreach (var room in _prj.rooms)
                {
                    if (room.uid != curRoom.uid)
                    {
                        continue;
                    }
                    for (int i = 0; i < room.InnerPointsList.Count; i++)
                    {
                        room.InnerPointsList[i] = MathFunc.RotatePoint(room.InnerPointsList[i], -fAngle * Math.PI / 180);
                    }
                }
            }
            // Each part's axis-aligned extents are stored on the part. The overall bounds are
            // tracked along with the Index of the part that set each bound, so the bounds can be
            // re-read after shifting.
            double minx = 0, maxx = 0, miny = 0, maxy = 0;
            int minxNum = 0, maxxNum = 0, minyNum = 0, maxyNum = 0;
            bool begin = true;
            foreach (var p in topPartList)
            {
                // The two returned points are used as the lower and upper corner offsets from
                // posX, posY for the part's width and depth turned by rotateZ.
                var center = MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * Math.PI / 180);
                p.minx = p.posX + center[0].X;
                p.miny = p.posY + center[0].Y;
                p.maxx = p.posX + center[1].X;
                p.maxy = p.posY + center[1].Y;
                // The first part seeds all four bounds. Later parts replace a bound only when
                // strictly beyond it, so on a tie the earlier part's Index is kept.
                if (begin == true)
                {
                    begin = false;
                    minx = p.posX + center[0].X;
                    miny = p.posY + center[0].Y;
                    maxx = p.posX + center[1].X;
                    maxy = p.posY + center[1].Y;
                    minxNum = p.Index;
                    maxxNum = p.Index;
                    minyNum = p.Index;
                    maxyNum = p.Index;
                }
                else
                {
                    if (minx > p.posX + center[0].X)
                    {
                        minx = p.posX + center[0].X;
                        minxNum = p.Index;
                    }
                    if (maxx < p.posX + center[1].X)
                    {
                        maxx = p.posX + center[1].X;
                        maxxNum = p.Index;
                    }
                    if (miny > p.posY + center[0].Y)
                    {
                        miny = p.posY + center[0].Y;
                        minyNum = p.Index;
                    }
                    if (maxy < p.posY + center[1].Y)
                    {
                        maxy = p.posY + center[1].Y;
                        maxyNum = p.Index;
                    }
                }
            }
            //平移平面图到合适的位置
            foreach (var p in topPartList)
            {
                // For example, with minx -300 and startX 1000 every x grows by 1300 and the
                // leftmost edge ends at 1000; y is treated the same way with miny and startY.
                p.posX = p.posX - minx + startX;
                p.posY = p.posY - miny + startY;
                p.minx = p.minx - minx + startX;
                p.maxx = p.maxx - minx + startX;
                p.miny = p.miny - miny + startY;
                p.maxy = p.maxy - miny + startY;
            }
            // Top lines get the identical shift so they stay registered with the cabinets.
            foreach (var l in toplines)
            {
                for (int i = 0; i < l.paths.Count; i++)
                {
                    for (int m = 0; m < l.paths[i].pts.Count; m++)
                    {
                        l.paths[i].pts[m].X = l.paths[i].pts[m].X - minx + startX;
                        l.paths[i].pts[m].Y = l.paths[i].pts[m].Y - miny + startY;
                    }
                }
                for (int m = 0; m < l.profile.Count; m++)
                {
                    l.profile[m].X = l.profile[m].X - minx + startX;
                    l.profile[m].Y = l.profile[m].Y - miny + startY;
                }
            }
            //重新设置minx ...等的值
            minx = topPartList.ToList().Where(p => p.Index == minxNum).ToList()[0].minx;
            // Like minx, these bounds are re-read from the parts recorded in the footprint pass,
            // which now hold shifted extents, so minx and miny come out equal to startX and
            // startY. If several parts share an Index, the first match in list order is used.
            maxx = topPartList.ToList().Where(p => p.Index == maxxNum).ToList()[0].maxx;
            miny = topPartList.ToList().Where(p => p.Index == minyNum).ToList()[0].miny;
            maxy = topPartList.ToList().Where(p => p.Index == maxyNum).ToList()[0].maxy;

            //标注线O型布局分为四个边
            List<DimLevelDef> up = new List<DimLevelDef>();
            // Lists are named by side. down holds horizontal spans on y = maxy, left holds
            // horizontal spans on y = miny, up holds vertical spans on x = minx, and right holds
            // vertical spans on x = maxx; each new dimension is handed over through AddListEx.
            List<DimLevelDef> right = new List<DimLevelDef>();
            List<DimLevelDef> down = new List<DimLevelDef>();
            List<DimLevelDef> left = new List<DimLevelDef>();
            // Facing bands are 0 or 360 for lines1, 270 for lines2, 180 for lines3 and 90 for
            // lines4. Horizontal groups sort by minx and vertical groups by miny, so First and
            // Last are the two ends of each run. A part outside every band is neither drawn nor
            // dimensioned.
            var lines1 = topPartList.Where(p => Math.Abs(p.rotateZ) < 5 || Math.Abs(p.rotateZ - 360) < 5).OrderBy(p => p.minx).ThenBy(p => p.miny);
            var lines2 = topPartList.Where(p => Math.Abs(p.rotateZ - 270) < 5).OrderBy(p => p.miny).ThenBy(p => p.minx);
            var lines3 = topPartList.Where(p => Math.Abs(p.rotateZ - 180) < 5).OrderBy(p => p.minx).ThenBy(p => p.miny);
            var lines4 = topPartList.Where(p => Math.Abs(p.rotateZ - 90) < 5).OrderBy(p => p.miny).ThenBy(p => p.minx);

            // After each group's block, maxlinesx1, maxlinesy2, maxlinesx4 and maxlinesy4 hold
            // that group's run length. They stay 0 when the group is empty, and the
            // overall-dimension checks depend on that.
            double maxlinesx1 = 0, maxlinesx2 = 0, maxlinesy1 = 0, maxlinesy2 = 0, maxlinesx3 = 0, maxlinesx4 = 0, maxlinesy3 = 0, maxlinesy4 = 0;
            if (lines1.Count() > 0)
            {
                foreach (var p in lines1)
                {
                    CreateCabinetPlane(xe_out, p, "");
                    // Each 0-degree cabinet's width goes on the maxy edge.
                    var p1 = new Point3d(p.minx, maxy, 0);
                    var p2 = new Point3d(p.maxx, maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(down);
                }
                //画下面的号型尺寸线
                if (lines4.Count() > 0 && lines4.Last().maxy - lines1.First().miny > 0.1)
                {
                    // The two groups meet when the last 90-degree part's maxy passes the first
                    // 0-degree part's miny by more than 0.1. Then the run starts at that part's
                    // minx; otherwise it starts at the first cabinet, and that cabinet's depth is
                    // dimensioned on the minx edge.
                    maxlinesx1 = lines4.Last().minx;
                }
                else
                {
                    maxlinesx1 = lines1.First().minx;
                    var p1 = new Point3d(minx, lines1.First().miny, 0);
                    var p2 = new Point3d(minx, lines1.First().maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(up);
                }

                // The right end works the same way against the last 270-degree part: the run
                // extends to its maxx, or else the last cabinet's depth goes on the maxx edge.
                if (lines2.Count() > 0 && lines2.Last().maxy - lines1.Last().miny > 0.1)
                {
                    maxlinesx2 = lines2.Last().maxx;
                }
                else
                {
                    maxlinesx2 = lines1.Last().maxx;
                    var p1 = new Point3d(maxx, lines1.Last().miny, 0);
                    var p2 = new Point3d(maxx, lines1.Last().maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(right);
                }
                // For example, two cabinets spanning 0 to 600 and 600 to 1200 with no neighbours
                // give segment dimensions of 600 and 600 plus this run of 1200.
                var p11 = new Point3d(maxlinesx1, maxy, 0);
                var p21 = new Point3d(maxlinesx2, maxy, 0);
                (new DimLevelDef(p11, p21)).AddListEx(down);
                // From here maxlinesx1 holds the run length instead of its start x.
                maxlinesx1 = maxlinesx2 - maxlinesx1;
            }
            if (lines2.Count() > 0)
            {
                foreach (var p in lines2)
                {
                    CreateCabinetPlane(xe_out, p, "");
                    // Each 270-degree cabinet's span in y goes on the maxx edge.
                    var p1 = new Point3d(maxx, p.miny, 0);
                    var p2 = new Point3d(maxx, p.maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(right);
                }
                //画右面的号型尺寸线
                if (lines1.Count() > 0 && lines1.Last().maxx - lines2.Last().minx > 0.1)
                {
                    // The upper end meets the last 0-degree part when its maxx passes the last
                    // 270-degree part's minx by more than 0.1; otherwise the run ends at the last
                    // 270-degree part, whose width goes on the maxy edge.
                    maxlinesy1 = lines1.Last().maxy;
                }
                else
                {
                    maxlinesy1 = lines2.Last().maxy;
                    var p1 = new Point3d(lines2.Last().minx, maxy, 0);
                    var p2 = new Point3d(lines2.Last().maxx, maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(down);
                }
                if (lines3.Count() > 0 && lines3.Last().maxx - lines2.First().minx > 0.1)
                {
                    // A 180-degree part reaching into the first 270-degree part sets the low end
                    // at its miny; otherwise the first 270-degree part's width goes on the miny
                    // edge.
                    maxlinesy2 = lines3.Last().miny;
                }
                else
                {
                    maxlinesy2 = lines2.First().miny;
                    var p1 = new Point3d(lines2.First().minx, miny, 0);
                    var p2 = new Point3d(lines2.First().maxx, miny, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(left);
                }
                var p12 = new Point3d(maxx, maxlinesy2, 0);
                var p22 = new Point3d(maxx, maxlinesy1, 0);
                (new DimLevelDef(p12, p22)).AddListEx(right);
                // maxlinesy2 now holds the run length, maxlinesy1 minus the start y.
                maxlinesy2 = maxlinesy1 - maxlinesy2;
            }
            if (lines3.Count() > 0)
            {
                foreach (var p in lines3)
                {
                    CreateCabinetPlane(xe_out, p, "");
                    // Each 180-degree cabinet's width goes on the miny edge.
                    var p1 = new Point3d(p.minx, miny, 0);
                    var p2 = new Point3d(p.maxx, miny, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(left);
                }
                //画上面的号型尺寸线
                if (lines4.Count() > 0 && lines3.First().maxy - lines4.First().miny > 0.1)
                {
                    // Overlap past 0.1 in y with the first 90-degree part starts the run at that
                    // part's minx; else the first 180-degree cabinet's depth goes on the minx
                    // edge.
                    maxlinesx4 = lines4.First().minx;
                }
                else
                {
                    maxlinesx4 = lines3.First().minx;
                    var p1 = new Point3d(minx, lines3.First().miny, 0);
                    var p2 = new Point3d(minx, lines3.First().maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(up);
                }
                if (lines2.Count() > 0 && lines3.Last().maxy - lines2.First().miny > 0.1)
                {
                    // The corner with the first 270-degree part works the same way on the maxx
                    // side.
                    maxlinesx3 = lines2.First().maxx;
                }
                else
                {
                    maxlinesx3 = lines3.Last().maxx;
                    var p1 = new Point3d(maxx, lines3.Last().miny, 0);
                    var p2 = new Point3d(maxx, lines3.Last().maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(right);
                }
                var p13 = new Point3d(maxlinesx4, miny, 0);
                var p23 = new Point3d(maxlinesx3, miny, 0);
                (new DimLevelDef(p13, p23)).AddListEx(left);
                // maxlinesx4 becomes the length of the miny run.
                maxlinesx4 = maxlinesx3 - maxlinesx4;
            }
            if (lines4.Count() > 0)
            {
                foreach (var p in lines4)
                {
                    CreateCabinetPlane(xe_out, p, "");
                    // Each 90-degree cabinet's span in y goes on the minx edge.
                    var p1 = new Point3d(minx, p.miny, 0);
                    var p2 = new Point3d(minx, p.maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(up);
                }
                //画左面的号型尺寸线
                if (lines3.Count() > 0 && lines4.First().maxx - lines3.First().minx > 0.1)
                {
                    // The first 180-degree part sets the run's low y to its miny when they
                    // overlap; without overlap, the first 90-degree part's width goes on the miny
                    // edge.
                    maxlinesy4 = lines3.First().miny;
                }
                else
                {
                    maxlinesy4 = lines4.First().miny;
                    var p1 = new Point3d(lines4.First().minx, miny, 0);
                    var p2 = new Point3d(lines4.First().maxx, miny, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(left);
                }
                if (lines1.Count() > 0 && lines4.Last().maxx - lines1.First().minx > 0.1)
                {
                    // The first 0-degree part sets the high end to its maxy when they overlap;
                    // otherwise the last 90-degree part's width goes on the maxy edge.
                    maxlinesy3 = lines1.First().maxy;
                }
                else
                {
                    maxlinesy3 = lines4.Last().maxy;
                    var p1 = new Point3d(lines4.Last().minx, maxy, 0);
                    var p2 = new Point3d(lines4.Last().maxx, maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(down);
                }
                var p14 = new Point3d(minx, maxlinesy4, 0);
                var p24 = new Point3d(minx, maxlinesy3, 0);
                (new DimLevelDef(p14, p24)).AddListEx(up);
                // maxlinesy4 becomes the length of the minx run.
                maxlinesy4 = maxlinesy3 - maxlinesy4;
            }

            //外轮廓线
            if (maxlinesx1 != maxx - minx && maxlinesx4 != maxx - minx)
            {
                // Overall width is added only when neither horizontal run already equals it. The
                // comparison is exact, so a run differing only by rounding still gets the overall
                // dimension.
                var p1 = new Point3d(minx, maxy, 0);
                var p2 = new Point3d(maxx, maxy, 0);
                (new DimLevelDef(p1, p2)).AddListEx(down);
            }
            if (maxlinesy4 != maxy - miny && maxlinesy2 != maxy - miny)
            {
                // Overall height goes on the maxx edge when a 270-degree run exists and on the
                // minx edge when only a 90-degree run exists. It is skipped when neither run
                // exists.
                if (maxlinesy2 > 0)
                {
                    var p1 = new Point3d(maxx, miny, 0);
                    var p2 = new Point3d(maxx, maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(right);
                }
                else if (maxlinesy4 > 0)
                {
                    var p1 = new Point3d(minx, miny, 0);
                    var p2 = new Point3d(minx, maxy, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(up);
                }
            }

            // Text sits 150 beyond its edge plus 150 per level, so a level 2 dimension sits 450
            // out.
            double incrUpY = 150.0, incrDownY = 150.0, incrLeftX = 150.0, incrRightX = 150.0;
            double spaceXD = 150, spaceXU = 150, spaceYL = 150, spaceYR = 150;
            double leftMax = 0, rightMax = 0, upMax = 0, downMax = 0;
            if (down.Count > 0)
            {
                // Each dimension's Level is set before placement. The outward offset is +Y for
                // down, -Y for left, -X for up and +X for right.
                DimLevelDef.SetDimLevel(down);
                foreach (var d in down)
                {
                    // Each label is the span length rounded to a whole number, drawn in blue on
                    // layer LV-2D.
                    var p2 = new Point3d(d.StartPoint.X, d.StartPoint.Y + spaceXD + (incrDownY * d.Level), 0);
                    CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), CommOutput.ToPoint3dStr(d.StartPoint),
                                        CommOutput.ToPoint3dStr(d.EndPoint), CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
                // A side's depth is its deepest level times 150 plus 150, for example 300 when the
                // highest level is 1.
                downMax = down.OrderBy(d => d.Level).Last().Level * incrDownY + incrDownY;
            }

            if (left.Count > 0)
            {
                DimLevelDef.SetDimLevel(left);
                foreach (var d in left)
                {
                    var p2 = new Point3d(d.StartPoint.X, d.StartPoint.Y - spaceYL - (incrLeftX * d.Level), 0);
                    CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), CommOutput.ToPoint3dStr(d.StartPoint),
                                        CommOutput.ToPoint3dStr(d.EndPoint), CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
                // The left list grows toward -Y, and its depth is stored in upMax, which places
                // the caption below these dimensions.
                upMax = left.OrderBy(d => d.Level).Last().Level * incrLeftX + incrLeftX;
            }

            if (up.Count > 0)
            {
                DimLevelDef.SetDimLevel(up);
                foreach (var d in up)
                {
                    // Vertical dimensions on the minx edge are pushed toward -X by the same
                    // spacing rule.
                    var p2 = new Point3d(d.StartPoint.X - spaceXU - (incrUpY * d.Level), d.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), CommOutput.ToPoint3dStr(d.StartPoint),
                                        CommOutput.ToPoint3dStr(d.EndPoint), CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
                // leftMax records how far the minx-side dimensions reach.
                leftMax = up.OrderBy(d => d.Level).Last().Level * incrUpY + incrUpY;
            }

            if (right.Count > 0)
            {
                DimLevelDef.SetDimLevel(right);
                foreach (var d in right)
                {
                    // Vertical dimensions on the maxx edge are pushed toward +X.
                    var p2 = new Point3d(d.StartPoint.X + spaceYR + (incrRightX * d.Level), d.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(d.Length, 0).ToString(), CommOutput.ToPoint3dStr(d.StartPoint),
                                        CommOutput.ToPoint3dStr(d.EndPoint), CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
                // rightMax feeds the next view's start x.
                rightMax = right.OrderBy(d => d.Level).Last().Level * incrRightX + incrRightX;
            }

            // The caption is centred on the footprint's x and set 200 past the dimensions on the
            // miny side.
            CommOutput.AddTextC(xe_out, "顶柜平面图", "", "三维家文字", 180.0, 0, CommOutput.ToPoint3dStr((maxx + minx) / 2, miny - upMax - 200, 0), "", "", "", "LV-2D");

            // The next view starts 1500 past the outermost maxx-side dimension.
            startX = maxx + rightMax + 1500;
        }
    }
    
}
