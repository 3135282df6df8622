/*
 * Flattens a nested tree of parts into flat lists of parts and models with absolute coordinates,
 * matches two-point segments within tolerances, and numbers the units and frames of the current
 * room. ListPS walks the tree depth-first and calls ListMS on each part it keeps, so every child's
 * position is built from its parent's x1/y1/z1. GiveUnitNum may first turn the room's parts by
 * m_dMainAngle, saving the originals in x1/y1/rz. It then numbers parts below topHeight and then
 * those at or above it, and finally restores the saved values.
 */
using PlaneComm;
using System;
using System.Collections.Generic;
using System.Linq;
using Comm;
using CommModel;
using TorlaVel;
using System.Xml.Linq;

namespace Wardrobe2V2
{
    /// <summary>
    /// 定制家具(订单2.0)，解析CAD项目
    /// </summary>
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// 将parts集合里面的所有子集搜索出来放在ps，将models里面的所有子集搜索出来放在ms
        /// </summary>
        /// <param name="ps"></param>
        /// <param name="ms"></param>
        private void ListPS(Part c, IList<Part> ps, IList<Model> ms, double ang = 0)
        {
            // The caller must set c.x1/y1/z1 first, since every descendant's absolute position is
            // built on them. ang is passed down unchanged and is never combined with a child's own
            // rotation.
            Point2d p1 = new Point2d();
            Point2d p2 = new Point2d();
            foreach (Part p in c.parts)
            {
                // Parts named 裤管 and all their descendants are left out of both lists.
                if (p.name == "裤管") continue;
                // A drawer board is kept here only when its parent's name has 调抽 or 抽屉. Because of
                // the next check, a drawer board whose parent's name has 抽屉 is still dropped, so
                // in practice it survives only under a parent named with 调抽.
                if (p.name.Contains("抽屉") && p.type == "cabinet_board")
                {
                    if (!c.name.Contains("调抽") && !c.name.Contains("抽屉")) continue;
                }
                // Under a drawer-named parent, only swingDoorEntity children are kept.
                if (c.name.Contains("抽屉") && p.type != "swingDoorEntity") continue;
                p1.X = p.posX;
                p1.Y = p.posY;
                // Only the XY offset is rotated, with ang converted from degrees to radians. Z is
                // added unrotated. Example with ang 0: parent x1 500, posX 100 gives x1 600.
                p2 = MathFunc.RotatePoint(p1, ang * Math.PI / 180);
                p.x1 = c.x1 + p2.X;
                p.y1 = c.y1 + p2.Y;
                p.z1 = c.z1 + p.posZ;
                ps.Add(p);
                // The parent is added before its children, and the children's positions use the
                // x1/y1/z1 just written for it.
                ListPS(p, ps, ms, ang);
                ListMS(p, ms, ang);
            }
        }

        /// <summary>
        /// Adds the models attached directly to part c, with no filtering and no recursion.
        /// Positions are offset from c the same way as in ListPS.
        /// </summary>
        private void ListMS(Part c, IList<Model> ms, double ang = 0)
        {
            Point2d p1 = new Point2d();
            Point2d p2 = new Point2d();
            foreach (Model m in c.ms)
            {
                p1.X = m.posX;
                p1.Y = m.posY;
                p2 = MathFunc.RotatePoint(p1, ang * Math.PI / 180);
                m.x1 = c.x1 + p2.X;
                m.y1 = c.y1 + p2.Y;
                m.z1 = c.z1 + m.posZ;
                ms.Add(m);
            }
        }

        /// <summary>
        /// Climbs from em's parent until the next ancestor is null or a frame. Example:
        /// board→unit→frame returns unit. em.parent must not be null.
        /// </summary>
        private Entity GetParentEntity(Entity em)
        {
            Entity pr = em.parent;
            while (pr.parent != null && pr.parent.type != "frame")
            {
                pr = pr.parent;
            }
            return pr;
        }

