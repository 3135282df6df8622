/*
 * Builds dimension lines for a wardrobe part of type "unit": its overall width and height, then
 * the clear span between the vertical boards nearest its centre and between the horizontal boards
 * nearest its centre. The part is cloned and given absolute coordinates by adding every ancestor's
 * position. Its rotated extents come from GetMinMaxByWDH, with index 0 used as the minimum corner
 * and index 1 as the maximum. Each finished DimLevelDef is handed to one of the shared lists
 * dims_Top, dims_Bottom or dims_Left, with topHeight deciding between top and bottom.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace Wardrobe2V2
{
    public partial class ParseW2V2:PlaneComm.ParseCAD
    {
        /// <summary>
        ///添加框架内竖板标注线
        /// </summary>
        private void AddWardrobeVerDim(PlaneComm.Part p) 
        {
            CommModel.Point3d point1;
            CommModel.Point3d point2;
            CommModel.Point3d point3;
            CommModel.Point3d point4;
            CommModel.DimLevelDef dimLevelDef;
            PlaneComm.Part pnew = p.Clone();
            //递归获得绝对坐标
            PlaneComm.Entity item = pnew.parent;
            List<PlaneComm.Part> partList = new List<PlaneComm.Part>();
            List<PlaneComm.Part> horboardList = new List<PlaneComm.Part>();
            // Adds each ancestor's offset up to the root, so the clone ends with absolute
            // coordinates; rotations are not accumulated in this walk.
            while (item != null)
            {
                pnew.posX += item.posX;
                pnew.posY += item.posY;
                pnew.posZ += item.posZ;
                item = item.parent;
            }
            // 绕(0,0,0)点旋转后
            IList<CommModel.Point3d> yout = TorlaVel.MathFunc.GetMinMaxByWDH(pnew.width, pnew.depth, pnew.height, pnew.rotateX, pnew.rotateY, pnew.rotateZ);
            if (pnew.type == "unit")
            {//横截面这里暂时允许旋转一次
                // Horizontal dimension along X at Y 0 covering the whole rotated width, from the
                // absolute left edge to the absolute right edge.
                point1 = new CommModel.Point3d(pnew.posX + yout[0].X, 0, 0);
                point2 = new CommModel.Point3d(pnew.posX + yout[1].X, 0, 0);
                dimLevelDef = new CommModel.DimLevelDef(point1, point2, yout[1].X - yout[0].X, 0, true);
                // Extents within 0.1 of 18 get no dimension; otherwise a unit whose bottom sits
                // above topHeight goes to dims_Top and any other unit goes to dims_Bottom.
                if (Math.Abs(yout[1].X - yout[0].X - 18) > 0.1)
                {
                    if (pnew.posZ + yout[0].Z > topHeight) dimLevelDef.AddListEx(dims_Top);
                    else dimLevelDef.AddListEx(dims_Bottom);                    
                }
                // The vertical dimension is drawn along the drawing's Y axis, using the unit's
                // absolute Z range.
                point3 = new CommModel.Point3d(0, pnew.posZ + yout[0].Z, 0);
                point4 = new CommModel.Point3d(0, pnew.posZ + yout[1].Z, 0);
                dimLevelDef = new CommModel.DimLevelDef(point3, point4, yout[1].Z - yout[0].Z, 0, false);
                if (Math.Abs(yout[1].Z - yout[0].Z - 18) > 0.1)
                {
                    dimLevelDef.AddListEx(dims_Left);
                }
                //针对于中立板
                if (pnew.parts.Count > 0)
                {
                    //处理竖板
                    partList = pnew.parts
                        .OrderBy(pb => pb.posX)
                        .Where(pb => {
                        // Keeps only cabinet_board children whose name contains "侧板" or "中立板" and
                        // does not contain "背"; every other child is dropped.
                        if (pb.name.Contains("侧板") ||
                            pb.name.Contains("中立板"))
                        {
                            if (pb.type == "cabinet_board")
                            {
                                return !pb.name.Contains("背");
                            }
                        }
                        return false;
                        })
                        .ToList();
                    
                    if (partList.Count > 0)
                    {
                        for (int count = partList.Count, i = 0; i < count; i++)
                        {
                            // Child positions and rotations are relative to the unit, so the
                            // unit's absolute offset and rotation are added before each board's
                            // absolute X range is computed.
                            partList[i].posX += pnew.posX;
                            partList[i].posY += pnew.posY;
                            partList[i].posZ += pnew.posZ;
                            partList[i].rotateX += pnew.rotateX;
                            partList[i].rotateY += pnew.rotateY;
                            partList[i].rotateZ += pnew.rotateZ;
                            IList<CommModel.Point3d> xout = TorlaVel.MathFunc.GetMinMaxByWDH(partList[i].width, partList[i].depth, partList[i].height, partList[i].rotateX, partList[i].rotateY, partList[i].rotateZ);
                            partList[i].minx = partList[i].posX + xout[0].X;
                            partList[i].maxx = partList[i].posX + xout[1].X;
                        }
                        partList.Sort((a, b) => { return a.minx.CompareTo(b.minx); });
                        foreach (PlaneComm.Part ptItem in partList)
                        {
                            // The unit's centre X splits the boards. point1 moves right to the
                            // largest maxx left of centre, and point2 moves left to the smallest
                            // minx right of centre, giving the clear opening. Example: a unit at
                            // posX 1000 with an X range of 0..900 has its centre at 1450; boards
                            // spanning 1000..1018 and 1882..1900 move point1 to 1018 and point2 to
                            // 1882, a span of 864. A board that does not lie inside the current
                            // ends leaves them unchanged.
                            if (ptItem.maxx < pnew.posX + (yout[1].X + yout[0].X) / 2 && ptItem.maxx > point1.X)
                            {
                                point1.X = ptItem.maxx;
                            }
                            if (ptItem.minx > pnew.posX + (yout[1].X + yout[0].X) / 2 && ptItem.minx < point2.X)
                            {
                                point2.X = ptItem.minx;
                            }
                        }
                        dimLevelDef = new CommModel.DimLevelDef(point1, point2, point2.X - point1.X, 0, true);
                        // The 18 test here still uses the unit's outer width, not the inner span.
                        if (Math.Abs(yout[1].X - yout[0].X - 18) > 0.1)
                        {
                            if (pnew.posZ + yout[0].Z > topHeight) dimLevelDef.AddListEx(dims_Top);
                            else dimLevelDef.AddListEx(dims_Bottom);                           
                        }
                    }

                    //处理层板
                    horboardList = pnew.parts
                       .OrderBy(pb => pb.posZ)
                       .Where(pb => {
                       // Same filter for horizontal boards, matched by "顶板", "底板" or "层板" in the
                       // name.
                       if (pb.name.Contains("顶板") ||
                           pb.name.Contains("底板") ||
                           pb.name.Contains("层板"))
                       {
                           if (pb.type == "cabinet_board")
                           {
                               return !pb.name.Contains("背");
                           }
                       }
                       return false;
                       })
                       .ToList();
                    if (horboardList.Count > 0)
                    {
                        for (int count = horboardList.Count, i = 0; i < count; i++)
                        {
                            // Same offsetting as for the vertical boards, here producing each
                            // board's absolute Z range.
                            horboardList[i].posX += pnew.posX;
                            horboardList[i].posY += pnew.posY;
                            horboardList[i].posZ += pnew.posZ;
                            horboardList[i].rotateX += pnew.rotateX;
                            horboardList[i].rotateY += pnew.rotateY;
                            horboardList[i].rotateZ += pnew.rotateZ;
                            IList<CommModel.Point3d> yout2 = TorlaVel.MathFunc.GetMinMaxByWDH(horboardList[i].width, horboardList[i].depth, horboardList[i].height, horboardList[i].rotateX, horboardList[i].rotateY, horboardList[i].rotateZ);
                            horboardList[i].minz = horboardList[i].posZ + yout2[0].Z;
                            horboardList[i].maxz = horboardList[i].posZ + yout2[1].Z;
                        }
                        horboardList.Sort((a, b) => { return a.minz.CompareTo(b.minz); });
                        foreach (PlaneComm.Part ptItem in horboardList)
                        {
                            // Mirrors the X logic on Z: point3 rises to the highest top face below
                            // the unit's centre height, and point4 drops to the lowest bottom face
                            // above it.
                            if (ptItem.maxz < pnew.posZ + (yout[0].Z + yout[1].Z) / 2 && ptItem.maxz > point3.Y)
                            {

                                point3.Y = ptItem.maxz;
                            }
                            if (ptItem.minz > pnew.posZ + (yout[0].Z + yout[1].Z) / 2 && ptItem.minz < point4.Y)
                            {

                                point4.Y = ptItem.minz;
                            }
                        }
                        dimLevelDef = new CommModel.DimLevelDef(point3, point4, point4.Y - point3.Y, 0, false);
                        // Unlike the outer height, the inner vertical span is added to dims_Left
                        // without the 18 check.
                        dimLevelDef.AddListEx(dims_Left);
                    }
                }
            }
        }
    }
}
