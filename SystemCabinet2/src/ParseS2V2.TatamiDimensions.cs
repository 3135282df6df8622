/*
 * Writes 2D plan-view and door-view dimensions and labels for one cabinet part into xe_out through
 * CommOutput calls. Both views first turn the part's local box into world bounds: they rotate its
 * size corners by every ancestor's rotation, add the ancestor offsets, and take the min/max. The
 * plan view then sorts the child boards into vertical boards, horizontal boards and doors with
 * GetTatamiVerHorBoard and measures the gaps between them. The door view measures each swing-door
 * leaf instead. Dimensions are collected into DimLevelDef lists and stacked by SetDimLevel before
 * output. Member-tracking and door-membership helpers and a centre-based part comparer sit
 * alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PlaneComm;
using TorlaVel;
using Comm;
using CommModel;

namespace SystemCabinet2
{
    public partial class ParseS2V2 : ParseCAD
    {
        CWParam cw_param = new CWParam();
        IList<Room> rooms = new List<Room>();

        Dictionary<string, double> main_angs = new Dictionary<string, double>();
        Dictionary<string, List<double>> angs = new Dictionary<string, List<double>>();
        List<double> m_AngleList = new List<double>();
        Point3d StartPoint = new Point3d(0, 0, 0);

        // 报价列表
        IList<MaterialList> ms_list = new List<MaterialList>();

        private double m_dTopY = 2000;              // 吊柜安装高度
        private double m_dDownY = 800;             // 地柜高度
        private double topHeight = 1000;           // 吊柜高度
        private double m_dRealFrameLength = 12000; // 柜体最长长度, 也就是大圆处理平面图的一个点

        #region 平铺尺寸
        /// <summary>
        /// Draws the plan view of a cabinet part on a work copy p of p2. It gives an overall width
        /// along the top edge p.maxy, an inner clear width between the outer vertical boards, and
        /// vertical gaps between horizontal boards. It also gives an overall depth along the left
        /// edge p.minx, then a circled index label and a title placed 200 below p.miny. The gap
        /// dimensions are written straight away. The width and depth dimensions are written only
        /// after SetDimLevel, so overlapping ones are pushed outward level by level.
        /// </summary>
        private void TatamiPlaneDim(Part p2)
        {
            List<DimLevelDef> dl_longs = new List<DimLevelDef>();
            List<DimLevelDef> dl_wides = new List<DimLevelDef>();
            List<DimLevelDef> dl_halfs = new List<DimLevelDef>();
            var dl_gaps = new List<DimLevelDef>();
            var p = p2.Clone();
            var parent = p.parent;

            // The corners come from the size and own rotation of p2. Each ancestor's rotation is
            // then applied to them, while ancestor offsets are added to the position unrotated.
            // After GetMaxMin, list[0] is read as the minimum corner and list[1] as the maximum.
            var list = MathFunc.GetTransformPoint(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);
            while (parent != null)
            {
                list = MathFunc.GetTransformPoints(list, parent.rotateX, parent.rotateY, parent.rotateZ);
                p.posX += parent.posX;
                p.posY += parent.posY;
                p.posZ += parent.posZ;

                parent = parent.parent;
            }

            // The world bounds are the accumulated position plus the min/max corner, so
            // p.minx..p.maxx is the footprint the dimensions refer to.
            list = Maths.GetMaxMin(list);
            p.minx = p.posX + list[0].X;
            p.maxx = p.posX + list[1].X;
            p.minz = p.posZ + list[0].Z;
            p.maxz = p.posZ + list[1].Z;
            p.miny = p.posY + list[0].Y;
            p.maxy = p.posY + list[1].Y;

            List<Part> parts = new List<Part>();
            List<Part> hBList = new List<Part>();
            List<Part> doors = new List<Part>();
            // This fills parts with vertical boards and hBList with horizontal boards. Both lists
            // get world-space bounds through the same parent walk.
            GetTatamiVerHorBoard(p, parts, hBList, doors);

            // 求竖板的开距
            double maxx = p.minx, minx = p.maxx;
            Point3d ep = new Point3d(maxx, p.maxy, 0), sp = new Point3d(minx, p.maxy, 0);
            (new DimLevelDef(ep, sp)).AddListEx(dl_halfs);

            if (parts.Count() > 0)
            {
                // After sorting by minx, parts[0] is the leftmost vertical board and the last
                // entry the rightmost. Sorting by minx does not guarantee the rightmost maxx, but
                // the code takes the last entry as it is.
                parts.Sort((a, b) => { return a.minx.CompareTo(b.minx); });
                // A board counts as flush with the left side only when its minx is within 0.1 of
                // it. The start then moves to the board's inner face. The right side works the
                // same way, moving the end to the rightmost board's minx.
                if (Math.Abs(parts[0].minx - maxx) < 0.1)
                {
                    maxx = parts[0].maxx;
                }
                if (Math.Abs(parts[parts.Count - 1].maxx - minx) < 0.1)
                {
                    minx = parts[parts.Count - 1].minx;
                }

                // The inner width is added only if it is positive and not 18 (±0.1). Example:
                // cabinet 0..1200 with side boards 0..18 and 1182..1200 gives 18..1182, which is
                // 1164 and is added. A span of 18 is never added.
                if (minx - maxx > 0 && Math.Abs(minx - maxx - 18) > 0.1)
                {
                    ep = new Point3d(maxx, p.maxy, 0);
                    sp = new Point3d(minx, p.maxy, 0);
                    (new DimLevelDef(ep, sp)).AddListEx(dl_halfs);
                }
            }

            // 求横板的开距
            dl_gaps.Clear();
            Dictionary<int, List<Part>> bitems = new Dictionary<int, List<Part>>();
            // Gap dimensions for horizontal boards are only produced when there are more than two
            // of them.
            if (hBList.Count > 2)
            {
                hBList.Sort((a, b) => { return a.minx.CompareTo(b.minx); });
                foreach (var v1 in hBList)
                {
                    foreach (var v2 in hBList)
                    {
                        // Two boards are treated as side by side when their x ranges do not
                        // overlap. A board always overlaps itself, so it is never removed from its
                        // own list.
                        if (v1.maxx - v2.minx < 0 || v1.minx - v2.maxx > 0)
                        {
                            // 这两块是不重合在x方向上的
                            int i = hBList.IndexOf(v1);
                            // The first non-overlapping partner found for index i creates a list
                            // of all boards minus that partner, sorted by miny. Later partners are
                            // simply removed from the same list. Each entry therefore keeps only
                            // the boards that share x range with board i.
                            if (bitems.Count > 0 && bitems.ContainsKey(i))
                            {
                                bitems[i].Remove(v2);
                            }
                            else
                            {
                                List<Part> list2 = new List<Part>();
                                list2.AddRange(hBList);
                                list2.Remove(v2);
                                list2.Sort((a, b) => { return a.miny.CompareTo(b.miny); });
                                bitems.Add(i, list2);
                            }
                        }
                    }
                }

                // If every board overlaps every other in x, they form one stack and are measured
                // together. In that case they are ordered by minz first, although
                // AddTatamiHorBoardDim re-sorts by miny itself.
                if (bitems.Count > 0)
                {
                    foreach (var v1 in bitems)
                    {
                        AddTatamiHorBoardDim(v1.Value, dl_gaps);
                    }
                }
                else
                {
                    hBList.Sort((a, b) => { return a.minz.CompareTo(b.minz); });
                    AddTatamiHorBoardDim(hBList, dl_gaps);
                }

                foreach (var dl in dl_gaps)
                {
                    // These gap dimensions skip level stacking. The dimension line lies on the
                    // measured segment and the text is the unrounded length.
                    CommOutput.AddDim(xe_out, dl.Length.ToString(), CommOutput.ToPoint3dStr(dl.StartPoint), CommOutput.ToPoint3dStr(dl.EndPoint), CommOutput.ToPoint3dStr(dl.StartPoint),
                                                            "syrenor-s", 0, CommOutput.ToPoint3dStr(Point3d.Origin), "", "", "0,0,255", "LV-2D");
                }
            }

            #region 横板的结对
            // This is the overall depth along the left edge, from miny to maxy, collected in
            // dl_wides.
            ep = new Point3d(p.minx, p.miny, 0);
            sp = new Point3d(p.minx, p.maxy, 0);
            (new DimLevelDef(ep, sp)).AddListEx(dl_wides);
            #endregion
            double second_dim_level_off = 150;
            if (dl_wides.Count > 0)
            {
                DimLevelDef.SetDimLevel(dl_wides);
                foreach (var dld in dl_wides)
                {
                    // Depth dimensions move left of the start point by 150 plus 150 per level.
                    // With level 0 at x=0 the line sits at x=-150, and level 1 sits at x=-300.
                    var nep = new Point3d(dld.StartPoint.X - 150 - second_dim_level_off * dld.Level, dld.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dld.Length, 0).ToString(), CommOutput.ToPoint3dStr(dld.StartPoint), CommOutput.ToPoint3dStr(dld.EndPoint), CommOutput.ToPoint3dStr(nep),
                        "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            // 标注半形尺寸
            if (dl_halfs.Count > 0)
            {
                DimLevelDef.SetDimLevel(dl_halfs);
                foreach (var dld in dl_halfs)
                {
                    // Width dimensions move upward in the same way: 150 plus 150 per level above
                    // the start point.
                    var nep = new Point3d(dld.StartPoint.X, dld.StartPoint.Y + 150 + second_dim_level_off * dld.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dld.Length, 0).ToString(), CommOutput.ToPoint3dStr(dld.StartPoint), CommOutput.ToPoint3dStr(dld.EndPoint), CommOutput.ToPoint3dStr(nep),
                        "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            // The part index and its circle share one anchor, 350 left of the part's x centre and
            // 200 below its miny. The title is placed 100 right of the centre on the same row.
            CommOutput.AddTextC(xe_out, p.Index.ToString(), "0,0,0", "三维家文字", 80, 0, CommOutput.ToPoint3dStr((p.maxx + p.minx) / 2 - 350, p.miny - 200, 0), "", "", "", "LV-2D");
            CommOutput.AddCircle(xe_out, "0,0,0", 60, CommOutput.ToPoint3dStr((p.maxx + p.minx) / 2 - 350, p.miny - 200, 0), "", "", "", "LV-2D");
            CommOutput.AddTextC(xe_out, "柜体平面图", "", "三维家文字", 100, 0, CommOutput.ToPoint3dStr((p.maxx + p.minx) / 2 + 100, p.miny - 200, 0), "", "", "", "LV-2D");
        }

        /// <summary>
        /// Draws the door view of a cabinet part. Each swingDoorLeafEntity under a swingDoorEntity
        /// child gets a height dimension on the cabinet's left edge and a width dimension on its
        /// top edge. The overall width and height are added after them, and the lists are stacked
        /// and written like the plan view.
        /// </summary>
        private void TatamiDoorDim(Part p2)
        {
            List<DimLevelDef> dl_longs = new List<DimLevelDef>();
            List<DimLevelDef> dl_wides = new List<DimLevelDef>();
            var p = p2.Clone();
            Point3d ep, sp;
            // p坐标转换;
            var parent = p.parent;
            var list = MathFunc.GetTransformPoint(p2.width, p2.depth, p2.height, p2.rotateX, p2.rotateY, p2.rotateZ);
            while (parent != null)
            {
                list = MathFunc.GetTransformPoints(list, parent.rotateX, parent.rotateY, parent.rotateZ);
                p.posX += parent.posX;
                p.posY += parent.posY;
                p.posZ += parent.posZ;

                parent = parent.parent;
            }

            list = Maths.GetMaxMin(list);
            p.minx = p.posX + list[0].X;
            p.maxx = p.posX + list[1].X;
            p.minz = p.posZ + list[0].Z;
            p.maxz = p.posZ + list[1].Z;
            p.miny = p.posY + list[0].Y;
            p.maxy = p.posY + list[1].Y;
            if (p.parts.Count > 0)
            {
                // Only direct children of type swingDoorEntity are searched, and within them only
                // direct leaf children. Doors nested deeper, or of other door types, get no
                // dimensions here.
                var ldms = from p3 in p.parts where p3.type == "swingDoorEntity" select p3;
                foreach (var lm in ldms)
                {
                    if (lm.parts.Count() > 0)
                    {
                        var dms = from p3 in lm.parts where p3.type == "swingDoorLeafEntity" select p3;
                        foreach (var pp in dms)
                        {
                            // pp 坐标转换;
                            var ppparent = pp.parent;
                            // The leaf's own position fields are updated in place with the
                            // ancestor offsets, so its world bounds stay on that leaf object.
                            var pplist = MathFunc.GetTransformPoint(pp.width, pp.depth, pp.height, pp.rotateX, pp.rotateY, pp.rotateZ);
                            while (ppparent != null)
                            {
                                pplist = MathFunc.GetTransformPoints(pplist, ppparent.rotateX, ppparent.rotateY, ppparent.rotateZ);
                                pp.posX += ppparent.posX;
                                pp.posY += ppparent.posY;
                                pp.posZ += ppparent.posZ;

                                ppparent = ppparent.parent;
                            }

                            pplist = Maths.GetMaxMin(pplist);
                            pp.minx = pp.posX + pplist[0].X;
                            pp.maxx = pp.posX + pplist[1].X;
                            pp.minz = pp.posZ + pplist[0].Z;
                            pp.maxz = pp.posZ + pplist[1].Z;
                            pp.miny = pp.posY + pplist[0].Y;
                            pp.maxy = pp.posY + pplist[1].Y;
                            // The leaf's height is projected onto x = p.minx and its width onto y
                            // = p.maxy. All leaf dimensions then line up with the cabinet outline
                            // and stack against the overall dimensions.
                            sp = new Point3d(p.minx, pp.miny, 0);
                            ep = new Point3d(p.minx, pp.maxy, 0);
                            (new DimLevelDef(sp, ep)).AddListEx(dl_longs);
                            sp = new Point3d(pp.minx, p.maxy, 0);
                            ep = new Point3d(pp.maxx, p.maxy, 0);
                            (new DimLevelDef(sp, ep)).AddListEx(dl_wides);
                        }
                    }
                }

            }

            // 求总开距
            sp = new Point3d(p.minx, p.maxy, 0);
            // The overall width and height go into the same lists as the leaf dimensions, so
            // SetDimLevel can place them outside the leaf ones where they overlap.
            ep = new Point3d(p.maxx, p.maxy, 0);
            (new DimLevelDef(sp, ep)).AddListEx(dl_wides);

            sp = new Point3d(p.minx, p.miny, 0);
            ep = new Point3d(p.minx, p.maxy, 0);
            (new DimLevelDef(sp, ep)).AddListEx(dl_longs);
            double second_dim_level_off = 150;

            if (dl_longs.Count > 0)
            {
                DimLevelDef.SetDimLevel(dl_longs);
                foreach (var dld in dl_longs)
                {
                    var nep = new Point3d(dld.StartPoint.X - 150 - second_dim_level_off * dld.Level, dld.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dld.Length, 0).ToString(), CommOutput.ToPoint3dStr(dld.StartPoint), CommOutput.ToPoint3dStr(dld.EndPoint), CommOutput.ToPoint3dStr(nep),
                        "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            if (dl_wides.Count > 0)
            {

                DimLevelDef.SetDimLevel(dl_wides);
                foreach (var dld in dl_wides)
                {
                    var nep = new Point3d(dld.StartPoint.X, dld.StartPoint.Y + 150 + second_dim_level_off * dld.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dld.Length, 0).ToString(), CommOutput.ToPoint3dStr(dld.StartPoint), CommOutput.ToPoint3dStr(dld.EndPoint), CommOutput.ToPoint3dStr(nep),
                        "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            CommOutput.AddTextC(xe_out, p.Index.ToString(), "0,0,0", "三维家文字", 80, 0, CommOutput.ToPoint3dStr((p.maxx + p.minx) / 2 - 350, p.miny - 200, 0), "", "", "", "LV-2D");
            CommOutput.AddCircle(xe_out, "0,0,0", 60, CommOutput.ToPoint3dStr((p.maxx + p.minx) / 2 - 350, p.miny - 200, 0), "", "", "", "LV-2D");
            CommOutput.AddTextC(xe_out, "柜体门板图", "", "三维家文字", 100, 0, CommOutput.ToPoint3dStr((p.maxx + p.minx) / 2 + 100, p.miny - 200, 0), "", "", "", "LV-2D");
        }

        /// <summary>
        /// 在给出的水平板列表里,取出最短的那个板,求其下面的开距
        /// </summary>
        private void AddTatamiHorBoardDim(List<Part> list, List<DimLevelDef> dims)
        {
            // Expects at least one part, since list[0] is read without a guard. The measuring x is
            // the centre of the narrowest board. Reassigning list with OrderBy leaves the caller's
            // list order alone.
            list = list.OrderBy(p => p.maxx - p.minx).ToList();
            var cx = (list[0].minx + list[0].maxx) / 2;
            list.Sort((a, b) => { return a.miny.CompareTo(b.miny); });

            // The walk starts with sp at the top of the lowest board. For the first board, ep.Y
            // equals its own miny and is not above sp, so no dimension is added for it.
            Point3d sp = new Point3d(cx, list[0].maxy, 0), ep = new Point3d(cx, list[0].miny, 0);
            foreach (var l in list)
            {
                // Each board's bottom is compared with the previous board's top, and only a
                // positive gap is measured. Example: boards at y 0..18, 400..418 and 800..818 give
                // gaps 18→400 (382) and 418→800 (382). Overlapping boards add nothing.
                ep.Y = l.miny;
                if (ep.Y - sp.Y > 0)
                {
                    // 添加开距
                    (new DimLevelDef(sp, ep, ep.Y - sp.Y, 0, false)).AddListExs(dims);
                }
                sp.Y = l.maxy;
            }
        }

        /// <summary>
        /// Sorts the children of p into vertical boards, horizontal boards and doors, and fills
        /// their world bounds. A functor that directly holds a door_board, door_core or
        /// swingDoorEntity is skipped whole, so nothing of it is collected.
        /// </summary>
        private void GetTatamiVerHorBoard(Part p, List<Part> vBList, List<Part> hBList, List<Part> doors)
        {
            if (p.type == "functor")
            {
                #region 如果是一个抽屉,那么也就返回
                if ((from d in p.parts where d.type == "door_board" || d.type == "door_core" || d.type == "swingDoorEntity" select d).Count() > 0)
                {
                    return;
                }
                #endregion
            }

            foreach (var p3 in p.parts)
            {
                // Cabinet boards whose names contain 抽 or 裤 are left out entirely: they get no
                // transform and no list.
                if (p3.type == "cabinet_board" && (p3.name.Contains("抽") || p3.name.Contains("裤")))
                {

                }
                else
                {
                    #region 转换点
                    // Unlike the two view methods, this walk also rotates the child's position by
                    // each ancestor's rotation. Only p's own position is added afterwards.
                    var list = MathFunc.GetTransformPoint(p3.width, p3.depth, p3.height, p3.rotateX, p3.rotateY, p3.rotateZ);
                    Point3d tp = new Point3d(p3.posX, p3.posY, p3.posZ);
                    var parent = p3.parent;

                    while (parent != null)
                    {
                        list = MathFunc.GetTransformPoints(list, parent.rotateX, parent.rotateY, parent.rotateZ);
                        tp = MathFunc.GetTransformPostion(tp.X, tp.Y, tp.Z, parent.rotateX, parent.rotateY, parent.rotateZ);

                        parent = parent.parent;
                    }

                    list = Maths.GetMaxMin(list);

                    p3.posX = tp.X + p.posX;
                    p3.posZ = tp.Z + p.posZ;
                    p3.posY = tp.Y + p.posY;
                    p3.minx = p3.posX + list[0].X;
                    p3.maxx = p3.posX + list[1].X;
                    p3.miny = p3.posY + list[0].Y;
                    p3.maxy = p3.posY + list[1].Y;
                    p3.minz = p3.posZ + list[0].Z;
                    p3.maxz = p3.posZ + list[1].Z;

                    // Door types are collected before any name test, so a door part never lands in
                    // the board lists.
                    if (p3.type == "swingDoorEntity" || p3.type == "door_board" || p3.type == "door_core")
                    {
                        doors.Add(p3);
                    }
                    else
                    {
                        if (p3.type == "cabinet_board")
                        {
                            // The vertical name tests (侧板, 立板, 竖板) run before the horizontal ones
                            // (背板, 前板). A name that matches both is counted as vertical.
                            if (p3.name.Contains("侧板") || p3.name.Contains("立板") || p3.name.Contains("竖板"))
                            {
                                vBList.Add(p3);
                                continue;
                            }
                        }
                        if (p3.type == "functor")
                        {
                            if (p3.name.Contains("立板") || p3.name.Contains("侧板") || p3.name.Contains("竖板"))
                            {
                                vBList.Add(p3);
                                continue;
                            }
                        }

                        if (p3.type == "cabinet_board")
                        {
                            if (p3.name.Contains("背板") || p3.name.Contains("前板"))
                            {
                                hBList.Add(p3);
                                continue;
                            }
                        }
                        if (p3.type == "functor")
                        {
                            if (p3.name.Contains("背板") || p3.name.Contains("前板"))
                            {
                                hBList.Add(p3);
                                continue;
                            }
                        }


                        // Only functors whose parent is not a functor are searched further. The
                        // recursive call gets p3 with its newly computed position, so its children
                        // are offset from it.
                        if (p3.type == "functor" && p3.parent.type != "functor")
                        {
                            GetTatamiVerHorBoard(p3, vBList, hBList, doors);
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// A part belongs to a door if it is one of the listed door types itself, or if any
        /// ancestor is a sliding or swing door type. door_board and door_core ancestors count only
        /// when the part sits inside a functor.
        /// </summary>
        private bool IsBelongDoor(Entity e)
        {
            bool res = false;
            if (e.type == "slidingDoor" || e.type == "slidingDoorLeafEntity" || e.type == "slidingDoorEntity" ||
                e.type == "swingDoorLeafEntity" || e.type == "swingDoorEntity" || e.type == "door_board" || e.type == "door_core")
            {
                res = true;
            }
            else
            {
                var parent = e.parent;
                while (parent != null)
                {
                    if (parent.type == "slidingDoor" || parent.type == "slidingDoorLeafEntity" || parent.type == "slidingDoorEntity" ||
                        parent.type == "swingDoorLeafEntity" || parent.type == "swingDoorEntity")
                    {
                        res = true;
                        return res;
                    }

                    parent = parent.parent;
                }

                if (IsBelongFunctor(e))
                {
                    if (e.type == "door_board" || e.type == "door_core")
                    {
                        res = true;
                    }
                    else
                    {
                        parent = e.parent;
                        while (parent != null)
                        {
                            if (parent.type == "door_board" || parent.type == "door_core")
                            {
                                res = true;
                                return res;
                            }

                            parent = parent.parent;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns true when the part itself or any ancestor has type functor. It walks the whole
        /// parent chain until null.
        /// </summary>
        private bool IsBelongFunctor(Entity p)
        {
            bool res = false;
            if (p.type == "functor")
            {
                res = true;
            }
            else
            {
                var parent = p.parent;
                while (parent != null)
                {
                    if (parent.type == "functor")
                    {
                        res = true;
                        return res;
                    }

                    parent = parent.parent;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns true when some stored pair contains tp, with x1,y1 read as the low corner and
        /// x2,y2 as the high corner, allowing 0.01 slack. Example: v = (0,0)-(100,50) contains tp =
        /// (10,5)-(100,50). A null tp, a null list or an empty list gives false.
        /// </summary>
        private bool hasTwoPoints(List<TwoPoint> tps, TwoPoint tp)
        {
            if (tp == null)
            {
                return false;
            }
            if (tps == null)
            {
                return false;
            }
            if (tps.Count == 0)
            {
                return false;
            }
            foreach (var v in tps)
            {
                if (v.x1 - tp.x1 <= 0.01 && v.y1 - tp.y1 <= 0.01 && v.x2 - tp.x2 >= -0.01 && v.y2 - tp.y2 >= -0.01)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    /// Orders parts left to right by x centre. Parts whose x centres are within 1 of each other
    /// count as one column and are ordered by y centre instead.
    /// </summary>
    class ComparerPartPlane : IComparer<Part>
    {
        public int Compare(Part p1, Part p2)
        {
            if (Math.Abs((p1.minx + p1.maxx) / 2 - (p2.minx + p2.maxx) / 2) <= 1)
            {
                return ((p1.miny + p1.maxy) / 2).CompareTo((p2.miny + p2.maxy) / 2);
            }
            else
            {
                return ((p1.minx + p1.maxx) / 2).CompareTo((p2.minx + p2.maxx) / 2);
            }
        }
    }
}
