/*
 * Builds a front-view (X–Z) drawing of cabinets as XML elements through CommOutput.
 * DrawSingleCabinetVer emits one block per cabinet with its outline, a number badge and dimension
 * definitions, then hands every child part to CreatePart and every model to CreateModel.
 * CreatePart calls itself for nested parts, opening a sub-block for each part that has children,
 * and draws door leaves with dashed opening marks. DrawSingleCabinetVer sets the shared tablePosZ
 * field before drawing the children, because CreateModel places faucets, cooking benches and wash
 * basins at that height. CaculateLineCrossPart separately trims a set of horizontal strips so that
 * they skip the X span a part covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TorlaVel;
using CommModel;
using PlaneComm;
using System.IO;
using Comm;

namespace Cabinet2
{
    public partial class ParseC2 : PlaneComm.ParseCAD
    {

        /// <summary>
        /// 计算各柜子与序号牌重叠时
        /// </summary>
        private Dictionary<int, IList<Point2d>> CaculateLineCrossPart(Part part, Dictionary<int, IList<Point2d>> dic)
        {
            // Walks the entries from last to first, so a piece appended by the split case lands
            // past the loop's range and is not examined again in this call. Entries are read by
            // position with ElementAt, so the result follows the dictionary's enumeration order.
            // Each value needs at least four points: 0 and 3 form the left edge, and 1 and 2 form
            // the right edge.
            for (int index = dic.Count - 1; index >= 0; index--)
            {
                // Together with the next test, this passes only when the part's span [posX,
                // posX+width] overlaps the strip's span [Value[0].X, Value[1].X]. A part lying
                // wholly to the left or wholly to the right of the strip is skipped.
                if (part.posX < dic.ElementAt(index).Value[1].X)
                {
                    if (!(part.posX + part.width <= dic.ElementAt(index).Value[0].X))
                    {
                        // The strip starts inside the part, so its left edge is pushed to the
                        // part's right side. Example: strip 400..1000 and part posX 300, width 200
                        // give a strip of 500..1000.
                        if (dic.ElementAt(index).Value[0].X > part.posX && dic.ElementAt(index).Value[0].X <= part.posX + part.width)
                        {
                            //标干线右侧
                            dic.ElementAt(index).Value[0].X = part.posX + part.width;
                            dic.ElementAt(index).Value[3].X = part.width + part.posX;
                        }
                        else if (dic.ElementAt(index).Value[0].X < part.posX && dic.ElementAt(index).Value[1].X > part.posX + part.width)
                        {
                            //标干线切割
                            var itemList = new List<Point2d>();
                            // Copies every point into new objects before trimming, because the
                            // points are changed in place through the list. Without the copy, the
                            // trim below would move both pieces at once.
                            foreach (var item in dic.ElementAt(index).Value)
                            {
                                itemList.Add(new Point2d(item.X, item.Y));
                            }
                            // Example: strip 0..1000 and part posX 300, width 200 leave this entry
                            // at 0..300 and make the copy 500..1000.
                            dic.ElementAt(index).Value[1].X = part.posX;
                            dic.ElementAt(index).Value[2].X = part.posX;
                            itemList[0].X = part.posX + part.width;
                            itemList[3].X = part.posX + part.width;
                            //多增加一段
                            dic.Add(dic.Count + 1, itemList);
                        }
                        else if (dic.ElementAt(index).Value[1].X >= part.posX && dic.ElementAt(index).Value[1].X < part.posX + part.width)
                        {
                            //标干线切割
                            dic.ElementAt(index).Value[1].X = part.posX;
                            dic.ElementAt(index).Value[2].X = part.posX;
                        }
                    }
                }
            }
            // Returns the same dictionary instance that was passed in, changed in place.
            return dic;

        }

        /// <summary>
        /// Draws cabinet c as its own block and adds dimension definitions to the four lists. The
        /// min/max bound arguments fix where the dimension lines sit. Which lists receive entries
        /// depends on c.oldPosZ compared with topHeight, and on c.height compared with mid_height.
        /// </summary>
        private void DrawSingleCabinetVer(ProjectV2 p_prj, Part c, double minxb, double minyb, double maxxb, double minxt, double maxyt, double maxxt, double topY,
                                          List<DimLevelDef> dims_left, List<DimLevelDef> dims_right, List<DimLevelDef> dims_top, List<DimLevelDef> dims_bottom)
        {
            // The block is inserted at (posX, posZ); the outline, badge and children inside it use
            // coordinates relative to that corner.
            XElement xe_block = CommOutput.AddBlock(xe_out, c.name, c.type, 0, CommOutput.ToPoint3dStr(c.posX, c.posZ, 0), "LV-2D");

            CommOutput.AddRec(xe_block, c.width, (double)c.height, 0, "", "", "", "", "LV-2D");
            // Must be set before the CreatePart/CreateModel loops below, because CreateModel
            // inserts faucet, cooking bench and wash basin drawings at this height. It keeps this
            // cabinet's value until the next cabinet is drawn.
            tablePosZ = c.height + tableHeight;

            foreach (Part part in c.parts)
            {
                CreatePart(xe_block, part);
            }
            foreach (Model model in c.ms)
            {
                CreateModel(xe_block, model);
            }

            // Finds the cabinet numbered right after this one that has the same rotateZ; only the
            // first match is used below.
            var nck = Enumerable.Where<Part>(p_prj.parts, p => p.Index == c.Index + 1 && p.rotateZ == c.rotateZ);
            if (nck.Count() > 0)
            {
                List<Part> partList = new List<Part>();
                foreach (var item in nck)
                {
                    partList.Add(item);
                }
                // (c.width + next.width)/2 is the centre distance of two side-by-side cabinets,
                // and 2*(NoFontSize+10) is the badge circle's diameter. When the badges would
                // overlap, this cabinet's badge moves down by one diameter. Example: NoFontSize 40
                // gives a diameter of 100; widths 80 and 100 give 90 < 100, so the badge goes 100
                // below the centre. Only this cabinet's badge moves, never the next one's.
                if (((c.width + partList[0].width) / 2) < 2 * (cw_param.NoFontSize + 10))
                {
                    CommOutput.AddTextC(xe_block, c.Index.ToString(), "0, 0, 0", "三维家文字", cw_param.NoFontSize, 0, CommOutput.ToPoint3dStr(c.width / 2, c.height / 2 - 2 * (cw_param.NoFontSize + 10)), "", "", cw_param.NoFontColor, "LV-2D");
                    CommOutput.AddCircle(xe_block, "0, 0, 0", cw_param.NoFontSize + 10, CommOutput.ToPoint3dStr(c.width / 2, c.height / 2-2 * (cw_param.NoFontSize + 10)), "", "", cw_param.NoFontColor, "LV-2D");
                }
                else
                {
                    CommOutput.AddTextC(xe_block, c.Index.ToString(), "0, 0, 0", "三维家文字", cw_param.NoFontSize, 0, CommOutput.ToPoint3dStr(c.width / 2, c.height / 2), "", "", cw_param.NoFontColor, "LV-2D");
                    CommOutput.AddCircle(xe_block, "0, 0, 0", cw_param.NoFontSize + 10, CommOutput.ToPoint3dStr(c.width / 2, c.height / 2), "", "", cw_param.NoFontColor, "LV-2D");
                }
            }
            else
            {
                CommOutput.AddTextC(xe_block, c.Index.ToString(), "0, 0, 0", "三维家文字", cw_param.NoFontSize, 0, CommOutput.ToPoint3dStr(c.width / 2, c.height / 2), "", "", cw_param.NoFontColor, "LV-2D");

                CommOutput.AddCircle(xe_block, "0, 0, 0", cw_param.NoFontSize + 10, CommOutput.ToPoint3dStr(c.width / 2, c.height / 2), "", "", cw_param.NoFontColor, "LV-2D");
            }
            // Cabinets with oldPosZ below topHeight always get a bottom width dimension at minyb.
            // The rest always get a top width dimension at maxyt.
            if (c.oldPosZ < topHeight)
            {
                if (c.height > mid_height)
                {
                    // A lower cabinet taller than mid_height also gets a top width dimension, and
                    // a height dimension on the right at the larger of maxxb and maxxt.
                    Point3d firstPoint = new Point3d(c.posX, maxyt, 0);
                    Point3d secPoint = new Point3d(c.posX + c.width, maxyt, 0);
                    // In this method, DimLevelDef's last argument is true for the horizontal width
                    // dimensions and false for the vertical height ones.
                    DimLevelDef top = new DimLevelDef(firstPoint, secPoint, c.width, 0, true);
                    top.AddListEx(dims_top);
                    Point3d firstPoint2 = new Point3d(MaxDouble(maxxb, maxxt), c.posZ, 0);
                    Point3d secPoint2 = new Point3d(MaxDouble(maxxb, maxxt), c.posZ + c.height, 0);
                    DimLevelDef right = new DimLevelDef(firstPoint2, secPoint2, c.height, 0, false);
                    right.AddListEx(dims_right);
                }
                else if (Math.Abs(c.posX - minxb) < Math.Abs(c.posX - maxxb))
                {
                    // A shorter lower cabinet whose posX is closer to minxb than to maxxb gets a
                    // height dimension at the smaller of minxb and minxt. After the shift by posZ
                    // it spans posZ to posZ+height. One closer to maxxb gets no height dimension
                    // at all.
                    Point3d firstPoint1 = new Point3d(MinDouble(minxb,minxt), 0, 0);
                    Point3d secPoint1 = new Point3d(MinDouble(minxb, minxt), c.height, 0);

                    firstPoint1 = firstPoint1.Add(0, c.posZ, 0);
                    secPoint1 = secPoint1.Add(0, c.posZ, 0);
                    DimLevelDef left = new DimLevelDef(firstPoint1, secPoint1, c.height, 0, false);
                    left.AddListEx(dims_left);
                }

                Point3d firstPoint3 = new Point3d(c.posX, minyb, 0);
                Point3d secPoint3 = new Point3d(c.posX + c.width, minyb, 0);
                DimLevelDef bottom = new DimLevelDef(firstPoint3, secPoint3, c.width, 0, true);
                bottom.AddListEx(dims_bottom);

            }
            else
            {
                // Upper cabinets nearer minxt than maxxt get the same left height dimension; none
                // of them gets a right one.
                if (Math.Abs(c.posX - minxt) < Math.Abs(c.posX - maxxt))
                {
                    Point3d firstPoint1 = new Point3d(MinDouble(minxb, minxt), 0, 0);
                    Point3d secPoint1 = new Point3d(MinDouble(minxb, minxt), c.height, 0);

                    firstPoint1 = firstPoint1.Add(0, c.posZ, 0);
                    secPoint1 = secPoint1.Add(0, c.posZ, 0);
                    DimLevelDef left = new DimLevelDef(firstPoint1, secPoint1, c.height, 0, false);
                    left.AddListEx(dims_left);
                }

                Point3d firstPoint = new Point3d(c.posX, maxyt, 0);
                Point3d secPoint = new Point3d(c.posX + c.width, maxyt, 0);
                DimLevelDef top = new DimLevelDef(firstPoint, secPoint, c.width, 0, true);
                top.AddListEx(dims_top);
            }
        }


        // Part(2)，如水槽，柜子，玻璃
        private void CreateModel(XElement xe_block, Model part)
        {
            // A model is drawn only when it has a parent whose type is frame, unit or
            // swingDoorLeafEntity, or when the model itself is a knob with any parent. A null
            // parent always skips it.
            if (part.parent == null)
                return;
            if (part.parent.type != "frame")
                if (part.parent.type != "unit")
                    if (part.parent.type != "swingDoorLeafEntity")
                        if (part.type != "knob")
                            return;

            IList<Point2d> pts = new List<Point2d>();
            // GetMinMaxByWDH yields the box after rotation. Entries 0 and 1 are used as the min
            // and max corners, and their X and Z spans give the drawn width and height.
            IList<Point3d> m_wdhs = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY);

            bool is_ex_file = false;
            string name = part.name;
            // Looks for a drawing keyed by the model's name plus "-v" first, then by its type plus
            // "-v". An empty path or a file that does not exist counts as not found.
            string path = name + "-v";  // 尝试真实模型图
            path = GenParam.GetDwgFromCode(path);
            if (path != "" && File.Exists(path))
                is_ex_file = true;

            if (!is_ex_file)
            {
                path = part.type + "-v";
                path = GenParam.GetDwgFromCode(path);
                if (path != "" && File.Exists(path))
                    is_ex_file = true;
            }

            if (is_ex_file)
            {
                // Faucets, cooking benches and wash basins keep their X but are inserted at the
                // shared tablePosZ instead of their own posZ, which puts them on the worktop
                // height of the cabinet being drawn. The basin passes 2 instead of 1 as the last
                // AddFileEx argument.
                if (part.type == "water_faucet")
                {
                    CommOutput.AddFileEx(xe_block, path,
                            CommOutput.ToPoint3dStr(part.posX, tablePosZ),
                            name + "-v", name, "模型", m_wdhs[1].X - m_wdhs[0].X, m_wdhs[1].Z - m_wdhs[0].Z,
                            0, 0, "LV-2D", 1);
                }
                else if (part.type == "cooking_bench")
                {
                    CommOutput.AddFileEx(xe_block, path,
                            CommOutput.ToPoint3dStr(part.posX, tablePosZ),
                            name + "-v", name, "模型", m_wdhs[1].X - m_wdhs[0].X, m_wdhs[1].Z - m_wdhs[0].Z,
                            0, 0, "LV-2D", 1);
                }
                else if (part.type == "wash_basin")
                {
                    // 水盆真实模型，贴到台面上
                    CommOutput.AddFileEx(xe_block, path,
                            CommOutput.ToPoint3dStr(part.posX, tablePosZ),
                            name + "-v", name, "模型", m_wdhs[1].X - m_wdhs[0].X, m_wdhs[1].Z - m_wdhs[0].Z,
                            0, 0, "LV-2D", 2);
                }
                else
                {
                    // Any other model with a drawing goes in at its own posX, posZ, sized to the
                    // box's width and height.
                    CommOutput.AddFile(xe_block, path,
                            CommOutput.ToPoint3dStr(part.posX, part.posZ),
                            name + "-v", name, "模型", m_wdhs[1].X - m_wdhs[0].X, m_wdhs[1].Z - m_wdhs[0].Z,
                            0, "LV-2D");
                }
            }
            else
            {
                // 若不是用真实模型图，则用矩形绘制
                m_wdhs = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY);

                // Fallback: a closed rectangle through the four box corners, starting at the min
                // corner and running counterclockwise, placed relative to (posX, posZ).
                pts.Clear();
                pts.Add(new Point2d(m_wdhs[0].X, m_wdhs[0].Z));
                pts.Add(new Point2d(m_wdhs[1].X, m_wdhs[0].Z));
                pts.Add(new Point2d(m_wdhs[1].X, m_wdhs[1].Z));
                pts.Add(new Point2d(m_wdhs[0].X, m_wdhs[1].Z));
                CommOutput.AddPolyline(xe_block, CommOutput.ToPoint2dListStr(pts), true, false, "", 0,
                    CommOutput.ToPoint3dStr(part.posX, part.posZ), name, "模型", "", "LV-2D", 50);
            }
        }

        /// <summary>
        /// Calls itself for child parts, so the drawing nests as deep as the part tree. Door leaves
        /// additionally get an outline and dashed opening marks.
        /// </summary>
        private void CreatePart(XElement xe_block, Part part)
        {
            // 是否使用真实的柜子组合模型
            bool is_real_model = false;

            IList<Point3d> m_wdhs;
            IList<Point2d> pts = new List<Point2d>();
            XElement xe_cab_block = null;
            bool is_found_file = false;

            // 以part.name-v名称在配置中查找模型
            string name = part.name;
            string path = name + "-v";
            path = GenParam.GetDwgFromCode(path);
            // Unlike CreateModel, the drawing is placed at the part position offset by the box's
            // min corner, and there is no second lookup by type.
            if (path != "" && File.Exists(path))
            {
                // 若是模型文件存在，则实体化
                m_wdhs = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY);
                CommOutput.AddFile(xe_block, path,
                    CommOutput.ToPoint3dStr(part.posX + m_wdhs[0].X, part.posZ + m_wdhs[0].Z),
                    name + "-v", name, part.type, m_wdhs[1].X - m_wdhs[0].X, m_wdhs[1].Z - m_wdhs[0].Z,
                    0, "LV-2D");
            }

            // A part with child parts or models becomes a sub-block, named by its name or by its
            // type when the name is empty, at its own posX, posZ. The children's coordinates are
            // therefore relative to this part.
            if (part.parts != null && part.parts.Count > 0 || part.ms != null && part.ms.Count > 0)
            {
                if (!is_real_model)
                {
                    xe_cab_block = CommOutput.AddBlock(xe_block, part.name != "" ? part.name : part.type, part.type, 0, CommOutput.ToPoint3dStr(part.posX, part.posZ), "LV-2D");
                    if (xe_cab_block != null)
                    {
                        if (part.parts != null)
                        foreach (Part _part in part.parts)
                        {
                            CreatePart(xe_cab_block, _part);
                        }
                        foreach (Model m in part.ms)
                        {
                            CreateModel(xe_cab_block, m);
                        }
                    }
                }
            }

            if (is_found_file)
                return;
            // Only door leaves go on to get an outline and opening marks; every other part ends
            // here.
            if (part.type != "swingDoorLeafEntity")
                return;
            if (part.fb != null && part.fb.pts.Count > 0)
            {
                // A leaf turned ±90 about X is drawn from its fb outline points with Y negated.
                // After the box is taken, its Y is copied into Z, so the mark code below, which
                // reads X and Z, works the same for both branches.
                if (part.rotateX == -90 || part.rotateX == 90)
                {
                    IList<Point3d> pt = PointDef.CalcPoint3ds(part.fb.pts);
                    foreach (Point3d item in pt)
                    {
                        item.Y = -item.Y;
                    }
                    xe_cab_block = CommOutput.AddPolyline(xe_block, CommOutput.ToPoint3dListStr(pt), true, false, "", part.rotateZ,
                            CommOutput.ToPoint3dStr(part.posX, part.posZ), part.name, part.type, "", "LV-2D",
                            50);
                    m_wdhs = MathFunc.GetPoint3dsMinMax(pt);
                    foreach (Point3d item in m_wdhs)
                    {
                        item.Z = item.Y;
                    }
                }
                else
                {
                    // Without a ±90 turn about X, the leaf is drawn as its box rectangle, as in
                    // CreateModel's fallback, but with rotateZ passed as the rotation.
                    m_wdhs = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY);
                    pts.Clear();
                    pts.Add(new Point2d(m_wdhs[0].X, m_wdhs[0].Z));
                    pts.Add(new Point2d(m_wdhs[1].X, m_wdhs[0].Z));
                    pts.Add(new Point2d(m_wdhs[1].X, m_wdhs[1].Z));
                    pts.Add(new Point2d(m_wdhs[0].X, m_wdhs[1].Z));
                    xe_cab_block = CommOutput.AddPolyline(xe_block, CommOutput.ToPoint2dListStr(pts), true, false, "", part.rotateZ,
                            CommOutput.ToPoint3dStr(part.posX, part.posZ), part.name, part.type, "", "LV-2D",
                            50);
                }
            }
            else
            {
                // A leaf with no fb outline points is also drawn as its box, so m_wdhs is assigned
                // on every path that reaches the marks.
                m_wdhs = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY);
                if (is_real_model)
                {
                    CommOutput.AddFile(xe_block, path,
                        CommOutput.ToPoint3dStr(part.posX + m_wdhs[0].X, part.posZ + m_wdhs[0].Z),
                        name + "-v", name, part.type, m_wdhs[1].X - m_wdhs[0].X, m_wdhs[1].Z - m_wdhs[0].Z,
                        0, "LV-2D");
                }
                else
                {
                    pts.Clear();
                    pts.Add(new Point2d(m_wdhs[0].X, m_wdhs[0].Z));
                    pts.Add(new Point2d(m_wdhs[1].X, m_wdhs[0].Z));
                    pts.Add(new Point2d(m_wdhs[1].X, m_wdhs[1].Z));
                    pts.Add(new Point2d(m_wdhs[0].X, m_wdhs[1].Z));
                    xe_cab_block = CommOutput.AddPolyline(xe_block, CommOutput.ToPoint2dListStr(pts), true, false, "", part.rotateZ,
                            CommOutput.ToPoint3dStr(part.posX, part.posZ), part.name, part.type, "", "LV-2D",
                            50);
                }
            }

            // The Count > 1 test guards the indexing of both corners. The marks use the box
            // relative to (posX, posZ), the same insertion point as the outline.
            if (part.type == "swingDoorLeafEntity" && m_wdhs.Count > 1)
            {
                switch (part.leafType)
                {
                    // For leafType 0, two dashed lines meet at the midpoint of one vertical side
                    // (the left side for LEFT, the right side for RIGHT) and run to the opposite
                    // side's corners. Example: box (0,0)–(400,700) with LEFT gives
                    // (0,350)→(400,700) and (0,350)→(400,0).
                    case 0:
                        if (part.openDirection == OpenDirection.LEFT)
                        {
                            CommOutput.AddDashedLine(xe_block, CommOutput.ToPoint3dStr(m_wdhs[0].X, (m_wdhs[1].Z + m_wdhs[0].Z) / 2),
                                    CommOutput.ToPoint3dStr(m_wdhs[1].X, m_wdhs[1].Z), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                    CommOutput.ToPoint3dStr(part.posX, part.posZ), "", "", "91,91,91", "LV-2D");
                            CommOutput.AddDashedLine(xe_block, CommOutput.ToPoint3dStr(m_wdhs[0].X, (m_wdhs[1].Z + m_wdhs[0].Z) / 2),
                                    CommOutput.ToPoint3dStr(m_wdhs[1].X, m_wdhs[0].Z), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                    CommOutput.ToPoint3dStr(part.posX, part.posZ), "", "", "91,91,91", "LV-2D");
                        }
                        else if (part.openDirection == OpenDirection.RIGHT)
                        {
                            CommOutput.AddDashedLine(xe_block, CommOutput.ToPoint3dStr(m_wdhs[0].X, m_wdhs[1].Z),
                                    CommOutput.ToPoint3dStr(m_wdhs[1].X, (m_wdhs[1].Z + m_wdhs[0].Z) / 2), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                    CommOutput.ToPoint3dStr(part.posX, part.posZ), "", "", "91,91,91", "LV-2D");
                            CommOutput.AddDashedLine(xe_block, CommOutput.ToPoint3dStr(m_wdhs[0].X, m_wdhs[0].Z),
                                    CommOutput.ToPoint3dStr(m_wdhs[1].X, (m_wdhs[1].Z + m_wdhs[0].Z) / 2), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                    CommOutput.ToPoint3dStr(part.posX, part.posZ), "", "", "91,91,91", "LV-2D");
                        }
                        break;
                    // For leafType 2, the lines meet at the midpoint of the top edge for UP, or of
                    // the bottom edge for DOWN, and start from the opposite edge's corners. Other
                    // leafType values and other directions draw no marks.
                    case 2:
                        if (part.openDirection == OpenDirection.UP)
                        {
                            CommOutput.AddDashedLine(xe_block, CommOutput.ToPoint3dStr(m_wdhs[0].X, m_wdhs[0].Z),
                                    CommOutput.ToPoint3dStr((m_wdhs[1].X + m_wdhs[0].X) / 2, m_wdhs[1].Z), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                    CommOutput.ToPoint3dStr(part.posX, part.posZ), "", "", "91,91,91", "LV-2D");
                            CommOutput.AddDashedLine(xe_block, CommOutput.ToPoint3dStr(m_wdhs[1].X, m_wdhs[0].Z),
                                    CommOutput.ToPoint3dStr((m_wdhs[1].X + m_wdhs[0].X) / 2, m_wdhs[1].Z), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                    CommOutput.ToPoint3dStr(part.posX, part.posZ), "", "", "91,91,91", "LV-2D");
                        }
                        else if (part.openDirection == OpenDirection.DOWN)
                        {
                            CommOutput.AddDashedLine(xe_block, CommOutput.ToPoint3dStr(m_wdhs[0].X, m_wdhs[1].Z),
                                    CommOutput.ToPoint3dStr((m_wdhs[1].X + m_wdhs[0].X) / 2, m_wdhs[0].Z), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                    CommOutput.ToPoint3dStr(part.posX, part.posZ), "", "", "91,91,91", "LV-2D");
                            CommOutput.AddDashedLine(xe_block, CommOutput.ToPoint3dStr(m_wdhs[1].X, m_wdhs[1].Z),
                                    CommOutput.ToPoint3dStr((m_wdhs[1].X + m_wdhs[0].X) / 2, m_wdhs[0].Z), cw_param.DashedStyle, cw_param.DashedScale, 0,
                                    CommOutput.ToPoint3dStr(part.posX, part.posZ), "", "", "91,91,91", "LV-2D");
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
