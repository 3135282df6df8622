/*
 * Builds the 2D plan drawing of the cabinets from a clone of prj, whose parts are split at
 * topHeight into a bottom group and a top group and laid out as two separate plans. Each group is
 * translated so its minimum corner lands on its plan's offset. Its bounding box is then measured
 * from each part's rotated footprint. The boxes feed CreateOneCabinet and the overall width and
 * depth dimensions, which are queued into eight DimLevelDef series: the dimensions added here put
 * bottom-group ones in the front lists and top-group ones in the back lists. Each group also gets
 * a title and a numbered label column that wraps into new columns past maxOutY. The series are
 * only levelled by DimLevelDef.SetDimLevel and written to xe_out at the very end, so every
 * dimension has to be queued before that final pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using PlaneComm;
using TorlaVel;
using CommModel;

namespace Cabinet2
{
    public partial class ParseC2 : PlaneComm.ParseCAD
    {
        /// <summary>
        /// Reads prj, the plane and remark sizes, cw_param, topHeight, mid_height and the stored
        /// group minimum corners. It writes texts, circles, dimensions and an optional direction
        /// block into xe_out, and it sets directionCenterPoint when m_AngleList holds more than one
        /// angle.
        /// </summary>
        private void CreateCabinetPlane()
        {
            //柜子平面
            ProjectV2 proj = prj.Clone();
            double offsetX = dwg_startx;
            double offsetY = dwg_starty;
            // The top plan starts to the right of the bottom plan, one plane width plus dwg_space
            // past dwg_startx. With no bottom cabinet it starts at dwg_space itself instead.
            double offsetXT = dwg_startx + m_dPlaneWidth + dwg_space;
            if (!hasBottomCabinet)
            {
                offsetXT = dwg_space;
            }
            // maxOutY is the wrap limit for the label columns below: once a label row's y passes
            // it, the next label starts a new column.
            double maxOutY = m_dPlaneHeight - 300;
            // For positions 0 and 1, a remark narrower than it is tall (RemarkX < RemarkY) shifts
            // both plans right by RemarkX. Otherwise position 0 lowers maxOutY by RemarkY and
            // position 1 raises offsetY by RemarkY. Positions 2 and 3 act only when RemarkX >=
            // RemarkY, lowering maxOutY or raising offsetY respectively, and any other RemarkPos
            // changes nothing. Example: RemarkPos 1, RemarkX 800, RemarkY 400 takes the else
            // branch and offsetY grows by 400.
            switch (cw_param.RemarkPos)
            {
                case 0://left
                    if (RemarkX < RemarkY)
                    {
                        offsetX += RemarkX;
                        offsetXT += RemarkX;
                    }
                    else
                    {
                        maxOutY -= RemarkY;
                    }
                    break;
                case 1://right
                    if (RemarkX < RemarkY)
                    {
                        offsetX += RemarkX;
                        offsetXT += RemarkX;
                    }
                    else
                    {
                        offsetY += RemarkY;
                    }
                    break;
                case 2://top
                    if (RemarkX >= RemarkY)
                    {
                        maxOutY -= RemarkY;
                    }
                    break;
                case 3://bot
                    if (RemarkX >= RemarkY)
                    {
                        offsetY += RemarkY;
                    }
                    break;
            }

            // These start as the stored group minimum corners, used as translation origins. The
            // same variables are reset below and reused for the post-translation bounds.
            double minBotX = m_dMinx_b;
            double minBotY = m_dMiny_b;
            double minTopX = m_dMinx_t;
            double minTopY = m_dMiny_t;

            // Bottom-group parts (posZ below topHeight) taller than mid_height are cloned and
            // lifted to topHeight + 10, so the part also shows in the top plan. The +10 puts the
            // clone strictly above topHeight, which the posZ > topHeight tests below require.
            // Clones are gathered in their own list so proj.parts is not changed while the loop is
            // enumerating it.
            List<Part> partList1 = new List<Part>();
            foreach (var part in proj.parts)
            {
                if (part.posZ < topHeight && part.height > mid_height)
                {
                    Part t = part.Clone();
                    t.posZ = topHeight + 10;
                    partList1.Add(t);
                }
            }
            if (partList1.Count > 0)
            {
                foreach (Part t in partList1)
                {
                    proj.parts.Add(t);
                }
            }
            // Moves each group so its stored minimum corner lands on its plan offset. Example:
            // with m_dMinx_b = 1200 and offsetX = 500, a bottom part at posX 1500 moves to 800. A
            // part whose posZ equals topHeight takes the else branch and is handled as bottom.
            foreach (var part in proj.parts)
            {
                if (part.posZ > topHeight)
                {
                    part.posX = part.posX - minTopX + offsetXT;
                    part.posY = part.posY - minTopY + offsetY;
                }
                else
                {
                    part.posX = part.posX - minBotX + offsetX;
                    part.posY = part.posY - minBotY + offsetY;
                }
            }

            // Here firstBot and firstTop mean a part of that group has already been seen. Later
            // blocks reuse them with the opposite sense, where true means no match found yet.
            var firstBot = false;
            var firstTop = false;

            // Bounds restart at 0 and stay 0 for a group that has no parts.
            minBotX = 0;
            minBotY = 0;
            double maxBotX = 0;
            double maxBotY = 0;

            minTopX = 0;
            minTopY = 0;
            double maxTopX = 0;
            double maxTopY = 0;
            IList<Point2d> pList;
            foreach (var part in proj.parts)
            {
                // The footprint width by depth is rotated by rotateZ, converted from degrees to
                // radians. Item 0 is added to the part position as the low corner and item 1 as
                // the high corner, so a turned part's real extent counts toward its group box.
                pList = MathFunc.RotateLengthWidthMinMax(part.width, part.depth, part.rotateZ * Math.PI / 180.0);
                if (part.posZ > topHeight)
                {
                    // The first part of the group seeds all four bounds; later parts can only
                    // widen them.
                    if (firstTop)
                    {
                        if (minTopX > part.posX + pList[0].X)
                        {
                            minTopX = part.posX + pList[0].X;
                        }
                        if (maxTopX < part.posX + pList[1].X)
                        {
                            maxTopX = part.posX + pList[1].X;
                        }
                        if (minTopY > part.posY + pList[0].Y)
                        {
                            minTopY = part.posY + pList[0].Y;
                        }
                        if (maxTopY < part.posY + pList[1].Y)
                        {
                            maxTopY = part.posY + pList[1].Y;
                        }
                    }
                    else
                    {
                        firstTop = true;
                        minTopX = part.posX + pList[0].X;
                        maxTopX = part.posX + pList[1].X;
                        minTopY = part.posY + pList[0].Y;
                        maxTopY = part.posY + pList[1].Y;
                    }
                }
                else
                {
                    // Same seeding and widening for the bottom group.
                    if (firstBot)
                    {
                        if (minBotX > part.posX + pList[0].X)
                        {
                            minBotX = part.posX + pList[0].X;
                        }
                        if (maxBotX < part.posX + pList[1].X)
                        {
                            maxBotX = part.posX + pList[1].X;
                        }
                        if (minBotY > part.posY + pList[0].Y)
                        {
                            minBotY = part.posY + pList[0].Y;
                        }
                        if (maxBotY < part.posY + pList[1].Y)
                        {
                            maxBotY = part.posY + pList[1].Y;
                        }
                    }
                    else
                    {
                        firstBot = true;
                        minBotX = part.posX + pList[0].X;
                        maxBotX = part.posX + pList[1].X;
                        minBotY = part.posY + pList[0].Y;
                        maxBotY = part.posY + pList[1].Y;
                    }
                }

            }

            // 标注坐标序列
            List<DimLevelDef> frontTopSerias = new List<DimLevelDef>();
            // One series per side of each plan. Every DimLevelDef is queued with AddListEx, and
            // nothing is drawn until the levelling pass at the end.
            List<DimLevelDef> frontRightSerias = new List<DimLevelDef>();
            List<DimLevelDef> frontBottomSerias = new List<DimLevelDef>();
            List<DimLevelDef> frontLeftSerias = new List<DimLevelDef>();
            List<DimLevelDef> backTopSerias = new List<DimLevelDef>();
            List<DimLevelDef> backRightSerias = new List<DimLevelDef>();
            List<DimLevelDef> backBottomSerias = new List<DimLevelDef>();
            List<DimLevelDef> backLeftSerias = new List<DimLevelDef>();

            // orderby is a stable sort, so parts with equal Index keep their proj.parts order. The
            // result is copied once into final_parts, so every CreateOneCabinet call gets the same
            // ordered list along with both groups' bounds and all eight series.
            var tParts = from p in proj.parts orderby p.Index select p;
            List<Part> final_parts = new List<Part>();
            foreach (var p in tParts)
            {
                final_parts.Add(p);
            }
            foreach(Part p in final_parts)
            {
                CreateOneCabinet(final_parts, p, frontLeftSerias, backLeftSerias, frontRightSerias, backRightSerias,
                   frontBottomSerias, backBottomSerias, frontTopSerias, backTopSerias,
                   minBotX, maxBotX, minBotY, maxBotY, minTopX, maxTopX, minTopY, maxTopY);
            }

            double dOffset = 300;
            List<Part> tParts2 = new List<Part>();
            // The bottom label column starts 500 past the right side of the bottom plan.
            double dx = offsetX + m_dPlaneBottomWidth + 500;
            double dy = offsetY;
            int maxLen = 0;
            bool isLegal;
            // dimHeight is subtracted from part depth in the top depth dimensions further down. It
            // equals DoorDepth only when MinDoorDepth is set and is 0 otherwise. Example: depth
            // 350 with DoorDepth 20 gives a dimension of 330.
            double dimHeight = cw_param.DoorDepth;
            if (!cw_param.MinDoorDepth)
            {
                dimHeight = 0;
            }
            if (hasBottomCabinet)
            {
                // Collects the distinct directions among the parts indexed by bottomNos. An angle
                // within 5 degrees of one already kept is dropped, so 0, 3 and 90 end as [0, 90].
                // 358 and 0 differ by 358 in this test, so both would be kept. The clones added
                // earlier went to the end of proj.parts, so these indexes still reach the same
                // parts.
                List<double> angles = new List<double>();
                foreach (int i in bottomNos)
                {
                    if (angles.Count == 0 )
                    {
                        angles.Add(proj.parts[i].rotateZ);
                    }
                    else
                    {
                        // isLegal becomes true when the angle matches one already kept.
                        isLegal = false;
                        double a = proj.parts[i].rotateZ;
                        foreach (double b in angles)
                        {
                            if (Math.Abs(a - b) < 5)
                            {
                                isLegal = true;
                                break;
                            }
                        }
                        if (!isLegal)
                        {
                            angles.Add(a);
                        }
                    } 
                }
                // With several directions, the overall depth is dimensioned separately on the left
                // and right sides of the bottom plan.
                if (angles.Count > 1)
                {
                    //多方向
                    firstBot = true;
                    // Finds the lowest posY among bottom parts turned about 90 degrees. Here
                    // firstBot staying true means none was found.
                    double minY2 = 0;
                    foreach (Part part in proj.parts)
                    {
                        if (Math.Abs(part.rotateZ - 90) < 5 && part.posZ < topHeight)
                        {
                            if (firstBot)
                            {
                                firstBot = false;
                                minY2 = part.posY;
                            }
                            else
                            {
                                if (minY2 > part.posY)
                                {
                                    minY2 = part.posY;
                                }
                            }
                        }

                    }
                    // When such parts exist, minY2 is pushed down to the front edge (posY - depth)
                    // of any unrotated bottom part lying within 2 of the left edge minBotX. A
                    // vertical dimension from minY2 to maxBotY is then queued on the left.
                    if (!firstBot)
                    {
                        foreach (Part part in proj.parts)
                        {
                            if (Math.Abs(part.rotateZ) < 5 && part.posZ < topHeight && Math.Abs(part.posX - minBotX) < 2 && part.posY - part.depth < minY2)
                            {
                                minY2 = part.posY - part.depth;
                            }
                        }
                        Point3d pa = new Point3d(minBotX, minY2, 0);
                        Point3d pb = new Point3d(minBotX, maxBotY, 0);
                        DimLevelDef d = new DimLevelDef(pa, pb, maxBotY - minY2, 1);
                        d.AddListEx(frontLeftSerias);
                    }
                    // The same search for parts turned about 270 degrees, whose low point is taken
                    // as posY - width. The first match reseeds minY2, so the left pass's value is
                    // not carried over whenever a match exists.
                    firstBot = true;
                    foreach (Part part in proj.parts)
                    {
                        if (Math.Abs(part.rotateZ - 270) < 5 && part.posZ < topHeight)
                        {
                            if (firstBot)
                            {
                                firstBot = false;
                                minY2 = part.posY - part.width;
                            }
                            else
                            {
                                if (minY2 > part.posY - part.width)
                                {
                                    minY2 = part.posY - part.width;
                                }
                            }
                        }

                    }
                    if (!firstBot)
                    {
                        foreach (Part part in proj.parts)
                        {
                            // An unrotated part counts here only when posX + width equals maxBotX
                            // exactly, unlike the 2-unit tolerance used on the left.
                            if (Math.Abs(part.rotateZ) < 5 && part.posZ < topHeight && part.posX + part.width == maxBotX && part.posY - part.depth < minY2)
                            {
                                minY2 = part.posY - part.depth;
                            }
                        }
                        Point3d pa = new Point3d(maxBotX, minY2, 0);
                        Point3d pb = new Point3d(maxBotX, maxBotY, 0);
                        DimLevelDef d = new DimLevelDef(pa, pb, maxBotY - minY2, 1);
                        d.AddListEx(frontRightSerias);
                    }
                }
                else
                {
                    // With one direction, the overall depth goes on the right if any part turned
                    // about 90 degrees has oldPosZ below topHeight, and on the left otherwise. The
                    // test reads oldPosZ, not the posZ used for grouping.
                    isLegal = true;
                    foreach (Part part in proj.parts)
                    {
                        if (Math.Abs(part.rotateZ - 90) < 5 && part.oldPosZ < topHeight)
                        {
                            isLegal = false;
                            break;
                        }
                    }
                    if (isLegal)
                    {
                        Point3d pa = new Point3d(minBotX, minBotY, 0);
                        Point3d pb = new Point3d(minBotX, maxBotY, 0);
                        DimLevelDef d = new DimLevelDef(pa, pb, maxBotY - minBotY, 1);
                        d.AddListEx(frontLeftSerias);
                    }
                    else
                    {
                        Point3d pa = new Point3d(maxBotX, minBotY, 0);
                        Point3d pb = new Point3d(maxBotX, maxBotY, 0);
                        DimLevelDef d = new DimLevelDef(pa, pb, maxBotY - minBotY, 1);
                        d.AddListEx(frontRightSerias);
                    }                   
                }
                //底部
                Point3d pt1 = new Point3d(minBotX, maxBotY, 0);
                // Queues the overall width of the bottom plan along maxBotY. This dimension and
                // the others drawn along X pass true as the fifth argument.
                Point3d pt2 = new Point3d(maxBotX, maxBotY, 0);
                DimLevelDef dt = new DimLevelDef(pt1, pt2, maxBotX - minBotX, 1,true);
                dt.AddListEx(frontBottomSerias);
                // 标签平面图 刚开始
                CommOutput.AddTextC(xe_out, "地柜平面图", "", "三维家文字", cw_param.GroupFontSize, 0, CommOutput.ToPoint3dStr((maxBotX + minBotX) / 2, minBotY - 500, 0), "", "", "", "LV-2D");

                // dic maps Roman numerals to door-board part numbers, and each new non-null number
                // gets the next numeral. Example: numbers A, B, A give I → A and II → B, so both A
                // parts later show I.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                int NoIndex = 0;
                // 地柜编号
                foreach (Part p in proj.parts)
                {
                    if (p.posZ < topHeight)
                    {
                        tParts2.Add(p);
                        

                        string strDoorboardPartNumeber = GetDoorboardPartNumeber(p);
                        if (strDoorboardPartNumeber != null)
                        {
                            if (NoIndex==0|| !dic.Values.Contains(strDoorboardPartNumeber))
                            {
                                NoIndex++;
                                string aa = Comm.RomeToArabic.arabToRoman(NoIndex);
                                dic.Add(aa, strDoorboardPartNumeber);
                            }                            
                        }
                    }
                }
                // Bottom labels follow ComparePartIndex order, and a part with no child parts and
                // no ms entries gets no label.
                if (tParts2.Count > 0)
                {
                    tParts2.Sort(ComparePartIndex);

                    foreach (Part p in tParts2)
                    {
                      
                        if ( !(p.parts.Count == 0 && p.ms.Count == 0) )
                        {
                          
                            // maxLen tracks the widest label in the current column, counted as
                            // name length plus rounded-width digits plus 3. It sets how far the
                            // next column moves.
                            if (maxLen < p.name.Length + Math.Round(p.width, 0).ToString().Length + 3)
                            {
                                maxLen = p.name.Length + Math.Round(p.width, 0).ToString().Length + 3;
                            }
                            string strDoorboardPartNumeber = GetDoorboardPartNumeber(p);
                            // A null part number passes this test but matches no dic value, so
                            // oneMatch is the default pair with a null Key and only the space is
                            // appended.
                            if (strDoorboardPartNumeber != String.Empty)
                            {
                                string hern = " ";                               
                                var oneMatch = dic.FirstOrDefault(q => q.Value == strDoorboardPartNumeber);
                                 string strDoorChang = hern + oneMatch.Key;

                                CommOutput.AddText(xe_out, p.name + "  " + Math.Round(p.width, 0).ToString() + strDoorChang, "", "三维家文字", cw_param.UnitFontSize, 0, CommOutput.ToPoint3dStr(dx + cw_param.UnitFontSize + 20, dy, 0), "", "", "153,114,76", "LV-2D");
                            }
                            else
                            {
                                CommOutput.AddText(xe_out, p.name + "  " + Math.Round(p.width, 0).ToString(), "", "三维家文字", cw_param.UnitFontSize, 0, CommOutput.ToPoint3dStr(dx + cw_param.UnitFontSize + 20, dy, 0), "", "", "153,114,76", "LV-2D");

                            }
                                                     
                            // The part's Index is drawn at half size inside a circle of radius
                            // UnitFontSize / 2 + 10. Both are centred at dx, half a font size from
                            // the label's y.
                            CommOutput.AddTextC(xe_out, p.Index.ToString(), "0, 0, 0", "三维家文字", cw_param.UnitFontSize / 2, 0, CommOutput.ToPoint3dStr(dx, dy + cw_param.UnitFontSize / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                            CommOutput.AddCircle(xe_out, "0, 0, 0", cw_param.UnitFontSize / 2+10, CommOutput.ToPoint3dStr(dx, dy + cw_param.UnitFontSize / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                            // Each label advances dy by two font sizes, and once dy passes maxOutY
                            // the next label restarts at offsetY in a new column. Example: font
                            // size 100, offsetY 0, maxOutY 1000 fits six labels, and with maxLen
                            // 12 the column moves 1700 along X.
                            dy += cw_param.UnitFontSize * 2;
                            if (dy > maxOutY)
                            {
                                dy = offsetY;
                                dx += maxLen * cw_param.UnitFontSize + 500;
                                maxLen = 0;
                            }
                        }
                    }
                }
                
            }
            // 多方向吊顶平面使用方向图
            if (m_AngleList.Count > 1)
            {
                // The direction block is centred on the bottom group's box, whose bounds are 0
                // when that group is empty. The block file from GetDwgFromCode is inserted only if
                // it exists on disk.
                directionCenterPoint = new Point2d((maxBotX + minBotX) / 2, (maxBotY + minBotY) / 2);
                string dir = "direction";
                dir = Comm.GenParam.GetDwgFromCode(dir);
                if (File.Exists(dir))
                {
                    CommOutput.AddFile(xe_out, dir, CommOutput.ToPoint3dStr(directionCenterPoint.X, directionCenterPoint.Y, 0), "direction", "", "标准文件", 0, 0, 0, "LV-2D", 2, 0, 0, 0);
                }
            }
            // 吊柜
            dx = offsetXT + (maxTopX - minTopX) + 500;
            // The top label column starts 500 past the top plan's right edge, at offsetY with
            // maxLen cleared.
            dy = offsetY;
            maxLen = 0;
            if (hasTopCabinet)
            {
                // Same distinct-direction test as for the bottom group, over topNos.
                List<double> angles = new List<double>();
                foreach (int i in topNos)
                {
                    if (angles.Count == 0)
                    {
                        angles.Add(proj.parts[i].rotateZ);
                    }
                    else
                    {
                        isLegal = false;
                        double a = proj.parts[i].rotateZ;
                        foreach (double b in angles)
                        {
                            if (Math.Abs(a - b) < 5)
                            {
                                isLegal = true;
                                break;
                            }
                        }
                        if (!isLegal)
                        {
                            angles.Add(a);
                        }
                    }

                }
                if (angles.Count > 1)
                {
                    // With several directions, the left dimension runs from the lowest posY of top
                    // parts turned about 90 degrees. The right one runs from the lowest posY -
                    // width of those turned about 270. There is no extension by flush unrotated
                    // parts here, and the right dimension passes 0 rather than 1 as its fourth
                    // argument.
                    firstTop = true;
                    double minY2 = 0;
                    foreach (Part part in proj.parts)
                    {
                        if (Math.Abs(part.rotateZ - 90) < 5 && part.posZ > topHeight)
                        {
                            if (firstTop)
                            {
                                firstTop = false;
                                minY2 = part.posY;
                            }
                            else
                            {
                                if (minY2 > part.posY)
                                {
                                    minY2 = part.posY;
                                }
                            }
                        }

                    }
                    if (!firstTop)
                    {
                        Point3d pa = new Point3d(minTopX, minY2, 0);
                        Point3d pb = new Point3d(minTopX, maxTopY, 0);
                        DimLevelDef d = new DimLevelDef(pa, pb, maxTopY - minY2, 1);
                        d.AddListEx(backLeftSerias);
                    }
                    firstTop = true;
                    foreach (Part part in proj.parts)
                    {
                        if (Math.Abs(part.rotateZ - 270) < 5 && part.posZ > topHeight)
                        {
                            if (firstTop)
                            {
                                firstTop = false;
                                minY2 = part.posY - part.width;
                            }
                            else
                            {
                                if (minY2 > part.posY - part.width)
                                {
                                    minY2 = part.posY - part.width;
                                }
                            }
                        }

                    }
                    if (!firstTop)
                    {
                        Point3d pa = new Point3d(maxTopX, minY2, 0);
                        Point3d pb = new Point3d(maxTopX, maxTopY, 0);
                        DimLevelDef d = new DimLevelDef(pa, pb, maxTopY - minY2, 0);
                        d.AddListEx(backRightSerias);
                    }
                }
                else
                {
                    // The side test reads oldPosZ below topHeight, the same condition the bottom
                    // group uses, even though this block dimensions the top plan.
                    bool bCou = true;
                    foreach (Part part in proj.parts)
                    {
                        if (Math.Abs(part.rotateZ - 90) < 5 && part.oldPosZ < topHeight)
                        {
                            bCou = false;
                            break;
                        }
                    }
                    if (bCou)
                    {
                        Point3d pa = new Point3d(minTopX, minTopY, 0);
                        Point3d pb = new Point3d(minTopX, maxTopY, 0);
                        DimLevelDef d = new DimLevelDef(pa, pb, maxTopY - minTopY, 1);
                        d.AddListEx(backLeftSerias);
                    }
                    else
                    {
                        Point3d pa = new Point3d(maxTopX, minTopY, 0);
                        Point3d pb = new Point3d(maxTopX, maxTopY, 0);
                        DimLevelDef d = new DimLevelDef(pa, pb, maxTopY - minTopY, 1);
                        d.AddListEx(backRightSerias);
                    }
                }
                //底部
                Point3d pt1 = new Point3d(minTopX, maxTopY, 0);
                // Queues the overall width of the top plan along maxTopY.
                Point3d pt2 = new Point3d(maxTopX, maxTopY, 0);
                DimLevelDef dt = new DimLevelDef(pt1, pt2, maxTopX - minTopX, 1,true);
                dt.AddListEx(backBottomSerias);
                // 标签平面图 刚开始
                CommOutput.AddText(xe_out, "吊柜平面图", "", "三维家文字", cw_param.GroupFontSize, 0, CommOutput.ToPoint3dStr((maxTopX + minTopX) / 2, minTopY - 400, 0), "", "", "", "LV-2D");


                // 柜子编号

                tParts2.Clear();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                int NoIndex = 0;


                foreach (Part p in proj.parts)
                {
                    // Because this test uses >=, a part with posZ exactly topHeight is listed
                    // here, while the translation and bounds loops put it in the bottom group.
                    // Unlike the bottom list, no part is skipped for having no children.
                    if (p.posZ >= topHeight)
                    {
                        tParts2.Add(p);
                        string strDoorboardPartNumeber = GetDoorboardPartNumeber(p);
                        if (strDoorboardPartNumeber != null)
                        {
                            if (NoIndex==0|| !dic.Values.Contains(strDoorboardPartNumeber))
                            {
                                NoIndex++;
                                string aa = Comm.RomeToArabic.arabToRoman(NoIndex);
                                dic.Add(aa, strDoorboardPartNumeber);
                            }                           
                        }
                    }
                }

                if (tParts2.Count > 0)
                {
                    tParts2.Sort(ComparePartIndex);
                    foreach (Part p in tParts2)
                    {
                        if (maxLen < p.name.Length + Math.Round(p.width, 0).ToString().Length + 3)
                        {
                            maxLen = p.name.Length + Math.Round(p.width, 0).ToString().Length + 3;
                        }

                        string strDooroardPartNum = GetDoorboardPartNumeber(p);
                        // As in the bottom list, a null number appends only a space.
                        if (strDooroardPartNum != String.Empty)
                        {
                            string hern = " ";                           
                            var oneMatch = dic.FirstOrDefault(q => q.Value == strDooroardPartNum);
                            string strDoorChang = hern + oneMatch.Key;

                            CommOutput.AddText(xe_out, p.name + " " + Math.Round(p.width, 0).ToString() + strDoorChang, "", "三维家文字", cw_param.UnitFontSize, 0, CommOutput.ToPoint3dStr(dx + cw_param.UnitFontSize + 20, dy, 0), "", "", "153,114,76", "LV-2D");
                        }
                        else
                        {
                            CommOutput.AddText(xe_out, p.name + " " + Math.Round(p.width, 0).ToString() , "", "三维家文字", cw_param.UnitFontSize, 0, CommOutput.ToPoint3dStr(dx + cw_param.UnitFontSize + 20, dy, 0), "", "", "153,114,76", "LV-2D");
                        }                      
                        CommOutput.AddTextC(xe_out, p.Index.ToString(), "0, 0, 0", "三维家文字", cw_param.UnitFontSize / 2, 0, CommOutput.ToPoint3dStr(dx, dy + cw_param.UnitFontSize / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");                        
                        CommOutput.AddCircle(xe_out, "0, 0, 0", cw_param.UnitFontSize / 2 + 10, CommOutput.ToPoint3dStr(dx, dy + cw_param.UnitFontSize / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                        dy += cw_param.UnitFontSize * 2;
                        if (dy > maxOutY)
                        {
                            dy = offsetY;
                            dx += maxLen * cw_param.UnitFontSize + 500;
                            maxLen = 0;
                        }
                    }
                    // After labelling, tParts2 is re-sorted by ComparePartXY, and its last and
                    // first parts each get a depth dimension of depth - dimHeight placed by their
                    // rotation. At about 0 or 180 degrees it runs along Y at whichever of minTopX
                    // or maxTopX is nearer posX. At about 90 or 270 it runs along X into
                    // backTopSerias. Parts at other angles get none, and the enclosing Count check
                    // guarantees both indexes exist.
                    tParts2.Sort(ComparePartXY);
                    if (m_AngleList.Count > 0)
                    {
                        Part pp = tParts2[tParts2.Count - 1];
                        if (Math.Abs(pp.rotateZ) < 5)
                        {
                            // Example: minTopX 0, maxTopX 2400, posX 300 picks the left side,
                            // measuring from posY down to posY - depth + dimHeight.
                            if (Math.Abs(pp.posX - minTopX) < Math.Abs(pp.posX - maxTopX))
                            {
                                DimLevelDef df = new DimLevelDef(new Point3d(minTopX, pp.posY, 0), new Point3d(minTopX, pp.posY - pp.depth + dimHeight, 0), pp.depth - dimHeight, 0);
                                df.AddListEx(backLeftSerias);
                            }
                            else
                            {
                                DimLevelDef df = new DimLevelDef(new Point3d(maxTopX, pp.posY, 0), new Point3d(maxTopX, pp.posY - pp.depth + dimHeight, 0), pp.depth - dimHeight, 0);
                                df.AddListEx(backRightSerias);
                            }
                        }
                        else if (Math.Abs(pp.rotateZ - 90) < 5)
                        {
                            DimLevelDef df = new DimLevelDef(new Point3d(pp.posX, pp.posY, 0), new Point3d(pp.posX + pp.depth - dimHeight, pp.posY, 0), pp.depth - dimHeight, 0, true);
                            df.AddListEx(backTopSerias);
                        }
                        else if (Math.Abs(pp.rotateZ - 180) < 5)
                        {
                            // At about 180 degrees the dimension runs upward from posY instead of
                            // downward.
                            if (Math.Abs(pp.posX - minTopX) < Math.Abs(pp.posX - maxTopX))
                            {
                                DimLevelDef df = new DimLevelDef(new Point3d(minTopX, pp.posY, 0), new Point3d(minTopX, pp.posY + pp.depth - dimHeight, 0), pp.depth - dimHeight, 0);
                                df.AddListEx(backLeftSerias);
                            }
                            else
                            {
                                DimLevelDef df = new DimLevelDef(new Point3d(maxTopX, pp.posY, 0), new Point3d(maxTopX, pp.posY + pp.depth - dimHeight, 0), pp.depth - dimHeight, 0);
                                df.AddListEx(backRightSerias);
                            }
                        }
                        else if (Math.Abs(pp.rotateZ - 270) < 5)
                        {
                            // At about 270 degrees the dimension sits at posY - width and runs
                            // toward -X from posX.
                            DimLevelDef df = new DimLevelDef(new Point3d(pp.posX, pp.posY - pp.width, 0), new Point3d(pp.posX - pp.depth + dimHeight, pp.posY - pp.width, 0), pp.depth - dimHeight, 0, true);
                            df.AddListEx(backTopSerias);
                        }
                        // Repeats the same placement for the first part in ComparePartXY order.
                        pp = tParts2[0];

                        if (Math.Abs(pp.rotateZ) < 5)
                        {
                            if (Math.Abs(pp.posX - minTopX) < Math.Abs(pp.posX - maxTopX))
                            {
                                DimLevelDef df = new DimLevelDef(new Point3d(minTopX, pp.posY, 0), new Point3d(minTopX, pp.posY - pp.depth + dimHeight, 0), pp.depth - dimHeight, 0);
                                df.AddListEx(backLeftSerias);
                            }
                            else
                            {
                                DimLevelDef df = new DimLevelDef(new Point3d(maxTopX, pp.posY, 0), new Point3d(maxTopX, pp.posY - pp.depth + dimHeight, 0), pp.depth - dimHeight, 0);
                                df.AddListEx(backRightSerias);
                            }
                        }
                        else if (Math.Abs(pp.rotateZ - 90) < 5)
                        {
                            DimLevelDef df = new DimLevelDef(new Point3d(pp.posX, pp.posY, 0), new Point3d(pp.posX + pp.depth - dimHeight, pp.posY, 0), pp.depth - dimHeight, 0, true);
                            df.AddListEx(backTopSerias);
                        }
                        else if (Math.Abs(pp.rotateZ - 180) < 5)
                        {
                            if (Math.Abs(pp.posX - minTopX) < Math.Abs(pp.posX - maxTopX))
                            {
                                DimLevelDef df = new DimLevelDef(new Point3d(minTopX, pp.posY, 0), new Point3d(minTopX, pp.posY + pp.depth - dimHeight, 0), pp.depth - dimHeight, 0);
                                df.AddListEx(backLeftSerias);
                            }
                            else
                            {
                                DimLevelDef df = new DimLevelDef(new Point3d(maxTopX, pp.posY, 0), new Point3d(maxTopX, pp.posY + pp.depth - dimHeight, 0), pp.depth - dimHeight, 0);
                                df.AddListEx(backRightSerias);
                            }
                        }
                        else if (Math.Abs(pp.rotateZ - 270) < 5)
                        {
                            DimLevelDef df = new DimLevelDef(new Point3d(pp.posX, pp.posY - pp.width, 0), new Point3d(pp.posX - pp.depth + dimHeight, pp.posY - pp.width, 0), pp.depth - dimHeight, 0, true);
                            df.AddListEx(backTopSerias);
                        }
                    }
                }
                
            }

            // Each series is levelled by SetDimLevel, and each dimension line is set 150 from its
            // start point plus 150 per Level. Left and top series move toward -X and -Y, right and
            // bottom toward +X and +Y. Example: Level 2 in a left series lands 450 left of
            // StartPoint.X.
            dOffset = 150;

            if (frontLeftSerias.Count > 0)
            {
                DimLevelDef.SetDimLevel(frontLeftSerias);
                foreach (var a in frontLeftSerias)
                {
                    Point3d pt = new Point3d(a.StartPoint.X - 150 - dOffset * a.Level, a.StartPoint.Y, 0);
                    // The dimension text is the length rounded to whole units.
                    CommOutput.AddDim(xe_out, Math.Round(a.Length, 0).ToString(), CommOutput.ToPoint3dStr(a.StartPoint), CommOutput.ToPoint3dStr(a.EndPoint), CommOutput.ToPoint3dStr(pt), "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
            if (frontRightSerias.Count > 0)
            {
                DimLevelDef.SetDimLevel(frontRightSerias);
                foreach (var a in frontRightSerias)
                {
                    Point3d pt = new Point3d(a.StartPoint.X + 150 + dOffset * a.Level, a.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(a.Length, 0).ToString(), CommOutput.ToPoint3dStr(a.StartPoint), CommOutput.ToPoint3dStr(a.EndPoint), CommOutput.ToPoint3dStr(pt), "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
            if (frontBottomSerias.Count > 0)
            {
                DimLevelDef.SetDimLevel(frontBottomSerias);
                foreach (var a in frontBottomSerias)
                {
                    Point3d pt = new Point3d(a.StartPoint.X, a.StartPoint.Y + 150 + dOffset * a.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(a.Length, 0).ToString(), CommOutput.ToPoint3dStr(a.StartPoint), CommOutput.ToPoint3dStr(a.EndPoint), CommOutput.ToPoint3dStr(pt), "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
            if (frontTopSerias.Count > 0)
            {
                DimLevelDef.SetDimLevel(frontTopSerias);
                foreach (var a in frontTopSerias)
                {
                    Point3d pt = new Point3d(a.StartPoint.X, a.StartPoint.Y - 150 - dOffset * a.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(a.Length, 0).ToString(), CommOutput.ToPoint3dStr(a.StartPoint), CommOutput.ToPoint3dStr(a.EndPoint), CommOutput.ToPoint3dStr(pt), "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
            // The top-group series use the same side offsets as the front series.
            if (backLeftSerias.Count > 0)
            {
                DimLevelDef.SetDimLevel(backLeftSerias);
                foreach (var a in backLeftSerias)
                {
                    Point3d pt = new Point3d(a.StartPoint.X - 150 - dOffset * a.Level, a.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(a.Length, 0).ToString(), CommOutput.ToPoint3dStr(a.StartPoint), CommOutput.ToPoint3dStr(a.EndPoint), CommOutput.ToPoint3dStr(pt), "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
            if (backRightSerias.Count > 0)
            {
                DimLevelDef.SetDimLevel(backRightSerias);
                foreach (var a in backRightSerias)
                {
                    Point3d pt = new Point3d(a.StartPoint.X + 150 + dOffset * a.Level, a.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(a.Length, 0).ToString(), CommOutput.ToPoint3dStr(a.StartPoint), CommOutput.ToPoint3dStr(a.EndPoint), CommOutput.ToPoint3dStr(pt), "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
            if (backBottomSerias.Count > 0)
            {
                DimLevelDef.SetDimLevel(backBottomSerias);
                foreach (var a in backBottomSerias)
                {
                    Point3d pt = new Point3d(a.StartPoint.X, a.StartPoint.Y + 150 + dOffset * a.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(a.Length, 0).ToString(), CommOutput.ToPoint3dStr(a.StartPoint), CommOutput.ToPoint3dStr(a.EndPoint), CommOutput.ToPoint3dStr(pt), "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
            // backTopSerias holds only the about-90 and about-270 depth dimensions, offset toward
            // -Y like frontTopSerias.
            if (backTopSerias.Count > 0)
            {
                DimLevelDef.SetDimLevel(backTopSerias);
                foreach (var a in backTopSerias)
                {
                    Point3d pt = new Point3d(a.StartPoint.X, a.StartPoint.Y - 150 - dOffset * a.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(a.Length, 0).ToString(), CommOutput.ToPoint3dStr(a.StartPoint), CommOutput.ToPoint3dStr(a.EndPoint), CommOutput.ToPoint3dStr(pt), "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
        }
    }
}