        /// <summary>
        /// Tests whether some stored segment covers tp within 0.01, meaning it starts at or before
        /// tp and ends at or after it. The list is never changed. Example: t (0,0)-(100,0) covers
        /// tp (10,0)-(50,0).
        /// </summary>
        private bool hasTwoPoints(List<TwoPoint> tps, TwoPoint tp)
        {
            if (tp == null) return false;
            if (tps == null) return false;
            if (tps.Count == 0) return false;
            foreach (TwoPoint t in tps)
            {
                // The signed comparisons test containment, not closeness. A stored segment far
                // larger than tp still matches.
                if (t.x1 - tp.x1 <= 0.01
                   && t.y1 - tp.y1 <= 0.01
                   && t.x2 - tp.x2 >= -0.01
                   && t.y2 - tp.y2 >= -0.01)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works like a set insert. It returns true if a segment with all four coordinates within 1
        /// already exists, and otherwise appends tp and returns false.
        /// </summary>
        private bool hasTwoPoint(List<TwoPoint> tps, TwoPoint tp)
        {
            if (tp == null) return false;
            // When tps is null, tp goes into a new local list that the caller does not see.
            if (tps == null) tps = new List<TwoPoint>();
            if (tps.Count == 0)
            {
                tps.Add(tp);
                return false;
            }
            foreach (TwoPoint t in tps)
            {
                if (Math.Abs(t.x1 - tp.x1) < 1
                    && Math.Abs(t.y1 - tp.y1) < 1
                    && Math.Abs(t.x2 - tp.x2) < 1
                    && Math.Abs(t.y2 - tp.y2) < 1)
                {
                    return true;
                }
            }
            tps.Add(tp);
            return false;
        }
        /// <summary>
        /// 判断墙面是否有两个点的折断面是与墙面相近的，如果有则说明此墙面需要进行切割。只有高度相同的折断面才会被切割
        /// </summary>
        /// <param name="tps"></param>
        /// <param name="tp"></param>
        /// <returns></returns>
        private bool hasTwoPointPlane(List<TwoPoint> tps, TwoPoint tp)
        {
            // Same as hasTwoPoint, except r must also match within 1, and tps must not be null.
            if (tps.Count == 0)
            {
                tps.Add(tp);
                return false;
            }
            foreach (TwoPoint t in tps)
            {
                if (Math.Abs(t.x1 - tp.x1) < 1
                    && Math.Abs(t.y1 - tp.y1) < 1
                    && Math.Abs(t.x2 - tp.x2) < 1
                    && Math.Abs(t.y2 - tp.y2) < 1
                    && Math.Abs(t.r - tp.r) < 1)
                {
                    return true;
                }
            }
            tps.Add(tp);
            return false;
        }
        /// <summary>
        /// 给单元格标记序号，将单元格分为上下两部分，然后从下往上，从左往右依次标记序号；上面也是从左往右依次标记序号
        /// </summary>
        private void GiveUnitNum()
        {
            Point3d p3;

            // Above 5 degrees, each part is turned back by the main angle so the direction filter
            // below sees the room as unrotated.
            double ang = m_dMainAngle;
            int j;
            if (Math.Abs(m_dMainAngle) > 5)
            {
                #region 0414为了处理左右轮换转了角
                foreach (Part p in prj.parts)
                {
                    if (curRoom != null)
                    {
                        if (p.RoomUID != curRoom.uid)
                        {
                            continue;
                        }
                    }
                    // posX/posY/rotateZ are saved in x1/y1/rz, which replaces any absolute
                    // position ListPS wrote there. The restore step at the end reads them back.
                    p.x1 = p.posX;
                    p.y1 = p.posY;
                    p.rz = p.rotateZ;
                    // Rotates the part about the origin by -ang, then normalises rotateZ with
                    // CalcAngle.
                    p3 = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -ang * Math.PI / 180);
                    p.posX = p3.X;
                    p.posY = p3.Y;
                    p.rotateZ = genfunc.CalcAngle(p.rotateZ - ang);
                }
                #endregion
            }

            //先从下往上，从左往右排序
            j = 1;
            // Passes i 0..3 pick parts facing 360, 270, 180 and 90 degrees in turn, within 5
            // degrees. The queries read curRoom.uid, so curRoom must be set.
            for (int i = 0; i < 4; i++)
            {
                double rz = 360 - 90 * i;
                double rz1 = genfunc.CalcAngle(rz);
                var query = from p in prj.parts
                            where p.RoomUID == curRoom.uid && Math.Abs(p.rotateZ - rz1) < 5
                            where p.type == "unit" || p.type == "frame"
                            where p.posZ < topHeight select p;
                var list = query.ToList();
                if (list.Count > 0)
                {
                    //1.先排序转角分组里面的格子
                    list.Sort(PlaneMath.ComparePartXY);
                    // For the 270 and 180 directions, the sorted order is reversed before
                    // numbering.
                    if (i == 1 || i == 2)
                    {
                        list.Reverse();
                    }
                    foreach (Part p in list)
                    {
                        int k = prj.parts.IndexOf(p);
                        //1-2)没有子格子的直接编号
                        if (p.type == "frame" && p.parts.Count <= 0)
                        {
                            prj.parts[k].Index = j;
                            j++;
                        }
                        //1-1)有子格子的,先排子格子再排自己
                        else if (p.type == "frame" && p.parts.Count > 0)
                        {
                            // The frame gets j without incrementing it, so its first unit child
                            // shares the frame's number. Example: j 3 with two units gives frame
                            // 3, units 3 and 4, and j then becomes 5. Non-unit children get no
                            // number.
                            prj.parts[k].Index = j;
                            //取出所有格子
                            var parts_query = from p1 in prj.parts[k].parts
                                              where p1.type == "unit" select p1;
                            var parts_list = parts_query.ToList();
                            parts_list.Sort(PlaneMath.ComparePartXY);
                            foreach (Part p1 in parts_list)
                            {
                                int j1 = prj.parts[k].parts.IndexOf(p1);
                                prj.parts[k].parts[j1].Index = j;
                                j++;
                            }
                        }
                        else
                        {
                            prj.parts[k].Index = j;
                            j++;
                        }
                    }
                }
            }
            // maxBottomNum is the last number given below topHeight, or 0 if none was given.
            maxBottomNum = j - 1;

            //再从下往上，从左往右排序
            for (int i = 0; i < 4; i++)
            {
                // This pass repeats the same order for parts at or above topHeight and continues
                // from j, so top numbers follow the bottom ones.
                double rz = 360 - 90 * i;
                double rz1 = genfunc.CalcAngle(rz);
                var query = from p in prj.parts
                            where p.RoomUID == curRoom.uid && Math.Abs(p.rotateZ - rz1) < 5
                            where p.type == "unit" || p.type == "frame"
                            where p.posZ >= topHeight select p;
                var list = query.ToList();
                if (list.Count > 0)
                {
                    //1.先排序转角分组里面的格子
                    list.Sort(PlaneMath.ComparePartXY);
                    if (i == 1 || i == 2)
                    {
                        list.Reverse();
                    }
                    foreach (Part p in list)
                    {
                        int k = prj.parts.IndexOf(p);
                        //1-2)没有子格子的直接编号
                        if (p.type == "frame" && p.parts.Count <= 0)
                        {
                            prj.parts[k].Index = j;
                            j++;
                        }
                        //1-1)有子格子的,先排子格子再排自己
                        else if (p.type == "frame" && p.parts.Count > 0)
                        {
                            prj.parts[k].Index = j;
                            //取出所有格子
                            var parts_query = from p1 in prj.parts[k].parts
                                              where p1.type == "unit" select p1;
                            var parts_list = parts_query.ToList();
                            parts_list.Sort(PlaneMath.ComparePartXY);
                            foreach (Part p1 in parts_list)
                            {
                                int j1 = prj.parts[k].parts.IndexOf(p1);
                                prj.parts[k].parts[j1].Index = j;
                                j++;
                            }
                        }
                        else
                        {
                            prj.parts[k].Index = j;
                            j++;
                        }
                    }
                }
            }
            // maxTopNum is the highest number assigned in either pass.
            maxTopNum = j - 1;
            if (Math.Abs(m_dMainAngle) > 5)
            {
                #region 0414为了处理左右轮换增加了转角功能，此处转换回来
                foreach (Part p in prj.parts)
                {
                    if (curRoom != null)
                    {
                        if (p.RoomUID != curRoom.uid)
                        {
                            continue;
                        }
                    }
                    // Restores the saved pose and zeroes x1/y1/rz. It pairs with the earlier save
                    // only if m_dMainAngle has not changed in between.
                    p.posX = p.x1;
                    p.posY = p.y1;
                    p.rotateZ = p.rz;
                    p.x1 = 0;
                    p.y1 = 0;
                    p.rz = 0;
                }
                #endregion
            }
        }
    }
}
