/*
 * Turns a cabinet project sent as XML text into a CAD drawing, also returned as XML text.
 * ParseToCAD reads the print settings, the material list and the project, and passes the project
 * through ParseXML2 and ParseProject. FormatAngle then turns all the geometry so that one main
 * part faces zero degrees, unless a part already does. CreateCabinetPlaneCAD lays out frames from
 * left to right: the plane drawn by CreateCabinetPlane, one frame per angle in m_AngleList, one
 * per table drawn by DrawCabinetTable, and then a second row for groups of production lines. Every
 * drawing call appends to the shared xe_out element, and StartPoint carries the current frame
 * position from one frame to the next, so the order of the calls sets the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PlaneComm;
using TorlaVel;
using CommModel;

namespace Cabinet2
{
    public partial class ParseC2 : ParseCAD
    {
        /// <summary>
        /// Root 'CADOutput' element that every CommOutput drawing call in this class writes into.
        /// ParseToCAD creates it anew before drawing and returns its text, so output from one call
        /// does not carry into the next.
        /// </summary>
        XElement xe_out;
        /// <summary>
        /// Created on the first call to ParseToCAD and kept for later calls, unlike prj, which is
        /// replaced on every call.
        /// </summary>
        ParseXML2 parseXML2;
        /// <summary>
        /// Project filled by ParseXML2.Parse. FormatAngle and DrawCabinetTable change its points in
        /// place, so later drawing steps see the rotated and shifted coordinates.
        /// </summary>
        ProjectV2 prj;

        #region 参数定义
        //台上柜高底宽/台下柜高底宽
        double m_dPlaneHeight;
        double m_dPlaneWidth;
        double m_dPlaneBottomWidth;
        double m_dPlaneTopWidth;
        //显示区域左下角
        double m_dMinx_b;
        double m_dMiny_b;
        double m_dMinx_t;
        double m_dMiny_t;
        Point2d directionCenterPoint;	//操作间中心点
        /// <summary>
        /// Read by CreateCabinetPlaneCAD: only when both flags are true does an extra frame follow
        /// the first one, before the angled views.
        /// </summary>
        bool hasBottomCabinet;  //是否有台下柜
        bool hasTopCabinet;     //是否有台上柜
        #endregion

        #region 获取客户端传入的参数
        /// <summary>
        /// The first point parsed from DwgSize fills DwgX and DwgY, and the second fills RemarkX
        /// and RemarkY; a missing point leaves the earlier values as they were. DrawCabinetTable
        /// uses RemarkX and RemarkY to leave room for the remark box. Content must be XML text,
        /// because XElement.Parse throws on anything else.
        /// </summary>
        public string ParseToCAD(string Content, string Address, string AuthCode,string DwgSize)
        {
            #region 工艺图打印参数
            IList<Point2d> vertex = CommOutput.ParsePoint(DwgSize, 1);
            if (vertex.Count > 0)
            {
                DwgX = vertex[0].X;
                DwgY = vertex[0].Y;
            }
            if (vertex.Count > 1)
            {
                RemarkX = vertex[1].X;
                RemarkY = vertex[1].Y;
            }
            #endregion

            CommOutput.m_Id = 0;
            XElement _content = XElement.Parse(Content);

            CommMaterial.SetMaterialList(_content, Address, AuthCode);

            if (parseXML2 == null)
            {
                parseXML2 = new ParseXML2();
            }
            // Reread on every call; DrawCabinetTable takes RemarkPos and NoFontSize from it.
            this.cw_param = CWParam.ReadXML();
            //解析数据
            prj = new ProjectV2();
            // Order matters: FormatAngle works on the parts, lines, tables and rooms that Parse
            // fills and ParsePrj converts, so it must run after both.
            parseXML2.Parse(_content, prj);
            //转换
            ParseProject.ParsePrj(prj);
            FormatAngle();

            xe_out = new XElement("CADOutput");

            CreateCabinetPlaneCAD();


            String output = xe_out.ToString();

            return output;
        }
        #endregion

        //旋转图纸至正确的角度
        private void FormatAngle()
        {
            // If any part's rotateZ lies within 5 degrees of zero, nothing is turned. Otherwise
            // dangle is 180 when a part lies within 5 degrees of 180; failing that, it is the
            // rotateZ closest to zero. Everything is then turned by -dangle so it stays aligned.
            // For example, parts at 90 and 270 give dangle 90, and they end at 0 and 180.
            bool find = false;
            #region 查找主柜
            foreach (Part p in prj.parts)
            {
                if (Math.Abs(p.rotateZ) < 5)
                {
                    find = true;
                    break;
                }
            }
            #endregion
            if (!find)
            {
                #region 查找角度为180的主柜
                // 400 starts above any angle between -360 and 360, so the first part compared in
                // the fallback loop replaces it.
                double dangle = 400;
                foreach (Part p in prj.parts)
                {
                    if (Math.Abs(p.rotateZ - 180) < 5)
                    {
                        find = true;
                        dangle = 180;
                        break;
                    }
                }
                if (!find)
                {
                    foreach (Part p in prj.parts)
                    {
                        // Compares magnitudes but keeps the signed value. Parts at -30 and 90 give
                        // dangle -30, and the turn by +30 brings that part to 0.
                        if (Math.Abs(p.rotateZ) < Math.Abs(dangle))
                        {
                            dangle = p.rotateZ;
                        }
                    }
                }
                #endregion
                #region 转正
                //主柜
                foreach (Part p in prj.parts)
                {
                    Point3d tmppt = new Point3d(p.posX, p.posY, 0);
                    // Degrees are converted to radians for MathFunc, and the part's position is
                    // turned about Point3d.Origin.
                    tmppt = MathFunc.GetRotatePoint(Point3d.Origin, tmppt, -dangle * Math.PI / 180);
                    p.posX = tmppt.X;
                    p.posY = tmppt.Y;
                    p.rotateZ -= dangle;
                    // Wraps the rotation back into 0..360 after the subtraction; only one wrap is
                    // applied. A part at 90 turned by 180 gives -90, which is stored as 270.
                    if (p.rotateZ < 0)
                    {
                        p.rotateZ += 360;
                    }
                    else if (p.rotateZ >= 360)
                    {
                        p.rotateZ -= 360;
                    }
                }
                //小部件
                int j, k;
                j = 0;
                k = 0;
                foreach (LineData line in prj.lines)
                {
                    for (j = 0; j < line.paths.Count; j++)
                    {
                        for (k = 0; k < line.paths[j].pts.Count; k++)
                        {
                            // Each stored point is replaced by the result of MathFunc.RotatePoint,
                            // using the same -dangle as the parts.
                            line.paths[j].pts[k] = MathFunc.RotatePoint(line.paths[j].pts[k], -dangle * Math.PI / 180);
                        }
                    }

                    for (j = 0; j < line.profile.Count; j++)
                    {
                        line.profile[j] = MathFunc.RotatePoint(line.profile[j], -dangle * Math.PI / 180);
                    }
                }
                // Table holes, front and back paths, and all three profiles are turned as well,
                // because DrawCabinetTable later measures and draws them.
                foreach (Table table in prj.tables)
                {
                    foreach (Path hole in table.holes)
                    {
                        for (k = 0; k < hole.pts.Count; k++)
                        {
                            hole.pts[k] = MathFunc.RotatePoint(hole.pts[k], -dangle * Math.PI / 180);
                        }
                    }
                    foreach (Path hole in table.FrontPaths)
                    {
                        for (k = 0; k < hole.pts.Count; k++)
                        {
                            hole.pts[k] = MathFunc.RotatePoint(hole.pts[k], -dangle * Math.PI / 180);
                        }
                    }
                    foreach (Path hole in table.BackPaths)
                    {
                        for (k = 0; k < hole.pts.Count; k++)
                        {
                            hole.pts[k] = MathFunc.RotatePoint(hole.pts[k], -dangle * Math.PI / 180);
                        }
                    }

                    for (k = 0; k < table.profile.Count; k++)
                    {
                        table.profile[k] = MathFunc.RotatePoint(table.profile[k], -dangle * Math.PI / 180);
                    }
                    for (k = 0; k < table.frontProfile.Count; k++)
                    {
                        table.frontProfile[k] = MathFunc.RotatePoint(table.frontProfile[k], -dangle * Math.PI / 180);
                    }
                    for (k = 0; k < table.backProfile.Count; k++)
                    {
                        table.backProfile[k] = MathFunc.RotatePoint(table.backProfile[k], -dangle * Math.PI / 180);
                    }
                }

                foreach (Room room in prj.rooms)
                {
                    for (k = 0; k < room.InnerPointsList.Count; k++)
                    {
                        room.InnerPointsList[k] = MathFunc.RotatePoint(room.InnerPointsList[k], -dangle * Math.PI / 180);
                    }
                }
                #endregion
            }

        }
       
        /// <summary>
        /// Each frame starts m_dPlaneWidth plus dwg_space to the right of the previous one,
        /// beginning at X = 0. With a width of 4000 and a space of 500, frames start at 0, 4500,
        /// 9000 and so on. Groups of lines then go in a second row below the first.
        /// </summary>
        private void CreateCabinetPlaneCAD()
        {
            StartPoint.X = 0;
            // Cleared before CreateCabinetPlane runs, so angles left from an earlier call are not
            // drawn again. The loop below reads whatever the list holds once CreateCabinetPlane
            // returns.
            m_AngleList.Clear();
            CalcCabinetSize();
            InsertCabinetFrame();
            CreateCabinetPlane();
            if (hasBottomCabinet && hasTopCabinet) //绘制台上台面布置
            {
                // This frame only gets InsertCabinetFrame; this method does no other drawing for
                // it.
                StartPoint.X = StartPoint.X + (m_dPlaneWidth) + dwg_space;
                InsertCabinetFrame();
            }

            int i;
            for (i = 0; i < m_AngleList.Count; i++)//绘制转向立面布置
            {
                double angle = m_AngleList[i];
                StartPoint.X = StartPoint.X + (m_dPlaneWidth) + dwg_space;
                InsertCabinetFrame();
                DrawCabinetVerPlane(angle);
            }

            int index = 0;
            if (prj.tables.Count > 0)//增加台面DXF图
            {
                foreach (Table t in prj.tables)
                {
                    StartPoint.X = StartPoint.X + (m_dPlaneWidth) + dwg_space;
                    InsertCabinetFrame();
                    // index counts tables from 0 in prj.tables order and is passed to
                    // DrawCabinetTable along with the table.
                    DrawCabinetTable(t, index);
                    index++;
                }
            }

            if (prj.lines.Count > 0)
            {
                int i_line = 0;
                Dictionary<string, List<LineData>> linelist = new Dictionary<string, List<LineData>>();
                // Groups clones of the lines by oldType, keeping input order within each group;
                // lines with equal oldType share one list.
                foreach (LineData linedata in prj.lines)
                {
                    List<LineData> datas = null;
                    if (linelist == null || (linelist.Keys.Contains(linedata.oldType) == false))
                    {
                        datas = new List<LineData>();
                        datas.Add(linedata.Clone());
                        linelist.Add(linedata.oldType, datas);
                        continue;
                    }
                    if (linelist.Keys.Contains(linedata.oldType))
                    {
                        linelist[linedata.oldType].Add(linedata.Clone());
                        continue;
                    }
                }//将每个线体走线规格存放在字典里

                foreach (KeyValuePair<string, List<LineData>> kvp in linelist)
                {
                    // CreateLinePlane runs before StartPoint moves for this group, and it receives
                    // i_line. The frame then goes in a row below the first, at X = (m_dPlaneWidth
                    // + dwg_space) × i_line and Y = -m_dPlaneHeight - dwg_space. With width 4000,
                    // height 3000 and space 500, group 1 sits at (4500, -3500).
                    this.CreateLinePlane(i_line, kvp);
                    StartPoint.X = (m_dPlaneWidth + dwg_space) * i_line;
                    StartPoint.Y = -m_dPlaneHeight - dwg_space;
                    InsertCabinetFrame();
                    i_line++;
                }


            }//增加生产线DXF图
        }

        //绘制台上台下台面布置图
        private void DrawCabinetTable(Table tb, int index)
        {

            // Draws one table in the current frame: outline, holes with size labels, water lines
            // and their legend, radius labels, and chained dimensions on all four sides. The
            // table's points are moved in place so the lower-left corner of its bounding box sits
            // at (startx, starty), centred across the frame width.
            double startx = 0;
            double starty = StartPoint.Y + this.dwg_starty;
            // Remark space: in cases 0 and 1, a box narrower than it is tall (RemarkX < RemarkY)
            // reserves its width. In cases 1 and 3, a box at least as wide as it is tall raises
            // starty by RemarkY. Case 2, and any other value, reserves nothing.
            switch (cw_param.RemarkPos)	//说明位置,0在左上，1在右上角，2左下，3在右下
            {
                case 0://左上
                    if (RemarkX < RemarkY)
                    {
                        startx += RemarkX;
                    }
                    break;
                case 1://右上
                    if (RemarkX < RemarkY)
                    {
                        startx += RemarkX;
                    }
                    else
                    {
                        starty += RemarkY;
                    }
                    break;
                case 3://右下
                    if (RemarkX >= RemarkY)
                    {
                        starty += RemarkY;
                    }
                    break;
            }

            int i = 0;
            IList<Point2d> pts_minmax = MathFunc.GetPointsMinMax(tb.profile);
            // The reserved width only shrinks the gap that is split between both sides; startx is
            // then rebuilt from StartPoint.X. A frame 4000 wide, a table 2000 wide and a remark
            // 400 wide give x_space = (4000 - 2000 - 400) / 2 = 800.
            double x_space = this.m_dPlaneWidth - (pts_minmax[1].X - pts_minmax[0].X) - startx;
            x_space = x_space / 2;

            startx = this.StartPoint.X + x_space;

            //移动坐标，左下角为（0，0）
            //profile
            i = 0;
            // Points are changed in place: the profile, holes, and front and back paths move,
            // while frontProfile and backProfile are left as they are. After this, prj's table
            // holds drawing coordinates.
            for (i = 0; i < tb.profile.Count; i++)
            {
                tb.profile[i].X = tb.profile[i].X - pts_minmax[0].X + startx;
                tb.profile[i].Y = tb.profile[i].Y - pts_minmax[0].Y + starty;
            }
            //holes
            foreach (Path p in tb.holes)
            {
                i = 0;
                for (i = 0; i < p.pts.Count; i++)
                {
                    p.pts[i].X = p.pts[i].X - pts_minmax[0].X + startx;
                    p.pts[i].Y = p.pts[i].Y - pts_minmax[0].Y + starty;
                }
            }
            //frontHoles
            foreach (Path p in tb.FrontPaths)
            {
                i = 0;
                for (i = 0; i < p.pts.Count; i++)
                {
                    p.pts[i].X = p.pts[i].X - pts_minmax[0].X + startx;
                    p.pts[i].Y = p.pts[i].Y - pts_minmax[0].Y + starty;
                }
            }
            //backHoles
            foreach (Path p in tb.BackPaths)
            {
                i = 0;
                for (i = 0; i < p.pts.Count; i++)
                {
                    p.pts[i].X = p.pts[i].X - pts_minmax[0].X + startx;
                    p.pts[i].Y = p.pts[i].Y - pts_minmax[0].Y + starty;
                }
            }

            // Bounding box of the moved outline, used for the overall dimensions and to place the
            // legend.
            double minX = startx;
            double minY = starty;
            double maxX = startx + pts_minmax[1].X - pts_minmax[0].X;
            double maxY = starty + pts_minmax[1].Y - pts_minmax[0].Y;

            #region 准备标注线
            List<DimLevelDef> horDefsUp = new List<DimLevelDef>();
            List<DimLevelDef> horDefsDown = new List<DimLevelDef>();
            List<DimLevelDef> verDefsL = new List<DimLevelDef>();
            List<DimLevelDef> verDefsR = new List<DimLevelDef>();

            // Step between dimension levels; it is also the offset passed to AddRadialDim.
            double yWidth = 150;
            #endregion

            #region 绘制台面
            IList<Point2d> _profile = new List<Point2d>();
            _profile.Clear();
            foreach (Point2d pt in tb.profile)
            {
                _profile.Add(new Point2d(pt.X, pt.Y));
            }
            CommOutput.AddPolyline(
            xe_out,
            CommOutput.ToPoint2dListStr(_profile), //参数Point3D转化为字符串类型
            true, //是否闭合
            false, //是否空心
            "",
            0,
            CommOutput.ToPoint3dStr(0, 0, 0),
            "台面","类型", "", "LV-2D");
            #endregion

            #region 绘制开孔
            //获取圆弧端点
            IList<Point2d> pts_arc = new List<Point2d>();
            int next;
            int prev;
            i = 0;
            // A vertex counts as a right-angle corner when MathFunc.ThreeDegreeAngle, taken for
            // the vertex and its neighbours next and prev, is within 5 degrees of 90. The indices
            // wrap at both ends of the profile.
            for (i = 0; i < tb.profile.Count; i++)
            {
                next = i + 1;
                if (next == tb.profile.Count)
                {
                    next = 0;
                }
                prev = i - 1;
                if (prev < 0)
                {
                    prev = tb.profile.Count - 1;
                }
                if (Math.Abs(MathFunc.ThreeDegreeAngle(tb.profile[i], tb.profile[next], tb.profile[prev]) - 90)
                    < 5)
                {
                    pts_arc.Add(tb.profile[i]);
                }
            }

            #region 记录R节点
            List<List<Point2d>> lineList = new List<List<Point2d>>();
            List<Point2d> singleRLine = new List<Point2d>();


            i = 0;
            // Vertices more than 5 degrees off 90 are taken as arc points and gathered in fours,
            // in profile order. Each time a fourth point is added, the group is closed and a new
            // one is started, so eight arc points on one fillet give two groups.
            for (i = 0; i < tb.profile.Count; i++)
            {
                next = i + 1;
                if (next == tb.profile.Count)
                {
                    next = 0;
                }
                prev = i - 1;
                if (prev < 0)
                {
                    prev = tb.profile.Count - 1;
                }
                if (Math.Abs(MathFunc.ThreeDegreeAngle(tb.profile[i], tb.profile[next], tb.profile[prev]) - 90) > 5)
                {
                    singleRLine.Add(tb.profile[i]);

                    if (singleRLine.Count > 3)
                    {
                        lineList.Add(singleRLine);
                        singleRLine = new List<Point2d>();
                    }

                }

            }

            if (singleRLine.Count > 3)
            {
                lineList.Add(singleRLine);
            }
            #endregion
            //画开孔
            double width;
            double height;
            Point2d mpt;
            foreach (Path path in tb.holes)
            {
                _profile.Clear();
                foreach (Point2d pt in path.pts)
                {
                    _profile.Add(new Point2d(pt.X, pt.Y));
                }
                CommOutput.AddPolyline(
                xe_out,
                CommOutput.ToPoint2dListStr(_profile), //参数Point3D转化为字符串类型
                true, //是否闭合
                false, //是否实心
                "",
                0,
                CommOutput.ToPoint3dStr(0, 0, 0),
                "开孔",
                 "类型", "0,255,255","LV-2D");

                // pts_minmax now holds the hole's bounds rather than the table's; it is set again
                // from tb.profile before the dimension step.
                pts_minmax = MathFunc.GetPointsMinMax(_profile);
                width = pts_minmax[1].X - pts_minmax[0].X;
                height = pts_minmax[1].Y - pts_minmax[0].Y;
                mpt = new Point2d((pts_minmax[0].X + pts_minmax[1].X) / 2, (pts_minmax[0].Y + pts_minmax[1].Y) / 2);
                // The label is width x height, rounded to whole units and placed at the centre of
                // the hole's bounding box; for example, 500.4 by 399.6 reads 500x400.
                CommOutput.AddTextC(xe_out, Math.Round(width, 0) + "x" + Math.Round(height, 0), CommOutput.ToPoint3dStr(mpt), "", cw_param.NoFontSize, 0, "", "", "", "", "LV-2D");

                Point2d minpt = pts_arc[0];
                double len = mpt.GetDistanceTo(minpt);
                double temp;
                for (i = 0; i < pts_arc.Count; i++)
                {
                    temp = mpt.GetDistanceTo(pts_arc[i]);
                    if (temp < len)
                    {
                        len = temp;
                        minpt = pts_arc[i];
                    }
                }





            }
            #endregion

            #region 绘制挡水线
            // Water lines are drawn only when frontProfile has at least three points. Its lowest
            // and highest X (as rotated in FormatAngle, without the shift above) go to
            // MathFunc.GetProfileEx along with each front path and the moved outline. A bound of
            // exactly 0 draws nothing for that side.
            if (tb.frontProfile.Count > 2)
            {
                pts_minmax = MathFunc.GetPointsMinMax(tb.frontProfile);
                foreach (Path path in tb.FrontPaths)
                {
                    if (pts_minmax[0].X != 0)
                    {
                        IList<Point2d> _waterline = MathFunc.GetProfileEx(path.pts, tb.profile, pts_minmax[0].X);
                        _profile.Clear();
                        foreach (Point2d pt in _waterline)
                        {
                            _profile.Add(new Point2d(pt.X, pt.Y));
                        }
                        CommOutput.AddPolyline(
                            xe_out,
                            CommOutput.ToPoint2dListStr(_profile), //参数Point3D转化为字符串类型
                            false, //是否闭合
                            false, //是否实心
                            "",
                            0,
                            CommOutput.ToPoint3dStr(0, 0, 0),
                            "前挡水", "类型", "0,255,255", "LV-2D");
                    }
                    if (pts_minmax[1].X != 0)
                    {
                        IList<Point2d> _waterline = MathFunc.GetProfileEx(path.pts, tb.profile, pts_minmax[1].X);
                        _profile.Clear();
                        foreach (Point2d pt in _waterline)
                        {
                            _profile.Add(new Point2d(pt.X, pt.Y));
                        }
                        CommOutput.AddPolyline(
                            xe_out,
                            CommOutput.ToPoint2dListStr(_profile), //参数Point3D转化为字符串类型
                            false, //是否闭合
                            false, //是否实心
                            "",
                            0,
                            CommOutput.ToPoint3dStr(0, 0, 0),
                            "前挡水",
                            "类型", "0,255,255", "LV-2D");
                    }
                }
            }

            // Same steps for the back side, using backProfile and BackPaths.
            if (tb.backProfile.Count > 2)
            {
                pts_minmax = MathFunc.GetPointsMinMax(tb.backProfile);
                foreach (Path path in tb.BackPaths)
                {
                    if (pts_minmax[0].X != 0)
                    {
                        IList<Point2d> _waterline = MathFunc.GetProfileEx(path.pts, tb.profile, pts_minmax[0].X);
                        _profile.Clear();
                        foreach (Point2d pt in _waterline)
                        {
                            _profile.Add(new Point2d(pt.X, pt.Y));
                        }
                        CommOutput.AddPolyline(
                            xe_out,
                            CommOutput.ToPoint2dListStr(_profile), //参数Point3D转化为字符串类型
                            false, //是否闭合
                            false, //是否实心
                            "",
                            0,
                            CommOutput.ToPoint3dStr(0, 0, 0),
                            "前挡水",
                            "类型", "0,255,255", "LV-2D");
                    }
                    if (pts_minmax[1].X != 0)
                    {
                        IList<Point2d> _waterline = MathFunc.GetProfileEx(path.pts, tb.profile, pts_minmax[1].X);
                        _profile.Clear();
                        foreach (Point2d pt in _waterline)
                        {
                            _profile.Add(new Point2d(pt.X, pt.Y));
                        }
                        CommOutput.AddPolyline(
                            xe_out,
                            CommOutput.ToPoint2dListStr(_profile), //参数Point3D转化为字符串类型
                            false, //是否闭合
                            false, //是否实心
                            "",
                            0,
                            CommOutput.ToPoint3dStr(0, 0, 0),
                            "挡水",
                             "类型", "0,255,255", "LV-2D");
                    }
                }
            }


            #region 绘制挡水标注
            double _yspace = 800;
            double _startX = 0, _startY = 0;
            _startX = maxX + _yspace;
            _startY = minY;
            CommOutput.AddLine(
                xe_out,
                CommOutput.ToPoint2dStr(_startX, _startY + 300),
                CommOutput.ToPoint2dStr(_startX + 300, _startY + 300),
                0,
                "",
                "",
                "",
                "0,255,255","LV-2D");
            CommOutput.AddText(
                xe_out,//父节点
                "挡水",    //文字内容
                CommOutput.ToPoint2dStr(_startX + 400, _startY + 300),    //文字位置
                "",         //图层名称
                cw_param.NoFontSize,          //文字大小
                0,    //文字倾斜角度
                "",         //文件内容包含的编码
               "",  //图层颜色
                "",         //线宽
                "0,255,255","LV-2D"
                );
            #endregion
            #endregion


            #region 标注
            DimLevelDef dimdef;
            Point3d tmpstart = Point3d.Origin;

            //minx
            dimdef = new DimLevelDef(
                    new Point3d(minX, minY, 0),
                    new Point3d(minX, maxY, 0),
                    maxY - minY, 1, false);
            // The overall height on the left and the overall width on top go into their lists
            // first, ahead of the chained pieces.
            dimdef.AddListEx(verDefsL);

            //maxy
            dimdef = new DimLevelDef(
                    new Point3d(minX, maxY, 0),
                    new Point3d(maxX, maxY, 0),
                    maxY - minY, 1, true);
            dimdef.AddListEx(horDefsUp);

            pts_minmax = MathFunc.GetPointsMinMax(tb.profile);
            // Holds the same point objects as the moved outline and holes, so the chained
            // dimensions run to hole edges as well as to outline corners.
            List<Point2d> _stPt = new List<Point2d>();
            foreach (Point2d pt in tb.profile)
            {
                _stPt.Add(pt);
            }
            foreach (Path p in tb.holes)
            {
                foreach (Point2d pt in p.pts)
                {
                    _stPt.Add(pt);
                }
            }

            // Points are sorted by Y. Those left of the outline's middle X feed the left chain,
            // and the rest feed the right chain.
            var sortX = from p in _stPt orderby p.Y select p;
            var sortX1 = from p in sortX where p.X < (pts_minmax[0].X + pts_minmax[1].X) / 2 select p;
            List<Point2d> _ptsline = sortX1.ToList();
            i = 0;

            // Walking from the end, a point is dropped when its Y is within 0.2 of the point
            // before it, leaving one point per level. Y values 0, 0.1, 600, 600.15 and 1200 become
            // 0, 600 and 1200.
            for (int j = _ptsline.Count - 1; j > 0; j--)
            {
                next = j - 1;
                if (Math.Abs(_ptsline[j].Y - _ptsline[next].Y) < 0.2)
                {
                    _ptsline.RemoveAt(j);
                }
            }

            // Each pair of neighbours becomes one chained dimension at minX, and one more spans
            // the first point to the last. With the values above, that gives 0-600, 600-1200 and
            // 0-1200.
            for (i = 1; i < _ptsline.Count; i++)
            {
                next = i - 1;
                dimdef = new DimLevelDef(new Point3d(minX, _ptsline[next].Y, 0), new Point3d(minX, _ptsline[i].Y, 0), 0, 0, false);
                dimdef.AddListEx(verDefsL);
            }
            dimdef = new DimLevelDef(new Point3d(minX, _ptsline[0].Y, 0), new Point3d(minX, _ptsline[_ptsline.Count - 1].Y, 0), 0, 0, false);
            dimdef.AddListEx(verDefsL);

            // The right half uses the same sorted points with X at or past the middle, chained at
            // maxX.
            var sortX2 = from p in sortX where p.X >= (pts_minmax[0].X + pts_minmax[1].X) / 2 select p;
            _ptsline = sortX2.ToList();
            i = 0;

            for (int j = _ptsline.Count - 1; j > 0; j--)
            {
                next = j - 1;
                if (Math.Abs(_ptsline[j].Y - _ptsline[next].Y) < 0.2)
                {
                    _ptsline.RemoveAt(j);
                }
            }

            for (i = 1; i < _ptsline.Count; i++)
            {
                next = i - 1;
                dimdef = new DimLevelDef(new Point3d(maxX, _ptsline[next].Y, 0), new Point3d(maxX, _ptsline[i].Y, 0), 0, 0, false);
                dimdef.AddListEx(verDefsR);
            }
            dimdef = new DimLevelDef(new Point3d(maxX, _ptsline[0].Y, 0), new Point3d(maxX, _ptsline[_ptsline.Count - 1].Y, 0), 0, 0, false);
            dimdef.AddListEx(verDefsR);

            //miny不垂直轮廓
            var sortY3 = from p in _stPt orderby p.X select p;
            var sortY4 = from p in sortY3 where p.Y < (pts_minmax[0].Y + pts_minmax[1].Y) / 2 select p;
            _ptsline = sortY4.ToList();
            i = 0;
            for (int j = _ptsline.Count - 1; j > 0; j--)
            {
                next = j - 1;
                if (Math.Abs(_ptsline[j].X - _ptsline[next].X) < 0.2)
                {
                    _ptsline.RemoveAt(j);
                }
            }
            for (i = 1; i < _ptsline.Count; i++)
            {
                next = i - 1;
                dimdef = new DimLevelDef(new Point3d(_ptsline[next].X, minY, 0), new Point3d(_ptsline[i].X, minY, 0), 0, 0, true);
                dimdef.AddListEx(horDefsDown);
            }
            dimdef = new DimLevelDef(new Point3d(_ptsline[0].X, minY, 0), new Point3d(_ptsline[_ptsline.Count - 1].X, minY, 0), 0, 0, true);
            dimdef.AddListEx(horDefsDown);

            //maxy不垂直轮廓
            var sortY5 = from p in _stPt orderby p.X select p;
            var sortY6 = from p in sortY5 where p.Y >= (pts_minmax[0].Y + pts_minmax[1].Y) / 2 select p;
            _ptsline = sortY6.ToList();
            i = 0;
            for (int j = _ptsline.Count - 1; j > 0; j--)
            {
                next = j - 1;
                if (Math.Abs(_ptsline[j].X - _ptsline[next].X) < 0.2)
                {
                    _ptsline.RemoveAt(j);
                }
            }
            for (i = 1; i < _ptsline.Count; i++)
            {
                next = i - 1;
                dimdef = new DimLevelDef(new Point3d(_ptsline[next].X, maxY, 0), new Point3d(_ptsline[i].X, maxY, 0), 0, 0, true);
                dimdef.AddListEx(horDefsUp);
            }
            dimdef = new DimLevelDef(new Point3d(_ptsline[0].X, maxY, 0), new Point3d(_ptsline[_ptsline.Count - 1].X, maxY, 0), 0, 0, true);
            dimdef.AddListEx(horDefsUp);

            //标注R
            yWidth = 150;
            if (lineList.Count > 0)//R标注
            {
                foreach (var ptList in lineList)
                {
                    // The centre comes from the first, second and fourth points of the group. The
                    // radius is the distance from the centre to the first point, and the label
                    // points at the middle point (index 2 of 4). The radius is rounded, so 49.7
                    // shows as R50.
                    Point2d cen = MathFunc.ArcCenter(ptList[0], ptList[1], ptList[3]);
                    int mid = ptList.Count / 2;
                    double r = cen.GetDistanceTo(ptList[0]);

                    CommOutput.AddRadialDim(xe_out, "R" + Math.Round(r, 0), CommOutput.ToPoint2dStr(cen), //半径原点坐标
                        CommOutput.ToPoint2dStr(ptList[mid]), //半径结束坐标
                        yWidth, //标注位置距离半径线的距离 
                        "syrenor-c",//标注样式
                        0,//标注的旋转角度
                         "", "", "", "0,0,255","LV-2D");
                }
            }
            double addWidth = 150;

            if (verDefsL.Count > 0)
            {
                // Levels come from DimLevelDef.SetDimLevel, and each level pushes the line a
                // further yWidth out. Left dimensions sit at X - 150 - 150 × Level, so level 2
                // sits 450 to the left of its start point.
                DimLevelDef.SetDimLevel(verDefsL);
                foreach (DimLevelDef d in verDefsL)
                {
                    tmpstart = new Point3d(d.StartPoint.X - addWidth - yWidth * d.Level, d.StartPoint.Y, 0);

                    CommOutput.AddDim(xe_out,  ///父结点
                            Math.Round(d.Length, 0) + "",  //标注文字内容，若为null则以实际数值为标注内容，编辑可更改
                            CommOutput.ToPoint3dStr(d.StartPoint),  //起点
                            CommOutput.ToPoint3dStr(d.EndPoint), //终点
                            CommOutput.ToPoint3dStr(tmpstart),//标注线位置点
			                "syrenor-c",//标注样式
			                0,	  //标注文字旋转角度 水平 0 垂直 90 ，文字可编辑改正
                            "",     //标注文字的编码方式 若为 "UTF-8" 则能正常显示中文   若为"" 则不影响图纸内容
                            "",       //图层名称
                            "", //标注线颜色
                            "0,0,255","LV-2D"
                            );
                }
            }


            if (verDefsR.Count > 0)
            {
                // The right side mirrors the left, adding the offset instead of subtracting it.
                DimLevelDef.SetDimLevel(verDefsR);
                foreach (DimLevelDef d in verDefsR)
                {
                    tmpstart = new Point3d(d.StartPoint.X + addWidth + yWidth * d.Level, d.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out,  ///父结点
                            Math.Round(d.Length, 0) + "",  //标注文字内容，若为null则以实际数值为标注内容，编辑可更改
                            CommOutput.ToPoint3dStr(d.StartPoint),  //起点
                            CommOutput.ToPoint3dStr(d.EndPoint), //终点
                            CommOutput.ToPoint3dStr(tmpstart),//标注线位置点
			                "syrenor-c",//标注样式
			                0,	  //标注文字旋转角度 水平 0 垂直 90 ，文字可编辑改正
                            "",     //标注文字的编码方式 若为 "UTF-8" 则能正常显示中文   若为"" 则不影响图纸内容
                            "",       //图层名称
                            "", //标注线颜色
                            "0,0,255","LV-2D"
                            );
                }
            }
            addWidth = 150;
            if (horDefsUp.Count > 0)
            {
                // Top and bottom use the same spacing along Y: the top adds the offset and the
                // bottom subtracts it.
                DimLevelDef.SetDimLevel(horDefsUp);
                foreach (DimLevelDef d in horDefsUp)
                {
                    tmpstart = new Point3d(d.StartPoint.X, d.StartPoint.Y + addWidth + yWidth * d.Level, 0);
                    CommOutput.AddDim(xe_out,  ///父结点
                            Math.Round(d.Length, 0) + "",  //标注文字内容，若为null则以实际数值为标注内容，编辑可更改
                            CommOutput.ToPoint3dStr(d.StartPoint),  //起点
                            CommOutput.ToPoint3dStr(d.EndPoint), //终点
                            CommOutput.ToPoint3dStr(tmpstart),//标注线位置点
			                "syrenor-c",//标注样式
			                0,	  //标注文字旋转角度 水平 0 垂直 90 ，文字可编辑改正
                            "",     //标注文字的编码方式 若为 "UTF-8" 则能正常显示中文   若为"" 则不影响图纸内容
                            "",       //图层名称
                            "", //标注线颜色
                            "0,0,255","LV-2D"
                            );
                }
            }
            if (horDefsDown.Count > 0)
            {
                DimLevelDef.SetDimLevel(horDefsDown);
                foreach (DimLevelDef d in horDefsDown)
                {
                    tmpstart = new Point3d(d.StartPoint.X, d.StartPoint.Y - addWidth - yWidth * d.Level, 0);
                    CommOutput.AddDim(xe_out,  ///父结点
                            Math.Round(d.Length, 0) + "",  //标注文字内容，若为null则以实际数值为标注内容，编辑可更改
                            CommOutput.ToPoint3dStr(d.StartPoint),  //起点
                            CommOutput.ToPoint3dStr(d.EndPoint), //终点
                            CommOutput.ToPoint3dStr(tmpstart),//标注线位置点
			                "syrenor-c",//标注样式
			                0,	  //标注文字旋转角度 水平 0 垂直 90 ，文字可编辑改正
                            "",     //标注文字的编码方式 若为 "UTF-8" 则能正常显示中文   若为"" 则不影响图纸内容
                            "",       //图层名称
                            "", //标注线颜色
                            "0,0,255","LV-2D"
                            );

                }
            }

            #endregion
        }

        /// <summary>
        /// Ascending comparers on X and on Y, in the shape List&lt;Point2d&gt;.Sort accepts.
        /// </summary>
        int SortX(Point2d p1, Point2d p2)
        {
            return p1.X.CompareTo(p2.X);
        }

        int SortY(Point2d p1, Point2d p2)
        {
            return p1.Y.CompareTo(p2.Y);
        }

    }
}
