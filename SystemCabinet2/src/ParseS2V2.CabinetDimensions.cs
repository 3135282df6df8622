/*
 * Produces 2D dimension lines and labels for one cabinet part in three views: an elevation (x
 * against z), a plan (x against depth y) and a door view, each written to xe_out on layer LV-2D.
 * Each view method first clones the part and finds its absolute box by rotating its local extents
 * through every ancestor's rotation and adding every ancestor's position. It then collects
 * DimLevelDef spans into per-edge lists. DimLevelDef.SetDimLevel assigns each span a Level, and
 * that level pushes the span 150 further from the cabinet edge. AddUnitHorBoardDim is shared by
 * the elevation view to dimension the clear gaps between stacked horizontal boards.
 */
using CommModel;
using TorlaVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PlaneComm;

using Comm;
namespace SystemCabinet2
{
    //底部标注计算
    public partial class ParseS2V2: ParseCAD
    {

        //标注柜体竖板
        /// <summary>
        /// 标注柜体竖板
        /// </summary>
        /// <param name="p"></param>
        void CabinetVerDim(Part p)
        {            
            //单元格分为一个单元格和多个单元格，标注要区分一下
            List<DimLevelDef> dimsBottom = new List<DimLevelDef>();           
            // Start and End are reused for several spans below; each span gets fresh coordinates
            // before it is built.
            Point3d Start;
            Point3d End;
            // dimUnit holds the gaps between horizontal boards, dimBottom the runs along the top z
            // edge, and dimsVerRight the vertical runs at part.minx; dimsBottom only stages raw x
            // gaps before they are filtered.
            List<DimLevelDef> dimUnit = new List<DimLevelDef>();
            List<DimLevelDef> dimBottom = new List<DimLevelDef>();
            //竖板 文件中对于竖板数量
            List<DimLevelDef> dimsVerRight = new List<DimLevelDef>();
            // Positions are summed on the object Clone returns, not on p.
            Part part = p.Clone();
            Entity parent = part.parent;
            // The local box corners are rotated by the part's own angles, then by each ancestor's
            // angles, while the ancestors' positions are summed; for example, posX 100 under a
            // parent at posX 500 ends as 600.
            IList<Point3d> minmax = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
            while (parent != null)
            {
                minmax = MathFunc.GetTransformPoints(minmax, parent.rotateX, parent.rotateY, parent.rotateZ);
                part.posX += parent.posX;
                part.posY += parent.posY;
                part.posZ += parent.posZ;
                parent = parent.parent;
            }
            // After GetMaxMin, index 0 holds the smallest coordinates and index 1 the largest, so
            // minx = posX + min.X and maxx = posX + max.X.
            minmax = Maths.GetMaxMin(minmax);
            part.minx = part.posX+ minmax[0].X;
            part.maxx = part.posX + minmax[1].X;
            part.minz = part.posZ + minmax[0].Z;
            part.maxz = part.posZ + minmax[1].Z;
            //保留绝对坐标
            List<Part> UnitVs = new List<Part>();
            List<Part> UnitHs = new List<Part>();
            // Both lists start empty; UnitVs entries are used below by their x span and UnitHs
            // entries by width and z span.
            GetUnitVerHorBoard(part, UnitVs, UnitHs);
            //横坐标计算
            if (UnitVs.Count > 0)
            {
                // Sorting left to right lets one sweep measure each open gap between the cabinet
                // edge and a board, and between neighbouring boards.
                UnitVs.Sort((a, b) => a.minx.CompareTo(b.minx));
                Start = new Point3d(part.minx, 0, 0);
                End = new Point3d(part.maxx, 0, 0);
                foreach (Part unit in UnitVs)
                {
                    // Each gap ends at the next board's left face and starts at the previous
                    // board's right face; with a cabinet 0..1000 and boards at 0..18 and 491..509,
                    // the sweep yields 0 (dropped), then 18..491.
                    End.X = unit.minx;
                    if (End.X - Start.X > 0.1)
                    {
                        DimLevelDef def = new DimLevelDef(Start, End, End.X - Start.X, 0, true);
                        def.AddListEx(dimsBottom);
                    }
                    Start.X = unit.maxx;
                    End.X = part.maxx;
                }
                // The gap after the last board runs to part.maxx; in that example it is 509..1000
                // = 491, and a board flush with the right edge leaves 0, which is dropped.
                if (End.X - Start.X > 0.1)
                {
                    DimLevelDef lastDef = new DimLevelDef(Start, End, End.X - Start.X, 0, true);
                    lastDef.AddListEx(dimsBottom);
                }
            }
            else
            {
                // With no vertical boards the run is a single span over the whole width.
                Start = new Point3d(part.minx, 0, 0);
                End = new Point3d(part.maxx, 0, 0);
                DimLevelDef def = new DimLevelDef(Start, End, part.maxx - part.minx, 0, true);
                def.AddListEx(dimsBottom);
            }
            foreach (DimLevelDef det in dimsBottom)
            {
                // Spans of about 18 and about 0 are skipped, so gaps of that width get no
                // dimension.
                if (Math.Abs(det.Length - 18) < 0.1 || Math.Abs(det.Length) < 0.1)
                {
                    continue;
                }
                // The surviving gaps move onto the top z edge, the same line the overall width
                // span uses below.
                det.StartPoint.Y = part.maxz;
                det.EndPoint.Y = part.maxz;
                det.AddListEx(dimBottom);
            }
            // dimsBottom is not read again after this point.
            dimsBottom.Clear();
            
            //横向 水平分割
            //第一种情况，有分割竖板，所有分割隔板竖向标注
            //第二种情况，无分割竖板，根据间距产生的不同区域标注
            //第三种情况，无分割价格 
            //通过字典 存储相邻隔板 和 对应的长的不相邻隔板
            Dictionary<int, List<Part>> distance = new Dictionary<int, List<Part>>();
            // Grouping needs more than two horizontal boards; with exactly two, only the span
            // built below is emitted.
            if (UnitHs.Count > 2)
            {
                // Ascending width order fixes the index i used as the dictionary key, so each key
                // is a position in this width-sorted list.
                UnitHs.Sort((a, b) => a.width.CompareTo(b.width));
                
                foreach (Part unit in UnitHs)
                {
                    string aName = unit.name;
                    //先模拟取得大的不相邻隔板
                    foreach (Part unit2 in UnitHs)
                    {
                        string bName = unit2.name;                       
                        // IndexOf returns the first matching position, so i and j are positions in
                        // the sorted UnitHs.
                        int i = UnitHs.IndexOf(unit);
                        int j = UnitHs.IndexOf(unit2);
                        if (i == j) continue;
                        //区分组
                        if (unit2.minx - unit.maxx > -1 || unit.minx - unit2.maxx > -1)
                        {
                            //key表示最小宽度
                            //value 全部大于该宽度的隔板对象  
                            if (distance.Count > 0 && distance.ContainsKey(i))
                            {
                                // When board i is seen beside another board for the first time, it
                                // gets every board except that one, sorted by minz; each later
                                // such board is taken out of that same list. Board i itself is
                                // always kept.
                                distance[i].Remove(unit2);
                            }
                            else
                            {
                                List<Part> lsit2 = new List<Part>();
                                lsit2.AddRange(UnitHs);
                                lsit2.Remove(unit2);
                                lsit2.Sort((a, b) => a.minz.CompareTo(b.minz));
                                distance.Add(i, lsit2);
                            }
                        }
                    }
                }
                // Each group is dimensioned on its own; only boards that stand beside at least one
                // other board become keys.
                if (distance.Count > 0)
                {
                    foreach (KeyValuePair<int, List<Part>> dic in distance)
                    {
                        AddUnitHorBoardDim(dic.Value, dimUnit);
                    }
                }
                else
                {
                    // If no two boards stand side by side, they are treated as one stack ordered
                    // bottom to top.
                    UnitHs.Sort((a, b) => a.minz.CompareTo(b.minz));
                    AddUnitHorBoardDim(UnitHs, dimUnit);
                }
                // These gap dimensions print the unrounded Length and use the start point as the
                // text position, unlike the rounded ones below.
                foreach (DimLevelDef det in dimUnit)//01-17加判断
                {
                    CommOutput.AddDim(xe_out,
                        det.Length.ToString(),
                        CommOutput.ToPoint3dStr(det.StartPoint),
                        CommOutput.ToPoint3dStr(det.EndPoint),
                        CommOutput.ToPoint3dStr(det.StartPoint),
                        "syrenor-s", 0, CommOutput.ToPoint3dStr(Point3d.Origin), "", "", "0,0,255", "LV-2D");
                }
            }
            
            // Sorted bottom to top, this span runs from the top of the lowest board to the bottom
            // of the highest one, at part.minx.
            if (UnitHs.Count >= 2)
            {
                UnitHs.Sort((a, b) => a.minz.CompareTo(b.minz));
                //坐标区域标注
                Point3d Start1 = new Point3d(part.minx, UnitHs[0].maxz, 0);
                Point3d End1 = new Point3d(part.minx, UnitHs[UnitHs.Count - 1].minz, 0);
                DimLevelDef def = new DimLevelDef(Start1, End1);
                def.AddListEx(dimsVerRight);
            }
            // Overall width along the top z edge.
            Start = new Point3d(part.minx, part.maxz, 0);
            End = new Point3d(part.maxx, part.maxz, 0);
            DimLevelDef def1 = new DimLevelDef(Start, End);
            def1.AddListEx(dimBottom);
            
            // Overall height at the left edge; it joins the vertical list and takes part in the
            // level assignment.
            Start = new Point3d(part.minx, part.minz, 0);
            End = new Point3d(part.minx, part.maxz, 0);
            DimLevelDef def3 = new DimLevelDef(Start, End);
            def3.AddListEx(dimsVerRight);
            
            // d is the spacing between stacked dimension levels.
            double d = 150;
            if (dimsVerRight.Count > 0)
            {
                // Vertical text sits 150 left of the line plus 150 per level: level 0 is at X-150,
                // level 1 at X-300.
                DimLevelDef.SetDimLevel(dimsVerRight);
                foreach (DimLevelDef det in dimsVerRight)
                {
                    Point3d pt3 = new Point3d(det.StartPoint.X - 150 - d * det.Level, det.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out,
                       Math.Round(det.Length,0).ToString(),
                       CommOutput.ToPoint3dStr(det.StartPoint),
                       CommOutput.ToPoint3dStr(det.EndPoint),
                       CommOutput.ToPoint3dStr(pt3), "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            //底部标注

            if (dimBottom.Count > 0)
            {
                DimLevelDef.SetDimLevel(dimBottom);
                foreach (DimLevelDef det in dimBottom)
                {
                    // Horizontal text sits 150 above the edge plus 150 per level: level 0 is at
                    // Y+150, level 2 at Y+450.
                    Point3d pt = new Point3d(det.StartPoint.X, det.StartPoint.Y + 150 + d * det.Level, 0);
                    CommOutput.AddDim(xe_out,
                        Math.Round(det.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(det.StartPoint),
                        CommOutput.ToPoint3dStr(det.EndPoint),
                        CommOutput.ToPoint3dStr(pt), "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            //补充其他标注 
            CommOutput.AddTextC(xe_out, part.Index.ToString(), "0,0,0", "三维家文字", 80, 0, CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 - 350, part.minz - 200, 0),"","","", "LV-2D");
            //增加圆圈
            CommOutput.AddCircle(xe_out, "0,0,0", 60, CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 - 350, part.minz - 200, 0),"","","", "LV-2D");
           
            CommOutput.AddTextC(xe_out, "柜体立面图", "", "三维家文字", 100, 0, CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 + 100, part.minz - 200, 0),"","","", "LV-2D");

        }
        //平面标注
        void CabinePlaneDim(Part p)
        {
            // dimsDepthLeft holds depth spans at part.minx; dimsBottom holds width spans along the
            // maxy edge.
            List<DimLevelDef> dimsDepthLeft = new List<DimLevelDef>();
            //横向标注
            List<DimLevelDef> dimsBottom = new List<DimLevelDef>();
            // Same absolute-box walk as the elevation view, with y bounds also filled in, because
            // this view measures depth.
            Part part = p.Clone();
            Entity parent = part.parent;
            IList<Point3d> minmax = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
            while (parent != null)
            {
                minmax = MathFunc.GetTransformPoints(minmax, parent.rotateX, parent.rotateY, parent.rotateZ);
                part.posX += parent.posX;
                part.posY += parent.posY;
                part.posZ += parent.posZ;
                parent = parent.parent;
            }
            minmax = Maths.GetMaxMin(minmax);
            part.minx = part.posX+ minmax[0].X;
            part.maxx = part.posX + minmax[1].X;
            part.minz = part.posZ + minmax[0].Z;
            part.maxz = part.posZ + minmax[1].Z;
            part.miny = part.posY + minmax[0].Y;
            part.maxy = part.posY + minmax[1].Y;
            
            //保留绝对坐标
            List<Part> UnitVs = new List<Part>();
            List<Part> UnitHs = new List<Part>();
            GetUnitVerHorBoard(part, UnitVs, UnitHs);
            
            //横坐标计算  下部考虑，上部考虑的话有隔板影响比较大  考虑左右竖板延伸至最大值
            double startX = part.minx;
            // startX and endX begin at the outer faces and are narrowed to inner faces when a side
            // board lies flush.
            double endX = part.maxx;
            
            // The overall width span is always added first.
            Point3d Start1 = new Point3d(startX, part.maxy, 0);
            Point3d End1 = new Point3d(endX, part.maxy, 0);
            DimLevelDef def = new DimLevelDef(Start1, End1);
            def.AddListEx(dimsBottom);
            if (UnitVs.Count() > 0)
            {
                // Only the leftmost and rightmost vertical boards are checked, after sorting by
                // minx.
                UnitVs.Sort((a, b) => a.minx.CompareTo(b.minx));
                //考虑是否有和左右竖板等高的
                if (Math.Abs(UnitVs[0].minx - startX) < 0.1)
                {
                    // A board whose minx is within 0.1 of the cabinet's left edge moves the start
                    // to its inner face.
                    startX = UnitVs[0].maxx;
                }
                // The same test on the right side moves the end to the rightmost board's minx.
                if (Math.Abs(UnitVs[UnitVs.Count - 1].maxx - endX) < 0.1)
                {
                    endX = UnitVs[UnitVs.Count - 1].minx;
                }  
                //添加
                if (endX - startX > 0 && Math.Abs(endX - startX - 18) > 0.1)
                {
                    // The inner width is added when positive and not about 18; for a cabinet
                    // 0..600 with side boards 0..18 and 582..600 it is 18..582 = 564.
                    Start1 = new Point3d(startX, part.maxy, 0);
                    End1 = new Point3d(endX, part.maxy, 0);
                    def = new DimLevelDef(Start1, End1);
                    def.AddListEx(dimsBottom);
                }
                
            }
            #region 囊括压线条的部分
            
            //竖向标注
            //柜体默认 左右都有竖板
            //获取左竖板
            double startY = part.miny;
            double endY = part.maxy;
            // Full depth from miny to maxy, drawn at the left edge.
            Point3d StartDepthLeft = new Point3d(part.minx, startY, 0);
            Point3d EndDepthLeft = new Point3d(part.minx, endY, 0);
            DimLevelDef def3 = new DimLevelDef(StartDepthLeft, EndDepthLeft);
            def3.AddListEx(dimsDepthLeft);
            
            if (part.parts.Count > 0)
            {
                // The search uses the first child whose name contains 背板, read through its stored
                // miny and maxy.
                IEnumerable<Part> bsParts = from b in part.parts
                                            where b.name.Contains("背板")
                                            select b;
                if (bsParts.Count() > 0)
                {
                    // The front segment runs from the cabinet's miny to that board's miny and is
                    // added only when it has positive length.
                    endY = bsParts.First().miny;
                    if (endY > startY)
                    {
                        StartDepthLeft = new Point3d(part.minx, startY, 0);
                        EndDepthLeft = new Point3d(part.minx, endY, 0);
                        def3 = new DimLevelDef(StartDepthLeft, EndDepthLeft);
                        def3.AddListEx(dimsDepthLeft);
                    }

                    // A second span covers that board's own depth, from its miny to its maxy.
                    startY = bsParts.First().miny;
                    endY = bsParts.First().maxy;
                    StartDepthLeft = new Point3d(part.minx, startY, 0);
                    EndDepthLeft = new Point3d(part.minx, endY, 0);
                    def3 = new DimLevelDef(StartDepthLeft, EndDepthLeft);
                    def3.AddListEx(dimsDepthLeft);
                }
            }
            #endregion
            
            // Placement follows the elevation view: 150 plus 150 per level, leftward for depth
            // spans and upward for width spans.
            double d = 150;
            if (dimsDepthLeft.Count > 0)
            {
                DimLevelDef.SetDimLevel(dimsDepthLeft);
                foreach (DimLevelDef det in dimsDepthLeft)
                {
                    // Depth text moves left by 150 + 150 × Level from the span's start X.
                    Point3d pt3 = new Point3d(det.StartPoint.X - 150 - d * det.Level, det.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out,
                       Math.Round(det.Length, 0).ToString(),
                       CommOutput.ToPoint3dStr(det.StartPoint),
                       CommOutput.ToPoint3dStr(det.EndPoint),
                       CommOutput.ToPoint3dStr(pt3), "syrenor-s",0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            //底部标注

            if (dimsBottom.Count > 0)
            {
                DimLevelDef.SetDimLevel(dimsBottom);
                foreach (DimLevelDef det in dimsBottom)
                {
                    // Width text moves up by 150 + 150 × Level from the maxy edge.
                    Point3d pt = new Point3d(det.StartPoint.X, det.StartPoint.Y + 150 + d * det.Level, 0);
                    CommOutput.AddDim(xe_out,
                        Math.Round(det.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(det.StartPoint),
                        CommOutput.ToPoint3dStr(det.EndPoint),
                        CommOutput.ToPoint3dStr(pt), "syrenor-s",0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            //补充其他标注 
            CommOutput.AddTextC(xe_out, part.Index.ToString(), "0,0,0", "三维家文字", 80, 0, CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 - 350, part.miny - 200, 0),"","","", "LV-2D");
            //增加圆圈
            CommOutput.AddCircle(xe_out, "0,0,0", 60,CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 - 350, part.miny - 200, 0),"","","", "LV-2D");
            // The labels sit 200 below miny, because this view lays out x against y.
            CommOutput.AddTextC(xe_out, "柜体平面图", "", "三维家文字", 100, 0, CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 + 100, part.miny - 200, 0),"","","", "LV-2D");
        }
        //门板标注
        void CabineDoorDim(Part p)
        {
            //左边竖线
            //下边的横线
            Point3d Start;
            // dimLeft collects height spans at part.minx; dimsDepthBottom collects width spans on
            // the maxz edge.
            Point3d End;
            //需要区分 挂码方式的
            List<DimLevelDef> dimLeft = new List<DimLevelDef>();
            List<DimLevelDef> dimsDepthBottom = new List<DimLevelDef>();
            // The cabinet's absolute box is found the same way as in the other two views.
            Part part = p.Clone();
            Entity parent = part.parent;
            IList<Point3d> minmax = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
            while (parent != null)
            {
                minmax = MathFunc.GetTransformPoints(minmax, parent.rotateX, parent.rotateY, parent.rotateZ);
                part.posX += parent.posX;
                part.posY += parent.posY;
                part.posZ += parent.posZ;
                parent = parent.parent;
            }
            minmax = Maths.GetMaxMin(minmax);
            part.minx = part.posX+ minmax[0].X;
            part.maxx = part.posX + minmax[1].X;
            part.minz = part.posZ + minmax[0].Z;
            part.maxz = part.posZ + minmax[1].Z;
            part.miny = part.posY + minmax[0].Y;
            part.maxy = part.posY + minmax[1].Y;
            if (part.parts.Count > 0)
            {
                // Spans are made only for children typed swingDoorEntity and their children typed
                // swingDoorLeafEntity; other children are ignored.
                foreach (Part pt in part.parts.Where(x => x.type == "swingDoorEntity"))
                {
                    if (pt.parts.Count() > 0)
                    {
                        foreach (Part pt1 in pt.parts.Where(x => x.type == "swingDoorLeafEntity"))
                        {
                            //获取绝对坐标
                            Entity parent1 = pt1.parent;
                            
                            // This walk writes pos, min and max directly on the leaf object, not
                            // on a clone, so the leaf's stored fields become absolute values.
                            IList<Point3d> minmax1 = MathFunc.GetTransformPoint(pt1.width, pt1.depth, pt1.height, pt1.rotateX, pt1.rotateY, pt1.rotateZ);
                            while (parent1 != null)
                            {
                                minmax1 = MathFunc.GetTransformPoints(minmax1, parent1.rotateX, parent1.rotateY, parent1.rotateZ);
                                pt1.posX += parent1.posX;
                                pt1.posY += parent1.posY;
                                pt1.posZ += parent1.posZ;
                                parent1 = parent1.parent;
                            }
                            minmax1 = Maths.GetMaxMin(minmax1);
                            pt1.minx = pt1.posX+ minmax1[0].X;
                            pt1.maxx = pt1.posX + minmax1[1].X;
                            pt1.minz = pt1.posZ + minmax1[0].Z;
                            pt1.maxz = pt1.posZ + minmax1[1].Z;
                            pt1.miny = pt1.posY + minmax1[0].Y;
                            pt1.maxy = pt1.posY + minmax1[1].Y;
                            //坐标区域标注
                            Point3d Start1 = new Point3d(part.minx, pt1.minz, 0);
                            Point3d End1 = new Point3d(part.minx, pt1.maxz, 0);
                            DimLevelDef def1 = new DimLevelDef(Start1, End1);
                            def1.AddListEx(dimLeft);

                            // Each leaf also gives one width span on the cabinet's top z edge,
                            // from the leaf's minx to its maxx.
                            Point3d Start2 = new Point3d(pt1.minx, part.maxz, 0);
                            Point3d End2 = new Point3d(pt1.maxx, part.maxz, 0);
                            DimLevelDef def2 = new DimLevelDef(Start2, End2);
                            def2.AddListEx(dimsDepthBottom);
                        }
                    }
                }
            }
            // Overall width and height spans are added after the leaf spans, into the same lists.
            Start = new Point3d(part.minx, part.maxz, 0);
            End = new Point3d(part.maxx, part.maxz, 0);
            DimLevelDef def4 = new DimLevelDef(Start, End);
            def4.AddListEx(dimsDepthBottom);

            Start = new Point3d(part.minx, part.minz, 0);
            End = new Point3d(part.minx, part.maxz, 0);
            DimLevelDef def3 = new DimLevelDef(Start, End);
            def3.AddListEx(dimLeft);
            double d = 150;
            if (dimLeft.Count > 0)
            {
                DimLevelDef.SetDimLevel(dimLeft);
                foreach (DimLevelDef det in dimLeft)
                {
                    // Text offsets match the other views: 150 plus 150 per assigned level.
                    Point3d pt3 = new Point3d(det.StartPoint.X - 150 - d * det.Level, det.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out,
                       Math.Round(det.Length, 0).ToString(),
                       CommOutput.ToPoint3dStr(det.StartPoint),
                       CommOutput.ToPoint3dStr(det.EndPoint),
                       CommOutput.ToPoint3dStr(pt3), "syrenor-s",0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            //底部标注

            if (dimsDepthBottom.Count > 0)
            {
                DimLevelDef.SetDimLevel(dimsDepthBottom);
                foreach (DimLevelDef det in dimsDepthBottom)
                {
                    // Bottom-list text moves up by 150 + 150 × Level from the span's start Y.
                    Point3d pt = new Point3d(det.StartPoint.X, det.StartPoint.Y + 150 + d * det.Level, 0);
                    CommOutput.AddDim(xe_out,
                        Math.Round(det.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(det.StartPoint),
                        CommOutput.ToPoint3dStr(det.EndPoint),
                        CommOutput.ToPoint3dStr(pt), "syrenor-s",0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            //补充其他标注 
            CommOutput.AddTextC(xe_out, part.Index.ToString(), "0,0,0", "三维家文字", 80, 0, CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 - 350, part.minz - 200, 0),"","","", "LV-2D");
            //增加圆圈
            CommOutput.AddCircle(xe_out, "0,0,0", 60,CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 - 350, part.minz - 200, 0),"","","", "LV-2D");
            // The title is placed like the elevation view's, 200 below minz.
            CommOutput.AddTextC(xe_out, "柜体门板图", "", "三维家文字", 100, 0, CommOutput.ToPoint3dStr((part.maxx + part.minx) / 2 + 100, part.minz - 200, 0),"","","", "LV-2D");
        }
        //平铺计算
        //主要标注有多个隔板的横向隔板
        private void AddUnitHorBoardDim(List<Part> list, List<DimLevelDef> dims)
        {
            // The caller's list is sorted in place by minz, and list[0] is read without a check,
            // so at least one board is expected.
            list.Sort((a, b) => a.minz.CompareTo(b.minz));
            Point3d Start;
            Point3d End;
            // The first span starts at the top of the lowest board, at that board's centre x.
            double midx = (list[0].minx + list[0].maxx) / 2;
            Start = new Point3d(midx, list[0].maxz, 0);
            End = new Point3d(midx, list[0].minz, 0);
            // widthMax carries the width of the last board that was dimensioned and decides
            // whether the dimension moves to a new board's centre.
            double widthMax = list[0].maxx - list[0].minx;
            foreach (Part part in list)
            {
                // Each gap ends at the current board's bottom face; for the first board this is
                // below Start.Y, so no span is made.
                End.Y = part.minz;  //判断隔板间的间距 与相邻隔板的宽度比较(与隔板左右相邻在上方或者下方的隔板)
                int index = list.IndexOf(part);
                if (index > 0)
                {
                    Part p2 = list[index - 1];
                    // A board standing side by side with the board just before it in z order is
                    // skipped, and Start.Y and widthMax stay as they were.
                    if (p2.minx - part.maxx > -1 || part.minx - p2.maxx > -1)
                    {
                        continue;
                    }
                }
                double widthOne = part.maxx - part.minx;//区分最大化隔板
                // When this board is no wider than the previous one, the dimension moves to this
                // board's centre x; a wider board keeps the previous x.
                if (widthOne <= widthMax)
                {
                    //标注在中间
                    midx = (part.minx + part.maxx) / 2;
                    Start.X = midx;
                    End.X = midx;
                }

                // Only positive gaps are kept; for boards at z 0..18 and 300..318 the gap is 300 -
                // 18 = 282.
                if (End.Y - Start.Y > 0)
                {
                    DimLevelDef def = new DimLevelDef(Start, End, End.Y - Start.Y, 0, false);
                    def.AddListExs(dims);
                }
                // The next gap starts at this board's top face.
                Start.Y = part.maxz;
                // The width comparison for the next board uses this board's width.
                widthMax = widthOne;
            }
        }
    }
    
    
}
