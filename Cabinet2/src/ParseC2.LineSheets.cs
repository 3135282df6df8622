/*
 * Lays out one 2D plan panel per line group, such as foot, light or top lines. For each panel it
 * places the cabinet part outlines, draws each line's swept outline, adds chained dimensions on
 * all four sides and a title, then draws the cross-section hatches beside the panel, all into
 * xe_out. CreateLinePlane shares the bounds of the current panel through the static
 * EntityNames.minx/miny/maxx/maxy fields; it sets them once the parts are placed, and the outline
 * dimensions, title and section placement read them afterwards. CreatePartPlaneEx walks a part
 * tree recursively, nesting a block for each part that has children or models, and calls
 * CreateModelPlane for each model, which inserts a per-model plan drawing or falls back to a
 * rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Comm;
using PlaneComm;
using TorlaVel;
using CommModel;

namespace Cabinet2
{
    public partial class ParseC2 : PlaneComm.ParseCAD
    {
        #region 橱柜
        //生成矩形框和部件名称标注
        private void CreateLinePlane(int count, KeyValuePair<string, List<LineData>> kp)
        {
            // Parts are shifted, and extra copies are added, on prj_m rather than on prj.
            ProjectV2 prj_m = prj.Clone();
            // Panels are laid out in a row below the start point. For example, with count 2, panel
            // width 3000 and spacing 500, x is dwg_startx + 7000.
            double x = dwg_startx;
            double y = dwg_starty - m_dPlaneHeight - dwg_space;
            x += (m_dPlaneWidth + dwg_space) * count;

            InsertCabinetFrame();
            // Moves the origin to make room for the remark area, along the smaller of RemarkX and
            // RemarkY. For example, with RemarkPos 1, RemarkX 200 and RemarkY 300, x grows by 200.
            // Case 0 shifts only x, case 3 shifts only y, and any other value leaves the origin as
            // it is.
            switch (cw_param.RemarkPos)
            {
                case 0:
                    if (RemarkX < RemarkY)
                        x += RemarkX;
                    break;
                case 1:
                    if (RemarkX < RemarkY)
                        x += RemarkX;
                    else
                        y += RemarkY;
                    break;
                case 3:
                    if (!(RemarkX < RemarkY))
                        y += RemarkY;
                    break;
            }

            // Only minx_b and miny_b are used below, as the translation reference, before both
            // boxes are recomputed from zero.
            double minx_b = m_dMinx_b, miny_b = m_dMiny_b,
              minx_t = m_dMinx_t, miny_t = m_dMiny_t;

            // Lower parts taller than mid_height are cloned and lifted to topHeight + 10, so they
            // also count in the top group and its bounds.
            List<PlaneComm.Part> parts_v = new List<Part>();
            foreach (Part p in prj_m.parts)
            {
                if (p.posZ < topHeight && p.height > mid_height)
                {
                    Part p_2 = p.Clone();
                    p_2.posZ = topHeight + 10;
                    parts_v.Add(p_2);
                }
            }
            if (parts_v.Count > 0)
                foreach (Part p in parts_v)
                    prj_m.parts.Add(p);

            // Translates every part so that the stored bottom minimum lands on (x, y). For
            // example, posX 1200 with minx_b 1000 and x 5000 becomes 5200.
            foreach (Part p in prj_m.parts)
            {
                p.posX = p.posX - minx_b + x;
                p.posY = p.posY - miny_b + y;
            }

            int i = 0;
            // The line paths and profiles get the same offset, so they stay aligned with the
            // parts. They are changed in place inside kp.Value, so each LineData should pass
            // through this method once.
            foreach (LineData l in kp.Value)
            {
                i = 0;
                for (; i < l.paths.Count; i++)
                {
                    for (int j = 0; j < l.paths[i].pts.Count; j++)
                    {
                        l.paths[i].pts[j].X = l.paths[i].pts[j].X - minx_b + x;
                        l.paths[i].pts[j].Y = l.paths[i].pts[j].Y - miny_b + y;
                    }
                }

                i = 0;
                for (; i < l.profile.Count; i++)
                {
                    l.profile[i].X = l.profile[i].X - minx_b + x;
                    l.profile[i].Y = l.profile[i].Y - miny_b + y;
                }
            }

            // Rebuilds the bottom and top bounding boxes from the translated parts. The flags b
            // and h mark whether the first part of each group has seeded its box, and a group with
            // no parts keeps an all-zero box.
            bool b = false;
            bool h = false;
            minx_b = 0.0;
            miny_b = 0.0;
            double maxx_b = 0.0;
            double maxy_b = 0.0;
            minx_t = 0.0;
            miny_t = 0.0;
            double maxx_t = 0.0;
            double maxy_t = 0.0;

            foreach (Part p in prj_m.parts)
            {
                // Gets the min and max corners of the width-by-depth footprint rotated by rotateZ,
                // converted from degrees to radians, relative to the part position.
                IList<Point2d> minmax_pt = TorlaVel.MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * System.Math.PI / 180);
                // Parts strictly above topHeight go into the top box. Parts at or below it go into
                // the bottom box.
                if (p.posZ > topHeight)
                {
                    if (h)
                    {
                        if (minx_t > p.posX + minmax_pt[0].X)
                            minx_t = p.posX + minmax_pt[0].X;
                        if (maxx_t < p.posX + minmax_pt[1].X)
                            maxx_t = p.posX + minmax_pt[1].X;
                        if (miny_t > p.posY + minmax_pt[0].Y)
                            miny_t = p.posY + minmax_pt[0].Y;
                        if (maxy_t < p.posY + minmax_pt[1].Y)
                            maxy_t = p.posY + minmax_pt[1].Y;
                    }
                    else
                    {
                        h = true;
                        minx_t = p.posX + minmax_pt[0].X;
                        maxx_t = p.posX + minmax_pt[1].X;
                        miny_t = p.posY + minmax_pt[0].Y;
                        maxy_t = p.posY + minmax_pt[1].Y;
                    }
                }
                else
                {
                    if (b)
                    {
                        if (minx_b > p.posX + minmax_pt[0].X)
                            minx_b = p.posX + minmax_pt[0].X;
                        if (maxx_b < p.posX + minmax_pt[1].X)
                            maxx_b = p.posX + minmax_pt[1].X;
                        if (miny_b > p.posY + minmax_pt[0].Y)
                            miny_b = p.posY + minmax_pt[0].Y;
                        if (maxy_b < p.posY + minmax_pt[1].Y)
                            maxy_b = p.posY + minmax_pt[1].Y;
                    }
                    else
                    {
                        b = true;
                        minx_b = p.posX + minmax_pt[0].X;
                        maxx_b = p.posX + minmax_pt[1].X;
                        miny_b = p.posY + minmax_pt[0].Y;
                        maxy_b = p.posY + minmax_pt[1].Y;
                    }
                }
            }

            IEnumerable<Part> p_list = null;
            // Foot and light lines are drawn over the lower parts (posZ < topHeight) with the
            // bottom bounds. Every other key, LightFootLine included, uses the parts at or above
            // topHeight with the top bounds.
            if (kp.Key == "FootLine" || kp.Key == "LightLine")
            {
                p_list = from p in prj_m.parts
                         orderby p.Index
                         where p.posZ < topHeight
                         select p;

                EntityNames.minx = minx_b;
                EntityNames.miny = miny_b;
                EntityNames.maxx = maxx_b;
                EntityNames.maxy = maxy_b;
            }
            else
            {
                p_list = from p in prj_m.parts
                         orderby p.Index
                         where p.posZ >= topHeight
                         select p;
                EntityNames.minx = minx_t;
                EntityNames.miny = miny_t;
                EntityNames.maxx = maxx_t;
                EntityNames.maxy = maxy_t;
            }

            // Runs the deferred query once into a list before blocks are drawn.
            List<Part> part_list = new List<Part>();
            foreach (Part p in p_list)
            {
                part_list.Add(p);
            }

            foreach (Part p in part_list)
            {
                // Adds one block per part, placed at its translated position and rotated by
                // rotateZ. The geometry added inside the block is relative to that insertion
                // point.
                XElement xel = CommOutput.AddBlock(xe_out, p.name, p.type, p.rotateZ, CommOutput.ToPoint3dStr(p.posX, p.posY, 0.0), "LV-2D");

                if (p.TopPointDefs.Count > 0)
                {
                    IList<Point3d> pts = PointDef.CalcPoint3ds(p.TopPointDefs);
                    // A part with explicit top-point definitions is drawn as the closed polyline
                    // those points give.
                    CommOutput.AddPolyline(xel, CommOutput.ToPoint3dListStr(pts), true, false, "", 0.0,
                                            "", p.name, p.type, "", "LV-2D", 50);
                }
                else
                {
                    // Without point definitions a plain width-by-depth rectangle is drawn. The
                    // depth is negated, so it extends toward negative Y from the insertion point.
                    CommOutput.AddRec(xel, p.width, -p.depth, 0.0, "", p.name, p.type, "", "LV-2D");
                }
            }
            IList<Point2d> pts2d;
            IEnumerable<Point2d> pts2d_L, pts2d_R, pts2d_T, pts2d_B;
            IList<Point2d> zhexian_left = new List<Point2d>();
            IList<Point2d> zhexian_right = new List<Point2d>();
            List<DimLevelDef> left_dim = new List<DimLevelDef>();
            List<DimLevelDef> right_dim = new List<DimLevelDef>();
            List<DimLevelDef> top_dim = new List<DimLevelDef>();
            List<DimLevelDef> bottom_dim = new List<DimLevelDef>();

            foreach (LineData l in kp.Value)
            {
                // A section with fewer than 3 points cannot give a width, so that line gets no
                // outline and no dimensions.
                if (l.section.Count < 3)
                    continue;
                foreach (Path path in l.paths)
                {
                    // pts2d[0] and pts2d[1] are the section's min and max corners. The profile is
                    // offset along the path by the negated min X and the negated max X to get the
                    // two edges of the swept line.
                    pts2d = TorlaVel.MathFunc.GetPointsMinMax(l.section);
                    zhexian_left = TorlaVel.MathFunc.GetProfileEx(path.pts, l.profile, -pts2d[0].X);
                    zhexian_right = TorlaVel.MathFunc.GetProfileEx(path.pts, l.profile, -pts2d[1].X);
                    // Appending the right edge in reverse after the left edge gives one closed
                    // outline, which is drawn in cyan. The dimension points below are taken from
                    // this outline for every path.
                    for (int j = zhexian_right.Count - 1; j >= 0; j--)
                        zhexian_left.Add(zhexian_right[j]);
                    CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(zhexian_left), true, false, "", 0.0, CommOutput.ToPoint3dStr(0, 0, 0), l.type, l.oldType, "0,255,255", "LV-2D", 50);


                #region 生成追加尺寸
                //左边
                pts2d_L = from p in zhexian_left orderby p.Y select p;
                // Outline points sorted by Y and filtered by EntityNames.en give the left-side
                // dimension stations.
                pts2d = pts2d_L.Where(EntityNames.en).ToList<Point2d>();
                if (pts2d.Count > 1)
                {
                    int k = 0;
                    Point3d StartPt, EndPt;
                    // Walks backwards so that RemoveAt does not shift the points still to be
                    // checked. Points within 0.2 in Y of their neighbour collapse: Y values 0,
                    // 0.1, 300, 600 become 0, 300, 600.
                    for (i = pts2d.Count - 1; i > 0; i--)
                    {
                        k = i - 1;
                        if (System.Math.Abs(pts2d[i].Y - pts2d[k].Y) < 0.2)
                            pts2d.RemoveAt(i);
                    }
                    // Each pair of neighbouring stations becomes one chained dimension at x =
                    // EntityNames.minx. With 0, 300, 600 this gives 0–300 and 300–600.
                    for (i = 1; i < pts2d.Count; i++)
                    {
                        k = i - 1;
                        StartPt = new Point3d(EntityNames.minx, pts2d[k].Y, 0);
                        EndPt = new Point3d(EntityNames.minx, pts2d[i].Y, 0);
                        new DimLevelDef(StartPt, EndPt, 0, 0).AddListEx(left_dim);
                    }
                    // Adds one overall dimension from the first station to the last, for example
                    // 0–600.
                    StartPt = new Point3d(EntityNames.minx, pts2d[0].Y, 0);
                    EndPt = new Point3d(EntityNames.minx, pts2d[pts2d.Count - 1].Y, 0);
                    new DimLevelDef(StartPt, EndPt, 0, 0).AddListEx(left_dim);
                }

                //右边：
                pts2d_R = from p in zhexian_left orderby p.Y select p;
                // The right side repeats the left-side steps using EntityNames.eo, anchored at x =
                // EntityNames.maxx.
                pts2d = pts2d_R.Where(EntityNames.eo).ToList<Point2d>();
                if (pts2d.Count > 1)
                {
                    int k = 0;
                    Point3d StartPt, EndPt;
                    for (i = pts2d.Count - 1; i > 0; i--)
                    {
                        k = i - 1;
                        if (System.Math.Abs(pts2d[i].Y - pts2d[k].Y) < 0.2)
                            pts2d.RemoveAt(i);
                    }
                    for (i = 1; i < pts2d.Count; i++)
                    {
                        k = i - 1;
                        StartPt = new Point3d(EntityNames.maxx, pts2d[k].Y, 0);
                        EndPt = new Point3d(EntityNames.maxx, pts2d[i].Y, 0);
                        new DimLevelDef(StartPt, EndPt, 0, 0).AddListEx(right_dim);
                    }
                    StartPt = new Point3d(EntityNames.maxx, pts2d[0].Y, 0);
                    EndPt = new Point3d(EntityNames.maxx, pts2d[pts2d.Count - 1].Y, 0);
                    new DimLevelDef(StartPt, EndPt, 0, 0).AddListEx(right_dim);
                }

                //顶边
                pts2d_T = from p in zhexian_left orderby p.X select p;
                // Sorted by X and filtered with EntityNames.ep, these are deduplicated on X and
                // dimensioned along y = EntityNames.miny. The extra true argument is passed for
                // horizontal runs only.
                pts2d = pts2d_T.Where(EntityNames.ep).ToList<Point2d>();
                if (pts2d.Count > 1)
                {
                    int k = 0;
                    Point3d StartPt, EndPt;
                    for (i = pts2d.Count - 1; i > 0; i--)
                    {
                        k = i - 1;
                        if (System.Math.Abs(pts2d[i].X - pts2d[k].X) < 0.2)
                            pts2d.RemoveAt(i);
                    }
                    for (i = 1; i < pts2d.Count; i++)
                    {
                        k = i - 1;
                        StartPt = new Point3d(pts2d[k].X, EntityNames.miny, 0);
                        EndPt = new Point3d(pts2d[i].X, EntityNames.miny, 0);
                        new DimLevelDef(StartPt, EndPt, 0, 0, true).AddListEx(top_dim);
                    }
                    StartPt = new Point3d(pts2d[0].X, EntityNames.miny, 0);
                    EndPt = new Point3d(pts2d[pts2d.Count - 1].X, EntityNames.miny, 0);
                    new DimLevelDef(StartPt, EndPt, 0, 0, true).AddListEx(top_dim);
                }

                //底边
                pts2d_B = from p in zhexian_left orderby p.X select p;
                // Same as the previous block but filtered with EntityNames.eq and anchored at y =
                // EntityNames.maxy.
                pts2d = pts2d_B.Where(EntityNames.eq).ToList<Point2d>();
                if (pts2d.Count > 1)
                {
                    int k = 0;
                    Point3d StartPt, EndPt;
                    for (i = pts2d.Count - 1; i > 0; i--)
                    {
                        k = i - 1;
                        if (System.Math.Abs(pts2d[i].X - pts2d[k].X) < 0.2)
                            pts2d.RemoveAt(i);
                    }
                    for (i = 1; i < pts2d.Count; i++)
                    {
                        k = i - 1;
                        StartPt = new Point3d(pts2d[k].X, EntityNames.maxy, 0);
                        EndPt = new Point3d(pts2d[i].X, EntityNames.maxy, 0);
                        new DimLevelDef(StartPt, EndPt, 0, 0, true).AddListEx(bottom_dim);
                    }
                    StartPt = new Point3d(pts2d[0].X, EntityNames.maxy, 0);
                    EndPt = new Point3d(pts2d[pts2d.Count - 1].X, EntityNames.maxy, 0);
                    new DimLevelDef(StartPt, EndPt, 0, 0, true).AddListEx(bottom_dim);
                }
                #endregion
                }

            }

            // Picks the panel title from the group key and centres it horizontally over the active
            // bounds, 500 units below miny.
            if (kp.Key == "FootLine")
                CommOutput.AddTextC(xe_out, "脚线布置面图", "", "三维家文字", cw_param.GroupFontSize, 0.0,
                  CommOutput.ToPoint3dStr((EntityNames.maxx + EntityNames.minx) / 2, EntityNames.miny - 500, 0),
                  "", "", "", "LV-2D");
            else if (kp.Key == "LightLine" || kp.Key == "LightFootLine")
                CommOutput.AddTextC(xe_out, "灯线布置面图", "", "三维家文字", cw_param.GroupFontSize, 0.0,
                    CommOutput.ToPoint3dStr((EntityNames.maxx + EntityNames.minx) / 2, EntityNames.miny - 500, 0),
                    "", "", "", "LV-2D");
            else
                CommOutput.AddTextC(xe_out, "顶线布置面图", "", "三维家文字", cw_param.GroupFontSize, 0.0,
                    CommOutput.ToPoint3dStr((EntityNames.maxx + EntityNames.minx) / 2, EntityNames.miny - 500, 0),
                    "", "", "", "LV-2D");

            #region 生成标注
            // Spacing between dimension tiers. Each tier that SetDimLevel assigns pushes a
            // dimension 150 further out.
            double addition = 15 * 10;

            if (left_dim.Count > 0)
            {
                // Tiers are assigned only when the list is non-empty. The dimension text is the
                // measured length rounded to a whole number.
                DimLevelDef.SetDimLevel(left_dim);
                Point3d pt3d;
                foreach (DimLevelDef d1 in left_dim)
                {
                    // Left dimensions sit to the left of the measured points. For example, at
                    // Level 2 the line is at StartPoint.X − 150 − 300 = StartPoint.X − 450.
                    pt3d = new Point3d(d1.StartPoint.X - 150 - addition * d1.Level, d1.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, System.Math.Round(d1.Length, 0).ToString(),
                      CommOutput.ToPoint3dStr(d1.StartPoint), CommOutput.ToPoint3dStr(d1.EndPoint),
                      CommOutput.ToPoint3dStr(pt3d),
                      "syrenor-c", 0, "", "", "",
                       "0,0,255", "LV-2D");
                }
            }

            if (right_dim.Count > 0)
            {
                DimLevelDef.SetDimLevel(right_dim);
                Point3d pt3d;
                foreach (DimLevelDef d2 in right_dim)
                {
                    // Right dimensions are offset in +X, in mirror image of the left ones.
                    pt3d = new Point3d(d2.StartPoint.X + 150 + addition * d2.Level, d2.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, System.Math.Round(d2.Length, 0).ToString(),
                      CommOutput.ToPoint3dStr(d2.StartPoint), CommOutput.ToPoint3dStr(d2.EndPoint),
                      CommOutput.ToPoint3dStr(pt3d),
                      "syrenor-c", 0, "", "", "",
                       "0,0,255", "LV-2D");
                }
            }

            if (top_dim.Count > 0)
            {
                DimLevelDef.SetDimLevel(top_dim);
                Point3d pt3d;
                foreach (DimLevelDef d3 in top_dim)
                {
                    // Dimensions along miny are pushed toward −Y, and those along maxy (next
                    // block) toward +Y.
                    pt3d = new Point3d(d3.StartPoint.X, d3.StartPoint.Y - 150 - addition * d3.Level, 0);
                    CommOutput.AddDim(xe_out, System.Math.Round(d3.Length, 0).ToString(),
                      CommOutput.ToPoint3dStr(d3.StartPoint), CommOutput.ToPoint3dStr(d3.EndPoint),
                      CommOutput.ToPoint3dStr(pt3d),
                      "syrenor-c", 0, "", "", "",
                       "0,0,255", "LV-2D");
                }
            }

            if (bottom_dim.Count > 0)
            {
                DimLevelDef.SetDimLevel(bottom_dim);
                Point3d pt3d;
                foreach (DimLevelDef d4 in bottom_dim)
                {
                    pt3d = new Point3d(d4.StartPoint.X, d4.StartPoint.Y + 150 + addition * d4.Level, 0);
                    CommOutput.AddDim(xe_out, System.Math.Round(d4.Length, 0).ToString(),
                      CommOutput.ToPoint3dStr(d4.StartPoint), CommOutput.ToPoint3dStr(d4.EndPoint),
                      CommOutput.ToPoint3dStr(pt3d),
                      "syrenor-c", 0, "", "", "",
                       "0,0,255", "LV-2D");
                }
            }

            #endregion

            #region 断面介绍
            // Keeps only the first LineData for each sectionId, in input order, so every distinct
            // section is drawn once.
            List<LineData> line_data_list = new List<LineData>();
            foreach (LineData l in kp.Value)
            {
                if (line_data_list == null || line_data_list.Count == 0)
                {
                    line_data_list.Add(l);
                    continue;
                }
                else if (!line_data_list.Any(m => m.sectionId == l.sectionId))
                {
                    line_data_list.Add(l);
                    continue;
                }
            }

            foreach (LineData l in line_data_list)
            {
                int l_idx = line_data_list.IndexOf(l);
                string str = "";
                // The section title is written only once, beside the first section, 1000 units
                // right of maxx and 500 below miny.
                if (l_idx == 0)
                {
                    str = l.type + "截面图";
                    CommOutput.AddText(xe_out, str, "", "三维家文字", cw_param.GroupFontSize, 0.0,
                      CommOutput.ToPoint3dStr(EntityNames.maxx + 1000, EntityNames.miny - 500, 0),
                      "", "", "", "LV-2D");
                }
                // The bounds are taken before the points are scaled. This step must stay after the
                // outline loop, which used the unscaled section widths.
                pts2d = TorlaVel.MathFunc.GetPointsMinMax(l.section);

                for (int j = 0; j < l.section.Count; j++)
                {
                    // Scales each section point by 10 and places the sections in a row right of
                    // the panel, 1000 apart. For example, with index 0 and a section 20 wide, X
                    // gains maxx + 1000 + 100. The points are overwritten in l.section.
                    l.section[j].X = l.section[j].X * 10 + EntityNames.maxx + (l_idx + 1) * 1000 + ((pts2d[1].X - pts2d[0].X) / 2) * 10;
                    l.section[j].Y = l.section[j].Y * 10 + EntityNames.miny + ((pts2d[1].Y - pts2d[0].Y) / 2) * 10 + 500;
                }

                // The moved section is filled as a hatch using the cw_param.TableStyle pattern.
                CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(l.section), cw_param.TableStyle, 60, 0,
                  CommOutput.ToPoint3dStr(0, 0, 0), l.type, "线型", "0,255,255", "LV-2D");
            }
            #endregion
        }

        private void CreateModelPlane(XElement xe_block, PlaneComm.Model part)
        {
            // Faucets are never drawn, and gas turbines are drawn only when cw_param.Gas_Turbine
            // is set.
            if (part.type == "water_faucet")
                return;
            if (!cw_param.Gas_Turbine && part.type == "gas_turbine")
                return;

            IList<Point3d> minmax;
            IList<Point2d> pts = new List<Point2d>();
            // The model's extents come from width, depth and height with X and Y rotation only.
            // The Z rotation is applied later, by the insert or the polyline.
            minmax = TorlaVel.MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY, 0.0);
            bool found = false;
            string name = part.name;
            // Looks up a plan drawing by name + "-p" first and accepts it only if the path is
            // non-empty and the file exists.
            string dwg = name + "-p";
            dwg = GenParam.GetDwgFromCode(dwg);
            if (dwg != "" && System.IO.File.Exists(dwg))
                found = true;
            if (!found)
            {
                // Falls back to the type + "-p" code. The block label below still uses name +
                // "-p".
                dwg = part.type + "-p";
                dwg = GenParam.GetDwgFromCode(dwg);
                if (dwg != "" && System.IO.File.Exists(dwg))
                    found = true;
            }

            if (found)
            {
                // Inserts the found drawing at the model position, sized to the extents' width and
                // height and rotated by rotateZ.
                CommOutput.AddFile(xe_block, dwg, CommOutput.ToPoint3dStr(part.posX, part.posY, 0.0),
                  name + "-p", name, part.type, minmax[1].X - minmax[0].X, minmax[1].Y - minmax[0].Y, 0.0,
                  "LV-2D", 2, 0.0, 0.0, part.rotateZ);
            }
            else
            {
                // With no drawing, the extents' corners form a closed rectangle, rotated by
                // rotateZ about the model position.
                pts.Clear();
                pts.Add(new Point2d(minmax[0].X, minmax[0].Y));
                pts.Add(new Point2d(minmax[1].X, minmax[0].Y));
                pts.Add(new Point2d(minmax[1].X, minmax[1].Y));
                pts.Add(new Point2d(minmax[0].X, minmax[1].Y));
                CommOutput.AddPolyline(xe_block, CommOutput.ToPoint2dListStr(pts), true, false, "", part.rotateZ,
                  CommOutput.ToPoint3dStr(part.posX, part.posY, 0.0), name, part.type, "", "LV-2D", 50);
            }

            if (cw_param.Wash_BasinName)
            {
                if (part.type == "wash_basin" || part.type == "cooking_bench")
                {
                    // When cw_param.Wash_BasinName is set, sinks and cooking benches are labelled
                    // with their name at the centre of their width-by-depth footprint.
                    CommOutput.AddTextC(xe_block, part.name, CommOutput.ToPoint3dStr(part.posX, part.posY, 0.0), "",
                      cw_param.NoFontSize, 0.0,
                      CommOutput.ToPoint3dStr(part.width / 2, -part.depth / 2, 0.0),
                      "", "", "", "LV-2D");
                }
            }
        }

        private void CreatePartPlaneEx(XElement xe_block, Part part)
        {
            // Functor parts whose name contains 地脚 are skipped together with everything under
            // them.
            if (part.type == "functor" && part.name.Contains("地脚"))
                return;

            // Only parts that have child parts or models produce a block. A leaf part adds nothing
            // here, and each child block nests inside its parent's block at the part's position.
            if (part.parts.Count > 0 || part.ms.Count > 0)
            {
                XElement xel = CommOutput.AddBlock(xe_block, part.name, part.type, 0.0,
                  CommOutput.ToPoint3dStr(part.posX, part.posY, 0.0), "LV-2D");
                if (xel != null)
                {
                    // Swing door leaves stop the walk: neither their child parts nor their models
                    // are drawn.
                    if (part.type != "swingDoorLeafEntity")
                    {
                        foreach (Part p in part.parts)
                            CreatePartPlaneEx(xel, p);
                    }
                    // Door boards still recurse into their child parts, but their own models are
                    // skipped.
                    if (part.type != "swingDoorLeafEntity" && part.type != "door_board")
                    {
                        foreach (PlaneComm.Model m in part.ms)
                            CreateModelPlane(xel, m);
                    }
                }
            }
        }
        #endregion
    }
}
