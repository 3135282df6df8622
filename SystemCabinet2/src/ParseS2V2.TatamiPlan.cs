/*
 * Builds tatami plan drawings for the current room, writing blocks, index markers, outlines and
 * dimensions into xe_out, and also holds a recursive helper that sorts a unit's boards into two
 * lists by type and name. TatamiGroupPlane takes the Tatami parts from a cloned project, wraps
 * loose "tatami" parts in a synthetic group, and passes every group to CreateTatamiPlane. That
 * method lays each plan out at startX 0 and a new startY, draws the children and dimensions, then
 * lays per-child detail views to its right through CreateTatamiDetail. The fields startX and
 * startY are shared across calls and move after each plan, so successive plans stack downward
 * instead of overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CommModel;
using PlaneComm;
using TorlaVel;
using Comm;

namespace SystemCabinet2
{
    public partial class ParseS2V2 : ParseCAD
    {
        /// <summary>
        /// Recursively collects boards under p, with absolute bounds filled in, into vBList or
        /// hBList according to type and name keywords. A functor that holds door children, or whose
        /// name has one of the listed keywords, is skipped entirely.
        /// </summary>
        private void GetUnitVerHorBoard(Part p, List<Part> vBList, List<Part> hBList)
        {
            if (p.type == "functor")
            {
                if (p.parts.Where(d => d.type == "door_board" || d.type == "door_core" || d.type == "swingDoorEntity").Count() > 0)
                {
                    return;
                }
                if (p.name.Contains("酒架") || p.name.Contains("斜"))
                {
                    return;
                }
            }
            foreach (var p1 in p.parts)
            {
                if (p1.type == "swingDoorEntity") continue;
                if ((p1.type == "cabinet_board") && (p1.name.Contains("抽") || p1.name.Contains("裤"))) continue;
                // Gets the child's box corners after its own rotation. The loop below then applies
                // each ancestor's rotation to both the corners and the position, walking up to the
                // root.
                IList<Point3d> pArr = MathFunc.GetTransformPoint(p1.width, p1.depth, p1.height, p1.rotateX, p1.rotateY, p1.rotateZ);
                Point3d point = new Point3d(p1.posX, p1.posY, p1.posZ);
                Entity pp = p1.parent;
                while (pp != null)
                {
                    pArr = MathFunc.GetTransformPoints(pArr, pp.rotateX, pp.rotateY, pp.rotateZ);
                    point = MathFunc.GetTransformPostion(point.X, point.Y, point.Z, pp.rotateX, pp.rotateY, pp.rotateZ);
                    pp = pp.parent;
                }
                pArr = Maths.GetMaxMin(pArr);
                // This overwrites the child's position with p's position plus the rotated offset.
                // Recursion then builds on these updated values, so calling the method twice on
                // the same tree would add the offsets again.
                p1.posX = point.X + p.posX;
                p1.posZ = point.Z + p.posZ;
                p1.posY = point.Y + p.posY;
                // pArr now holds the min corner at [0] and the max corner at [1]. Example: posX
                // 300 with corners -9 and 9 gives minx 291 and maxx 309.
                p1.minx = p1.posX + pArr[0].X;
                p1.maxx = p1.posX + pArr[1].X;
                p1.miny = p1.posY + pArr[0].Y;
                p1.maxy = p1.posY + pArr[1].Y;
                p1.minz = p1.posZ + pArr[0].Z;
                p1.maxz = p1.posZ + pArr[1].Z;
                // The vertical keywords are checked before the horizontal ones, so a name that
                // matches both lists goes to vBList.
                if (p1.type == "cabinet_board")
                {
                    if (p1.name.Contains("侧板") || p1.name.Contains("立板") || p1.name.Contains("竖板"))
                    {
                        vBList.Add(p1);
                        continue;
                    }
                }
                if (p1.type == "functor")
                {
                    if (p1.name.Contains("立板") || p1.name.Contains("侧板") || p1.name.Contains("竖板"))
                    {
                        vBList.Add(p1); continue;
                    }
                }
                if (p1.type == "cabinet_board")
                {
                    if (p1.name.Contains("顶板") || p1.name.Contains("底板") || p1.name.Contains("层板"))
                    {
                        hBList.Add(p1);
                        continue;
                    }
                }
                if (p1.type == "functor")
                {
                    if (p1.name.Contains("顶板") || p1.name.Contains("底板") || p1.name.Contains("层板"))
                    {
                        hBList.Add(p1); continue;
                    }
                }
                // Only functors directly under a non-functor, and units, are searched deeper.
                // Nested functors that match no keyword are dropped.
                if ((p1.type == "functor" && p1.parent.type != "functor") || p1.type == "unit")
                {
                    this.GetUnitVerHorBoard(p1, vBList, hBList);
                }
            }
        }
        private void TatamiGroupPlane()
        {
            // The project is cloned, so the position and rotation rewrites below and in
            // CreateTatamiPlane leave the project's own parts untouched.
            var tParts = prj.Clone().parts.Where(p => p.RoomUID == curRoom.uid && p.classify == "Tatami");
            if (tParts.Count() == 0) return;
            var pList = tParts.Where(t => t.type == "group");
            var tataList = tParts.Where(t => t.type == "tatami");
            // Loose tatami parts are merged into one synthetic group so they produce a single
            // plan, just as an existing group does.
            if (tataList.Count() > 0)
            {
                Part partTatami = new Part();
                partTatami.type = "group";
                partTatami.classify = "Tatami";
                partTatami.rotateX = 0;
                partTatami.rotateY = 0;
                partTatami.rotateZ = 0;
                foreach (var t in tataList)
                {
                    Part p = t.Clone();
                    var b = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                    p.minx = p.posX + b[0].X;
                    p.maxx = p.posX + b[1].X;
                    p.miny = p.posY + b[0].Y;
                    p.maxy = p.posY + b[1].Y;
                    p.minz = p.posZ + b[0].Z;
                    p.maxz = p.posZ + b[1].Z;
                    partTatami.parts.Add(p);
                }
                // These are the union extents of all children. The group's width, depth and height
                // span them.
                var minX = partTatami.parts.OrderBy(t => t.minx).First().minx;
                var maxX = partTatami.parts.OrderBy(t => t.maxx).Last().maxx;
                var minY = partTatami.parts.OrderBy(t => t.miny).First().miny;
                var maxY = partTatami.parts.OrderBy(t => t.maxy).Last().maxy;
                var minZ = partTatami.parts.OrderBy(t => t.minz).First().minz;
                var maxZ = partTatami.parts.OrderBy(t => t.maxz).Last().maxz;
                partTatami.width = maxX - minX;
                partTatami.depth = maxY - minY;
                partTatami.height = maxZ - minZ;
                partTatami.posX = 0;
                // The group origin sits at the top edge in Y. Children get negative Y offsets from
                // maxY, so they span -depth to 0 locally, which is 0 to depth once the group's
                // posY is added.
                partTatami.posY = partTatami.depth;
                partTatami.posZ = 0;
                foreach (var t in partTatami.parts)
                {
                    var b = MathFunc.GetMinMaxByWDH(t.width, t.depth, t.height, t.rotateX, t.rotateY, t.rotateZ);
                    // Re-expresses each child relative to the group's min corner. Example: a child
                    // with b[0].X 0 and minx 600 in a group whose minX is 100 gets posX 500.
                    t.posX = t.minx - minX - b[0].X;
                    t.posY = t.miny - maxY - b[0].Y;
                    t.posZ = t.minz - minZ - b[0].Z;
                }
                CreateTatamiPlane(partTatami);
            }
            foreach (var pTatami in pList)
            {
                CreateTatamiPlane(pTatami);
            }
        }
        private void CreateTatamiPlane(Part part)
        {
            // Rotations larger than 5 degrees are cancelled by rotating the position back about
            // the origin. Smaller rotations are kept and still feed the bounding box below.
            if (Math.Abs(part.rotateZ) > 5)
            {
                Point3d p = new Point3d(part.posX, part.posY, part.posZ);
                p = MathFunc.GetRotatePoint(Point3d.Origin, p, -part.rotateZ * Math.PI / 180);
                part.posX = p.X;
                part.posY = p.Y;
                part.posZ = p.Z;
                part.rotateZ = 0;
            }
            double minX = 0, maxX = 0, minY = 0, maxY = 0;
            IList<Point2d> arrPoint = MathFunc.RotateLengthWidthMinMax(part.width, part.depth, part.rotateZ * Math.PI / 180);
            part.minx = part.posX + arrPoint[0].X;
            part.miny = part.posY + arrPoint[0].Y;
            part.maxx = part.posX + arrPoint[1].X;
            part.maxy = part.posY + arrPoint[1].Y;
            minX = part.minx;
            maxX = part.maxx;
            minY = part.miny;
            maxY = part.maxy;
            //2000柜子坐标
            startX = 0;
            // Each new plan starts below the previous one by its own Y extent plus a 2000 gap.
            // Together with the decrement at the end of the method, startY only ever decreases.
            startY = startY - (maxY - minY) - 2000;
            // Translates the part so its bounding-box minimum lands exactly at (startX, startY).
            // The min and max locals are then re-read in these new coordinates.
            part.posX = part.posX - minX + startX;
            part.posY = part.posY - minY + startY;
            part.minx = part.minx - minX + startX;
            part.maxx = part.maxx - minX + startX;
            part.miny = part.miny - minY + startY;
            part.maxy = part.maxy - minY + startY;
            minX = part.minx;
            maxX = part.maxx;
            minY = part.miny;
            maxY = part.maxy;

            List<DimLevelDef> dsListT = new List<DimLevelDef>();
            List<DimLevelDef> dsListB = new List<DimLevelDef>();
            List<DimLevelDef> dsListL = new List<DimLevelDef>();
            List<DimLevelDef> dsListR = new List<DimLevelDef>();

            // These start at the outer bounds. For groups they become the inner span: maxXT drops
            // to the leftmost child left edge, minXT rises to the rightmost child right edge, and
            // the same holds in Y.
            double maxXT = maxX;
            double minXT = minX;
            double maxYT = maxY;
            double minYT = minY;

            if (part.type == "group")
            {
                //画组的边界
               XElement xePart=CommOutput.AddBlock(xe_out, part.name, part.type, 0, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D");

                // Children are drawn in Index order. Their absolute bounds add the group position
                // to each child's local offset.
                part.parts = part.parts.OrderBy(pa => pa.Index).ToList();
                foreach (var pa in part.parts)
                {
                    Part p = pa.Clone();
                    var b = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                    p.minx = part.posX + p.posX + b[0].X;
                    p.maxx = part.posX + p.posX + b[1].X;
                    p.miny = part.posY + p.posY + b[0].Y;
                    p.maxy = part.posY + p.posY + b[1].Y;
                    // Children with this keyword in the name still get drawn and numbered, but
                    // they do not narrow the inner span.
                    if (!p.name.Contains("封板"))
                    {
                        if (maxXT > p.minx)
                        {
                            maxXT = p.minx;
                        }
                        if (minXT < p.maxx)
                        {
                            minXT = p.maxx;
                        }
                        if (maxYT > p.miny)
                        {
                            maxYT = p.miny;
                        }
                        if (minYT < p.maxy)
                        {
                            minYT = p.maxy;
                        }
                    }
                    // Each child gets its Index as text at its centre, inside a circle slightly
                    // larger than the font, and its horizontal view goes into the group block.
                    CommOutput.AddTextC(xe_out, p.Index.ToString(), "0, 0, 0", "三维家文字",
                         cw_param.NoFontSize, 0, CommOutput.ToPoint3dStr((p.minx + p.maxx) / 2, (p.miny + p.maxy) / 2, 0),"","", cw_param.NoFontColor, "LV-2D");
                    CommOutput.AddCircle(xe_out, "0, 0, 0", cw_param.NoFontSize+10, CommOutput.ToPoint3dStr((p.minx + p.maxx) / 2, (p.miny + p.maxy) / 2, 0),"","", cw_param.NoFontColor, "LV-2D");
                    CreateTatamiHor(xePart, p, "");
                }
            }
            //画大致轮廓
            {
                // The left list gets the overall height and the inner span. The bottom list gets
                // the overall width, the inner span, and the side gaps wider than 0.1 between
                // outer edge and inner span.
                Point3d p1 = new Point3d(minX, minY, 0);
                Point3d p2 = new Point3d(minX, maxY, 0);
                (new DimLevelDef(p1, p2)).AddListEx(dsListL);
                p1 = new Point3d(minX, maxYT, 0);
                p2 = new Point3d(minX, minYT, 0);
                (new DimLevelDef(p1, p2)).AddListEx(dsListL);
                p1 = new Point3d(minX, minY, 0);
                p2 = new Point3d(maxX, minY, 0);
                (new DimLevelDef(p1, p2)).AddListEx(dsListB);
                p1 = new Point3d(maxXT, minY, 0);
                p2 = new Point3d(minXT, minY, 0);
                (new DimLevelDef(p1, p2)).AddListEx(dsListB);
                if (maxXT - minX > 0.1)
                {
                    p1 = new Point3d(minX, minY, 0);
                    p2 = new Point3d(maxXT, minY, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(dsListB);
                }
                if (maxX - minXT > 0.1)
                {
                    p1 = new Point3d(minXT, minY, 0);
                    p2 = new Point3d(maxX, minY, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(dsListB);
                }
                if (maxYT - minY > 0.1)
                {
                    p1 = new Point3d(minX, minY, 0);
                    p2 = new Point3d(minX, maxYT, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(dsListL);
                }
                if (maxY - minYT > 0.1)
                {
                    p1 = new Point3d(minX, minYT, 0);
                    p2 = new Point3d(minX, maxY, 0);
                    (new DimLevelDef(p1, p2)).AddListEx(dsListL);
                }
            }
            // SetDimLevel assigns each dimension a Level, and each one is drawn 150 + dimy × Level
            // outward from its measured edge. The side offset is the highest level × dimy + dimy;
            // for example, a highest level of 2 gives 450.
            int dimy = 150;
            double offsetXL = 0, offsetXR = 0, offsetYB = 0, offsetYT = 0;
            if (dsListT.Count > 0)
            {
                DimLevelDef.SetDimLevel(dsListT);
                foreach (DimLevelDef p in dsListT)
                {
                    Point3d start = new Point3d(p.StartPoint.X, p.StartPoint.Y + 150 + dimy * p.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(p.Length, 0).ToString(), CommOutput.ToPoint3dStr(p.StartPoint), CommOutput.ToPoint3dStr(p.EndPoint), CommOutput.ToPoint3dStr(start), "3vjia-s", 0,
                        "", "", "","0,0,255", "LV-2D");
                }
                offsetYT = dsListT.OrderBy(d => d.Level).Last().Level * dimy + dimy;
            }
            if (dsListB.Count > 0)
            {
                DimLevelDef.SetDimLevel(dsListB);
                foreach (DimLevelDef p in dsListB)
                {
                    Point3d start = new Point3d(p.StartPoint.X, p.StartPoint.Y - 150 - dimy * p.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(p.Length, 0).ToString(), CommOutput.ToPoint3dStr(p.StartPoint), CommOutput.ToPoint3dStr(p.EndPoint), CommOutput.ToPoint3dStr(start), "3vjia-s", 0,
                        "", "", "","0,0,255", "LV-2D");
                }
                offsetYB = dsListB.OrderBy(d => d.Level).Last().Level * dimy + dimy;
            }
            if (dsListL.Count > 0)
            {
                DimLevelDef.SetDimLevel(dsListL);
                foreach (DimLevelDef p in dsListL)
                {
                    Point3d start = new Point3d(p.StartPoint.X - 150 - dimy * p.Level, p.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(p.Length, 0).ToString(), CommOutput.ToPoint3dStr(p.StartPoint), CommOutput.ToPoint3dStr(p.EndPoint), CommOutput.ToPoint3dStr(start), "3vjia-s", 0,
                        "", "", "", "0,0,255", "LV-2D");
                }
                offsetXL = dsListL.OrderBy(d => d.Level).Last().Level * dimy + dimy;
            }
            if (dsListR.Count > 0)
            {
                DimLevelDef.SetDimLevel(dsListR);
                foreach (DimLevelDef p in dsListR)
                {
                    Point3d start = new Point3d(p.StartPoint.X + 150 + dimy * p.Level, p.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(p.Length, 0).ToString(), CommOutput.ToPoint3dStr(p.StartPoint), CommOutput.ToPoint3dStr(p.EndPoint), CommOutput.ToPoint3dStr(start), "3vjia-s", 0,
                        "", "", "", "0,0,255", "LV-2D");
                }
                offsetXR = dsListR.OrderBy(d => d.Level).Last().Level * dimy + dimy;
            }
            // The title is centred under the plan, 200 below the outermost bottom dimension row.
            CommOutput.AddTextC(xe_out, "榻榻米平面图", "", "三维家文字", 180, 0, CommOutput.ToPoint3dStr((maxX + minX) / 2, minY - offsetYB - 200, 0),"","","", "LV-2D");
            // Detail views start 1500 to the right of the plan and its right-hand dimensions, on
            // the same startY row.
            startX = maxX + offsetXR + 1500;
            if (part.type == "group")
                CreateTatamiDetail(part.parts, startX, startY);
            startY -= 2000;
        }
        /// <summary>
        /// Lays out each part's detail drawings left to right, starting at (pX, pY). Each step gets
        /// a plan view, a vertical view placed above it, and a door view when the part has swing
        /// doors. This changes the position, rotation and parent of each part in the list.
        /// </summary>
        private void CreateTatamiDetail(IList<Part> parts, double pX, double pY)
        {
            foreach (var p in parts)
            {
                Point3d point = new Point3d(p.posX, p.posY, p.posZ);
                point = MathFunc.GetRotatePoint(Point3d.Origin, point, -p.rotateZ * Math.PI / 180);
                p.rotateZ = 0;
                p.posX = point.X;
                p.posY = point.Y;
                // The rotated position is replaced right away by the layout position; only the
                // zeroed rotation is kept.
                p.posX = pX;
                p.posY = pY + p.depth;
                // Clearing parent detaches the part, so the drawing methods place it by its own
                // position alone.
                p.parent = null;
                // Each view receives a fresh clone of the part's current state, so the dimension
                // and drawing calls work on separate copies.
                Part p1 = p.Clone();
                TatamiPlaneDim(p1);
                CreateTatamiHor(xe_out, p1, "");
                // The vertical view sits one part depth plus 1000 above the plan row. posZ carries
                // that height, and pY is restored afterwards so the next part stays on the same
                // row.
                pY = pY + p.depth + 1000;
                p.posZ = pY;
                Part p2 = p.Clone();
                TatamiVerDim(p2);
                CreateTatamiVer(xe_out, p2, "");
                pY = pY - p.depth - 1000;
                // Each part, and each door view, takes its width plus an 800 gap along X.
                pX = pX + p.width + 800;
                //计算门尺寸
                if (p.parts.Count > 0)
                {
                    if (p.parts.Where(d => d.type == "swingDoorEntity").Count() > 0)
                    {
                        // The door view reuses the same row as the plan view, at the X position
                        // just advanced past the current part.
                        p.posX = pX;
                        p.posY = pY + p.depth;
                        Part p3 = p.Clone();
                        TatamiDoorDim(p3);
                        CreateTatamiDoorStruct(xe_out, p3, "");
                        pX = pX + p.width + 800;
                    }
                }
            }
        }
    }
}
