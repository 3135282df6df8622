/*
 * Builds dimension annotations for cabinet units by first flattening each unit's child boards into
 * unit coordinates, then turning the gaps between boards into DimLevelDef entries. AddUnitVerDim
 * drives the front-elevation work: it calls GetUnitVerHorBoard to split boards into vertical and
 * horizontal lists by type and Chinese name substrings, and measures widths between the vertical
 * boards. It measures heights between the horizontal boards through AddUnitHorBoardDim. Results go
 * to the class-level lists dims_Top, dims_Bottom and dims_Left, chosen against topHeight, and
 * height dimensions are written straight to xe_out. AddUnitPlaneWidthDim works on its own and
 * gives a single plan-view width dimension for one unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Comm;
using CommModel;
using TorlaVel;
using PlaneComm;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// Collects the boards under p into vBList (names with 侧板, 立板 or 竖板) or hBList (names with
        /// 顶板, 底板 or 层板), for both cabinet_board and functor children. Each visited child's
        /// posX/posY/posZ and min/max fields are overwritten in place with values relative to p's
        /// own position. A functor child that matches neither name group, and whose parent is not a
        /// functor, is searched recursively with itself as the new p, so its already-updated
        /// position becomes the offset for its children.
        /// </summary>
        private void GetUnitVerHorBoard(Part p, List<Part> vBList, List<Part> hBList)
        {
            //含门板的功能体不计算尺寸
            if (p.type == "functor")
            {
                // A functor holding any door part adds nothing, and none of its children are
                // repositioned.
                if (p.parts.Where(d => d.type == "door_board" || d.type == "door_core" || d.type == "swingDoorEntity").Count() > 0)
                    return;
            }

            foreach (Part sp in p.parts)
            {
                if (sp.type == "swingDoorEntity") continue;
                // Cabinet boards whose name contains 抽 or 裤 are skipped before their position is
                // touched.
                if (sp.type == "cabinet_board" && (sp.name.Contains("抽") || sp.name.Contains("裤")))
                {
                    continue;
                }
                #region 计算板件板件位置大小
                //计算板子
                IList<Point3d> points = MathFunc.GetTransformPoint(sp.width, sp.depth, sp.height, sp.rotateX, sp.rotateY, sp.rotateZ);
                // The box corners and the position are both rotated by every ancestor in turn,
                // from nearest to root, but the position is only translated by p, not by each
                // ancestor.
                Point3d pp = new Point3d(sp.posX, sp.posY, sp.posZ);
                //迭代运算坐标系
                Entity pen = sp.parent;
                while (pen != null)
                {
                    //旋转包围盒
                    points = MathFunc.GetTransformPoints(points, pen.rotateX, pen.rotateY, pen.rotateZ);
                    //平移点坐标至板坐标系原点坐标系
                    pp = MathFunc.GetTransformPostion(pp.X, pp.Y, pp.Z, pen.rotateX, pen.rotateY, pen.rotateZ);
                    pen = pen.parent;
                }
                //得到标准包围盒
                points = Maths.GetMaxMin(points);
                sp.posX = pp.X + p.posX;
                sp.posZ = pp.Z + p.posZ;
                sp.posY = pp.Y + p.posY;
                sp.minx = sp.posX + points[0].X;
                sp.maxx = sp.posX + points[1].X;
                sp.miny = sp.posY + points[0].Y;
                sp.maxy = sp.posY + points[1].Y;
                sp.minz = sp.posZ + points[0].Z;
                sp.maxz = sp.posZ + points[1].Z;
                #endregion
                //侧板
                if (sp.type == "cabinet_board" && (sp.name.Contains("侧板") || sp.name.Contains("立板") || sp.name.Contains("竖板")))
                {
                    // Matching children are added to a list and not recursed into, so boards
                    // nested inside a matched functor are never collected separately.
                    vBList.Add(sp);
                    continue;
                }
                else if (sp.type == "functor" && (sp.name.Contains("立板") || sp.name.Contains("侧板") || sp.name.Contains("竖板")))
                {
                    vBList.Add(sp);
                    continue;
                }
                //横板
                else if (sp.type == "cabinet_board" && (sp.name.Contains("顶板") || sp.name.Contains("底板") || sp.name.Contains("层板")))
                {
                    hBList.Add(sp);
                    continue;
                }
                else if (sp.type == "functor" && (sp.name.Contains("顶板") || sp.name.Contains("底板") || sp.name.Contains("层板")))
                {
                    hBList.Add(sp);
                    continue;
                }
                else if (sp.type == "functor" && sp.parent.type != "functor")
                {
                    //迭代运算
                    GetUnitVerHorBoard(sp, vBList, hBList);
                }

            }
        }

        /// <summary>
        /// Adds one width dimension for a unit in plan view, along X or Y depending on the unit's
        /// accumulated Z rotation. The work is done on a clone, so the unit's own position and
        /// rotation are left alone.
        /// </summary>
        private void AddUnitPlaneWidthDim(Part part, List<DimLevelDef> dlist)
        {
            Part unit = part.Clone();
            //要针对镜像的实体进行变化
            Entity pen = unit.parent;
            // At each ancestor, the position is rotated about the origin by that ancestor's Z
            // angle (degrees to radians), then shifted by the ancestor's position. The rotations
            // are summed and the Z angle is normalised through CalcAngle.
            while (pen != null)
            {
                Point3d pp = new Point3d(unit.posX, unit.posY, 0);
                pp = MathFunc.GetRotatePoint(Point3d.Origin, pp, pen.rotateZ * Math.PI / 180);
                unit.posX = pp.X + pen.posX;
                unit.posY = pp.Y + pen.posY;
                unit.rotateX += pen.rotateX;
                unit.rotateY += pen.rotateY;
                unit.rotateZ = Comm.genfunc.CalcAngle(unit.rotateZ + pen.rotateZ);
                pen = pen.parent;
            }
            // The footprint comes from width/depth/height under the combined rotation, placed at
            // the world position found above.
            var pointlists = MathFunc.GetMinMaxByWDH(unit.width, unit.depth, unit.height, unit.rotateX, unit.rotateY, unit.rotateZ);
            unit.minx = unit.posX + pointlists[0].X;
            unit.maxx = unit.posX + pointlists[1].X;
            unit.miny = unit.posY + pointlists[0].Y;
            unit.maxy = unit.posY + pointlists[1].Y;
            List<Part> sides = new List<Part>();
            foreach (Part sp in unit.parts)
            {
                if (sp.type != "cabinet_board") continue;
                if (sp.name.Contains("侧板") || sp.name.Contains("立板") || sp.name.Contains("竖板"))
                {
                    sp.rotateX += unit.rotateX;
                    sp.rotateY += unit.rotateY;
                    sp.rotateZ += unit.rotateZ;
                    Point3d pp = new Point3d(sp.posX, sp.posY, 0);
                    pp = MathFunc.GetRotatePoint(Point3d.Origin, pp, unit.rotateZ * Math.PI / 180);
                    pointlists = MathFunc.GetMinMaxByWDH(sp.width, sp.depth, sp.height, sp.rotateX, sp.rotateY, sp.rotateZ);
                    sp.minx = unit.posX + pp.X + pointlists[0].X;
                    sp.maxx = unit.posX + pp.X + pointlists[1].X;
                    sp.miny = unit.posY + pp.Y + pointlists[0].Y;
                    sp.maxy = unit.posY + pp.Y + pointlists[1].Y;
                    sides.Add(sp);
                }
                else
                    continue;
            }
            //修正旋转角度
            unit.rotateZ = Comm.genfunc.CalcAngle(unit.rotateZ);
            //横向的柜体
            if (Math.Abs(unit.rotateZ - 180) < 5 || Math.Abs(unit.rotateZ) < 5)
            {
                // A unit within 5 degrees of 0 or 180 is measured along X, and any other angle is
                // measured along Y. A span of 18 (within 0.1) adds nothing, and so does a
                // non-positive span. For example, minx 100 and maxx 1000 gives one dimension from
                // (100,0,0) to (1000,0,0).
                double sx = unit.minx, ex = unit.maxx;
                if (Math.Abs(ex - sx - 18) < 0.1)
                    return;
                if (ex - sx > 0)
                {
                    DimLevelDef dimx = new DimLevelDef(new Point3d(sx, 0, 0), new Point3d(ex, 0, 0));
                    dimx.AddListEx(dlist);
                }
            }
            else
            {
                double sy = unit.miny, ey = unit.maxy;
                if (Math.Abs(ey - sy - 18) < 0.1)
                    return;
                if (ey - sy > 0)
                {
                    DimLevelDef dimy = new DimLevelDef(new Point3d(0, sy, 0), new Point3d(0, ey, 0));
                    dimy.AddListEx(dlist);
                }
            }

        }

        /// <summary>
        /// Produces the width and height dimensions of one unit in elevation. The widths are the
        /// clear spans between vertical boards, sent to dims_Top or dims_Bottom. The heights are
        /// the gaps between horizontal boards, written to xe_out. Overall and inner heights go to
        /// dims_Left.
        /// </summary>
        private void AddUnitVerDim(Part p)
        {
            List<DimLevelDef> dims = new List<DimLevelDef>();
            Part part = p.Clone();
            //要针对镜像的实体进行变化
            Entity pen = part.parent;
            IList<Point3d> points = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);

            // Unlike AddUnitPlaneWidthDim, ancestor positions are simply added here without
            // rotation; only the box corners are rotated by each ancestor.
            while (pen != null)
            {
                points = MathFunc.GetTransformPoints(points, pen.rotateX, pen.rotateY, pen.rotateZ);
                part.posX += pen.posX;
                part.posY += pen.posY;
                part.posZ += pen.posZ;
                pen = pen.parent;
            }

            points = Maths.GetMaxMin(points);
            part.minx = part.posX + points[0].X;
            part.maxx = part.posX + points[1].X;
            part.minz = part.posZ + points[0].Z;
            part.maxz = part.posZ + points[1].Z;
            List<Part> borderBs = new List<Part>();
            List<Part> horBs = new List<Part>();
            // The clone is passed as the root, so the child positions it returns are offset by the
            // clone's summed position.
            GetUnitVerHorBoard(part, borderBs, horBs);
            Dictionary<int, List<Part>> dict = new Dictionary<int, List<Part>>();
            if (borderBs.Count > 0)
            {
                // Walks the vertical boards left to right and measures each gap above 0.1: from
                // the unit's left edge to the first board, then between boards, then from the last
                // board to the unit's right edge. For example, unit 0..1000 with boards 0..18 and
                // 982..1000 yields only 18..982, a width of 964.
                borderBs.Sort((a, b) => a.minx.CompareTo(b.minx));
                Point3d sp = new Point3d(part.minx, 0, 0), ep = new Point3d(part.maxx, 0, 0);
                foreach (Part hp in borderBs)
                {
                    ep.X = hp.minx;
                    if ((ep.X - sp.X) > 0.1)
                    {
                        DimLevelDef dim = new DimLevelDef(sp, ep, ep.X - sp.X, 0, true);
                        dim.AddListEx(dims);
                    }
                    sp.X = hp.maxx;
                    ep.X = part.maxx;
                }
                if ((ep.X - sp.X) > 0.1)
                {
                    DimLevelDef dim = new DimLevelDef(sp, ep, ep.X - sp.X, 0, true);
                    dim.AddListEx(dims);
                }
            }
            else
            {
                //如果没有边板,则直接标注宽度即可
                Point3d sp = new Point3d(part.minx, 0, 0), ep = new Point3d(part.maxx, 0, 0);
                DimLevelDef dim = new DimLevelDef(sp, ep, part.maxx - part.minx, 0, true);
                dim.AddListEx(dims);
            }
            // Dimensions of a unit whose summed posZ is above topHeight go to the top list, and
            // all others go to the bottom list.
            foreach (DimLevelDef dim in dims)
            {
                if (!(Math.Abs(dim.Length - 18) < 0.1 && Math.Abs(dim.Length) < 0.1))
                {
                    if (part.posZ > this.topHeight)
                    {
                        dim.AddListEx(dims_Top);
                    }
                    else
                    {
                        dim.AddListEx(dims_Bottom);
                    }
                }
            }
            #region 标注高度
            dims.Clear();
            dict.Clear();
            // Height dimensions need more than two horizontal boards. Boards that share no X range
            // cannot stack on each other, so each board is grouped only with the boards that
            // overlap it in X.
            if (horBs.Count > 2)
            {
                horBs.Sort((a, b) => a.minx.CompareTo(b.minx));
                //层板遍历,如果没有被其他板件打断则可作为横向标注
                foreach (Part vp in horBs)
                {
                    foreach (Part vp1 in horBs)
                    {
                        // For board i, the first non-overlapping board found starts a copy of all
                        // boards without it, and later ones are removed from that copy. Each group
                        // keeps board i itself, because a board always overlaps its own X range.
                        if (vp.maxx - vp1.minx < 0 || vp.minx - vp1.maxx > 0)
                        {
                            int i = horBs.IndexOf(vp);
                            if (dict.Count > 0 && dict.ContainsKey(i))
                            {
                                dict[i].Remove(vp1);
                            }
                            else
                            {
                                List<Part> ss = new List<Part>();
                                ss.AddRange(horBs);
                                ss.Remove(vp1);
                                ss.Sort((a, b) => a.minz.CompareTo(b.minz));
                                dict.Add(i, ss);
                            }
                        }
                    }
                }
                // With no disjoint pair found, every horizontal board is stacked in one column.
                if (dict.Count > 0)
                {
                    foreach (var entry in dict)
                    {
                        AddUnitHorBoardDim(entry.Value, dims);
                    }
                }
                else
                {
                    horBs.Sort((a, b) => a.minz.CompareTo(b.minz));
                    AddUnitHorBoardDim(horBs, dims);
                }
                //生成高度
                foreach (DimLevelDef dim in dims)
                {
                    // Each gap is written as a dimension element with its length as the label and
                    // the start point repeated as the third point.
                    CommOutput.AddDim(xe_out, dim.Length.ToString(),
                        CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint),
                        CommOutput.ToPoint3dStr(dim.StartPoint), "syrenor-w", 0,
                        CommOutput.ToPoint3dStr(Point3d.Origin), "", "", "0,0,255", "LV-2D");
                }
            }
            //最左边的竖线
            pen = part.parent;
            // Under a frame, only the inner height goes to the left list, measured from the top
            // face of the lowest horizontal board to the bottom face of the highest. The Y
            // coordinate carries the Z value here.
            if (pen != null && pen.type == "frame")
            {
                if (horBs.Count >= 2)
                {
                    horBs.Sort((a, b) => a.minz.CompareTo(b.minz));
                    Point3d sp = new Point3d(0, horBs[0].maxz, 0), ep = new Point3d(0, horBs[horBs.Count - 1].minz, 0);
                    DimLevelDef dim = new DimLevelDef(sp, ep, ep.Y - sp.Y, 0, false);
                    dim.AddListEx(dims_Left);
                }
            }
            else
            {
                // Outside a frame, the unit's full width is added unless it is 18 or 0. Its full
                // height minz..maxz is also added to the left list.
                Point3d sp = new Point3d(part.minx, 0, 0), ep = new Point3d(part.maxx, 0, 0);
                DimLevelDef dim = new DimLevelDef(sp, ep, part.maxx - part.minx, 0, true);
                if (part.posZ > this.topHeight)
                {
                    if (Math.Abs(dim.Length - 18) > 0.1 && Math.Abs(dim.Length) > 0.1)
                    {
                        dim.AddListEx(dims_Top);
                    }
                    sp = new Point3d(0, part.minz, 0);
                    ep = new Point3d(0, part.maxz, 0);
                    dim = new DimLevelDef(sp, ep, part.maxz - part.minz, 0, false);
                    dim.AddListEx(dims_Left);
                    if (horBs.Count >= 2)
                    {
                        horBs.Sort((a, b) => a.minz.CompareTo(b.minz));
                        sp = new Point3d(0, horBs[0].maxz, 0); ep = new Point3d(0, horBs[horBs.Count - 1].minz, 0);
                        dim = new DimLevelDef(sp, ep, ep.Y - sp.Y, 0, false);
                        if (Math.Abs(dim.Length - 18) > 0.1 && dim.Length > 0.1)
                        {
                            dim.AddListEx(dims_Left);
                        }
                    }
                }
                else
                {
                    if (Math.Abs(dim.Length - 18) > 0.1 && Math.Abs(dim.Length) > 0.1)
                    {
                        dim.AddListEx(dims_Bottom);
                    }
                    // Below topHeight, the full height goes to the left list only when
                    // IsVerHasFrame reports false for this unit.
                    if (!this.IsVerHasFrame(part))
                    {
                        sp = new Point3d(0, part.minz, 0);
                        ep = new Point3d(0, part.maxz, 0);
                        dim = new DimLevelDef(sp, ep, part.maxz - part.minz, 0, false);
                        dim.AddListEx(dims_Left);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Adds the vertical clear gaps between boards stacked by minz, all placed at the X centre
        /// of the narrowest board in the list. The list must be non-empty, because list[0] is read
        /// directly.
        /// </summary>
        private void AddUnitHorBoardDim(List<Part> list, List<DimLevelDef> dims)
        {
            // OrderBy makes a new list, so the caller's list keeps its order.
            list = list.OrderBy(p => p.maxx - p.minx).ToList();
            double sx = (list[0].minx + list[0].maxx) / 2;
            list.Sort((a, b) => a.minz.CompareTo(b.minz));
            Point3d sp = new Point3d(sx, list[0].maxz, 0), ep = new Point3d(sx, list[0].minz, 0);
            // sp starts at the lowest board's top face, so the first iteration gives a negative
            // gap and is skipped. For example, boards at z 0..18, 400..418 and 800..818 give two
            // gaps of 382: 18 to 400 and 418 to 800. Overlapping boards give non-positive gaps and
            // are skipped.
            foreach (Part vp in list)
            {
                ep.Y = vp.minz;
                if (ep.Y - sp.Y > 0)
                {
                    DimLevelDef dim = new DimLevelDef(sp, ep, ep.Y - sp.Y, 0, false);
                    dim.AddListExs(dims);
                }
                sp.Y = vp.maxz;
            }
        }

    }
}
