/*
 * Draws one cabinet into the plan-view output and collects its edge dimensions. CreateOneCabinet
 * adds a block for the cabinet to the shared xe_out element and fills it with an outline, the
 * cabinet's parts and its models. It then places a circled number label, whose position depends on
 * the cabinet's neighbour in a sorted list. Finally it decides whether the cabinet's width and
 * depth belong on the layout's left, right, top or bottom edge, and appends DimLevelDef entries to
 * the caller's lists. Cabinets below topHeight use the _b lists and bounds; those at or above it
 * use the _t ones. The fields mid_height, topHeight and cw_param steer these choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlaneComm;
using CommModel;
using TorlaVel;
using System.Xml.Linq;

namespace Cabinet2
{
    public partial class ParseC2:ParseCAD
    {
        /// <summary>
        /// p_prj holds the layout's cabinets, and c is found in sorted copies of it by IndexOf and
        /// by Index. The min/max values bound the low (_b) and high (_t) cabinets. The method
        /// returns nothing: every result goes into xe_out or into the eight dimension lists.
        /// </summary>
        private void CreateOneCabinet(List<Part> p_prj, 
            Part c, List<DimLevelDef> dims_left_b,
        List<DimLevelDef> dims_left_t,
        List<DimLevelDef> dims_right_b,
        List<DimLevelDef> dims_right_t,
        List<DimLevelDef> dims_top_b,
        List<DimLevelDef> dims_top_t,
        List<DimLevelDef> dims_bottom_b,
        List<DimLevelDef> dims_bottom_t,
        double minx_b, double maxx_b, double miny_b, double maxy_b,
        double minx_t, double maxx_t, double miny_t, double maxy_t
            )
        {
            // Everything drawn below is in the block's local frame, where the footprint spans x
            // from 0 to width and y from 0 down to -depth. The block itself is placed at (posX,
            // posY), turned by rotateZ, on layer LV-2D.
            XElement mb = CommOutput.AddBlock(xe_out, c.name, c.type, c.rotateZ, CommOutput.ToPoint3dStr(c.posX, c.posY, 0), "LV-2D");
            // Only cabinets taller than mid_height get the two green lines across the footprint;
            // the second line joins (0,-depth) to (width,0).
            if (c.height > mid_height)
            {
                CommOutput.AddLine(mb, "", CommOutput.ToPoint3dStr(c.width, -c.depth, 0),0, "", "", "", "0,255,0", "LV-2D");
                CommOutput.AddLine(mb, CommOutput.ToPoint3dStr(0, -c.depth, 0), CommOutput.ToPoint3dStr(c.width, 0, 0),0, "", "", "", "0,255,0", "LV-2D");
            }
                       
            // With OnlyVisFrame set, the cabinet's own outline is drawn here and parts go through
            // CreatePartPlaneEx. Otherwise no outline is added and parts use CreatePartPlane.
            // Models use CreateModelPlane in both cases.
            if (cw_param.OnlyVisFrame)
            {
                // A non-empty TopPointDefs is turned into points by PointDef.CalcPoint3ds and
                // drawn as a closed polyline. Without it, a plain width by -depth rectangle is
                // drawn.
                if (c.TopPointDefs.Count > 0)
                {
                    IList<Point3d> pts = PointDef.CalcPoint3ds(c.TopPointDefs);

                    CommOutput.AddPolyline(mb,
                        CommOutput.ToPoint3dListStr(pts),
                        true, false, "", 0, "", c.name, c.type, "", "LV-2D", 50);
                }
                else
                {
                    CommOutput.AddRec(mb, c.width, -c.depth, 0, "", c.name, c.type, "", "LV-2D");
                }
                // Parts and models are added after the outline, inside the same block, so they
                // share its position and rotation.
                foreach (Part p in c.parts) { CreatePartPlaneEx(mb, p); }
                foreach (Model m in c.ms) { CreateModelPlane(mb, m); }                

            }
            else
            {
                foreach (Part p in c.parts) { CreatePartPlane(mb, p); }
                foreach (Model m in c.ms) { CreateModelPlane(mb, m); }
            }
                       
            // For labelling, cabinets are split at topHeight into a low group (ptld) and a high
            // group (ptrd), each sorted with ComparePartXY. c is compared only with a cabinet from
            // its own group.
            List<Part> ptld = p_prj.Where(p => p.posZ < topHeight).ToList();
            List<Part> ptrd = p_prj.Where(p => p.posZ >= topHeight).ToList();
            ptld.Sort(ComparePartXY);
            ptrd.Sort(ComparePartXY);
            if (c.posZ < topHeight)
            {
                // When c has a successor in the sorted group, that successor is the neighbour. The
                // last cabinet falls through to the else-if below and is compared with the first
                // one instead.
                int ls_ind = ptld.IndexOf(c);
                if (ls_ind < ptld.Count - 1)
                {
                    // A neighbour counts only when its rotation is within 5 degrees of c's;
                    // otherwise the centred label is used with no width test.
                    if (Math.Abs(c.rotateZ - ptld[ls_ind + 1].rotateZ) < 5)
                    {
                        // The label drops 2*NoFontSize+20 below the centre when both widths
                        // together are under 4*(NoFontSize+10) and IsPartsCross holds. Example:
                        // NoFontSize 100 gives a limit of 440 and a drop of 220, so two crossing
                        // 200-wide cabinets (400) put c's label 220 lower. The neighbour's label
                        // is decided when the neighbour itself is processed.
                        if ((c.width + ptld[ls_ind + 1].width) < 4 * (cw_param.NoFontSize + 10) && IsPartsCross(c, ptld[ls_ind + 1]))
                        {
                            // Text and circle share one point. The text is turned by -rotateZ
                            // inside the rotated block, and the circle is sized NoFontSize+10, the
                            // same term used in the width limit.
                            CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                            cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2 - 2 * cw_param.NoFontSize - 20, 0), "", "", cw_param.NoFontColor, "LV-2D");
                            CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2 - 2 * cw_param.NoFontSize - 20, 0), "", "", cw_param.NoFontColor, "LV-2D");
                        }
                        else
                        {
                            // Default position: the footprint centre (width/2, -depth/2).
                            CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                            cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                            CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                        }
                    }
                    else
                    {
                        // The rotations differ by 5 degrees or more, so the label stays centred.
                        CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                        cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                        CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                                        CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                    }
                }
                else if (Math.Abs(c.rotateZ - ptld[0].rotateZ) < 0.2)
                {
                    // c is last in its group and its rotation is within 0.2 of ptld[0]'s, a
                    // tighter tolerance than the 5 degrees used for a successor. The same width
                    // and crossing test then chooses the lowered or centred label.
                    if ((c.width + ptld[0].width) < 4 * (cw_param.NoFontSize + 10) && IsPartsCross(c, ptld[0]))
                    {
                        CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                        cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2 - 2 * cw_param.NoFontSize - 20, 0),
                        "", "", cw_param.NoFontColor, "LV-2D");
                        CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2 - 2 * cw_param.NoFontSize - 20, 0), "", "", cw_param.NoFontColor, "LV-2D");
                    }
                    else
                    {
                        // Wrap-around case without crossing or with too much width: centred label.
                        CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                       cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                        CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                    }
                }
                else
                {
                    // The last cabinet's rotation differs from the first one's by 0.2 or more:
                    // centred label.
                    CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                    cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                    CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                }

            }
            else
            {
                // Same label rules for cabinets at or above topHeight, located in ptrd.
                int ls_ind = ptrd.IndexOf(c);
                if (ls_ind < ptrd.Count - 1)
                {
                    if (Math.Abs(c.rotateZ - ptrd[ls_ind + 1].rotateZ) < 5)
                    {
                        // Lowered label when the two widths are small and the cabinets cross,
                        // using the same 4*(NoFontSize+10) limit.
                        if ((c.width + ptrd[ls_ind + 1].width) < 4 * (cw_param.NoFontSize + 10) && IsPartsCross(c, ptrd[ls_ind + 1]))
                        {
                            CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                            cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2 - 2 * cw_param.NoFontSize - 20, 0), 
                            "", "", cw_param.NoFontColor, "LV-2D");
                            CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2 - 2 * cw_param.NoFontSize - 20, 0), "", "", cw_param.NoFontColor, "LV-2D");
                        }
                        else
                        {
                            // Centred label when the successor is too wide or does not cross.
                            CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                            cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), 
                            "", "", cw_param.NoFontColor, "LV-2D");
                            CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                        }
                    }
                    else
                    {
                        // Successor turned 5 degrees or more away: centred label.
                        CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                        cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), 
                        "", "", cw_param.NoFontColor, "LV-2D");
                        CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                    }
                }
                else if (Math.Abs(c.rotateZ - ptrd[0].rotateZ) < 0.2)
                {
                    // Last high cabinet compared with ptrd[0] under the 0.2 rotation tolerance.
                    if ((c.width + ptrd[0].width) < 4 * (cw_param.NoFontSize + 10) && IsPartsCross(c, ptrd[0]))
                    {
                        CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                        cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2 - 2 * cw_param.NoFontSize - 20, 0), 
                        "", "", cw_param.NoFontColor, "LV-2D");
                        CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2 - 2 * cw_param.NoFontSize - 20, 0), "", "", cw_param.NoFontColor, "LV-2D");
                    }
                    else
                    {
                        CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                       cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0),
                       "", "", cw_param.NoFontColor, "LV-2D");
                        CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                    }
                }
                else
                {
                    // No matching first cabinet: centred label.
                    CommOutput.AddTextC(mb, c.Index.ToString(), "0, 0, 0", "三维家文字",
                    cw_param.NoFontSize, -c.rotateZ, CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                    CommOutput.AddCircle(mb, "0, 0, 0", cw_param.NoFontSize + 10,
                                CommOutput.ToPoint3dStr(c.width / 2, -c.depth / 2, 0), "", "", cw_param.NoFontColor, "LV-2D");
                }
            }
            // Dimensions. Each branch first records the cabinet's width on the nearer layout edge.
            // Then, if c is the first or last cabinet of its orientation group, it may also record
            // c's depth on the edge at that end of the row. All coordinate matches use a 0.2
            // tolerance, and orientation matches use 5 degrees.
            if (c.posZ < topHeight)
            {
                // rotateZ near 0: the footprint covers x from posX to posX+width and y from
                // posY-depth to posY.
                if (Math.Abs(c.rotateZ) < 5)
                {
                    // The width goes on whichever of maxy_b and miny_b is closer to posY, and a
                    // tie goes to the bottom. Dimensions along x pass true as the last argument,
                    // and those along y pass false.
                    if (Math.Abs(c.posY- maxy_b) < Math.Abs(c.posY - miny_b))
                    {
                        new DimLevelDef(new Point3d(c.posX, maxy_b, 0), new Point3d(c.posX + c.width, maxy_b, 0), c.width, 0, true).AddListEx(dims_top_b);
                    }
                    else
                    {
                        new DimLevelDef(new Point3d(c.posX, miny_b, 0), new Point3d(c.posX + c.width, miny_b, 0), c.width, 0, true).AddListEx(dims_bottom_b);
                    }
                    // These are the base cabinets with the same orientation in the upper half of
                    // the room, ordered by x. The first and last of them are the row ends that may
                    // also get a depth dimension on the left or right edge.
                    List<Part> ptl = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ - c.rotateZ) < 5 && p.posY > (maxy_b+miny_b)/2 && p.posZ < topHeight).ToList();
                 
                    // Leftmost upper-half cabinet. Its depth is placed on the left edge at minx_b
                    // only in two cases. Either no low cabinet is turned near 90, or c.posX
                    // matches the posX of the 90-degree cabinet with the largest posY. Example:
                    // c.posX 0 against a cabinet at posX 0.1 matches.
                    if (ptl.Count > 0 && c.Index == ptl[0].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - 90) < 5 && p.posZ < topHeight).ToList();
                        if (ptl1.Count > 0)
                        {
                            // The row ends on the left where the 90-degree row finishes; with no
                            // match, no left depth is recorded.
                            if (Math.Abs(c.posX - ptl1[ptl1.Count-1].posX) < 0.2)
                            {
                                new DimLevelDef(new Point3d(minx_b, c.posY-c.depth, 0), new Point3d(minx_b, c.posY, 0), c.depth, 0, false).AddListEx(dims_left_b);
                            }
                        }
                        else
                        {
                            new DimLevelDef(new Point3d(minx_b, c.posY - c.depth, 0), new Point3d(minx_b, c.posY, 0), c.depth, 0, false).AddListEx(dims_left_b);
                        }

                    }
                    // Rightmost such cabinet. Its depth goes on the right edge at maxx_b when c's
                    // right end, posX+width, matches the posX of the 270-degree cabinet with the
                    // largest posY.
                    if (ptl.Count > 0 && c.Index == ptl[ptl.Count - 1].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - 270) < 5 && p.posZ < topHeight).ToList();
                        if (ptl1.Count > 0 && Math.Abs(c.posX + c.width - ptl1[ptl1.Count - 1].posX) < 0.2)
                        {                            
                            new DimLevelDef(new Point3d(maxx_b,c.posY - c.depth, 0), new Point3d(maxx_b, c.posY, 0), c.depth, 0, false).AddListEx(dims_right_b);
                        }
                        // With no 270-degree low cabinet, the right-edge depth is always added and
                        // the method ends.
                        if (ptl1.Count == 0 || ptl1 == null)
                        {
                            new DimLevelDef(new Point3d(maxx_b, c.posY - c.depth, 0), new Point3d(maxx_b, c.posY, 0), c.depth, 0, false).AddListEx(dims_right_b);
                            return;
                        }
                    }
                }
                else if (Math.Abs(c.rotateZ - 90) < 5)
                {
                    // rotateZ near 90: the footprint covers x from posX to posX+depth and y from
                    // posY to posY+width. The width therefore runs up from posY on the nearer x
                    // edge; a tie goes to the right.
                    if (Math.Abs(c.posX - minx_b)< Math.Abs(c.posX - maxx_b))
                    {
                        new DimLevelDef(new Point3d(minx_b, c.posY, 0), new Point3d(minx_b, c.posY + c.width, 0), c.width, 0, false).AddListEx(dims_left_b);
                    }
                    else
                    {
                        new DimLevelDef(new Point3d(maxx_b, c.posY, 0), new Point3d(maxx_b, c.posY + c.width, 0), c.width, 0, false).AddListEx(dims_right_b);
                    }
                    // This group has no half filter. ptl[0] is read without a count check, and c
                    // meets its own filter, so the list holds c whenever c is in p_prj.
                    List<Part> ptl = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - c.rotateZ) < 5 && p.posZ < topHeight).ToList();
                    // Lowest 90-degree cabinet. Its depth goes on the bottom at miny_b when the
                    // 180-degree cabinet with the smallest posX has the same posY as c.
                    if (c.Index == ptl[0].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ - 180) < 5 && p.posZ < topHeight).ToList();
                        if (ptl1.Count > 0 && Math.Abs(c.posY - ptl1[0].posY) < 0.2)
                        {
                            new DimLevelDef(new Point3d(c.posX, miny_b, 0), new Point3d(c.posX + c.depth, miny_b, 0), c.depth, 0, true).AddListEx(dims_bottom_b);
                        }
                        else if (ptl1.Count == 0 || ptl1 == null)
                        {
                            // With no 180-degree cabinet, the lower row of 0-degree cabinets is
                            // used instead: those whose lower edge, posY-depth, lies below the
                            // vertical middle. Example: miny_b 0 and maxy_b 3000 give a middle of
                            // 1500, so a cabinet at posY 600 with depth 600 (lower edge 0) belongs
                            // to this row.
                            List<Part> ptl2 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ) < 5 && p.posY - p.depth < (miny_b + maxy_b) / 2&& p.posZ < topHeight).ToList();
                            if (ptl2.Count > 0)
                            {
                                // The bottom depth is added when the leftmost cabinet of that row
                                // has its lower edge at c.posY.
                                if (Math.Abs(c.posY - (ptl2[0].posY - ptl2[0].depth)) < 0.2)
                                {
                                    new DimLevelDef(new Point3d(c.posX, miny_b, 0), new Point3d(c.posX + c.depth, miny_b, 0), c.depth, 0, true).AddListEx(dims_bottom_b);
                                }
                            }
                            else
                            {
                                // Neither a 180-degree cabinet nor a lower 0-degree row exists, so
                                // the bottom depth is added unconditionally.
                                new DimLevelDef(new Point3d(c.posX, miny_b, 0), new Point3d(c.posX + c.depth, miny_b, 0), c.depth, 0, true).AddListEx(dims_bottom_b);
                            }
                        }                                              
                    }
                    // Highest 90-degree cabinet. The top depth at maxy_b is added when the
                    // leftmost upper-half 0-degree cabinet starts at c's upper end. Example:
                    // c.posY 1000 with width 600 must meet a cabinet at posY 1600.
                    if (c.Index == ptl[ptl.Count - 1].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posX).Where(p => p.posY > (miny_b + maxy_b) / 2 && p.posZ < topHeight && Math.Abs(p.rotateZ) < 5).ToList();                        
                        if (ptl1.Count > 0 && Math.Abs(c.posY + c.width - ptl1[0].posY) < 0.2)
                        {
                            new DimLevelDef(new Point3d(c.posX, maxy_b, 0), new Point3d(c.posX + c.depth, maxy_b, 0), c.depth, 0, true).AddListEx(dims_top_b);
                            return;
                        }                        
                        // With no upper-half 0-degree cabinet, the top depth is always added.
                        if (ptl1.Count == 0 || ptl1 == null)
                        {
                            new DimLevelDef(new Point3d(c.posX, maxy_b, 0), new Point3d(c.posX + c.depth, maxy_b, 0), c.depth, 0, true).AddListEx(dims_top_b);
                            return;
                        }
                        
                    }
                }
                else if (Math.Abs(c.rotateZ - 180) < 5)
                {
                    // rotateZ near 180: the footprint covers x from posX-width to posX and y from
                    // posY to posY+depth. The width therefore runs from posX back to posX-width on
                    // the nearer y edge.
                    if (Math.Abs(c.posY - maxy_b) < Math.Abs(c.posY - miny_b))
                    {
                        new DimLevelDef(new Point3d(c.posX, maxy_b, 0), new Point3d(c.posX - c.width, maxy_b, 0), c.width, 0, true).AddListEx(dims_top_b);
                    }
                    else
                    {
                        new DimLevelDef(new Point3d(c.posX, miny_b, 0), new Point3d(c.posX - c.width, miny_b, 0), c.width, 0, true).AddListEx(dims_bottom_b);
                    }
                    // Ordered by posX, so ptl[0] is the 180-degree cabinet with the smallest posX,
                    // which sits at the left end of the row.
                    List<Part> ptl = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ - c.rotateZ) < 5 && p.posZ < topHeight).ToList();//180
                    // Left-edge depth, spanning posY to posY+depth, is added in two cases. Either
                    // the 90-degree cabinet with the smallest posY has its posX at c's left end,
                    // posX-width, or there is no 90-degree low cabinet at all.
                    if (c.Index == ptl[0].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - 90) < 5 && p.posZ < topHeight).ToList();
                        if (ptl1.Count > 0 && Math.Abs(c.posX - c.width - ptl1[0].posX) < 0.2)
                        {                                                                                    
                                           
                            new DimLevelDef(new Point3d(minx_b, c.posY, 0), new Point3d(minx_b, c.posY + c.depth, 0), c.depth, 0, false).AddListEx(dims_left_b);

                        }
                        else if (ptl1.Count == 0)
                        {
                            new DimLevelDef(new Point3d(minx_b, c.posY, 0), new Point3d(minx_b, c.posY + c.depth, 0), c.depth, 0, false).AddListEx(dims_left_b);
                        }
                    }
                    // Rightmost 180-degree cabinet: the right-edge depth is added when no
                    // 270-degree cabinet exists.
                    if (c.Index == ptl[ptl.Count - 1].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - 270) < 5 && p.posZ < topHeight).ToList();
                        if (ptl1.Count == 0)
                        {
                            new DimLevelDef(new Point3d(maxx_b, c.posY, 0), new Point3d(maxx_b, c.posY + c.depth, 0), c.depth, 0, false).AddListEx(dims_right_b);
                            return;
                        }
                        // Otherwise it is added only when the 270-degree cabinet with the smallest
                        // posY has the same posX as c.
                        if (Math.Abs(c.posX - ptl1[0].posX) < 0.2)
                        {                                                  
                            new DimLevelDef(new Point3d(maxx_b, c.posY, 0), new Point3d(maxx_b, c.posY + c.depth, 0), c.depth, 0, false).AddListEx(dims_right_b);
                            return;
                        }                       
                    }
                }
                else if (Math.Abs(c.rotateZ - 270) < 5)
                {
                   // rotateZ near 270: the footprint covers x from posX-depth to posX and y from
                   // posY-width to posY. The width therefore runs down from posY on the nearer x
                   // edge.
                   if (Math.Abs(c.posX - minx_b) < Math.Abs(c.posX - maxx_b))
                    {
                        new DimLevelDef(new Point3d(minx_b, c.posY, 0), new Point3d(minx_b, c.posY - c.width, 0), c.width, 0, false).AddListEx(dims_left_b);
                    }
                    else
                    {
                        new DimLevelDef(new Point3d(maxx_b, c.posY, 0), new Point3d(maxx_b, c.posY - c.width, 0), c.width, 0, false).AddListEx(dims_right_b);
                    }
                    List<Part> ptl = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - c.rotateZ) < 5 && p.posZ < topHeight).ToList();
                    // Lowest 270-degree cabinet. When no 180-degree cabinet exists, the lower
                    // 0-degree row is checked instead.
                    if (c.Index == ptl[0].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ - 180) < 5 && p.posZ < topHeight).ToList();
                        if (ptl1.Count == 0)
                        {
                            List<Part> ptl2 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ) < 5 && p.posY - p.depth < (miny_b + maxy_b) / 2 && p.posZ < topHeight).ToList();
                            // Here the rightmost cabinet of that row is used: its lower edge must
                            // equal c's lower end, posY-width. The bottom depth spans posX-depth
                            // to posX.
                            if (ptl2.Count > 0 && Math.Abs(ptl2[ptl2.Count - 1].posY-ptl2[ptl2.Count-1].depth - (c.posY - c.width)) < 0.2)
                            {
                                new DimLevelDef(new Point3d(c.posX - c.depth, miny_b, 0), new Point3d(c.posX, miny_b, 0), c.depth, 0, true).AddListEx(dims_bottom_b);
                            }
                            else if (ptl2.Count == 0)
                            {
                                new DimLevelDef(new Point3d(c.posX - c.depth, miny_b, 0), new Point3d(c.posX, miny_b, 0), c.depth, 0, true).AddListEx(dims_bottom_b);
                            }
                        }
                        else if (ptl1[ptl1.Count - 1].posY - (c.posY - c.width) >= 0)
                        {                                        
                            // With 180-degree cabinets present, the bottom depth is added when the
                            // one with the largest posX has posY at or above c's lower end.
                            // Example: c.posY 2000 with width 800 gives 1200, and a cabinet at
                            // posY 1200 gives 0, which qualifies.
                            new DimLevelDef(new Point3d(c.posX - c.depth, miny_b, 0), new Point3d(c.posX, miny_b, 0), c.depth, 0, true).AddListEx(dims_bottom_b);
                           
                        }                        
                    }
                    // Highest 270-degree cabinet. This 0-degree list has no half filter, so any
                    // low 0-degree cabinet counts.
                    if (c.Index == ptl[ptl.Count - 1].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ) < 5 && p.posZ < topHeight).ToList();
                        // No low 0-degree cabinet: the top depth at maxy_b is added and the method
                        // ends.
                        if (ptl1.Count == 0)
                        {
                            new DimLevelDef(new Point3d(c.posX - c.depth, maxy_b, 0), new Point3d(c.posX, maxy_b, 0), c.depth, 0, true).AddListEx(dims_top_b);
                            return;
                        }
                        // Otherwise the top depth is added only when the rightmost 0-degree
                        // cabinet has the same posY as c.
                        if (ptl1.Count > 0 && Math.Abs(c.posY - ptl1[ptl1.Count-1].posY) < 0.2)
                        {                            
                            new DimLevelDef(new Point3d(c.posX - c.depth, maxy_b, 0), new Point3d(c.posX, maxy_b, 0), c.depth, 0, true).AddListEx(dims_top_b);
                            return;
                        }
                    }
                }
            }
            else
            {
                // Cabinets at or above topHeight use the same rules with the _t bounds and lists.
                // The 0-degree case adds one extra check.
                if (Math.Abs(c.rotateZ) < 5)
                {
                    // Nearer of maxy_t and miny_t takes the width, and a tie goes to the bottom.
                    if (Math.Abs(c.posY - maxy_t) < Math.Abs(c.posY - miny_t))
                    {
                        new DimLevelDef(new Point3d(c.posX, maxy_t, 0), new Point3d(c.posX + c.width, maxy_t, 0), c.width, 0, true).AddListEx(dims_top_t);
                    }
                    else
                    {
                        new DimLevelDef(new Point3d(c.posX, miny_t, 0), new Point3d(c.posX + c.width, miny_t, 0), c.width, 0, true).AddListEx(dims_bottom_t);
                    }
                    // A 0-degree cabinet within 2 of minx_t gets a depth dimension drawn at its
                    // own posX, not at minx_t. This is separate from the row-end check below,
                    // which can add another entry to dims_left_t.
                    if (Math.Abs(c.posX - minx_t)<2)
                    {
                        new DimLevelDef(new Point3d(c.posX, c.posY-c.depth, 0), new Point3d(c.posX, c.posY, 0), c.depth, 0, false).AddListEx(dims_left_t);
                    }
                        
                    // The wall lists select posZ >= topHeight, matching the labelling split above.
                    List<Part> ptl = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ - c.rotateZ) < 5 && p.posY > (maxy_t + miny_t) / 2 && p.posZ >= topHeight).ToList();
                    // Leftmost upper-half high cabinet. Its left depth at minx_t requires a
                    // matching 90-degree high cabinet, or none at all.
                    if (ptl.Count > 0 && c.Index == ptl[0].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - 90) < 5 && p.posZ >= topHeight).ToList();
                        if (ptl1.Count > 0)
                        {
                            if (Math.Abs(c.posX - ptl1[ptl1.Count-1].posX) < 0.2)
                            {
                                new DimLevelDef(new Point3d(minx_t, c.posY-c.depth, 0), new Point3d(minx_t, c.posY, 0), c.depth, 0, false).AddListEx(dims_left_t);
                            }
                        }
                        else
                        {
                            new DimLevelDef(new Point3d(minx_t, c.posY - c.depth, 0), new Point3d(minx_t, c.posY, 0), c.depth, 0, false).AddListEx(dims_left_t);
                        }

                    }                    
                    // Rightmost high cabinet: right depth at maxx_t when its right end meets the
                    // last 270-degree high cabinet.
                    if (ptl.Count > 0 && c.Index == ptl[ptl.Count - 1].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - 270) < 5 && p.posZ >= topHeight).ToList();
                        if (ptl1.Count > 0 && Math.Abs(c.posX + c.width - ptl1[ptl1.Count - 1].posX) < 0.2)
                        {
                            new DimLevelDef(new Point3d(maxx_t, c.posY-c.depth, 0), new Point3d(maxx_t, c.posY, 0), c.depth, 0, false).AddListEx(dims_right_t);
                        }
                        // No 270-degree high cabinet: add the right depth and end the method.
                        if (ptl1.Count == 0 || ptl1 == null)
                        {
                            new DimLevelDef(new Point3d(maxx_t, c.posY-c.depth, 0), new Point3d(maxx_t, c.posY, 0), c.depth, 0, false).AddListEx(dims_right_t);
                            return;
                        }
                    }
                }
                else if (Math.Abs(c.rotateZ - 90) < 5)
                {
                    // rotateZ near 90: the width goes on the nearer of minx_t and maxx_t, spanning
                    // posY to posY+width.
                    if (Math.Abs(c.posX - minx_t) < Math.Abs(c.posX - maxx_t))
                    {
                        new DimLevelDef(new Point3d(minx_t, c.posY, 0), new Point3d(minx_t, c.posY + c.width, 0), c.width, 0, false).AddListEx(dims_left_t);
                    }
                    else
                    {
                        new DimLevelDef(new Point3d(maxx_t, c.posY, 0), new Point3d(maxx_t, c.posY + c.width, 0), c.width, 0, false).AddListEx(dims_right_t);
                    }
                    // As in the low case, ptl is read at [0] without a count check and relies on c
                    // being in p_prj.
                    List<Part> ptl = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - c.rotateZ) < 5 && p.posZ >= topHeight).ToList();
                    // Lowest high 90-degree cabinet: bottom depth when the leftmost 180-degree
                    // high cabinet shares c's posY.
                    if (c.Index == ptl[0].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ - 180) < 5 && p.posZ >= topHeight).ToList();
                        if (ptl1.Count > 0 && Math.Abs(c.posY - ptl1[0].posY) < 0.2)
                        {
                            new DimLevelDef(new Point3d(c.posX, miny_t, 0), new Point3d(c.posX + c.depth, miny_t, 0), c.depth, 0, true).AddListEx(dims_bottom_t);
                        }
                        else if (ptl1.Count == 0 || ptl1 == null)
                        {
                            // No 180-degree high cabinet: fall back to the lower 0-degree high
                            // row, matching its leftmost lower edge to c.posY. If that row is
                            // empty, add the depth anyway.
                            List<Part> ptl2 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ) < 5 && p.posY - p.depth < (miny_t + maxy_t) / 2 && p.posZ >= topHeight).ToList();
                            if (ptl2.Count > 0)
                            {
                                if (Math.Abs(c.posY - (ptl2[0].posY - ptl2[0].depth)) < 0.2)
                                {
                                    new DimLevelDef(new Point3d(c.posX, miny_t, 0), new Point3d(c.posX + c.depth, miny_t, 0), c.depth, 0, true).AddListEx(dims_bottom_t);
                                }
                            }
                            else
                            {
                                new DimLevelDef(new Point3d(c.posX, miny_t, 0), new Point3d(c.posX + c.depth, miny_t, 0), c.depth, 0, true).AddListEx(dims_bottom_t);
                            }
                        }
                    }
                    // Highest high 90-degree cabinet: top depth when the leftmost upper-half
                    // 0-degree high cabinet starts at posY+width, or when none exists.
                    if (c.Index == ptl[ptl.Count - 1].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posX).Where(p => p.posY > (miny_t + maxy_t) / 2 && p.posZ >= topHeight && Math.Abs(p.rotateZ) < 5).ToList();
                        if (ptl1.Count > 0 && Math.Abs(c.posY + c.width - ptl1[0].posY) < 0.2)
                        {
                            new DimLevelDef(new Point3d(c.posX, maxy_t, 0), new Point3d(c.posX + c.depth, maxy_t, 0), c.depth, 0, true).AddListEx(dims_top_t);
                            return;
                        }
                        if (ptl1.Count == 0 || ptl1 == null)
                        {
                            new DimLevelDef(new Point3d(c.posX, maxy_t, 0), new Point3d(c.posX + c.depth, maxy_t, 0), c.depth, 0, true).AddListEx(dims_top_t);
                            return;
                        }
                    }
                }
                else if (Math.Abs(c.rotateZ - 180) < 5)
                {
                    // rotateZ near 180: the width runs from posX back to posX-width on the nearer
                    // of maxy_t and miny_t.
                    if (Math.Abs(c.posY - maxy_t) < Math.Abs(c.posY - miny_t))
                    {
                        new DimLevelDef(new Point3d(c.posX, maxy_t, 0), new Point3d(c.posX - c.width, maxy_t, 0), c.width, 0, true).AddListEx(dims_top_t);
                    }
                    else
                    {
                        new DimLevelDef(new Point3d(c.posX, miny_t, 0), new Point3d(c.posX - c.width, miny_t, 0), c.width, 0, true).AddListEx(dims_bottom_t);
                    }
                    // Ordered by posX, so the first entry is the left end of the high 180-degree
                    // row.
                    List<Part> ptl = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ - c.rotateZ) < 5 && p.posZ >= topHeight).ToList();//180
                    if (c.Index == ptl[0].Index)
                    {
                        // Left depth when the lowest 90-degree high cabinet sits at posX-width, or
                        // when there is none.
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - 90) < 5 && p.posZ >= topHeight).ToList();
                        if (ptl1.Count > 0 && Math.Abs(c.posX - c.width - ptl1[0].posX) < 0.2)
                        {
                            new DimLevelDef(new Point3d(minx_t, c.posY, 0), new Point3d(minx_t, c.posY + c.depth, 0), c.depth, 0, false).AddListEx(dims_left_t);
                        }
                        else if (ptl1.Count == 0)
                        {
                            new DimLevelDef(new Point3d(minx_t, c.posY, 0), new Point3d(minx_t, c.posY + c.depth, 0), c.depth, 0, false).AddListEx(dims_left_t);
                        }
                    }
                    // Right depth when no 270-degree high cabinet exists, or when the lowest one
                    // shares c's posX.
                    if (c.Index == ptl[ptl.Count - 1].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - 270) < 5 && p.posZ >= topHeight).ToList();
                        if (ptl1.Count == 0)
                        {
                            new DimLevelDef(new Point3d(maxx_t, c.posY, 0), new Point3d(maxx_t, c.posY + c.depth, 0), c.depth, 0, false).AddListEx(dims_right_t);
                            return;
                        }
                        if (Math.Abs(c.posX - ptl1[0].posX) < 0.2)
                        {
                            new DimLevelDef(new Point3d(maxx_t, c.posY, 0), new Point3d(maxx_t, c.posY + c.depth, 0), c.depth, 0, false).AddListEx(dims_right_t);
                            return;
                        }
                    }
                }
                else if (Math.Abs(c.rotateZ - 270) < 5)
                {
                    // rotateZ near 270: the width runs down from posY to posY-width on the nearer
                    // x edge.
                    if (Math.Abs(c.posX - minx_t) < Math.Abs(c.posX - maxx_t))
                    {
                        new DimLevelDef(new Point3d(minx_t, c.posY, 0), new Point3d(minx_t, c.posY - c.width, 0), c.width, 0, false).AddListEx(dims_left_t);
                    }
                    else
                    {
                        new DimLevelDef(new Point3d(maxx_t, c.posY, 0), new Point3d(maxx_t, c.posY - c.width, 0), c.width, 0, false).AddListEx(dims_right_t);
                    }
                    // Ordered by posY, so ptl[0] is the lowest and the last entry the highest high
                    // 270-degree cabinet.
                    List<Part> ptl = p_prj.OrderBy(p => p.posY).Where(p => Math.Abs(p.rotateZ - c.rotateZ) < 5 && p.posZ >= topHeight).ToList();
                    // Lowest high 270-degree cabinet. With no 180-degree high cabinet, the
                    // rightmost of the lower 0-degree high row must end at posY-width, or that row
                    // must be empty.
                    if (c.Index == ptl[0].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ - 180) < 5 && p.posZ >= topHeight).ToList();
                        if (ptl1.Count == 0)
                        {
                            List<Part> ptl2 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ) < 5 && p.posY - p.depth < (miny_t + maxy_t) / 2 && p.posZ >= topHeight).ToList();
                            if (ptl2.Count > 0 && Math.Abs(ptl2[ptl2.Count - 1].posY - ptl2[ptl2.Count - 1].depth - (c.posY - c.width)) < 0.2)
                            {
                                new DimLevelDef(new Point3d(c.posX - c.depth, miny_t, 0), new Point3d(c.posX, miny_t, 0), c.depth, 0, true).AddListEx(dims_bottom_t);
                            }
                            else if (ptl2.Count == 0)
                            {
                                new DimLevelDef(new Point3d(c.posX - c.depth, miny_t, 0), new Point3d(c.posX, miny_t, 0), c.depth, 0, true).AddListEx(dims_bottom_t);
                            }
                        }
                        else if (ptl1[ptl1.Count - 1].posY - (c.posY - c.width) >= 0)
                        {
                            // With 180-degree high cabinets, the bottom depth is added when the
                            // last one by posX has posY at or above c.posY-width.
                            new DimLevelDef(new Point3d(c.posX - c.depth, miny_t, 0), new Point3d(c.posX, miny_t, 0), c.depth, 0, true).AddListEx(dims_bottom_t);

                        }
                    }
                    // Highest high 270-degree cabinet: top depth when there is no 0-degree high
                    // cabinet, or when the rightmost one shares c's posY within 0.2.
                    if (c.Index == ptl[ptl.Count - 1].Index)
                    {
                        List<Part> ptl1 = p_prj.OrderBy(p => p.posX).Where(p => Math.Abs(p.rotateZ) < 5 && p.posZ >= topHeight).ToList();
                        if (ptl1.Count == 0)
                        {
                            new DimLevelDef(new Point3d(c.posX - c.depth, maxy_t, 0), new Point3d(c.posX, maxy_t, 0), c.depth, 0, true).AddListEx(dims_top_t);
                            return;
                        }
                        if (ptl1.Count > 0 && Math.Abs(c.posY - ptl1[ptl1.Count - 1].posY) < 0.2)
                        {
                            new DimLevelDef(new Point3d(c.posX - c.depth, maxy_t, 0), new Point3d(c.posX, maxy_t, 0), c.depth, 0, true).AddListEx(dims_top_t);
                            return;
                        }
                    }
                }
            }
        }

    }
    }
