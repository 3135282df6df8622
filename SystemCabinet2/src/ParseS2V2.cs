/*
 * Turns a cabinet project description in XML into a CAD output XML string. ParseToCAD parses the
 * input into a ProjectV2 and then runs fixed steps in order. ParsePrj flattens mixed and split
 * groups, FormatAngle turns the whole layout so the parts line up with the axes, and
 * CreatePerRoomCAD builds per-room angle lists, classifies and numbers the parts, and emits each
 * room's views into xe_out. The steps share prj, curRoom, m_dMainAngle, m_AngleList and xe_out as
 * instance state, so each step depends on the ones before it having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlaneComm;
using System.Xml.Linq;
using CommModel;
using System.Xml.XPath;
using TorlaVel;
using Comm;

namespace SystemCabinet2
{
    public partial class ParseS2V2 : ParseCAD
    {
        /// <summary>
        /// Root of the CAD output, created fresh by each ParseToCAD call; ReadTemplateFile and
        /// CreatePerRoomCAD write into it, so it must exist before either runs.
        /// </summary>
        private XElement xe_out;
        /// <summary>
        /// Created on first use and then kept, so one parser serves every later ParseToCAD call on
        /// this object.
        /// </summary>
        private PlaneComm.ParseXML2 parseXML2;
        private PlaneComm.ProjectV2 prj;
        /// <summary>
        /// The room being processed; ClassifyAndGiveNum filters parts by curRoom.uid, so it must be
        /// set before that call.
        /// </summary>
        private PlaneComm.Room curRoom;

        /// <summary>
        /// Dominant facing angle of the current room, taken from main_angs; CalcAngleList measures
        /// every other angle as an offset from it.
        /// </summary>
        private double m_dMainAngle;
        private bool m_bOtherAngle;

        private double startX, startY;//图块的绘制起始点

        double m_dStartX; //绘制图块起始X坐标
        double m_dOldStartX;
        //注 存储推拉门，绘制图块起始X坐标
        double m_dSlidingDoorStartX;

        /// <summary>
        /// 根据柜体参数和轨道信息生成柜体的决策XML
        /// </summary>
        public string ParseToCAD(string Content, string Address, string AuthCode, string DwgSize)
        {
            cw_param = TorlaVel.CWParam.ReadXML();

            // The output id counter is static and shared, so it is reset here; otherwise ids would
            // carry on from the previous call's output.
            CommOutput.m_Id = 0;

            XElement xe_in = XElement.Parse(Content);

            CommMaterial.SetMaterialList(xe_in, Address, AuthCode);

            if (parseXML2 == null)
            {
                parseXML2 = new PlaneComm.ParseXML2();
            }

            // A new project is built on every call, so nothing parsed earlier survives; only the
            // parser object is reused.
            prj = new ProjectV2();
            parseXML2.Parse(xe_in, prj);

            ParsePrj(prj);

            //按照规定生成AngleList;将prj旋转角度到0，90，180，270度
            FormatAngle();

            // Must be created before CreatePerRoomCAD, because ReadTemplateFile and the drawing
            // steps append to it.
            xe_out = new XElement("CADOutput");

            CreatePerRoomCAD();

            return xe_out.ToString();
        }

        public static void ParsePrj(ProjectV2 prj)
        {
            // Iterates backwards because the body appends parts to the end and removes the current
            // group. Appended parts sit past i and are never revisited, and removing index i does
            // not shift the parts still to be visited.
            for (int i = prj.parts.Count - 1; i > -1; i-- )
            {
                Part part=prj.parts[i];
                if (part.type == "group")
                {
                    // An empty group also satisfies the first test (0 equals 0), so it is marked
                    // as a tatami group.
                    var list = part.parts.Where(m => m.type == "tatami");
                    //注 //把组合铺布柜子变成铺布组合 1-20 
                    if (list.Count() == part.parts.Count)
                    {
                        part.groupRule = "tatami";
                        part.classify = "Tatami";
                    }
                    else if (list.Count() >0 && list.Count() < part.parts.Count())
                    {
                        part.groupRule = "tatami";
                        // Walks the children backwards because RemoveAt shifts later entries down.
                        for (int j = part.parts.Count - 1; j > -1; j-- )
                        {
                            if (part.parts[j].type != "tatami")
                            {
                                //注 由铺布组合中拖出非铺布部件移入外部
                                Part subPart=part.parts[j];

                                //把合并内的点转换为外部的点
                                Point3d p = new Point3d(subPart.posX,subPart.posY,subPart.posZ);
                                // The child's local position is turned by the group's Z rotation
                                // (degrees converted to radians) and then offset by the group
                                // position. For example, a group at (1000,500) turned 90 degrees
                                // maps a child at local (200,0) onto a point 200 from (1000,500)
                                // along the perpendicular axis. The rotations are summed and
                                // passed through CalcAngle.
                                p=MathFunc. GetRotatePoint(Point3d.Origin,p,part.rotateZ*Math.PI/180);
                                subPart.posX =part.posX+ p.X;
                                subPart.posY =part.posY+p.Y;
                                subPart.posZ = part.posZ+p.Z;
                                subPart.rotateX = genfunc.CalcAngle(part.rotateX+subPart.rotateX);
                                subPart.rotateY = genfunc.CalcAngle(part.rotateY+subPart.rotateY);
                                subPart.rotateZ =genfunc.CalcAngle( part.rotateZ + subPart.rotateZ);

                                subPart.parent = null;
                                subPart.RoomUID = part.RoomUID;
                                prj.parts.Add(subPart);
                                part.parts.RemoveAt(j);
                            }
                        }
                    }


                    //把组合的切割组合组合外添加一个包含mlsit的part
                    else if (part.groupRule == "split")
                    {
                        // This branch runs only for groups with at least one child and no tatami
                        // children. Every child gets world coordinates and is appended to the top
                        // level, and the group itself is removed afterwards.
                        for (int j = part.parts.Count - 1; j > -1; j--)
                        {
                            Part subPart = part.parts[j];

                            //把合并内的点转换为外部的点
                            Point3d p = new Point3d(subPart.posX, subPart.posY, 0);
                            p = MathFunc.GetRotatePoint(Point3d.Origin, p, part.rotateZ * Math.PI / 180);
                            subPart.posX = p.X + part.posX;
                            subPart.posY = p.Y + part.posY;
                            // Only X and Y go through the Z rotation, so the height is just offset
                            // by the group's base height.
                            subPart.posZ += part.posZ;

                            subPart.rotateX = genfunc.CalcAngle(part.rotateX + subPart.rotateX);
                            subPart.rotateY = genfunc.CalcAngle(part.rotateY + subPart.rotateY);
                            subPart.rotateZ = genfunc.CalcAngle(part.rotateZ + subPart.rotateZ);

                            subPart.parent = null;
                            subPart.RoomUID = part.RoomUID;
                            prj.parts.Add(subPart); //拖出放到外部
                        }
                        // Loose models in the split group are moved into world coordinates the
                        // same way (height unchanged) and collected under one new part with no
                        // other data, so they stay in the project once the group is removed.
                        if (part.ms.Count > 0)
                        {
                            Part externPart = new Part();
                            foreach (Model m in part.ms)
                            {
                                m.parent = null;
                                Point3d p = new Point3d(m.posX, m.posY, 0);
                                p = MathFunc.GetRotatePoint(Point3d.Origin, p, part.rotateZ * Math.PI / 180);
                                m.posX = p.X + part.posX;
                                m.posY = p.Y + part.posY;

                                m.rotateX = genfunc.CalcAngle(part.rotateX + m.rotateX);
                                m.rotateY = genfunc.CalcAngle(part.rotateY + m.rotateY);
                                m.rotateZ = genfunc.CalcAngle(part.rotateZ + m.rotateZ);
                                externPart.ms.Add(m);
                            }
                            prj.parts.Add(externPart);
                        }
                        //split元素remove掉
                        prj.parts.Remove(part);
                    }
                }
            }
        }

        /// <summary>
        /// If any part faces within 5 degrees of 0, nothing changes. Otherwise zangle becomes 180
        /// when a part is within 5 of 180, or else the rotateZ of the part with the smallest
        /// absolute angle. Every part, line, table path and room inner point is then turned by
        /// -zangle about the origin. For example, parts at 30 and 120 become 0 and 90, and parts at
        /// 178 and 268 become 358 and 88. With no parts at all, zangle keeps its start value of 400
        /// and the other geometry is still rotated.
        /// </summary>
        private void FormatAngle()
        {
            //查看struct上有没有0，90角度， 有选择最小角度，都没有选择，绕着z旋转，把数据全部旋转到0和90的角度
            Boolean isInteger = false;
            foreach (Part part in prj.parts)
            {
                if (Math.Abs(part.rotateZ) < 5)
                {
                    isInteger = true;
                    break;
                }
            }

            if (!isInteger)
            {
                double zangle = 400;
                foreach (Part part in prj.parts)
                {
                    if (Math.Abs(part.rotateZ - 180) < 5)
                    {
                        isInteger = true;
                        zangle = 180;
                        break;
                    }
                }

                if (!isInteger)
                {
                    //取最小值
                    foreach (Part part in prj.parts)
                    {
                        if (Math.Abs(part.rotateZ) < Math.Abs(zangle))
                        {
                            zangle = part.rotateZ;
                        }
                    }
                }



                foreach (Part part in prj.parts)
                {
                    Point3d p = new Point3d(part.posX, part.posY, 0);
                    p = MathFunc.GetRotatePoint(Point3d.Origin, p, -zangle * Math.PI / 180);
                    part.posX = p.X;
                    part.posY = p.Y;
                    part.rotateZ -= zangle;
                    // A single wrap keeps the result in [0,360), which is enough when both rotateZ
                    // and zangle already lie in that range.
                    if (part.rotateZ < 0)
                    {
                        part.rotateZ += 360;
                    }
                    else if (part.rotateZ >= 360)
                    {
                        part.rotateZ -= 360;
                    }
                }

                //旋转线
                for (int i = 0; i < prj.lines.Count; i++)
                {
                    // Walls, tables and room points get the same rotation as the parts so that
                    // their positions relative to one another stay intact.
                    LineData ld = prj.lines[i];
                    for (int j = 0; j < ld.paths.Count; j++)
                    {
                        for (int k = 0; k < ld.paths[j].pts.Count; k++)
                        {
                            ld.paths[j].pts[k] = MathFunc.RotatePoint(ld.paths[j].pts[k], -zangle * Math.PI / 180);
                        }
                    }
                    for (int j = 0; j < ld.profile.Count; j++)
                    {
                        ld.profile[j] = MathFunc.RotatePoint(ld.profile[j], -zangle * Math.PI / 180);
                    }
                }
                //旋转实体线
                foreach (Table t in prj.tables)
                {
                    foreach (Path path in t.holes)
                    {
                        for (int i = 0; i < path.pts.Count; i++)
                        {
                            path.pts[i] = MathFunc.RotatePoint(path.pts[i], -zangle * Math.PI / 180);
                        }
                    }

                    foreach (Path path in t.FrontPaths)
                    {
                        for (int i = 0; i < path.pts.Count; i++)
                        {
                            path.pts[i] = MathFunc.RotatePoint(path.pts[i], -zangle * Math.PI / 180);
                        }
                    }

                    foreach (Path path in t.BackPaths)
                    {
                        for (int i = 0; i < path.pts.Count; i++)
                        {
                            path.pts[i] = MathFunc.RotatePoint(path.pts[i], -zangle * Math.PI / 180);
                        }
                    }

                    for (int i = 0; i < t.profile.Count; i++)
                    {
                        t.profile[i] = MathFunc.RotatePoint(t.profile[i], -zangle * Math.PI / 180);
                    }

                    for (int i = 0; i < t.frontProfile.Count; i++)
                    {
                        t.frontProfile[i] = MathFunc.RotatePoint(t.frontProfile[i], -zangle * Math.PI / 180);
                    }

                    for (int i = 0; i < t.backProfile.Count; i++)
                    {
                        t.backProfile[i] = MathFunc.RotatePoint(t.backProfile[i], -zangle * Math.PI / 180);
                    }
                }

                //旋转内部点
                foreach (Room r in prj.rooms)
                {
                    for (int i = 0; i < r.InnerPointsList.Count; i++)
                    {
                        r.InnerPointsList[i] = MathFunc.RotatePoint(r.InnerPointsList[i], -zangle * Math.PI / 180);
                    }
                }
            }
        }

        private void ReadTemplateFile()
        {
            // Adds the standard drawing frame template once, placed at StartPoint, before any room
            // is drawn.
            string template_file = genfunc.path + @"template\" + "standard.dwg";
            string frame = "Framer_2D_W";
            CommOutput.AddFileEx(xe_out, template_file, CommOutput.ToPoint3dStr(StartPoint), frame, "", "图框", 0, 0, 0, 1, "LV-2D", 1, 0, 0, 0);
        }

        /// <summary>
        /// Collects each distinct room referenced by a part, cloned from prj.rooms in the order the
        /// parts first name them. Parts with an empty RoomUID, or one that matches no room, are
        /// skipped. If nothing matches, one blank room is used so that the drawing loop still runs
        /// once.
        /// </summary>
        private void CreatePerRoomCAD()
        {
            // rooms, main_angs and angs are cleared because the object can be reused across calls.
            rooms.Clear();
            main_angs.Clear();
            angs.Clear();

            curRoom = null;
            bool b = false;
            //查parts找是否绑定有区域，有就添加到rooms里
            foreach (Part part in prj.parts)
            {
                if (part.RoomUID != "")
                {
                    b = false;

                    foreach (Room r in prj.rooms)
                    {
                        if (part.RoomUID == r.uid)
                        {
                            b = true;
                            curRoom = r;
                            break;
                        }
                    }

                    if (b)
                    {
                        // Both branches add the room only when its uid is not yet in rooms, so
                        // each room appears once.
                        if (rooms.Count == 0)
                        {
                            rooms.Add(curRoom.Clone());
                        }
                        else
                        {
                            b = false;
                            foreach (Room r in rooms)
                            {
                                if (r.uid == part.RoomUID)
                                {
                                    b = true;
                                    break;
                                }
                            }
                            if (!b)
                            {
                                rooms.Add(curRoom.Clone());
                            }
                        }
                    }
                }
            }

            // GetPerRoomAngleList must run after rooms is final: the loop below looks up main_angs
            // and angs by uid and would throw for a room missing from them.
            if (rooms.Count == 0)
            {
                rooms.Add(new PlaneComm.Room());
            }

            //取每个区域的角度列表
            GetPerRoomAngleList();

            //标准的图框图块
            ReadTemplateFile();

            curRoom = null;
            foreach (Room room in rooms)
            {
                curRoom = room;
                // Each room swaps in its own main angle and angle list before anything is
                // classified or drawn, because the later methods read these fields.
                m_dMainAngle = main_angs[curRoom.uid];
                m_AngleList = angs[curRoom.uid];

                //去除碰墙板产生的45度
                m_AngleList = CalcAngleList(m_AngleList);

                // Clears ms_list so entries from the previous room are not drawn again in this
                // room.
                ms_list.Clear();
                ClassifyAndGiveNum();

                BottomCabinetPlane();
                TopCabinetPlane();

                //图块的绘制起始点
                startY = -2000;

                // One vertical view is drawn for each angle left after filtering; each room starts
                // its vertical block at startY -2000.
                CreatePerRoomVer();

                TatamiGroupPlane();

                // Resets the horizontal start for the next room and moves startY up 2000 after the
                // room is drawn.
                startX = 0;
                startY += 2000;
            }

            // After all rooms, records a start point offset (2300,2300) from StartPoint for the
            // small side panels.
            Point2d StartP = new Point2d(2300, 2300);//左侧小板件 图块的绘制起始点
            CommOutput.AddStartPoint3D(xe_out, CommOutput.ToPoint3dStr(StartPoint.Add(new Point3d(StartP.X, StartP.Y, 0))));
        }

        /// <summary>
        /// Keeps only angles whose offset from the main angle is within 5 degrees of one of the
        /// four directions CalcAngle gives for 360, 270, 180 and 90, and returns them grouped in
        /// that direction order. With a main angle of 0, an angle of 45 is far from all four
        /// directions and is dropped.
        /// </summary>
        private List<double> CalcAngleList(List<double> list)
        {
            List<double> nList = new List<double>();

            for (int i = 0; i < 4; i++)
            {
                double da = Comm.genfunc.CalcAngle(360 - 90 * i);

                foreach (double ang in list)
                {
                    if (Math.Abs(Comm.genfunc.CalcAngle(ang - m_dMainAngle) - da) < 5)
                    {
                        nList.Add(ang);
                    }
                }
            }
            return nList;
        }

        /// <summary>
        /// Draws one vertical view per remaining angle, in the order CalcAngleList produced.
        /// </summary>
        private void CreatePerRoomVer()
        {
            foreach (double ang in m_AngleList)
            {
                CreatePerAngleVer(ang);
            }
        }

        /// <summary>
        /// For each room, picks a main angle and lists the distinct facing angles of its parts. It
        /// works on a clone of the project, and stores both results per room uid; when a uid
        /// repeats, the first entry is kept.
        /// </summary>
        private void GetPerRoomAngleList()
        {
            m_dTopY = 500; m_dDownY=500;
            ProjectV2 currentPrj = prj.Clone();
            //每个区域都有一个角度列表
            bool b = false;
            foreach (Room room in rooms)
            {
                curRoom = room;

                b = false;
                foreach (Part part in currentPrj.parts)
                {
                    if (curRoom != null && part.RoomUID != curRoom.uid) continue;
                    // Any part within 0.2 degrees of zero fixes the main angle at 0.
                    if (Math.Abs(part.rotateZ) < 0.2)
                    {
                        m_dMainAngle = 0;
                        b = true;
                        break;
                    }
                }

                m_bOtherAngle = false;
                foreach (Part part in currentPrj.parts)
                {
                    if (curRoom != null && part.RoomUID != curRoom.uid) continue;
                    // The first part turned more than 2 degrees marks the room as having other
                    // angles; if no part faced zero, that part's angle becomes the provisional
                    // main angle.
                    if (Math.Abs(part.rotateZ) > 2)
                    {
                        m_bOtherAngle = true;
                        if (b)
                        {
                            break;
                        }
                        else
                        {
                            m_dMainAngle = part.rotateZ;
                            break;
                        }
                    }
                }

                // iList counts the parts per angle, index-aligned with m_AngleList. The main angle
                // starts with a count of 0 because the loop below counts the parts that match it.
                m_AngleList = new List<double>();
                m_AngleList.Add(m_dMainAngle);
                List<int> iList = new List<int>();
                iList.Add(0);
                int j = 0;

                if (m_bOtherAngle)
                {
                    foreach (Part part in currentPrj.parts)
                    {
                        if (curRoom != null && part.RoomUID != curRoom.uid) continue;

                        b = false;

                        j = 0;
                        // A part joins the first listed angle within 2 degrees; otherwise its
                        // angle is appended with a count of 1.
                        foreach (double ang in m_AngleList)
                        {
                            if (Math.Abs(part.rotateZ - ang) < 2)
                            {
                                b = true;
                                iList[j]++;
                                break;
                            }
                            j++;
                        }
                        if (!b)
                        {
                            m_AngleList.Add(part.rotateZ);
                            iList.Add(1);
                        }
                    }
                }

                if (iList.Count > 1)
                {
                    // A main angle of 0 is kept even when other angles are more common. Otherwise
                    // the most frequent angle wins, and ties keep the earlier one because the
                    // comparison is strict. For example, parts at 30, 120 and 120 give counts
                    // [1,2], and the main angle becomes 120.
                    if (m_dMainAngle != 0)
                    {
                        m_dMainAngle = m_AngleList[0];
                        int count = iList[0];
                        for (int i = 1; i < m_AngleList.Count; i++)
                        {
                            if (count < iList[i])
                            {
                                count = iList[i];
                                m_dMainAngle = m_AngleList[i];
                            }
                        }
                    }
                }
                if (!main_angs.ContainsKey(room.uid))
                    main_angs.Add(room.uid, m_dMainAngle);
                if (!angs.ContainsKey(room.uid))
                    angs.Add(room.uid, m_AngleList);
            }
        }

        /// <summary>
        /// 根据部件高度等信息将部件划分为底柜、地柜、吊柜等，并编号
        /// </summary>
        private void ClassifyAndGiveNum()
        {
            double bcabinetTop = 0;
            // A deferred LINQ query, so every enumeration below re-reads prj.parts and sees the
            // classify values assigned so far.
            var plist = from p in prj.parts
                        where p.RoomUID == curRoom.uid
                        select p;


            foreach (Part p in plist)
            {
                //画到xy平面求投影
                Point3d t = new Point3d(p.posX, p.posY, p.posZ);
                // The position is turned by the part's own -rotateZ, so minx and maxx are measured
                // along the direction the part faces rather than along world X.
                t = MathFunc.GetRotatePoint(Point3d.Origin, t, -p.rotateZ * Math.PI / 180);

                IList<Point3d> minMaxList = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, 0);

                p.minx = t.X + minMaxList[0].X;
                p.maxx = t.X + minMaxList[1].X;
            }

            foreach (Part p in plist)
            {
                if (p.type == "tatami" || (p.type == "group" && p.groupRule == "tatami"))
                {
                    p.classify = "Tatami";
                    continue;
                }

                // Since bcabinetTop stays 0, this tests posZ below about 200.1. For example, posZ
                // 100 with height 80 gives Base, and posZ 0 with height 720 gives BottomCabinet.
                if (p.posZ - bcabinetTop - 200 < 0.1)//如果部件底是与顶部的最大高度相接触的，就判断为底部部件
                {
                    if (p.height < 200)
                        //即高度小于200，如果是橱柜行为底柜部件，如果为其他部件行为基础部件
                        p.classify = "Base";
                    else//如果高度大于200mm，说明为基础柜，即高度大于200
                        p.classify = "BottomCabinet";
                }
                else
                {
                    double topZ = p.posZ + p.height;
                    // Counts room parts whose top differs from this part's top by more than 0.1,
                    // excluding Base and Tatami. Parts not yet visited still carry their earlier
                    // classify, so the result can depend on list order. Any difference makes this
                    // a WallCabinet; if every counted top matches, it is a TopCabinet.
                    int count = (from p2 in plist
                                 where Math.Abs((p2.posZ + p2.height) - topZ) > 0.1
                                 && p2.classify != "Base"
                                 && p2.classify != "Tatami"
                                 && p2.RoomUID == curRoom.uid
                                 select p2).Count();
                    if (count > 0)
                    {
                        p.classify = "WallCabinet";
                    }
                    else
                    {
                        p.classify = "TopCabinet";
                    }
                }
            }

            // A running number shared by all parts of the room, starting at 1. Non-tatami parts
            // are numbered direction by direction, and tatami numbers continue after them. Parts
            // that do not face within 5 degrees of one of the four directions get no new Index
            // here.
            int width = 1;
            for (int i = 0; i < 4; i++)
            {
                double ang = Comm.genfunc.CalcAngle(360 - i * 90);

                var plist2 = from p in plist where Math.Abs(p.rotateZ - ang) < 5 && p.classify != "Tatami" select p;
                if (plist2.Count() > 0)
                {
                    foreach (Part p in plist2.OrderBy(p => p, new ComparerPartVer()))
                    {
                        if (p.type == "group")
                        {
                            // Counts children holding exactly one sub-part or model in total. If
                            // some child holds more, each child gets its own number.
                            var plist1 = from p1 in p.parts where p1.parts.Count + p1.ms.Count == 1 select p1;
                            if (plist1.Count() < p.parts.Count)
                            {
                                // The group takes the same number as its first child. For example,
                                // at 3 a group of two such children gets 3, its children 3 and 4,
                                // and numbering continues at 5.
                                p.Index = width;
                                foreach (Part sp in p.parts.OrderBy(b => b, new ComparerPartVer()))
                                {
                                    sp.Index = width;
                                    width++;
                                }
                                continue;
                            }
                        }
                        p.Index = width;
                        width++;
                    }
                }
            }

            var plist3 = from p in plist where p.classify == "Tatami" select p;
            //按一定规则序列化铺布
            if (plist3.Count() > 0)
            {
                // Tatami extents are computed with the full rotation, in world coordinates,
                // because ComparerPartPlane orders by them in the next loop.
                var alist = plist3.OrderBy(p => p.rotateZ).ThenBy(p => p.posX).ThenBy(p => p.posY);
                foreach (Part p in alist)
                {
                    IList<Point3d> minMaxList = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                    p.minx = p.posX + minMaxList[0].X;
                    p.maxx = p.posX + minMaxList[1].X;

                    p.miny = p.posY + minMaxList[0].Y;
                    p.maxy = p.posY + minMaxList[1].Y;

                }
                // The pre-sorted tatami list is reordered with ComparerPartPlane. A tatami group
                // shares its number with its first child, as cabinet groups do above.
                foreach (Part p in alist.OrderBy(u => u, new ComparerPartPlane()))
                {
                    if (p.type == "group")
                    {
                        p.Index = width;
                        foreach (Part p1 in p.parts)
                        {
                            // Child extents come from the child's own position and rotation within
                            // the group, so the children are ordered among themselves before they
                            // are numbered.
                            IList<Point3d> minMaxList = MathFunc.GetMinMaxByWDH(p1.width, p1.depth, p1.height, p1.rotateX, p1.rotateY, p1.rotateZ);
                            p1.minx = p1.posX + minMaxList[0].X;
                            p1.maxx = p1.posX + minMaxList[1].X;

                            p1.miny = p1.posY + minMaxList[0].Y;
                            p1.maxy = p1.posY + minMaxList[1].Y;
                        }

                        foreach (Part p1 in p.parts.OrderBy(u => u, new ComparerPartPlane()))
                        {
                            p1.Index = width;
                            width++;
                        }

                        continue;
                    }
                    p.Index = width;
                    width++;
                }
            }
        }
    }
}
