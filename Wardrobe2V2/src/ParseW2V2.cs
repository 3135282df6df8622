/*
 * Converts a wardrobe design given as XML into CAD drawing instructions, which it collects under
 * an XElement named CADOutput. ParseToCAD parses the input into a ProjectV2, lifts high units out
 * of their frames, and rotates the whole project so a common orientation lies near zero.
 * CreateWardrobePlaneCAD then works through the rooms: InitParam finds each room's main angle,
 * angle list and door parts, and CalcW2PlaneLW measures each room's views and sizes one shared
 * drawing frame. Each room is then drawn into its own frame along X, and the 3D layout follows.
 * Rooms share state through fields and through lists keyed by room uid, so InitParam must run
 * before CalcW2PlaneLW, and both must run before the drawing loop.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PlaneComm;
using TorlaVel;
using CommModel;
using Comm;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// Root of the output. It is recreated on every ParseToCAD call and filled by the drawing
        /// steps before being serialized.
        /// </summary>
        private XElement xe_out;
        /// <summary>
        /// Created on the first call and reused across later calls, unlike prj, which is replaced
        /// each time.
        /// </summary>
        private ParseXML2 parseXML2;
        /// <summary>
        /// Project for the current call. MoveTopWardrobeOutFrame and FormatAngle change it in
        /// place, while InitParam and CalcW2PlaneLW work on clones so their trial rotations leave
        /// it as it is.
        /// </summary>
        private ProjectV2 prj;
        private double m_dStartX;             //图形的起始位置，由2块并延时连接图形确定，以得到尺寸ID
        private double m_dOldStartX;        //用于再次重置图形的起始位置
        private double m_dSlidingDoorStartX;
        //行业参数
        private double m_dMainAngle;
        /// <summary>
        /// Set by InitParam when any part of the room is turned more than 2 degrees from zero; only
        /// then are further angles collected.
        /// </summary>
        private bool m_bOtherAngle;
        /// <summary>
        /// After CalcW2PlaneLW, the width of the drawing frame shared by all rooms, already
        /// stretched to the CAD frame's aspect ratio.
        /// </summary>
        private double m_dVerPlaneWidth;
        /// <summary>
        /// After CalcW2PlaneLW, the shared frame height: plan size plus elevation height plus any
        /// remark height, then fitted to the CAD frame's aspect ratio.
        /// </summary>
        private double m_dPlaneHeight;
        private double m_dVerPlaneHeight;	//高衣柜高度（2000–0）
        /// <summary>
        /// Plan view size, raised to at least the elevation height of the same room.
        /// </summary>
        private double m_dBottomPlaneWidth;
        private double m_dBottomPlaneHeight;  //矮衣柜高度（0–隔板上面）//重要！！
        private int maxBottomNum;		//最人能放置矮体柜数
        private int maxTopNum;               //最多能放置顶柜数

        /// <summary>
        /// Set per room from hasTopWardrobeList, which CalcW2PlaneLW fills by comparing each part's
        /// posZ with topHeight.
        /// </summary>
        private bool hasTopWardrobe;        //是否有顶柜
        private bool hasBottomWardrobe;        //是否有底柜

        /// <summary>
        /// Room currently being processed. The loops reassign it per room, and the part filters
        /// treat null as matching every part.
        /// </summary>
        private Room curRoom;              //cad绘制的房间

        /// <summary>
        /// Runs the whole conversion and returns the CADOutput XML as a string. DwgSize is parsed
        /// into points: the first gives the CAD frame size (DwgX, DwgY) and the second the remark
        /// box size (RemarkX, RemarkY); a missing point leaves those fields unchanged. The steps
        /// must run in this order, since the frame-lifting and angle passes reshape prj before any
        /// room is measured or drawn.
        /// </summary>
        public string ParseToCAD(string Content, string Address, string AuthCode, string DwgSize)
        {
            IList<Point2d> pts = CommOutput.ParsePoint(DwgSize, 1);
            if (pts.Count > 0)
            {
                this.DwgX = pts[0].X;
                this.DwgY = pts[0].Y;
            }
            if (pts.Count > 1)
            {
                this.RemarkX = pts[1].X;
                this.RemarkY = pts[1].Y;
            }
            cw_param = CWParam.ReadXML(); //获取是否求矮体柜的最大数值
            CommOutput.m_Id = 0;
            XElement xe_in = XElement.Parse(Content);         // 解析输入
            // The material list is loaded from the parsed input before drawing, because
            // CreateLinesDetail later looks up names through CommMaterial.GetMaterialById.
            CommMaterial.SetMaterialList(xe_in, Address, AuthCode);
            
            if (parseXML2 == null)
            {
                parseXML2 = new ParseXML2();
            }
            prj = new ProjectV2();
            parseXML2.Parse(xe_in, prj);
            ParseProject.ParsePrj(prj);
            // Must come before FormatAngle so that the lifted units are rotated together with the
            // other top-level parts.
            MoveTopWardrobeOutFrame(prj);
            FormatAngle();

            xe_out = new XElement("CADOutput");           // 输出
            CreateWardrobePlaneCAD();

            return xe_out.ToString();
        }

        /// <summary>
        /// Lifts every unit whose posZ is above topHeight out of its frame into prj.parts and
        /// converts its pose to project values. The frame-local XY is rotated by the frame's
        /// rotateZ about the origin and offset by the frame position, Z is offset by the frame's
        /// posZ, and each rotation becomes the normalized sum of the unit and frame angles. The
        /// clone keeps the frame in oldParent and takes the frame's RoomUID. Both loops run
        /// backwards, so removals do not skip children and appended copies are never revisited as
        /// frames.
        /// </summary>
        private void MoveTopWardrobeOutFrame(ProjectV2 prj) //用来在框外部画顶柜2D视图
        {
            for (int i = prj.parts.Count - 1; i >= 0; i--)
            {
                if (prj.parts[i].type == "frame")
                {
                    Part pf = prj.parts[i];
                    for (int j = pf.parts.Count - 1; j >= 0; j--)
                    {
                        Part pu = pf.parts[j];
                        if (pu.type == "unit" && pu.posZ > topHeight)
                        {
                            Point3d pt = new Point3d(pu.posX, pu.posY, 0);
                            pt = MathFunc.GetRotatePoint(Point3d.Origin, pt, pf.rotateZ * Math.PI / 180);
                            Part p = (Part)pu.Clone();
                            p.posX = pt.X + pf.posX;
                            p.posY = pt.Y + pf.posY;
                            p.posZ = p.posZ + pf.posZ;
                            p.rotateX = Comm.genfunc.CalcAngle(p.rotateX + pf.rotateX);
                            p.rotateY = Comm.genfunc.CalcAngle(p.rotateY + pf.rotateY);
                            p.rotateZ = Comm.genfunc.CalcAngle(p.rotateZ + pf.rotateZ);
                            p.parent = null;
                            p.oldParent = pf;
                            p.RoomUID = pf.RoomUID;
                            prj.parts.Add(p);
                            pf.parts.Remove(pu);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Turns the whole project so one orientation lands at zero, unless some part already lies
        /// within 5 degrees of zero. The angle removed is 180 if a part lies within 5 degrees of
        /// 180, otherwise the rotateZ with the smallest absolute value. Example: parts at 90 and
        /// 270 give an angle of 90, leaving them at 0 and 180. Part positions and every point of
        /// lines, tables and room outlines are rotated by the negated angle about the origin, so
        /// the geometry stays consistent.
        /// </summary>
        private void FormatAngle()   //这里给头部所有的原件一个默认角度
        {
            bool bfind = false;
            foreach (Part p in prj.parts)
            {
                if (Math.Abs(p.rotateZ) < 5)
                {
                    bfind = true;
                    break;
                }
            }
            if (!bfind)
            {
                // Starts above any real angle magnitude, so the first part compared in the
                // smallest-magnitude search replaces it.
                double angle = 400;
                foreach (Part p in prj.parts)
                {
                    if (Math.Abs(p.rotateZ - 180) < 5)
                    {
                        bfind = true;
                        angle = 180;
                        break;
                    }
                }
                if (!bfind)
                {
                    foreach (Part p in prj.parts)
                    {
                        if (Math.Abs(p.rotateZ) < Math.Abs(angle))
                        {
                            angle = p.rotateZ;
                        }
                    }
                }
                foreach (Part p in prj.parts)
                {
                    Point3d pt = new Point3d(p.posX, p.posY, 0);
                    pt = MathFunc.GetRotatePoint(Point3d.Origin, pt, -angle * Math.PI / 180);
                    p.posX = pt.X;
                    p.posY = pt.Y;
                    p.rotateZ = p.rotateZ - angle;
                    // A single wrap keeps rotateZ in [0, 360) for inputs that lie within one turn
                    // of that range.
                    if (p.rotateZ < 0)
                    {
                        p.rotateZ = p.rotateZ + 360;
                    }
                    else if (p.rotateZ >= 360)
                    {
                        p.rotateZ = p.rotateZ - 360;
                    }
                }
                // Lines, table outlines and room points get the same rotation as the parts;
                // otherwise they would no longer line up with them.
                int i = 0, j = 0;
                foreach (LineData ld in prj.lines)
                {
                    for (i = 0; i < ld.paths.Count; i++)
                    {
                        for (j = 0; j < ld.paths[i].pts.Count; j++)
                        {
                            ld.paths[i].pts[j] = MathFunc.RotatePoint(ld.paths[i].pts[j], -angle * Math.PI / 180);
                        }
                    }
                    for (i = 0; i < ld.profile.Count; i++)
                    {
                        ld.profile[i] = MathFunc.RotatePoint(ld.profile[i], -angle * Math.PI / 180);
                    }
                }
                foreach (Table tb in prj.tables)
                {
                    foreach (Path path in tb.holes)
                    {
                        for (j = 0; j < path.pts.Count; j++)
                        {
                            path.pts[j] = MathFunc.RotatePoint(path.pts[j], -angle * Math.PI / 180);
                        }
                    }
                    foreach (Path path in tb.FrontPaths)
                    {
                        for (j = 0; j < path.pts.Count; j++)
                        {
                            path.pts[j] = MathFunc.RotatePoint(path.pts[j], -angle * Math.PI / 180);
                        }
                    }
                    foreach (Path path in tb.BackPaths)
                    {
                        for (j = 0; j < path.pts.Count; j++)
                        {
                            path.pts[j] = MathFunc.RotatePoint(path.pts[j], -angle * Math.PI / 180);
                        }
                    }
                    for (j = 0; j < tb.profile.Count; j++)
                    {
                        tb.profile[j] = MathFunc.RotatePoint(tb.profile[j], -angle * Math.PI / 180);
                    }
                    for (j = 0; j < tb.frontProfile.Count; j++)
                    {
                        tb.frontProfile[j] = MathFunc.RotatePoint(tb.frontProfile[j], -angle * Math.PI / 180);
                    }
                    for (j = 0; j < tb.backProfile.Count; j++)
                    {
                        tb.backProfile[j] = MathFunc.RotatePoint(tb.backProfile[j], -angle * Math.PI / 180);
                    }
                }
                foreach (Room rm in prj.rooms)
                {
                    for (j = 0; j < rm.InnerPointsList.Count; j++)
                    {
                        rm.InnerPointsList[j] = MathFunc.RotatePoint(rm.InnerPointsList[j], -angle * Math.PI / 180);
                    }
                }
            }
        }
        /// <summary>
        /// Collects the rooms that parts refer to, computes per-room parameters, draws each room's
        /// 2D views side by side, then emits the 3D layout. Rooms are cloned once per distinct uid,
        /// in order of first reference; a part with an empty or unmatched RoomUID adds nothing.
        /// After each room StartPoint.X moves by the frame length plus 2000, so the rooms do not
        /// overlap.
        /// </summary>
        private void CreateWardrobePlaneCAD()   //衣柜的一、二维图CAD划图
        {
            rooms.Clear();   //可能因为修改衣柜使指针发生变化
            //房间对应主线角度
            main_angs.Clear();
            // The per-room lists are emptied here because InitParam and CalcW2PlaneLW fill them
            // with Add, which would clash with keys left over from an earlier call.
            angs.Clear();
            room_slingdds.Clear();
            room_swingdds.Clear();
            hasTopWardrobeList.Clear();
            hasBottomWardrobeList.Clear();
            bottomHeightList.Clear();
            verPlaneHeightList.Clear();
            curRoom = null;         //如果没不存在房间，可能主背板的UID为空

            // A room is recorded only when some part names it, and the inner search over rooms
            // keeps the clone list free of duplicate uids.
            bool bFind = false;
            foreach (Part p in prj.parts)   //对每一个部件都计算其所在的房间
            {
                if (p.RoomUID != "")
                {
                    bFind = false;
                    foreach (Room r in prj.rooms)
                    {
                        if (p.RoomUID == r.uid)
                        {
                            bFind = true;
                            curRoom = r;
                            break;
                        }
                    }
                    if (bFind)
                    {
                        if (rooms.Count == 0)
                        {
                            rooms.Add(curRoom.Clone());
                        }
                        else
                        {
                            bFind = false;
                            foreach (Room r in rooms)
                            {
                                if (r.uid == p.RoomUID)
                                {
                                    bFind = true;
                                    break;
                                }
                            }
                            if (!bFind)
                            {
                                rooms.Add(curRoom.Clone());
                            }
                        }
                    }
                }
            }
            if (rooms.Count == 0)
            {
                rooms.Add(new Room());  //显示cad图框
            } 

            // Must run before CalcW2PlaneLW, which reads the angle lists and door lists that
            // InitParam stores per room.
            InitParam();       //初始化参数
            CalcW2PlaneLW();  //计算车间长宽
            curRoom = null;
            foreach (Room r in rooms)
            {
                curRoom = r;
                // Per-room values are restored from the keyed lists into the shared fields that
                // the drawing steps read.
                m_dMainAngle = main_angs[curRoom.uid];
                m_AngleList = angs[curRoom.uid];
                slingdds = room_slingdds[curRoom.uid];
                swingdds = room_swingdds[curRoom.uid];
                hasTopWardrobe = hasTopWardrobeList[curRoom.uid];
                hasBottomWardrobe = hasBottomWardrobeList[curRoom.uid];
                m_dBottomPlaneHeight = bottomHeightList[curRoom.uid];
                m_dVerPlaneHeight = verPlaneHeightList[curRoom.uid];
                ms_list.Clear();
                ReadTemplateFile();
                CreateWardrobe2DEx2();
                // Moves the origin right by one frame plus a 2000 gap for the next room.
                // m_dRealFrameLength is the same for every room, because CalcW2PlaneLW sizes one
                // shared frame.
                StartPoint.X += m_dRealFrameLength + 2000;
            }
            //3D的布局传入成员
            ReadTemplateFile();
            // Offset of the 3D start from the current StartPoint, which after the loop lies past
            // the last room's frame. RemarkPos 0 widens X when the remark box is taller than wide;
            // 1 widens X or raises Y depending on the box's shape; 3 raises Y when the box is
            // wider than tall; any other value leaves 2300 in both axes.
            Point2d p2 = new Point2d(2300, 2300);     //2D框架所占用的原始范围
            switch (cw_param.RemarkPos)
            {
                case 0:
                    if (RemarkX < RemarkY)
                    {
                        p2.X += RemarkX;
                    }
                    break;
                case 1:
                    if (RemarkX < RemarkY)
                    {
                        p2.X += RemarkX;
                    }
                    else
                    {
                        p2.Y += RemarkY;
                    }
                    break;
                case 3:
                    if (RemarkX > RemarkY)
                    {
                        p2.Y += RemarkY;
                    }
                    break;
            }
            CommOutput.AddStartPoint3D(xe_out, CommOutput.ToPoint3dStr(StartPoint.Add(new Point3d(p2.X, p2.Y, 0))));
            CreateWardrobe3DEx2();
        }
        /// <summary>
        /// For each room, working on a clone of prj, picks a main angle and a list of distinct
        /// angles and gathers door parts. The main angle is 0 if any part lies within 0.2 degrees
        /// of zero, otherwise the rotateZ of the first part more than 2 degrees off. Angles are
        /// then grouped with a 2 degree tolerance and counted, and a nonzero main angle is replaced
        /// by the most frequent one, with earlier entries winning ties. Example: parts at 90, 90
        /// and 180 give the list [90, 180] with counts [2, 1], so 90 stays main.
        /// </summary>
        private void InitParam()
        {
            m_dTopY = 500;
            m_dDownY = 500;    //当中没有和隔板高度相同的衣柜时，暂定为500
            ProjectV2 prj_temp = (ProjectV2)prj.Clone();       //由于整齐特征修改了角度
            bool bFindZero = false;
            foreach (Room r in rooms)
            {
                curRoom = r;
                bFindZero = false;
                slingdds = new List<Part>(); //每个房间进行重新初始化
                swingdds = new List<Part>();
                foreach (Part p in prj_temp.parts)
                {
                    if (curRoom == null || p.RoomUID == curRoom.uid)
                    {
                        if (Math.Abs(p.rotateZ) < 0.2)
                        {
                            m_dMainAngle = 0;
                            bFindZero = true;
                            break;
                        }
                    }
                }
                m_bOtherAngle = false;
                foreach (Part p in prj_temp.parts)
                {
                    if (curRoom == null || p.RoomUID == curRoom.uid)
                    {
                        if (Math.Abs(p.rotateZ) > 2)
                        {
                            m_bOtherAngle = true;
                            if (bFindZero)
                            {
                                break;
                            }
                            m_dMainAngle = p.rotateZ;
                            break;
                        }
                    }
                }
                m_AngleList = new List<double>();
                m_AngleList.Add(m_dMainAngle);
                List<int> angle_num = new List<int>();
                // The main angle's slot starts at 0; parts that match it are counted in the loop
                // below like any others.
                angle_num.Add(0);
                int i = 0;
                if (m_bOtherAngle)
                {
                    foreach (Part p in prj_temp.parts)
                    {
                        if (curRoom == null || p.RoomUID == curRoom.uid)
                        {
                            bFindZero = false;
                            i = 0;
                            foreach (double angle in m_AngleList)
                            {
                                if (Math.Abs(p.rotateZ - angle) < 2)
                                {
                                    bFindZero = true;
                                    angle_num[i]++;
                                    break;
                                }
                                i++;
                            }
                            if (!bFindZero)
                            {
                                m_AngleList.Add(p.rotateZ);
                                angle_num.Add(1);
                            }
                        }
                    }
                }
                if (angle_num.Count > 1 && m_dMainAngle != 0)
                { //换主角度
                    m_dMainAngle = m_AngleList[0];
                    int num = angle_num[0];
                    for (int j = 1; j < m_AngleList.Count; j++)
                    {
                        if (num < angle_num[j])
                        {
                            num = angle_num[j];
                            m_dMainAngle = m_AngleList[j];
                        }
                    }
                }
                // ContainsKey guards these two, so a repeated uid would keep its first result.
                if (!main_angs.ContainsKey(r.uid))
                {
                    main_angs.Add(r.uid, m_dMainAngle);
                }
                if (!angs.ContainsKey(r.uid))
                {
                    angs.Add(r.uid, m_AngleList);
                }

                // Only top-level parts are filtered by RoomUID; their door descendants are
                // gathered whatever their own RoomUID is.
                foreach (Part p in prj_temp.parts)
                {
                    if (curRoom == null || p.RoomUID == curRoom.uid)
                    {
                        GetSlidingDoorEntity(p, slingdds);
                        GetSwingDoorEntity(p, swingdds);
                    }
                }
                // Plain Add is used because the rooms hold distinct uids, so each key is added
                // once per call.
                room_slingdds.Add(r.uid, slingdds);
                room_swingdds.Add(r.uid, swingdds);
            }
        }
        /// <summary>
        /// Depth-first walk that adds a clone of p and of every descendant whose type is
        /// slidingDoorEntity, parents before children. The walk continues below a match, so nested
        /// door entities are gathered too.
        /// </summary>
        private void GetSlidingDoorEntity(Part p, IList<Part> sdl)
        {
            if (p.type == "slidingDoorEntity")
            {
                sdl.Add((Part)p.Clone());
            }
            if (p.parts.Count>0)
            {
                foreach (Part pt in p.parts)
                {
                    GetSlidingDoorEntity(pt, sdl);
                }
            }
        }
        /// <summary>
        /// Same walk as GetSlidingDoorEntity, matching swingDoorEntity instead.
        /// </summary>
        private void GetSwingDoorEntity(Part p, IList<Part> sdl)
        {
            if (p.type == "swingDoorEntity")
            {
                sdl.Add((Part)p.Clone());
            }
            if (p.parts.Count > 0)
            {
                foreach (Part pt in p.parts)
                {
                    GetSwingDoorEntity(pt, sdl);
                }
            }
        }
        /// <summary>
        /// Measures each room and sizes one drawing frame that fits the largest. For each angle in
        /// the room's list, the room's parts on a fresh clone are rotated by the negated angle and
        /// bounded by posX to posX+width and posZ to posZ+height, which gives an elevation extent.
        /// The plan extent comes from footprints rotated at the main angle. Per-room flags and
        /// heights are stored by uid, and the final width and height are the maxima over all rooms,
        /// stretched to the CAD frame's aspect ratio.
        /// </summary>
        private void CalcW2PlaneLW()
        {   //实际上，算出实际图框的长宽即可，实际图框的长宽用来决定cad的范围
            double minX = 0;
            double minY = 0;
            double maxX = 0;
            double maxY = 0;
            Point3d pt;
            ProjectV2 prj_temp;
            double temp_maxWidth = 0;
            double temp_maxHeight = 0;
            foreach (Room r in rooms)
            {
                curRoom = r;
                bool bFirst = true;
                m_dVerPlaneWidth = 0;
                m_dVerWidthList.Clear();
                slingdds = room_slingdds[r.uid];
                swingdds = room_swingdds[r.uid];
                m_AngleList = angs[r.uid];
                m_dMainAngle = main_angs[r.uid];
                bool bSling = slingdds.Count > 0;
                hasBottomWardrobe = false;
                hasTopWardrobe = false;
                bool bDone = true;
                foreach (double angle in m_AngleList)
                {
                    bDone = true;
                    // A fresh clone is made per angle because the rotation below changes the copy
                    // in place.
                    prj_temp = (ProjectV2)prj.Clone();
                    foreach (Part p in prj_temp.parts)
                    {
                        if (curRoom == null || p.RoomUID == curRoom.uid)
                        {
                            pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -angle * Math.PI / 180);
                            p.posX = pt.X;
                            p.posY = pt.Y;
                            p.rotateZ = p.rotateZ - angle;
                        }
                    }
                    foreach (Part p in prj_temp.parts)
                    {
                        if (curRoom == null || p.RoomUID == curRoom.uid)
                        {
                            if (bDone)
                            {
                                minX = p.posX;
                                minY = p.posZ;
                                maxX = p.posX + p.width;
                                maxY = p.posZ + p.height;
                                bDone = false;
                            }
                            else
                            {
                                if (minX > p.posX)
                                {
                                    minX = p.posX;
                                }
                                if (maxX < p.posX + p.width)
                                {
                                    maxX = p.posX + p.width;
                                }
                                if (minY > p.posZ)
                                {
                                    minY = p.posZ;
                                }
                                if (maxY < p.posZ + p.height)
                                {
                                    maxY = p.posZ + p.height;
                                }
                            }
                        }
                    }
                    if (bFirst)
                    {
                        m_dVerPlaneHeight = maxY - minY + 2000;      //2000是为了放logo和标示
                        bFirst = false;
                    }
                    else if (m_dVerPlaneHeight < maxY - minY + 2000)
                    {
                        m_dVerPlaneHeight = maxY - minY + 2000;
                    }
                    // Each view reserves twice its padded width. Example: extents of 3000 and 1500
                    // for angles 0 and 90 give (5000 + 3500) * 2 = 17000, with 5000 and 3500 kept
                    // in m_dVerWidthList.
                    m_dVerPlaneWidth += (maxX - minX + 2000) * 2;     //消除CAD图框的影响，这是图纸长宽！！
                    m_dVerWidthList.Add(maxX - minX + 2000);		 //1000是有写成了2000通过现场测试调整过来的
                }
                if (bSling)      //如果有推拉门，则加上主柜的宽度
                {
                    // With sliding doors, one more view of the first angle's padded width plus
                    // 2000 is reserved, so 17000 becomes 24000.
                    m_dVerPlaneWidth += m_dVerWidthList[0] + 2000;
                }
                if (m_AngleList.Count == 1 && !bSling)  //如果只有一个角度时，是一个衣柜分别画正、背面
                {
                    // A single angle without sliding doors doubles again: an extent of 3000 gives
                    // 10000, then 20000.
                    m_dVerPlaneWidth *= 2;
                }
                // A remark box taller than wide sits beside the views, so its width is added.
                if (RemarkX < RemarkY)
                {
                    m_dVerPlaneWidth = m_dVerPlaneWidth + RemarkX;
                }
                prj_temp = (ProjectV2)prj.Clone();

                double MainAngle = m_dMainAngle;       //m_dAngle值域[-180, 180)
                foreach (Part p in prj_temp.parts)
                {
                    if (curRoom == null || p.RoomUID == curRoom.uid)
                    {
                        pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -MainAngle * Math.PI / 180);
                        p.posX = pt.X;
                        p.posY = pt.Y;
                        p.rotateZ = p.rotateZ - MainAngle;
                        // A part exactly at topHeight sets neither flag.
                        if (p.posZ < topHeight)
                        {
                            hasBottomWardrobe = true;     //有一个矮体柜，就表明有矮体柜组
                        }
                        if (p.posZ > topHeight)
                        {
                            hasTopWardrobe = true;
                        }
                        // Units still nested in a frame count as well; their own posZ is compared
                        // directly with topHeight.
                        if (p.type == "frame")
                        {
                            foreach (Part pf in p.parts)
                            {
                                if (pf.posZ > topHeight && pf.type == "unit")
                                {
                                    hasTopWardrobe = true;
                                }
                            }
                        }
                    }
                }

                bDone = true;
                foreach (Part p in prj_temp.parts)
                {
                    if (curRoom == null || p.RoomUID == curRoom.uid)
                    {
                        // p2s[0] and p2s[1] are used as the minimum and maximum corner offsets of
                        // the width-by-depth footprint turned by rotateZ.
                        IList<Point2d> p2s = MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * Math.PI / 180);

                        if (bDone)
                        {
                            bDone = false;
                            minX = p.posX + p2s[0].X;
                            minY = p.posY + p2s[0].Y;
                            maxX = p.posX + p2s[1].X;
                            maxY = p.posY + p2s[1].Y;
                        }
                        else
                        {
                            if (minX > p.posX + p2s[0].X)
                            {
                                minX = p.posX + p2s[0].X;
                            }
                            if (minY > p.posY + p2s[0].Y)
                            {
                                minY = p.posY + p2s[0].Y;
                            }
                            if (maxX < p.posX + p2s[1].X)
                            {
                                maxX = p.posX + p2s[1].X;
                            }
                            if (maxY < p.posY + p2s[1].Y)
                            {
                                maxY = p.posY + p2s[1].Y;
                            }
                        }
                    }
                }
                // The plan's Y extent plus 2000 serves as both the plan height and width, and the
                // width is then raised to at least the elevation height.
                m_dBottomPlaneHeight = maxY - minY + 2000;
                m_dBottomPlaneWidth = maxY - minY + 2000;
                if (m_dBottomPlaneWidth < m_dVerPlaneHeight)
                {
                    m_dBottomPlaneWidth = m_dVerPlaneHeight;
                }
                m_dPlaneHeight = m_dBottomPlaneWidth + m_dVerPlaneHeight;     //此处应该是消除了CAD图框长宽的
                if (RemarkX > RemarkY)             //判断右下窗口的范围
                {
                    m_dPlaneHeight = m_dPlaneHeight + RemarkY;
                }
                // Only the largest width and height across rooms are kept, so all rooms share one
                // frame size.
                if (temp_maxWidth < m_dVerPlaneWidth)
                {
                    temp_maxWidth = m_dVerPlaneWidth;
                }
                if (temp_maxHeight < m_dPlaneHeight)
                {
                    temp_maxHeight = m_dPlaneHeight;
                }
                hasBottomWardrobeList.Add(r.uid, hasBottomWardrobe);
                hasTopWardrobeList.Add(r.uid, hasTopWardrobe);
                bottomHeightList.Add(r.uid, m_dBottomPlaneHeight);
                verPlaneHeightList.Add(r.uid, m_dVerPlaneHeight);
            }
            m_dVerPlaneWidth = temp_maxWidth;
            m_dPlaneHeight = temp_maxHeight;    //取最大平面宽度做截取判断，做成一样大
            //现在，默认情况下，CAD图框的大小是420mmX297mm,要实际得到图框的位置，并把上下面积调整成一样大，这样可以直接转到3D图框测试
            //m_dVerPlaneWidth 是实际图框的长度,DwgX是cad图框的长度
            //m_dPlaneHeight 是实际图框的高度,DwgY是cad图框的高度
            double tempX = m_dVerPlaneWidth / DwgX;
            double tempY = m_dPlaneHeight / DwgY;
            // The side with the smaller ratio is stretched so that width to height equals DwgX to
            // DwgY. Example: 20000 by 10000 on a 420 by 297 frame gives ratios of about 47.6 and
            // 33.7, so the height becomes 297 * 47.6, about 14143.
            if (tempX < tempY)   //宽放大，制高是准的
            {
                m_dVerPlaneWidth = DwgX * tempY;
            }
            else      //宽缩小，高放大，是准的
            {
                m_dPlaneHeight = DwgY * tempX;
            }
            // Clamps to at least the CAD frame size. DwgX and DwgY come from DwgSize and must be
            // nonzero for the ratios above to be meaningful.
            if (m_dVerPlaneWidth < DwgX)
            {
                m_dVerPlaneWidth = DwgX;   //最终还是可能出现res.va的情况，没有正确赋值，就直接用CAD图框的
            }
            if (m_dPlaneHeight < DwgY)
            {
                m_dPlaneHeight = DwgY;//最终还是可能出现res.va的情况，没有正确赋值，就直接用CAD图框的
            }

            m_dRealFrameLength = m_dVerPlaneWidth + 1000;   //m_dRealFrameLength 是实际钢架长度
        }
        /// <summary>
        /// Draws one room's 2D content: the line legend first, then the views. The views start 1500
        /// to the right of StartPoint, plus the remark width when RemarkPos is 0 or 1 and the box
        /// is taller than wide. m_dStartX and m_dOldStartX both begin at that point, and
        /// GiveUnitNum runs before any view is drawn.
        /// </summary>
        private void CreateWardrobe2DEx2()
        {
            CreateLinesDetail();   // 处理图上线的详细文本
            m_dOldStartX = StartPoint.X + 1500;
            if (cw_param.RemarkPos < 2 && RemarkX < RemarkY)  // 如果右下角标签是下侧较长，则起始位置向右顺延标签的宽度
            {
                m_dOldStartX += RemarkX;
            }
            m_dStartX = m_dOldStartX;   //实际计算出图框的大小后，转换到cad中的点，CAD图框的大小
            GiveUnitNum();
            CreateWardrobe2DEx2Hor();
            CreateWardrobeVer();
            CreateWardrobeVerWithDoor();
            CreateSlidingDoorEx2();
        }
        /// <summary>
        /// Writes a legend row for each line of the current room whose section has at least three
        /// points: the type text, the closed section outline, the name text and the material name
        /// when found, all on layer LV-2D. Rows start above the plan and elevation heights and
        /// climb 200 per row. Text width is estimated at 110 per character plus 200, so for type
        /// "AB" at x 3800 the outline starts at 4220. The outline is placed at y minus its lowest
        /// point, so that point lands on the row's y.
        /// </summary>
        private void CreateLinesDetail()  
        {
            double x = StartPoint.X + 1500;    //一开始StartX=2300，增加
            double y = 1500;
            if (cw_param.RemarkPos == 1 && cw_param.RemarkPos == 3 && RemarkX < RemarkY)
            {
                y += RemarkY;
            }
            y += m_dBottomPlaneHeight + m_dVerPlaneHeight - 1000;
            Material m = null;
            IList<Point2d> pts = new List<Point2d>();
            foreach (LineData ld in prj.lines)
            {
                if (curRoom == null || ld.RoomUID == curRoom.uid)
                {
                    if (ld.section.Count >= 3)
                    {
                        // Points are cloned so that whatever is done to pts leaves ld.section
                        // unaffected.
                        pts.Clear();
                        foreach (Point2d p in ld.section)
                        {
                            pts.Add(p.Clone());
                        }
                        CommOutput.AddText(xe_out, ld.type, CommOutput.ToPoint3dStr(x, y, 0), "", 100, 0, "", "", "", "", "LV-2D");
                        IList<Point2d> mm_pts = MathFunc.GetPointsMinMax(pts);
                        double temp = x + ld.type.Length * 110 + 200;
                        CommOutput.AddPolyline(xe_out, CommOutput.ToPoint2dListStr(pts), true, false, "", 0,
                             CommOutput.ToPoint3dStr(temp, y - mm_pts[0].Y, 0), ld.type, "类型", "", "LV-2D", 50);
                        temp = temp + mm_pts[1].X - mm_pts[0].X + 100;       // 任意类型图元闭合的多段线的面积去掉开始x点位置，加100不至于太紧挨着
                        CommOutput.AddText(xe_out, ld.name, CommOutput.ToPoint3dStr(temp, y, 0), "", 100, 0, "", "", "", "", "LV-2D");
                        temp += ld.name.Length * 110 + 200;
                        m = CommMaterial.GetMaterialById(ld.materialId);
                        // When the material is not in the list, the third text is simply omitted.
                        if (m != null)
                        {
                            CommOutput.AddText(xe_out, m.Name, CommOutput.ToPoint3dStr(temp, y, 0), "", 100, 0, "", "", "", "", "LV-2D");
                        }
                        y = y + 200;
                    }
                }
            }
        }
        /// <summary>
        /// Draws one elevation with doors per angle in the room's list, in list order, starting
        /// with the angle InitParam found first.
        /// </summary>
        private void CreateWardrobeVerWithDoor()
        {
            foreach (double MainAngle in m_AngleList)
            {
                CreateWardrobeVerSingleWithDoor(MainAngle);
            }
        }
        /// <summary>
        /// The same per-angle loop, for the elevations without doors.
        /// </summary>
        private void CreateWardrobeVer()
        {
            foreach (double MainAngle in m_AngleList)
            {
                CreateWardrobeVerSingle(MainAngle);
            }
        }
    }
}
