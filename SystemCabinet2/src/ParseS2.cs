/*
 * Turns a project XML string into a CAD output XML tree: ParseToCAD parses the content into a
 * ProjectV2, and CreateWardrobePlaneCAD collects the rooms that own parts and runs every drawing
 * step. InitParam must run before CalcW2PlaneLW, because the second reads the per-room angle and
 * sliding-door dictionaries that the first fills. Together they record, per room uid, the main
 * angle, the angle list, the sliding doors, the top and bottom flags, and the plan and elevation
 * sizes, plus one frame size shared by all rooms. For each room those values are copied back into
 * instance fields, and the room gets a frame, a line-type legend, unit numbers, a plan view, one
 * elevation per angle and sliding-door details, each step reading and moving the shared cursors
 * StartPoint, m_dStartX, m_dTopY and m_dDownY. All output is appended to the single xe_out
 * element, and a 3D model of every part ends the drawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PlaneComm;
using TorlaVel;
using CommModel;
using Comm;
using System.IO;

namespace SystemCabinet2
{
    /// <summary>
    /// The entry point is ParseToCAD; every other member is private working state or a drawing
    /// helper, and most helpers read the current room from fields rather than parameters, so they
    /// depend on the per-room loop having loaded those fields first.
    /// </summary>
    public class ParseS2 : ParseCAD
    {
        /// <summary>
        /// DwgX and DwgY give the minimum frame size and the aspect ratio that CalcW2PlaneLW scales
        /// to; RemarkX and RemarkY give the size of the remark area. Throughout the class, RemarkX
        /// &lt; RemarkY puts the remark beside the drawing (adding width), and RemarkX &gt; RemarkY
        /// puts it above (adding height). ParseToCAD overwrites both pairs from DwgSize when it
        /// supplies points.
        /// </summary>
        double DwgX = 10000, DwgY = 80000, RemarkX = 10000, RemarkY = 2300;
        /// <summary>
        /// Replaced by CWParam.ReadXML on every ParseToCAD call; RemarkPos picks the remark corner
        /// and offsets, and UnitFontSize sizes the material legend text.
        /// </summary>
        TorlaVel.CWParam cw_param = new TorlaVel.CWParam();
        /// <summary>
        /// CalcW2PlaneLW recomputes this as the frame width plus 1000; each room's frame is then
        /// placed this far plus 2000 to the right of the previous one.
        /// </summary>
        double m_dRealFrameLength = 12000;//图框长
        /// <summary>
        /// m_dTopY is the Y where elevations start and m_dDownY the Y where the plan starts;
        /// InitParam resets both to 500, and the drawing methods overwrite them for each room.
        /// </summary>
        double m_dTopY = 2000;
        double m_dDownY = 800;
        private Dictionary<string, double> main_angs = new Dictionary<string, double>();//每个房间的主角度
        /// <summary>
        /// Working copy for the current room, replaced from angs for each room. Its first entry is
        /// the angle InitParam first chose as main; the majority vote may later pick another main
        /// angle without reordering the list.
        /// </summary>
        System.Collections.Generic.List<double> m_AngleList = new System.Collections.Generic.List<double>();//角度列表
        private Dictionary<string, List<double>> angs = new Dictionary<string, List<double>>();//每个房间的角度列表
        /// <summary>
        /// Per-angle elevation widths for the room being measured in CalcW2PlaneLW. It is cleared
        /// for each room, and entry 0 is added to the width once more when the room has sliding
        /// doors.
        /// </summary>
        List<double> m_dVerWidthList = new List<double>();

        /// <summary>
        /// Keyed by room uid and filled in CalcW2PlaneLW: the room's plan depth and the tallest of
        /// its elevations, copied back into m_dBottomPlaneHeight and m_dVerPlaneHeight before that
        /// room is drawn.
        /// </summary>
        Dictionary<string, double> bottomHeightList = new Dictionary<string, double>();
        Dictionary<string, double> verPlaneHeightList = new Dictionary<string, double>();

        /// <summary>
        /// Records whether the room has any part with posZ below topHeight (bottom) or above it
        /// (top), as measured after rotating by the main angle in CalcW2PlaneLW.
        /// </summary>
        Dictionary<string, bool> hasTopWardrobeList = new Dictionary<string, bool>();
        Dictionary<string, bool> hasBottomWardrobeList = new Dictionary<string, bool>();
        /// <summary>
        /// Height threshold that splits base cabinets from top cabinets. The comparisons differ for
        /// a part at exactly 1000: CalcW2PlaneLW sets neither flag for it, GiveUnitNum numbers it
        /// in the upper pass (&gt;=), and CreateSystemHor places it in the bottom plan because only
        /// oldPosZ &gt; topHeight goes to the top plan.
        /// </summary>
        double topHeight = 1000;

        IList<Part> sdds = new List<Part>();//房间的推拉门列表
        private Dictionary<string, IList<Part>> room_sdds = new Dictionary<string, IList<Part>>();//房间和推拉列表的对应
        /// <summary>
        /// Origin of the current room's frame. CreateWardrobePlaneCAD moves X to the right after
        /// every room, so after the loop it points past the last room, where the final frame and
        /// the 3D start point are placed.
        /// </summary>
        CommModel.Point3d StartPoint = new Point3d(0, -2500, 0);
        /// <summary>
        /// Legend entries for the current room. The list is cleared before each room, filled by
        /// CreateSystemHor with line types and by CreatePartPlane with door boards, then written as
        /// text beside the plan.
        /// </summary>
        IList<MaterialList> ms_list = new List<MaterialList>();

        /// <summary>
        /// Clones of the project rooms that own at least one part, each uid once, in the order in
        /// which their first part appears.
        /// </summary>
        IList<Room> rooms = new List<PlaneComm.Room>();


        /// <summary>
        /// Root element that every Add* call appends to; it is rebuilt on each ParseToCAD call and
        /// returned as a string.
        /// </summary>
        XElement xe_out = null;
        /// <summary>
        /// Created on first use and kept for later calls; prj is built fresh on each call.
        /// </summary>
        ParseXML2 parseXML2;
        ProjectV2 prj;
        /// <summary>
        /// m_dStartX is the running X cursor inside the current room's frame: the plan and the
        /// first elevation start at it, each elevation advances it by its own width plus 2000, and
        /// the sliding doors use wherever it ends. m_dOldStartX keeps the starting value.
        /// </summary>
        double m_dStartX;
        double m_dOldStartX;
        double m_dSlidingDoorStartX;
        /// <summary>
        /// The main angle, and whether any part of the room is turned by more than 2 degrees, as
        /// worked out in InitParam.
        /// </summary>
        double m_dMainAngle;
        bool m_bOtherAngle;
        /// <summary>
        /// During CalcW2PlaneLW these hold per-room values; after it, m_dVerPlaneWidth and
        /// m_dPlaneHeight hold the shared frame width and height that ReadTemplateFile scales the
        /// templates to.
        /// </summary>
        double m_dVerPlaneWidth;
        double m_dPlaneHeight;
        double m_dVerPlaneHeight;
        double m_dBottomPlaneWidth;
        double m_dBottomPlaneHeight;
        bool hasTopWardrobe;
        bool hasBottomWardrobe;
        Room curRoom;
        /// <summary>
        /// Offset of the drawing area from StartPoint; dwg_startx is also added to the legend
        /// height in CreateLinesDetail.
        /// </summary>
        double dwg_startx = 1000;
        double dwg_starty = 800;
        /// <summary>
        /// Builds the CAD XML for one request. DwgSize is parsed into points: the first sets
        /// DwgX/DwgY and the second sets RemarkX/RemarkY, and a missing point leaves the earlier or
        /// default value in place. Content must be XML, because XElement.Parse throws on anything
        /// else.
        /// </summary>
        public String ParseToCAD(String Content, String Address, String AuthCode, String DwgSize)
        {
            var arr = CommOutput.ParsePoint(DwgSize, 1);
            if (arr.Count > 0)
            {
                DwgX = arr[0].X;
                DwgY = arr[0].Y;
            }
            if (arr.Count > 1)
            {
                RemarkX = arr[1].X;
                RemarkY = arr[1].Y;
            }

            cw_param = TorlaVel.CWParam.ReadXML();


            // Static counter, reset to zero for this output. Create3DParts, Create3DModel and
            // CreateW3DFuns read it just before adding an element and pass that value to Rotate
            // and Move.
            TorlaVel.CommOutput.m_Id = 0;
            XElement prj_element = XElement.Parse(Content);

            // Must run before any drawing, because every later GetMaterialById lookup goes through
            // the list set here.
            CommMaterial.SetMaterialList(prj_element, Address, AuthCode);

            if (parseXML2 == null)
                parseXML2 = new ParseXML2();
            prj = new ProjectV2();
            parseXML2.Parse(prj_element, prj);
            // ParsePrj runs on the filled project after Parse and before any part or room is read
            // for drawing.
            ParseProject.ParsePrj(prj);

            // A new root for each call keeps output from an earlier call out of this result.
            xe_out = new XElement("CADOutput");
            CreateWardrobePlaneCAD();
            return xe_out.ToString();
        }

        /// <summary>
        /// Runs the whole drawing: it collects the rooms and fills the per-room dictionaries, then,
        /// for each room, loads that room's values into fields and draws its sheet. It ends with
        /// one more frame and the 3D model.
        /// </summary>
        private void CreateWardrobePlaneCAD()
        {

            rooms.Clear();
            curRoom = null;
            bool bExist = false;
            // A part with an empty RoomUID, or one that matches no project room, adds nothing.
            // Every other part's room is cloned into rooms the first time its uid is seen.
            // Example: parts in rooms A, B, A yield rooms [A, B].
            foreach (Part p in prj.parts)
            {
                if (p.RoomUID != "")
                {
                    bExist = false;
                    foreach (Room r in prj.rooms)
                    {
                        if (p.RoomUID == r.uid)
                        {
                            bExist = true;
                            curRoom = r;
                            break;
                        }
                    }
                    // Both the empty-list branch and the search branch end in one clone per new
                    // uid; the search stops a room already listed from being added twice.
                    if (bExist)
                    {
                        if (rooms.Count == 0)
                        {
                            rooms.Add(curRoom.Clone());
                        }
                        else
                        {
                            bExist = false;
                            foreach (Room r in rooms)
                            {
                                if (r.uid == p.RoomUID)
                                {
                                    bExist = true;
                                    break;
                                }
                            }
                            if (!bExist)
                            {
                                rooms.Add(curRoom.Clone());
                            }
                        }
                    }
                }
            }
            // When no room is found, a default Room is added so the loop below still runs once;
            // which parts its filters then admit depends on the uid a new Room carries.
            if (rooms.Count == 0)
            {
                rooms.Add(new Room());
            }

            // InitParam must come before CalcW2PlaneLW, which reads room_sdds, angs and main_angs
            // for every room.
            InitParam();

            CalcW2PlaneLW();

            curRoom = null;
            foreach (Room r in rooms)
            {
                curRoom = r;

                // InitParam and CalcW2PlaneLW each add an entry for every room in rooms, so these
                // indexers find their keys; the fields set here are what the drawing methods read.
                m_dMainAngle = main_angs[curRoom.uid];
                m_AngleList = angs[curRoom.uid];
                sdds = room_sdds[curRoom.uid];

                hasTopWardrobe = hasTopWardrobeList[curRoom.uid];
                hasBottomWardrobe = hasBottomWardrobeList[curRoom.uid];
                m_dBottomPlaneHeight = bottomHeightList[curRoom.uid];
                m_dVerPlaneHeight = verPlaneHeightList[curRoom.uid];

                // Cleared so that the legend beside this room's plan lists only this room's line
                // types and door boards.
                ms_list.Clear();

                // The frame is inserted before the content, at this room's StartPoint, with the
                // shared size from CalcW2PlaneLW.
                ReadTemplateFile();
                CreateWardrobe2DEx2();
                // Rooms sit side by side: with a frame length of 13000, the next room starts 15000
                // further to the right.
                StartPoint.X += m_dRealFrameLength + 2000;
            }
            // Adds one more frame at the position after the last room; the 3D start point goes
            // inside it.
            ReadTemplateFile();
            Point2d pt = new Point2d(dwg_startx, dwg_starty);
            // Moves the 3D start point from (dwg_startx, dwg_starty) past the remark area.
            // Example: RemarkPos 1 with the default RemarkX 10000 and RemarkY 2300 takes the else
            // branch and gives (1000, 3100). RemarkPos 2, or any value not listed, leaves the
            // point at (1000, 800).
            switch (cw_param.RemarkPos)
            {
                case 0://图框上方
                    if (RemarkX < RemarkY)
                        pt.X += RemarkX;
                    break;
                case 1://图框左上方
                    if (RemarkX < RemarkY)
                        pt.X += RemarkX;
                    else
                        pt.Y += RemarkY;
                    break;
                case 3:
                    if (RemarkX > RemarkY)
                    {
                        pt.Y += RemarkY;
                    }
                    break;
                default:
                    break;
            }
            CommOutput.AddStartPoint3D(xe_out, CommOutput.ToPoint3dStr(StartPoint.Add(new Point3d(pt.X, pt.Y, 0))));
            // This covers the whole project rather than one room, so it runs once, after the
            // per-room loop.
            CreateWardrobe3DEx2();
        }


        /// <summary>
        /// For each room, finds the main angle and the list of distinct part angles, collects the
        /// room's sliding doors, and stores all three under the room uid, reading from a clone of
        /// prj. Rooms hold distinct uids, so the Add calls meet no duplicate key within one call.
        /// </summary>
        private void InitParam()
        {
            m_dTopY = 500;
            m_dDownY = 500;

            ProjectV2 dup_prj = prj.Clone();

            bool bOne;
            foreach (Room r in rooms)
            {
                curRoom = r;
                // First pass: any part of this room within 0.2 degrees of zero fixes the main
                // angle at 0.
                bOne = false;
                sdds = new List<Part>();
                foreach (Part p in dup_prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    if (Math.Abs(p.rotateZ) < 0.2)
                    {
                        m_dMainAngle = 0;
                        bOne = true;
                        break;
                    }
                }
                m_bOtherAngle = false;

                // Second pass: the first part turned by more than 2 degrees marks the room as
                // having other angles; it becomes the main angle only if the first pass found no
                // part facing zero.
                foreach (Part p in dup_prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    if (Math.Abs(p.rotateZ) > 2)
                    {
                        m_bOtherAngle = true;
                        if (bOne)
                        {
                            break;
                        }
                        else
                        {
                            m_dMainAngle = p.rotateZ;
                            break;
                        }
                    }
                }
                // Groups the part angles into clusters: each part joins the first listed angle
                // within 2 degrees of its own and adds one to that angle's count in nums, or
                // starts a new entry with count 1. nums[0] starts at 0, so the main angle's count
                // covers only the parts that match it. With no other angles, the list stays
                // [main].
                m_AngleList = new List<double>();
                m_AngleList.Add(m_dMainAngle);
                List<int> nums = new List<int>();
                nums.Add(0);
                int n = 0;
                if (m_bOtherAngle)
                {
                    foreach (Part p in dup_prj.parts)
                    {
                        if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                        bOne = false;
                        n = 0;
                        foreach (double d in m_AngleList)
                        {

                            if (Math.Abs(p.rotateZ - d) < 2)
                            {
                                bOne = true;
                                nums[n]++;
                                break;
                            }
                            n++;
                        }
                        if (!bOne)
                        {
                            m_AngleList.Add(p.rotateZ);
                            nums.Add(1);
                        }
                    }
                }
                // Majority vote, run only when there are several clusters and the main angle is
                // not 0: the cluster with the most parts wins, and a tie keeps the earlier cluster
                // because the test is strict. Example: parts at 180, 90 and 90 with none near 0
                // give main 180, list [180, 90] and counts [1, 2], so main becomes 90 while the
                // list order stays the same.
                if (nums.Count > 1 && m_dMainAngle != 0)
                {
                    m_dMainAngle = m_AngleList[0];
                    int maxnum = nums[0];
                    for (int i = 1; i < m_AngleList.Count; i++)
                    {
                        if (maxnum < nums[i])
                        {
                            maxnum = nums[i];
                            m_dMainAngle = m_AngleList[i];
                        }
                    }
                }
                // The list stored here is the same object that is later loaded into m_AngleList
                // for drawing.
                main_angs.Add(r.uid, m_dMainAngle);
                angs.Add(r.uid, m_AngleList);

                foreach (Part p in dup_prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    // Sliding doors are the direct children of the room's parts whose type is
                    // slidingDoorEntity; clones of them are stored.
                    var ps = p.parts.Where(i => i.type == "slidingDoorEntity");
                    if (ps != null && ps.Count() > 0)
                    {
                        foreach (Part pt in ps)
                        {
                            sdds.Add(pt.Clone());
                        }
                    }
                }
                room_sdds.Add(r.uid, sdds);
            }
        }

        /// <summary>
        /// Measures every room and sizes one frame for all of them. For each room, every listed
        /// angle gives an elevation width (the x span) and height (the z span); the widths are
        /// summed and the tallest height is kept. The plan box comes from the parts rotated by the
        /// main angle, which also sets the top and bottom flags. The largest width and height over
        /// all rooms, plus margins, are then stretched to the DwgX:DwgY ratio.
        /// </summary>
        private void CalcW2PlaneLW()
        {


            double xmin = 0, ymin = 0, xmax = 0, ymax = 0;
            Point3d pt;
            ProjectV2 dup_prj = prj.Clone();

            double pw = 0;
            double ph = 0;
            foreach (Room r in rooms)
            {
                curRoom = r;
                bool bFirstAngle = true;

                // Reset for each room so that one room's widths do not carry into the next.
                m_dVerPlaneWidth = 0;
                m_dVerWidthList.Clear();
                sdds = room_sdds[r.uid];
                m_AngleList = angs[r.uid];
                m_dMainAngle = main_angs[r.uid];

                // Checked before the angle loop; when true, it adds room after the elevations for
                // the door details.
                bool hasSdd = sdds.Count > 0;

                hasBottomWardrobe = false;
                hasTopWardrobe = false;

                bool bOne = true;
                foreach (double dAngle in m_AngleList)
                {
                    bOne = true;
                    foreach (Part p in dup_prj.parts)
                    {
                        if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                        // Rotates the part's plan position about the origin by minus the angle,
                        // converted from degrees, so parts facing that angle line up along X; posZ
                        // is left unchanged.
                        pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -dAngle * Math.PI / 180);
                        p.posX = pt.X;
                        p.posY = pt.Y;
                        p.rotateZ -= dAngle;
                    }
                    // Elevation box of the room at this angle, over every part of the room: x runs
                    // from posX to posX + width and z from posZ to posZ + height, with width taken
                    // unrotated.
                    foreach (Part p in dup_prj.parts)
                    {
                        if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                        if (bOne)
                        {
                            xmin = p.posX;
                            ymin = p.posZ;
                            xmax = p.posX + p.width;
                            ymax = p.posZ + p.height;
                            bOne = false;
                        }
                        else
                        {
                            if (xmin > p.posX)
                            {
                                xmin = p.posX;
                            }
                            if (xmax < p.posX + p.width)
                            {
                                xmax = p.posX + p.width;
                            }
                            if (ymin > p.posZ)
                            {
                                ymin = p.posZ;
                            }
                            if (ymax < p.posZ + p.height)
                            {
                                ymax = p.posZ + p.height;
                            }
                        }
                    }
                    // The first angle sets the elevation height, and later angles can only raise
                    // it. Example: spans of 2400 and 2600 give 2600.
                    if (bFirstAngle)
                    {
                        m_dVerPlaneHeight = ymax - ymin;
                        bFirstAngle = false;
                    }
                    else
                    {
                        if (m_dVerPlaneHeight < ymax - ymin) m_dVerPlaneHeight = ymax - ymin;
                    }
                    // Elevations sit side by side, so their widths add. Example: widths of 3000
                    // and 1800 give 4800, or 7800 when the room has sliding doors.
                    m_dVerPlaneWidth += (xmax - xmin);
                    m_dVerWidthList.Add(xmax - xmin);
                }
                if (hasSdd)
                {
                    m_dVerPlaneWidth += m_dVerWidthList[0];
                }
                // A remark placed beside the drawing takes width from the same row.
                if (RemarkX < RemarkY)
                {
                    m_dVerPlaneWidth += RemarkX;
                }

                // A fresh clone, so that the plan measurement starts from unrotated positions.
                dup_prj = prj.Clone();
                double ang = m_dMainAngle;
                foreach (Part p in dup_prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -ang * Math.PI / 180);
                    p.posX = pt.X;
                    p.posY = pt.Y;
                    p.rotateZ -= ang;
                    // posZ is compared after the rotation, which moved only X and Y, so this is
                    // the part's own height from the floor.
                    if (p.posZ < topHeight)
                    {
                        hasBottomWardrobe = true;
                    }
                    if (p.posZ > topHeight)
                    {
                        hasTopWardrobe = true;
                    }
                }

                bOne = true;
                foreach (Part p in dup_prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    // Rotated footprint offsets: entry 0 is used as the minimum corner and entry 1
                    // as the maximum corner, each added to the part's position for the plan box.
                    var ps = MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * Math.PI / 180);
                    if (bOne)
                    {
                        bOne = false;
                        xmin = p.posX + ps[0].X;
                        ymin = p.posY + ps[0].Y;
                        xmax = p.posX + ps[1].X;
                        ymax = p.posY + ps[1].Y;
                    }
                    else
                    {
                        if (xmin > p.posX + ps[0].X)
                        {
                            xmin = p.posX + ps[0].X;
                        }
                        if (ymin > p.posY + ps[0].Y)
                        {
                            ymin = p.posY + ps[0].Y;
                        }
                        if (xmax < p.posX + ps[1].X)
                        {
                            xmax = p.posX + ps[1].X;
                        }
                        if (ymax < p.posY + ps[1].Y)
                        {
                            ymax = p.posY + ps[1].Y;
                        }
                    }
                }
                m_dBottomPlaneHeight = ymax - ymin;
                m_dBottomPlaneWidth = xmax - xmin;
                // Plan depth plus the tallest elevation; a remark placed above the drawing
                // (RemarkX > RemarkY) adds its height.
                m_dPlaneHeight = m_dBottomPlaneHeight + m_dVerPlaneHeight;
                if (RemarkX > RemarkY)
                {
                    m_dPlaneHeight += RemarkY;
                }
                // Keeps the largest width and height of any room, so one frame size fits every
                // room.
                if (pw < m_dVerPlaneWidth) pw = m_dVerPlaneWidth;
                if (ph < m_dPlaneHeight) ph = m_dPlaneHeight;

                hasBottomWardrobeList.Add(r.uid, hasBottomWardrobe);
                hasTopWardrobeList.Add(r.uid, hasTopWardrobe);
                bottomHeightList.Add(r.uid, m_dBottomPlaneHeight);
                verPlaneHeightList.Add(r.uid, m_dVerPlaneHeight);
            }
            // Adds margins of 2000 to the width and 5500 to the height before fitting the ratio.
            m_dVerPlaneWidth = pw + 2000;
            m_dPlaneHeight = ph + 5500;

            // Stretches the smaller side so that width:height matches DwgX:DwgY. Example: with
            // DwgX 4200 and DwgY 2970, a width of 20000 and a height of 30000 give tr ≈ 4.76 and
            // hr ≈ 10.10; since tr < hr, the width becomes 4200 × 10.10 ≈ 42424 and the height
            // stays 30000.
            double tr = m_dVerPlaneWidth / DwgX;
            double hr = m_dPlaneHeight / DwgY;
            if (tr < hr)
            {
                m_dVerPlaneWidth = DwgX * hr;
            }
            else
            {
                m_dPlaneHeight = DwgY * tr;
            }
            // When both sides start below the minimum, scaling leaves them small; these clamps
            // keep the frame at least DwgX by DwgY.
            if (m_dVerPlaneWidth < DwgX)
            {
                m_dVerPlaneWidth = DwgX;
            }
            if (m_dPlaneHeight < DwgY)
            {
                m_dPlaneHeight = DwgY;
            }
            // Adds 1000 to give the step between rooms used in CreateWardrobePlaneCAD.
            m_dRealFrameLength = m_dVerPlaneWidth + 1000;
        }
        /// <summary>
        /// Draws one room's sheet in a fixed order: legend, unit numbers, plan, elevations, then
        /// sliding doors. The plan and the first elevation share the same start X but sit at
        /// different heights (m_dDownY and m_dTopY).
        /// </summary>
        private void CreateWardrobe2DEx2()
        {
            CreateLinesDetail();
            GiveUnitNum();
            // Drawing starts 1500 to the right of the frame origin, plus the remark width when the
            // remark sits beside the drawing and RemarkPos is 0 or 1.
            m_dOldStartX = StartPoint.X + 1500;
            if (cw_param.RemarkPos < 2 && RemarkX < RemarkY)
            {
                m_dOldStartX += RemarkX;
            }
            m_dStartX = m_dOldStartX;
            // CreateSystemHor reads m_dStartX but does not move it, so the first elevation starts
            // at the same X as the plan.
            CreateSystemHor();

            CreateWardrobe2DEx2Ver();
            // CreateWardrobe2DEx2Ver moves m_dStartX past every elevation, so the door details go
            // in the slot after the last elevation.
            CreateSlidingDoorEx2();
        }

        /// <summary>
        /// Numbers the room's unit and frame parts in prj in place by writing Index. When the main
        /// angle exceeds 5 degrees, the parts are first turned into the main-angle frame, with
        /// their original position and angle held in x1, y1 and rz. At the end they are restored
        /// and those fields are set back to 0. The restore matters because prj itself is changed
        /// here and later steps clone it.
        /// </summary>
        void GiveUnitNum()
        {
            Point3d pt;
            double dAngle = m_dMainAngle;
            if (Math.Abs(m_dMainAngle) > 5)
            {
                foreach (Part p in prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    p.x1 = p.posX;
                    p.y1 = p.posY;
                    p.rz = p.rotateZ;
                    pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -dAngle * Math.PI / 180);
                    p.posX = pt.X;
                    p.posY = pt.Y;
                    p.rotateZ = genfunc.CalcAngle(p.rotateZ - dAngle);
                }

            }
            // One counter runs through two passes: parts below topHeight first, then parts at or
            // above it, so the upper cabinets continue the lower numbering.
            int num = 1;
            for (int i = 0; i < 4; i++)
            {
                // The four facing directions are taken in turn, from 360 down in 90-degree steps;
                // each is normalised by genfunc.CalcAngle and matched within 5 degrees.
                double a = 360 - i * 90;
                a = genfunc.CalcAngle(a);
                var ps = prj.parts.Where(p => p.RoomUID== curRoom.uid && Math.Abs(p.rotateZ - a) < 5 && (p.type == "unit" || p.type == "frame") && p.posZ < topHeight).ToList();
                if (ps.Count > 0)
                {
                    ps.Sort(PlaneMath.ComparePartXY);
                    // For directions 1 and 2, the sorted order is reversed.
                    if (i == 1 || i == 2) ps.Reverse();
                    foreach (Part p in ps)
                    {
                        var index = prj.parts.IndexOf(p);
                        if (p.type == "frame" && p.parts.Count <= 0)
                        {
                            prj.parts[index].Index = num;
                            num++;
                        }
                        else if (p.type == "frame" && p.parts.Count > 0)
                        {
                            // A frame with children takes the current number without using it up,
                            // and its unit children then take numbers in sorted order. Example:
                            // with num at 3 and two units, the frame gets 3, the units get 3 and
                            // 4, and the next part gets 5.
                            prj.parts[index].Index = num;

                            var p1s = prj.parts[index].parts.Where(pp => pp.type == "unit").ToList();
                            p1s.Sort(PlaneMath.ComparePartXY);


                            foreach (Part p1 in p1s)
                            {
                                var index1 = prj.parts[index].parts.IndexOf(p1);
                                prj.parts[index].parts[index1].Index = num;
                                num++;
                            }
                        }
                        else
                        {
                            prj.parts[index].Index = num;
                            num++;
                        }
                    }
                }
            }
            // The same numbering for parts at or above topHeight, continuing from num.
            for (int i = 0; i < 4; i++)
            {
                double a = 360 - i * 90;
                a = genfunc.CalcAngle(a);
                var ps = prj.parts.Where(p => p.RoomUID == curRoom.uid && Math.Abs(p.rotateZ - a) < 5 && (p.type == "unit" || p.type == "frame") && p.posZ >= topHeight).ToList();
                if (ps.Count > 0)
                {
                    ps.Sort(PlaneMath.ComparePartXY);

                    if (i == 1 || i == 2) ps.Reverse();
                    foreach (Part p in ps)
                    {
                        var index = prj.parts.IndexOf(p);
                        if (p.type == "frame" && p.parts.Count <= 0)
                        {
                            prj.parts[index].Index = num;
                            num++;
                        }
                        else if (p.type == "frame" && p.parts.Count > 0)
                        {
                            prj.parts[index].Index = num;

                            var p1s = prj.parts[index].parts.Where(pp => pp.type == "unit").ToList();
                            p1s.Sort(PlaneMath.ComparePartXY);


                            foreach (Part p1 in p1s)
                            {
                                var index1 = prj.parts[index].parts.IndexOf(p1);
                                prj.parts[index].parts[index1].Index = num;
                                num++;
                            }
                        }
                        else
                        {
                            prj.parts[index].Index = num;
                            num++;
                        }
                    }
                }
            }
            // Undoes the rotation applied at the start; the same condition guards both steps, so
            // they always pair.
            if (Math.Abs(m_dMainAngle) > 5)
            {
                foreach (Part p in prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    p.posX = p.x1;
                    p.posY = p.y1;
                    p.rotateZ = p.rz;
                    p.x1 = 0;
                    p.y1 = 0;
                    p.rz = 0;
                }
            }
        }
        /// <summary>
        /// Writes the line-type legend for the current room. Each line whose section has at least 3
        /// points gets one row with its type, its section outline, its name and its material name;
        /// rows are 200 apart, going upward.
        /// </summary>
        private void CreateLinesDetail()
        {
            double startx = StartPoint.X + dwg_startx;
            double startz = dwg_starty;

            if (cw_param.RemarkPos == 1 && cw_param.RemarkPos == 3 && RemarkX < RemarkY)
                startz += RemarkY;

            // The legend starts above the plan and elevation area. Example: a plan depth of 600
            // and an elevation height of 2400 give startz = 800 + 600 + 2400 + 1000 = 4800.
            startz += m_dBottomPlaneHeight + m_dVerPlaneHeight + dwg_startx;
            Material mat = null;
            IList<CommModel.Point2d> pts = new List<CommModel.Point2d>();
            foreach (LineData li in prj.lines)
            {
                if (curRoom != null && li.RoomUID != curRoom.uid) continue;
                if (li.section.Count >= 3)
                {

                    pts.Clear();
                    foreach (CommModel.Point2d pt in li.section)
                    {
                        pts.Add(pt.Clone());
                    }

                    TorlaVel.CommOutput.AddText(xe_out, li.type, TorlaVel.CommOutput.ToPoint3dStr(startx, startz, 0), "", 100, 0, "", "", "", "", "LV-2D");

                    // The section's min/max pair places the outline so that its lowest point sits
                    // at startz, at X offset 450; the texts go at offsets 640 and 1040.
                    IList<Point2d> points = MathFunc.GetPointsMinMax(pts);
                    TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                        true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(startx + 450, startz - points[0].Y, 0), li.type, "类型", "", "LV-2D", 50);

                    TorlaVel.CommOutput.AddText(xe_out, li.name, TorlaVel.CommOutput.ToPoint3dStr(startx + 640, startz, 0), "", 100, 0, "", "", "", "", "LV-2D");

                    // A line whose material id is not found gets no material text, but the row
                    // still advances.
                    mat = CommMaterial.GetMaterialById(li.materialId);
                    if (mat != null)
                    {
                        TorlaVel.CommOutput.AddText(xe_out, mat.Name, TorlaVel.CommOutput.ToPoint3dStr(startx + 1040, startz, 0), "", 100, 0, "", "", "", "", "LV-2D");

                    }
                    startz += 200;
                }
            }
        }
        /// <summary>
        /// Draws one elevation per listed angle, in list order; each call moves m_dStartX past the
        /// elevation it drew.
        /// </summary>
        private void CreateWardrobe2DEx2Ver()
        {
            foreach (double dAngle in m_AngleList)
            {
                CreateWardrobe2DEx2VerSingle(dAngle);
            }

        }
        /// <summary>
        /// Draws the room as seen from one angle. A clone of the project is rotated by minus the
        /// angle, then shifted so the drawn box starts at (m_dStartX, m_dTopY). Parts facing the
        /// viewer (rotateZ within 5 of 0) get outlines, dimensions and their child pieces; side
        /// parts with d1 or d2 above 300 get their child pieces projected. Child pieces are then
        /// grouped under their parents to dimension shelf gaps, the level dimensions are stacked,
        /// and the line hatches drawn, before m_dStartX moves on.
        /// </summary>
        private void CreateWardrobe2DEx2VerSingle(double ang)
        {
            double xmin = 0, ymin = 0, xmax = 0, ymax = 0;
            Point3d pt;

            int i = 0, j = 0;
            ProjectV2 dup_prj = prj.Clone();

            foreach (Part p in dup_prj.parts)
            {
                if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -ang * Math.PI / 180);
                p.posX = pt.X;
                p.posY = pt.Y;
                p.rotateZ -= ang;
            }
            // Line paths and profiles are turned with the parts so they stay aligned; the rotation
            // does not touch pathZ.
            foreach (LineData l in dup_prj.lines)
            {
                if (curRoom != null && l.RoomUID != curRoom.uid) continue;
                i = 0;
                for (i = 0; i < l.paths.Count; i++)
                {
                    for (j = 0; j < l.paths[i].pts.Count; j++)
                    {
                        l.paths[i].pts[j] = MathFunc.RotatePoint(l.paths[i].pts[j], -ang * Math.PI / 180);
                    }
                }
                i = 0;
                for (i = 0; i < l.profile.Count; i++)
                {
                    l.profile[i] = MathFunc.RotatePoint(l.profile[i], -ang * Math.PI / 180);
                }
            }


            IList<CommModel.Point2d> pts = new List<CommModel.Point2d>();

            // Box of the room in this view, skipping parts turned to within 5 degrees of ±180. The
            // X and Y returned by RotateLengthWidth are used as the left and right X offsets.
            bool bOne = true;
            foreach (Part p in dup_prj.parts)
            {
                if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                if (Math.Abs(p.rotateZ - 180) < 5 || Math.Abs(p.rotateZ + 180) < 5)
                {
                    continue;
                }
                CommModel.Point2d pn = MathFunc.RotateLengthWidth(p.width, p.depth, p.rotateZ * Math.PI / 180);
                if (bOne)
                {
                    bOne = false;
                    xmin = p.posX + pn.X;
                    ymin = p.posZ;
                    xmax = p.posX + pn.Y;
                    ymax = p.posZ + dup_prj.parts[0].height;
                }
                else
                {
                    if (xmin > p.posX + pn.X)
                    {
                        xmin = p.posX + pn.X;
                    }
                    if (xmax < p.posX + pn.Y)
                    {
                        xmax = p.posX + pn.Y;
                    }
                    if (ymin > p.posZ)
                    {
                        ymin = p.posZ;
                    }
                    if (ymax < p.posZ + p.height)
                    {
                        ymax = p.posZ + p.height;
                    }
                }
            }

            // Elevations start 1000 above the plan depth, measured up from dwg_starty.
            m_dTopY = dwg_starty;

            if (cw_param.RemarkPos == 1 && cw_param.RemarkPos == 3 && RemarkX < RemarkY)
                m_dTopY += RemarkY;

            m_dTopY += m_dBottomPlaneHeight + 1000;

            // Moves the box so that xmin lands at m_dStartX and ymin at m_dTopY. Example: with
            // xmin at -1200 and m_dStartX at 2500, a part at posX -1200 moves to 2500.
            foreach (Part p in dup_prj.parts)
            {
                if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                p.posX = p.posX - xmin + m_dStartX;
                p.posZ = p.posZ - ymin + m_dTopY;


            }
            // Lines get the same shift: path and profile X, and pathZ for height. Path Y is not
            // used in this view.
            foreach (LineData l in dup_prj.lines)
            {
                if (curRoom != null && l.RoomUID != curRoom.uid) continue;
                i = 0;
                for (i = 0; i < l.paths.Count; i++)
                {
                    for (j = 0; j < l.paths[i].pts.Count; j++)
                    {
                        l.paths[i].pts[j].X = l.paths[i].pts[j].X - xmin + m_dStartX;
                    }
                }
                l.pathZ = l.pathZ - ymin + m_dTopY;
                i = 0;
                for (i = 0; i < l.profile.Count; i++)
                {
                    l.profile[i].X = l.profile[i].X - xmin + m_dStartX;
                }
            }
            // The box is recomputed on the shifted coordinates; the dimensions and the title below
            // use these values.
            bOne = true;
            foreach (Part p in dup_prj.parts)
            {
                if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                if (Math.Abs(p.rotateZ - 180) < 5 || Math.Abs(p.rotateZ + 180) < 5)
                {
                    continue;
                }
                CommModel.Point2d pn = MathFunc.RotateLengthWidth(p.width, p.depth, p.rotateZ * Math.PI / 180);
                if (bOne)
                {
                    bOne = false;
                    xmin = p.posX + pn.X;
                    ymin = p.posZ;
                    xmax = p.posX + pn.Y;
                    ymax = p.posZ + p.height;
                }
                else
                {
                    if (xmin > p.posX + pn.X)
                    {
                        xmin = p.posX + pn.X;
                    }
                    if (xmax < p.posX + pn.Y)
                    {
                        xmax = p.posX + pn.Y;
                    }
                    if (ymin > p.posZ)
                    {
                        ymin = p.posZ;
                    }
                    if (ymax < p.posZ + p.height)
                    {
                        ymax = p.posZ + p.height;
                    }
                }
            }


            double dimx = 0;
            double gap = 200;
            List<TwoPoint> tPts = new List<TwoPoint>();
            string mat_val = "";
            bool bHas = false;


            // Groups child pieces under the entity returned by GetParentEntity, for the gap
            // dimensions drawn after the part loop.
            Dictionary<Entity, IList<Entity>> dics = new Dictionary<Entity, IList<Entity>>();
            Material material = null;

            // Child pieces that have a parent, gathered while drawing, for the gap dimensions.
            IList<Entity> fbjs = new List<Entity>();


            // Dimension rows: thors runs along the top (ymax), ver2s along the bottom (ymin), and
            // vers down the left side (xmin).
            List<DimLevelDef> thors = new List<DimLevelDef>();
            List<DimLevelDef> vers = new List<DimLevelDef>();
            List<DimLevelDef> ver2s = new List<DimLevelDef>();
            IList<TextDef> texts = new List<TextDef>();
            Point3d p2 = null, p3 = null, pr = null;

            foreach (Part p in dup_prj.parts)
            {
                if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                // x1 and z1 hold the drawn position, the base to which ListPS and ListMS add child
                // offsets.
                p.x1 = p.posX;
                p.z1 = p.posZ;
                if (Math.Abs(p.rotateZ) < 5)
                {
                    TwoPoint tp = new TwoPoint(p.posX, p.posZ, p.posX + p.width, p.posZ + p.height);
                    // hasTwoPoint both tests and records, so the first part at a given rectangle
                    // is drawn, and later ones within 1 unit at every corner are not.
                    if (!hasTwoPoint(tPts, tp))
                    {
                        mat_val = p.name + "-v";

                        // The code is turned into a file path. A block is inserted only when the
                        // path is non-empty and the file exists; otherwise a plain rectangle of
                        // width by height is drawn.
                        mat_val = Comm.GenParam.GetDwgFromCode(mat_val);

                        bHas = false;
                        if (mat_val != "" && File.Exists(mat_val))
                        {
                            bHas = true;
                            TorlaVel.CommOutput.AddFile(xe_out, mat_val, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p.name + "-v", p.name, p.type, p.width, p.height, 0, "LV-2D", 1, 0, 0, 0);
                        }
                        else
                        {
                            pts.Clear();
                            pts.Add(new CommModel.Point2d(0, 0));
                            pts.Add(new CommModel.Point2d(p.width, 0));
                            pts.Add(new CommModel.Point2d(p.width, p.height));
                            pts.Add(new CommModel.Point2d(0, p.height));
                            TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), p.name, p.type, "", "LV-2D", 50);
                        }
                        gap = 400;
                        // Parts that span the whole width, within 100, get no dimensions of their
                        // own, because the overall width dimension covers them. Example: with an
                        // overall width of 3000, a part 2950 wide gets none.
                        if (p.width < xmax - xmin - 100)
                        {
                            p2 = new Point3d(0, 0, 0);
                            p3 = new Point3d(p.width, 0, 0);
                            // oldPosZ is used because posZ now holds the shifted drawing height;
                            // lower parts are dimensioned along the bottom and upper parts along
                            // the top.
                            if (p.oldPosZ < topHeight)
                            {
                                new DimLevelDef(p2.Add(p.x1, ymin, 0), p3.Add(p.x1, ymin, 0), p.width, 0, true).AddListEx(ver2s);
                            }
                            else
                            {
                                new DimLevelDef(p2.Add(p.x1, ymax, 0), p3.Add(p.x1, ymax, 0), p.width, 0, true).AddListEx(thors);
                            }
                            p2 = new Point3d(0, 0, 0);
                            p3 = new Point3d(0, p.height, 0);
                            new DimLevelDef(p2.Add(xmin, p.z1, 0), p3.Add(xmin, p.z1, 0), p.height, 0, false).AddListEx(vers);
                        }
                    }

                    {
                        // Runs for every facing part, even when its outline was a duplicate, so
                        // its children are still drawn. The children get world positions from
                        // x1/z1 with no rotation.
                        IList<Model> ms = new List<Model>();
                        IList<Part> ps = new List<Part>();
                        ListMS(p, ms);
                        ListPS(p, ps, ms);
                        if (ms.Count > 0)
                        {
                            foreach (Model m in ms)
                            {
                                // Models under door boards, garnish or knobs are left out of this
                                // view.
                                if (m.parent != null && (m.parent.type == "door_board" || m.parent.type == "garnish" || m.parent.type == "knob")) continue;

                                // World box of the rotated model, stored on the model for the gap
                                // dimensions; the offsets returned by GetMinMaxByWDH are used as
                                // the minimum (entry 0) and the maximum (entry 1).
                                var pts2 = MathFunc.GetMinMaxByWDH(m.width, m.depth, m.height, m.rotateX, m.rotateY, m.rotateZ);
                                m.minx = m.x1 + pts2[0].X;
                                m.maxx = m.x1 + pts2[1].X;
                                m.miny = m.y1 + pts2[0].Y;
                                m.maxy = m.y1 + pts2[1].Y;
                                m.minz = m.z1 + pts2[0].Z;
                                m.maxz = m.z1 + pts2[1].Z;
                                // Models with oldPosY above -20 and a rotated Y extent under 20
                                // are skipped entirely: they are neither drawn nor given a gap
                                // dimension.
                                if (m.oldPosY > -20 && pts2[1].Y - pts2[0].Y < 20) continue;

                                // Only entities with a parent are collected, because
                                // GetParentEntity starts from the parent.
                                if (m.parent != null)
                                    fbjs.Add(m);


                                bHas = false;
                                // The duplicate-check rectangle uses the unrotated width and
                                // height, while the drawn outline uses the rotated box.
                                tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height);
                                mat_val = m.name + "-v";

                                mat_val = Comm.GenParam.GetDwgFromCode(mat_val);

                                if (mat_val != "" && File.Exists(mat_val))
                                {
                                    bHas = true;
                                }
                                if (bHas)
                                {
                                    TorlaVel.CommOutput.AddFile(xe_out, mat_val, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name + "-v", m.name, "模型", pts2[1].X - pts2[0].X, pts2[1].Z - pts2[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                }
                                else
                                {
                                    if (!hasTwoPoint(tPts, tp))
                                    {

                                        pts.Clear();
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[1].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[1].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[0].Z));
                                        TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                         true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), m.name, "模型", "", "LV-2D", 50);
                                    }

                                }
                            }
                        }
                        if (ps.Count > 0)
                        {
                            foreach (Part p1 in ps)
                            {
                                // Door boards, swing door leaves, garnish and knobs are skipped,
                                // and so are pieces directly under them.
                                if (p1.parent != null && (p1.parent.type == "door_board" || p1.parent.type == "swingDoorLeafEntity" || p1.parent.type == "garnish" || p1.parent.type == "knob")) continue;
                                if (p1.type == "door_board" || p1.type == "swingDoorLeafEntity" ||
                             p1.type == "garnish" || p1.type == "knob") continue;
                                if (p1 != null && (p1.type == "door_board" || p1.type == "swingDoorLeafEntity" || p1.type == "garnish" || p1.type == "knob")) continue;
                                {
                                    // The box is stored before any of the skips below, so a piece
                                    // skipped by name still has bounds.
                                    var pts2 = MathFunc.GetMinMaxByWDH(p1.width, p1.depth, p1.height, p1.rotateX, p1.rotateY, p1.rotateZ);
                                    p1.minx = p1.x1 + pts2[0].X;
                                    p1.maxx = p1.x1 + pts2[1].X;
                                    p1.miny = p1.y1 + pts2[0].Y;
                                    p1.maxy = p1.y1 + pts2[1].Y;
                                    p1.minz = p1.z1 + pts2[0].Z;
                                    p1.maxz = p1.z1 + pts2[1].Z;
                                    // Pieces whose name contains 背板 are not drawn here.
                                    if (p1.name.Contains("背板")) continue;
                                    tp = new TwoPoint(p1.x1, p1.z1, p1.x1 + p1.width, p1.z1 + p1.height);
                                    // Each unit rectangle gets an outline and a width dimension
                                    // once. The dimension row follows the outer part's oldPosZ,
                                    // not the unit's.
                                    if (p1.type == "unit")
                                    {
                                        if (!hasTwoPoint(tPts, tp))
                                        {
                                            pts.Clear();
                                            pts.Add(new CommModel.Point2d(0, 0));
                                            pts.Add(new CommModel.Point2d(p1.width, 0));
                                            pts.Add(new CommModel.Point2d(p1.width, p1.height));
                                            pts.Add(new CommModel.Point2d(0, p1.height));
                                            TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                                true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "单元", "", "LV-2D", 50);
                                            gap = 300;
                                            p2 = new Point3d(0, 0, 0);
                                            p3 = new Point3d(p1.width, 0, 0);

                                            if (p.oldPosZ < topHeight)
                                            {
                                                new DimLevelDef(p2.Add(p1.x1, ymin, 0), p3.Add(p1.x1, ymin, 0), p1.width, 0, true).AddListEx(ver2s);
                                            }
                                            else
                                            {
                                                new DimLevelDef(p2.Add(p1.x1, ymax, 0), p3.Add(p1.x1, ymax, 0), p1.width, 0, true).AddListEx(thors);
                                            }
                                        }
                                    }
                                    else if (p1.type == "garnish")
                                    {
                                        // Garnish is drawn once per rectangle: as a block when its
                                        // -v file exists, otherwise as a rectangle.
                                        if (!hasTwoPoint(tPts, tp))
                                        {
                                            bHas = false;
                                            tp = new TwoPoint(p1.x1, p1.z1, p1.x1 + p1.width, p1.z1 + p1.height);
                                            mat_val = p1.name + "-v";

                                            mat_val = Comm.GenParam.GetDwgFromCode(mat_val);

                                            if (mat_val != "" && File.Exists(mat_val))
                                            {
                                                bHas = true;
                                            }
                                            if (bHas)
                                            {
                                                TorlaVel.CommOutput.AddFile(xe_out, mat_val, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name + "-v", p1.name, "功能件", p1.width, pts2[1].Z - pts2[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                            }
                                            else
                                            {
                                                pts.Clear();
                                                pts.Add(new CommModel.Point2d(0, 0));
                                                pts.Add(new CommModel.Point2d(p1.width, 0));
                                                pts.Add(new CommModel.Point2d(p1.width, p1.height));
                                                pts.Add(new CommModel.Point2d(0, p1.height));
                                                TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                                    true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "单元", "", "LV-2D", 50);
                                            }
                                            gap = 300;
                                            p2 = new Point3d(0, 0, 0);
                                            p3 = new Point3d(p1.width, 0, 0);
                                            if (p.oldPosZ < topHeight)
                                            {
                                                new DimLevelDef(p2.Add(p1.x1, ymin, 0), p3.Add(p1.x1, ymin, 0), p1.width, 0, true).AddListEx(ver2s);

                                            }
                                            else
                                            {
                                                new DimLevelDef(p2.Add(p1.x1, ymax, 0), p3.Add(p1.x1, ymax, 0), p1.width, 0, true).AddListEx(thors);
                                            }
                                        }
                                    }
                                    else if (p1.type == "functor" || p1.type == "swingDoorEntity")
                                    {
                                        // Functors and swing doors are outlined only when they
                                        // have no child parts or models, using the ACAD_ISO03W100
                                        // linetype; otherwise their children stand in for them. A
                                        // block from a -v file is inserted without the duplicate
                                        // check.
                                        if (p1.parts.Count == 0 && p1.ms.Count == 0)
                                        {
                                            bHas = false;
                                            tp = new TwoPoint(p1.x1, p1.z1, p1.x1 + p1.width, p1.z1 + p1.height);

                                            mat_val = p1.name + "-v";

                                            mat_val = Comm.GenParam.GetDwgFromCode(mat_val);

                                            if (mat_val != "" && File.Exists(mat_val))
                                            {
                                                bHas = true;
                                            }

                                            if (bHas)
                                            {
                                                TorlaVel.CommOutput.AddFile(xe_out, mat_val, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name + "-v", p1.name, "功能件", p1.width, pts2[1].Z - pts2[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                            }
                                            else if (!hasTwoPoint(tPts, tp))
                                            {
                                                pts.Clear();
                                                pts.Add(new CommModel.Point2d(0, 0));
                                                pts.Add(new CommModel.Point2d(p1.width, 0));
                                                pts.Add(new CommModel.Point2d(p1.width, p1.height));
                                                pts.Add(new CommModel.Point2d(0, p1.height));
                                                TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                                    true, false, "ACAD_ISO03W100", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "功能件", "100,100,100", "LV-2D", 50);
                                            }
                                        }
                                        // Collected for the gap dimensions even when not drawn.
                                        if (p1.parent != null)
                                            fbjs.Add(p1);
                                    }
                                    else if (p1.type == "hardware")
                                    {
                                        if (p1.parent != null)
                                            fbjs.Add(p1);
                                    }
                                    else if (p1.type == "cabinet_board" || p1.type == "door_board")
                                    {
                                        // Boards are drawn without the duplicate check: a -v block
                                        // if one is found, else the board's own outline when it
                                        // has points, else its rotated box. tp here is the
                                        // rectangle built for this piece above.
                                        if (p1.parent != null)
                                            fbjs.Add(p1);
                                        bHas = false;
                                        mat_val = p1.name + "-v";


                                        mat_val = Comm.GenParam.GetDwgFromCode(mat_val);

                                        if (mat_val != "" && File.Exists(mat_val))
                                        {
                                            bHas = true;
                                        }

                                        if (bHas)
                                        {
                                            TorlaVel.CommOutput.AddFile(xe_out, mat_val, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name + "-v", p1.name, "功能件", p1.width, pts2[1].Z - pts2[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                        }
                                        else if (p1.fb != null && p1.fb.pts.Count > 0)
                                        {
                                            // A board turned -90 or 270 about X is drawn from its
                                            // outline points, with each Y negated; boards turned
                                            // any other way use the rotated box.
                                            if (p1.rotateX == -90 || p1.rotateX == 270)
                                            {
                                                IList<Point3d> pts3 = PointDef.CalcPoint3ds(p1.fb.pts);
                                                foreach (Point3d vp in pts3)
                                                {
                                                    vp.Y = -vp.Y;
                                                }
                                                TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint3dListStr(pts3),
                                                true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "板件", "", "LV-2D", 50);

                                            }
                                            else
                                            {
                                                pts.Clear();
                                                pts.Add(new CommModel.Point2d(pts2[0].X, pts2[0].Z));
                                                pts.Add(new CommModel.Point2d(pts2[1].X, pts2[0].Z));
                                                pts.Add(new CommModel.Point2d(pts2[1].X, pts2[1].Z));
                                                pts.Add(new CommModel.Point2d(pts2[0].X, pts2[1].Z));
                                                TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                                true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "板件", "", "LV-2D", 50);
                                            }

                                        }
                                        else
                                        {
                                            pts.Clear();
                                            pts.Add(new CommModel.Point2d(pts2[0].X, pts2[0].Z));
                                            pts.Add(new CommModel.Point2d(pts2[1].X, pts2[0].Z));
                                            pts.Add(new CommModel.Point2d(pts2[1].X, pts2[1].Z));
                                            pts.Add(new CommModel.Point2d(pts2[0].X, pts2[1].Z));
                                            TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                                true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "板件", "", "LV-2D", 50);
                                        }


                                    }

                                }
                            }
                        }


                    }
                }
                else
                {
                    // Side parts are used only when they carry d1 and d2, and only when either
                    // value exceeds 300. Example: d1 200 and d2 450 qualify; 200 and 300 do not.
                    if (Math.Abs(p.rotateZ - 180) < 5 || Math.Abs(p.rotateZ + 180) < 5 || !p.vals.ContainsKey("d1") || !p.vals.ContainsKey("d2"))
                    {
                        continue;
                    }
                    if (Comm.genfunc.ToDouble(p.vals["d1"]) > 300 || Comm.genfunc.ToDouble(p.vals["d2"]) > 300)
                    {


                        IList<Model> ms = new List<Model>();
                        IList<Part> ps = new List<Part>();
                        // Passing the part's rotateZ turns each child's plan offset by that angle
                        // before it is added, so pieces land where they appear in this view.
                        ListMS(p, ms, p.rotateZ);
                        ListPS(p, ps, ms, p.rotateZ);
                        if (ms.Count > 0)
                        {
                            foreach (Model m in ms)
                            {
                                // A model is left out when its parent is a door board, swing door
                                // leaf, garnish or knob, or when, having a parent, it is itself
                                // one of those types.
                                if (m.parent != null && (m.parent.type == "door_board" || m.parent.type == "swingDoorLeafEntity" || m.parent.type == "garnish" || m.parent.type == "knob")) continue;
                                if (m.parent != null && (m.type == "door_board" || m.type == "swingDoorLeafEntity" ||
                                  m.type == "garnish" || m.type == "knob")) continue;


                                // The rotation adds the part's rotateZ so the box matches the
                                // projected orientation; rz keeps that total.
                                var pts2 = MathFunc.GetMinMaxByWDH(m.width, m.depth, m.height, m.rotateX, m.rotateY, m.rotateZ + p.rotateZ);
                                m.minx = m.x1 + pts2[0].X;
                                m.maxx = m.x1 + pts2[1].X;
                                m.miny = m.y1 + pts2[0].Y;
                                m.maxy = m.y1 + pts2[1].Y;
                                m.minz = m.z1 + pts2[0].Z;
                                m.maxz = m.z1 + pts2[1].Z;
                                m.rz = m.rotateZ + p.rotateZ;
                                // The same thin-model skip as in the facing branch.
                                if (m.oldPosY > -20 && pts2[1].Y - pts2[0].Y < 20) continue;

                                if (m.parent != null)
                                    fbjs.Add(m);


                                bHas = false;
                                TwoPoint tp = new TwoPoint(m.x1, m.z1, m.x1 + m.width, m.z1 + m.height);
                                // Here the block is looked up by the model's material name, not
                                // its own name. A model whose material is not found is not drawn,
                                // but it is already in fbjs.
                                material = CommMaterial.GetMaterialById(m.materialId);
                                if (material != null)
                                {
                                    mat_val = material.Name + "-v";

                                    mat_val = Comm.GenParam.GetDwgFromCode(mat_val);

                                    if (mat_val != "" && File.Exists(mat_val))
                                    {
                                        bHas = true;
                                    }
                                    if (bHas)
                                    {
                                        // The block is placed at the model's world minimum corner,
                                        // sized to the rotated box.
                                        TorlaVel.CommOutput.AddFile(xe_out, mat_val, TorlaVel.CommOutput.ToPoint3dStr(m.minx, m.minz, 0), material.Name + "-v", material.Name, "模型", m.maxx - m.minx, m.maxz - m.minz, 0, "LV-2D", 1, 0, 0, 0);
                                    }
                                    else
                                    {
                                        if (!hasTwoPoint(tPts, tp))
                                        {

                                            pts.Clear();
                                            pts.Add(new CommModel.Point2d(m.minx, m.minz));
                                            pts.Add(new CommModel.Point2d(m.minx, m.maxz));
                                            pts.Add(new CommModel.Point2d(m.maxx, m.maxz));
                                            pts.Add(new CommModel.Point2d(m.maxx, m.minz));
                                            // The rectangle uses world coordinates directly, so
                                            // its base point is 0,0.
                                            TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                             true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(0, 0, 0), material.Name, "模型", "", "LV-2D", 50);
                                        }

                                    }
                                }
                            }
                        }
                        if (ps.Count > 0)
                        {
                            foreach (Part p1 in ps)
                            {
                                if (p1.parent.type == "door_board" || p1.parent.type == "swingDoorLeafEntity" || p1.parent.type == "garnish" || p1.parent.type == "knob") continue;
                                if (p1.type == "door_board" || p1.type == "swingDoorLeafEntity" ||
                             p1.type == "garnish" || p1.type == "knob") continue;
                                // The bounds include the outer part's rotation; rz keeps the total
                                // angle for the board test below.
                                var pts2 = MathFunc.GetMinMaxByWDH(p1.width, p1.depth, p1.height, p1.rotateX, p1.rotateY, p1.rotateZ + p.rotateZ);
                                p1.minx = p1.x1 + pts2[0].X;
                                p1.maxx = p1.x1 + pts2[1].X;
                                p1.miny = p1.y1 + pts2[0].Y;
                                p1.maxy = p1.y1 + pts2[1].Y;
                                p1.minz = p1.z1 + pts2[0].Z;
                                p1.maxz = p1.z1 + pts2[1].Z;
                                p1.rz = p1.rotateZ + p.rotateZ;
                                TwoPoint tp = new TwoPoint(p1.x1, p1.z1, p1.x1 + p1.width, p1.z1 + p1.height);
                                if (p1.type == "unit")
                                {
                                    if (!hasTwoPoint(tPts, tp))
                                    {
                                        pts.Clear();
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[1].Z));
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[1].Z));
                                        TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                            true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "单元", "", "LV-2D", 50);
                                        gap = 300;
                                        // The dimension ends use the rotated box's X offsets
                                        // rather than 0 and the width.
                                        p2 = new Point3d(pts2[0].X, 0, 0);
                                        p3 = new Point3d(pts2[1].X, 0, 0);
                                        if (p.oldPosZ < topHeight)
                                        {
                                            new DimLevelDef(p2.Add(p1.x1, ymin, 0), p3.Add(p1.x1, ymin, 0), p1.width, 0, true).AddListEx(ver2s);
                                        }
                                        else
                                        {
                                            new DimLevelDef(p2.Add(p1.x1, ymax, 0), p3.Add(p1.x1, ymax, 0), p1.width, 0, true).AddListEx(thors);
                                        }
                                    }
                                }
                                else if (p1.type == "garnish")
                                {
                                    if (!hasTwoPoint(tPts, tp))
                                    {
                                        pts.Clear();
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[1].Z));
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[1].Z));
                                        TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                            true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "单元", "", "LV-2D", 50);
                                        gap = 300;
                                        p2 = new Point3d(pts2[0].X, 0, 0);
                                        p3 = new Point3d(pts2[1].X, 0, 0);
                                        if (p.oldPosZ < topHeight)
                                        {
                                            new DimLevelDef(p2.Add(p1.x1, ymin, 0), p3.Add(p1.x1, ymin, 0), p1.width, 0, true).AddListEx(ver2s);
                                        }
                                        else
                                        {
                                            new DimLevelDef(p2.Add(p1.x1, ymax, 0), p3.Add(p1.x1, ymax, 0), p1.width, 0, true).AddListEx(thors);
                                        }
                                    }
                                }
                                else if (p1.type == "functor" || p1.type == "swingDoorEntity")
                                {
                                    // Applies only to leaf functors and swing doors; any block
                                    // sits at the rotated box's minimum corner.
                                    if (p1.parts.Count == 0 && p1.ms.Count == 0)
                                    {

                                        bHas = false;
                                        tp = new TwoPoint(p1.x1, p1.z1, p1.x1 + p1.width, p1.z1 + p1.height);
                                        mat_val = p1.name + "-v";
                                        mat_val = Comm.GenParam.GetDwgFromCode(mat_val);
                                        if (mat_val != "" && File.Exists(mat_val))
                                        {
                                            bHas = true;
                                        }
                                        if (bHas)
                                        {
                                            TorlaVel.CommOutput.AddFile(xe_out, mat_val, TorlaVel.CommOutput.ToPoint3dStr(tp.x1 + pts2[0].X, tp.y1 + pts2[0].Z, 0), p1.name + "-v", p1.name, "功能件", pts2[1].X - pts2[0].X, pts2[1].Z - pts2[0].Z, 0, "LV-2D", 1, 0, 0, 0);
                                        }
                                        else if (!hasTwoPoint(tPts, tp))
                                        {
                                            pts.Clear();
                                            pts.Add(new CommModel.Point2d(pts2[0].X, pts2[0].Z));
                                            pts.Add(new CommModel.Point2d(pts2[1].X, pts2[0].Z));
                                            pts.Add(new CommModel.Point2d(pts2[1].X, pts2[1].Z));
                                            pts.Add(new CommModel.Point2d(pts2[0].X, pts2[1].Z));
                                            TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                                true, false, "ACAD_ISO03W100", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "功能件", "100,100,100", "LV-2D", 50);
                                        }
                                    }
                                    if (p1.parent != null)
                                        fbjs.Add(p1);
                                    // Pieces directly under a unit get a name label: centred when
                                    // the piece is taller than 60, otherwise 40 below it. Example:
                                    // a piece of height 50 at z1 1200 puts its label at 1160.
                                    if (p1.parent != null && p1.parent.type == "unit")
                                    {
                                        if (p1.height > 60)
                                        {
                                            new TextDef(new Point3d(p1.x1 + p1.width / 2, p1.z1 + p1.height / 2, 0), p1.name).AddList(texts);
                                        }
                                        else
                                        {
                                            new TextDef(new Point3d(p1.x1 + p1.width / 2, p1.z1 - 40, 0), p1.name).AddList(texts);
                                        }
                                    }

                                }
                                else if (p1.type == "hardware")
                                {
                                    if (p1.parent != null)
                                        fbjs.Add(p1);
                                    if (p1.parent != null && p1.parent.type == "unit")
                                    {
                                        if (p1.height > 60)
                                        {
                                            new TextDef(new Point3d(p1.x1 + p1.width / 2, p1.z1 + p1.height / 2, 0), p1.name).AddList(texts);
                                        }
                                        else
                                        {
                                            new TextDef(new Point3d(p1.x1 + p1.width / 2, p1.z1 - 40, 0), p1.name).AddList(texts);
                                        }
                                    }
                                }
                                else if (p1.type == "cabinet_board")
                                {
                                    if (p1.parent != null)
                                        fbjs.Add(p1);
                                    if (p1.fb != null && p1.fb.pts.Count > 0)
                                    {
                                        // Only boards turned -90 or 270 about X, with a total rz
                                        // of 0 or 360, use the mirrored outline and stop there;
                                        // every other board falls through to the rotated box.
                                        if (p1.rotateX == -90 || p1.rotateX == 270)
                                        {
                                            if (p1.rz == 360 || p1.rz == 0)
                                            {
                                                IList<Point3d> pts3 = PointDef.CalcPoint3ds(p1.fb.pts);
                                                foreach (Point3d vp in pts3)
                                                {
                                                    vp.Y = -vp.Y;
                                                }
                                                TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint3dListStr(pts3),
                                                true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "板件", "", "LV-2D", 50);
                                                continue;
                                            }
                                        }
                                        pts.Clear();
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[1].Z));
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[1].Z));
                                        TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                        true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "板件", "", "LV-2D", 50);
                                    }
                                    else
                                    {
                                        pts.Clear();
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[0].Z));
                                        pts.Add(new CommModel.Point2d(pts2[1].X, pts2[1].Z));
                                        pts.Add(new CommModel.Point2d(pts2[0].X, pts2[1].Z));
                                        TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                                            true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(tp.x1, tp.y1, 0), p1.name, "板件", "", "LV-2D", 50);
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Groups child pieces by the ancestor just below a frame; the dictionary lookup uses
            // Entity's equality.
            if (fbjs.Count > 0)
            {
                Entity peter;
                foreach (Entity p1 in fbjs)
                {
                    peter = GetParentEntity(p1);
                    if (peter != null)
                    {
                        if (dics.ContainsKey(peter))
                        {
                            dics[peter].Add(p1);
                        }
                        else
                        {
                            IList<Entity> sons = new List<Entity>();
                            sons.Add(p1);
                            dics.Add(peter, sons);
                        }
                    }
                }
            }

            IList<Entity> list1;
            IList<Entity> list2, list3;
            Entity ee1, ee2, ee3;
            double dis;
            // Shelf gap dimensions for each group. list1 holds flat pieces (x span over 30, y span
            // over 20, z span under 200); list3 holds narrow pieces (x span under 30), which the
            // dimension line steers around.
            if (dics.Count > 0)
            {
                gap = 20;
                foreach (KeyValuePair<Entity, IList<Entity>> kv in dics)
                {
                    IList<Entity> peters = kv.Value;
                    list1 = peters.Where(p => {
                        return p.maxx - p.minx > 30 && p.maxy - p.miny > 20 && p.maxz - p.minz < 200;
                    }).ToList();
                    list3 = peters.Where(p => {
                        return p.maxx - p.minx < 30;
                    }).ToList();

                    // Ordered by minz, so each piece is followed by the next one up.
                    list2 = new IListSort<Entity>(list1, "minz") { SortBy = true }.Sort();
                    for (i = 0; i < list2.Count - 1; i++)
                    {
                        ee1 = list2[i];
                        if (ee1.maxx - ee1.minx < 30) continue;
                        if (ee1.maxz - ee1.minz > 200) continue;
                        // Walks up from the next piece until one overlaps ee1 in X (within 1). If
                        // the walk reaches the last piece without finding an overlap, the check
                        // after it skips ee1.
                        j = i + 1;
                        ee2 = list2[j];
                        while (j < list2.Count - 1 && (ee2.minx > ee1.maxx + 1 || ee2.maxx < ee1.minx - 1))
                        {
                            j++;
                            ee2 = list2[j];
                        }
                        if (ee2.minx > ee1.maxx + 1 || ee2.maxx < ee1.minx - 1) continue;
                        // Gaps under 100 get no dimension, and neither do gaps within 40 of the
                        // group ancestor's height. Example: ee1's top at 518, ee2's bottom at 850
                        // and an ancestor height of 2000 give a gap of 332, which is dimensioned.
                        dis = ee2.minz - ee1.maxz;
                        if (dis < 100) continue;
                        if (GetParentEntity(ee1).height - dis < 40) continue;
                        // The dimension runs through the middle of the narrower of the two pieces,
                        // moving 60 to the left for each narrow piece that spans dimx - gap.
                        dimx = ee1.minx + (ee1.maxx - ee1.minx) / 2;
                        if (ee1.maxx - ee1.minx > ee2.maxx - ee2.minx)
                        {
                            dimx = ee2.minx + (ee2.maxx - ee2.minx) / 2;
                        }

                        if (list3.Count > 0)
                        {
                            foreach (Entity es in list3)
                            {
                                if (dimx - gap < es.maxx && dimx - gap > es.minx)
                                {
                                    dimx -= 60;
                                }
                            }
                        }

                        p2 = new Point3d(dimx, ee1.maxz, 0);
                        p3 = new Point3d(dimx, ee2.minz, 0);
                        pr = new Point3d(dimx - gap, ee1.maxz, 0);

                        TorlaVel.CommOutput.AddDim(xe_out, Math.Round(ee2.minz - ee1.maxz, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(p2), TorlaVel.CommOutput.ToPoint3dStr(p3), TorlaVel.CommOutput.ToPoint3dStr(pr),
                            "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                        // Also tries the piece after ee2: when it is more than 200 above ee1 and
                        // clear of ee2 in X, a second gap is dimensioned from ee1 to it, moved 20
                        // to the left for each narrow piece covering dimx.
                        j++;
                        if (j >= list2.Count) continue;
                        ee3 = list2[j];
                        if (ee3.minz - ee1.maxz <= 200) continue;
                        if (ee2.minx > ee3.maxx + 1 || ee2.maxx < ee3.minx - 1)
                        {
                            dimx = ee1.minx + (ee1.maxx - ee1.minx) / 2;
                            if (ee1.maxx - ee1.minx > ee3.maxx - ee3.minx)
                            {
                                dimx = ee3.minx + (ee3.maxx - ee3.minx) / 2;
                            }

                            if (list3.Count > 0)
                            {
                                foreach (Entity es in list3)
                                {
                                    if (dimx < es.maxx && dimx > es.minx)
                                    {
                                        dimx -= 20;
                                    }
                                }
                            }

                            p2 = new Point3d(dimx, ee1.maxz, 0);
                            p3 = new Point3d(dimx, ee3.minz, 0);
                            pr = new Point3d(dimx - gap, ee1.maxz, 0);

                            TorlaVel.CommOutput.AddDim(xe_out, Math.Round(ee3.minz - ee1.maxz, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(p2), TorlaVel.CommOutput.ToPoint3dStr(p3), TorlaVel.CommOutput.ToPoint3dStr(pr),
                            "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                        }

                    }

                }
            }

            // Overall height on the left and overall width along the top, placed in the same rows
            // as the part dimensions so that FixDim arranges them together.
            gap = 500;
            p2 = new Point3d(xmin, ymin, 0);
            p3 = new Point3d(xmin, ymax, 0);
            new DimLevelDef(p2, p3, ymax - ymin, 0, false).AddListEx(vers);

            p2 = new Point3d(xmin, ymax, 0);
            p3 = new Point3d(xmax, ymax, 0);
            new DimLevelDef(p2, p3, xmax - xmin, 0, true).AddListEx(thors);

            gap = 100;
            if (ver2s.Count > 0)
            {
                // FixDim sets Level; each dimension line is then placed 200 plus 100 per level out
                // from its row. Example: Level 2 in ver2s lands 400 below its start point.
                DimLevelDef.FixDim(ver2s);
                foreach (DimLevelDef ddl in ver2s)
                {
                    pr = new Point3d(ddl.StartPoint.X, ddl.StartPoint.Y - 200 - gap * ddl.Level, 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(ddl.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(ddl.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(ddl.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(pr),
                         "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }

            }
            if (thors.Count > 0)
            {
                DimLevelDef.FixDim(thors);

                foreach (DimLevelDef ddl in thors)
                {
                    // Offsets in the top row go upward, and offsets in the left column go
                    // leftward.
                    pr = new Point3d(ddl.StartPoint.X, ddl.StartPoint.Y + 200 + gap * ddl.Level, 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(ddl.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(ddl.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(ddl.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(pr),
                         "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            if (vers.Count > 0)
            {
                DimLevelDef.FixDim(vers);
                foreach (DimLevelDef ddl in vers)
                {
                    pr = new Point3d(ddl.StartPoint.X - 200 - gap * ddl.Level, ddl.StartPoint.Y, 0);

                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(ddl.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(ddl.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(ddl.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(pr),
                         "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }

            if (texts.Count > 0)
            {
                foreach (TextDef td in texts)
                {
                    TorlaVel.CommOutput.AddTextC(xe_out, td.Content, "", "三维家文字", 40, 0, TorlaVel.CommOutput.ToPoint3dStr(td.Center), "", "", "", "LV-2D");
                }
            }

            // A view letter is drawn only when the room has several angles. The sum of this view's
            // angle and the main angle, wrapped when negative, gives B near 90, C near 180, D near
            // 270 and A otherwise. Example: ang -90 with main 0 gives 270, so D. The title sits
            // 900 below the box at size 180.
            if (m_AngleList.Count > 1)
            {
                string str = "A";
                double dang = (ang + m_dMainAngle);
                if (dang < 0) dang += 360;
                if (Math.Abs(dang - 90) < 5)
                {
                    str = "B";
                }
                else if (Math.Abs(dang - 180) < 5)
                {
                    str = "C";
                }
                else if (Math.Abs(dang - 270) < 5)
                {
                    str = "D";
                }
                TorlaVel.CommOutput.AddText(xe_out, str + "向立面图", "", "三维家文字", 180, 0, TorlaVel.CommOutput.ToPoint3dStr((xmax + xmin) / 2, ymin - 900, 0), "", "", "", "LV-2D");
            }

            // Hatches each line path as a strip: its width is the path's X range clipped to the
            // view, its height is the section's Y range, and it is placed at the clipped start X
            // and pathZ.
            IList<CommModel.Point2d> pps = new List<CommModel.Point2d>();
            IList<CommModel.Point2d> pps2 = new List<CommModel.Point2d>();
            pts = new List<CommModel.Point2d>();
            foreach (LineData li in dup_prj.lines)
            {
                if (curRoom != null && li.RoomUID != curRoom.uid) continue;
                if (li.section.Count < 3 || li.paths.Count == 0) continue;
                pps = MathFunc.GetPointsMinMax(li.section);
                foreach (PlaneComm.Path path in li.paths)
                {
                    if (path.pts.Count < 2)continue;
                    pps2 = MathFunc.GetPointsMinMax(path.pts);
                    if (pps2[0].X < xmin)
                    {
                        pps2[0].X = xmin;
                    }
                    if (pps2[1].X > xmax)
                    {
                        pps2[1].X = xmax;
                    }
                    // A section reaching left of 0 gives a slanted strip. Example: a section with
                    // X from -20 to 30 and Y from 0 to 50, and a path 2000 long, give corners
                    // (0,0), (2000,0), (2020,50) and (-20,50).
                    if (pps[0].X < 0)
                    {
                        pts.Clear();
                        pts.Add(new Point2d(0, pps[0].Y));
                        pts.Add(new Point2d(pps2[1].X - pps2[0].X, pps[0].Y));
                        pts.Add(new Point2d(pps2[1].X - pps2[0].X - pps[0].X, pps[1].Y));
                        pts.Add(new Point2d(pps[0].X, pps[1].Y));

                        CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(pts), "ANSI31", 20, 0,
                            CommOutput.ToPoint3dStr(pps2[0].X, li.pathZ, 0), li.type, "线型", "0,0,255", "LV-2D");
                    }
                    else
                    {
                        pts.Clear();
                        pts.Add(new Point2d(0, pps[0].Y));
                        pts.Add(new Point2d(pps2[1].X - pps2[0].X, pps[0].Y));
                        pts.Add(new Point2d(pps2[1].X - pps2[0].X, pps[1].Y));
                        pts.Add(new Point2d(0, pps[1].Y));
                        CommOutput.AddHatch(xe_out, CommOutput.ToPoint2dListStr(pts), "ANSI31", 20, 0,
                          CommOutput.ToPoint3dStr(pps2[0].X, li.pathZ, 0), li.type, "线型", "0,0,255", "LV-2D");
                    }

                }
            }

            // Leaves 2000 between elevations; the next view, or the sliding doors, start here.
            m_dStartX += xmax - xmin + 2000;
        }
        /// <summary>
        /// Flattens p's descendants depth first. Each child's x1/y1 is the parent's value plus the
        /// child's posX/posY turned by ang degrees, and z1 adds posZ unturned. The parent's x1, y1
        /// and z1 must already be set. Each child's models are gathered through ListMS; the caller
        /// gathers p's own models. Example with ang 0: a parent x1 of 2500 and a child posX of 300
        /// give 2800.
        /// </summary>
        void ListPS(Part p, IList<Part> ps, IList<Model> ms, double ang = 0)
        {
            Point2d pt = new Point2d(), dd = new Point2d();
            foreach (Part p1 in p.parts)
            {
                pt.X = p1.posX;
                pt.Y = p1.posY;
                dd = MathFunc.RotatePoint(pt, ang * Math.PI / 180);
                p1.x1 = p.x1 + dd.X;
                p1.y1 = p.y1 + dd.Y;


                p1.z1 = p.z1 + p1.posZ;

                ps.Add(p1);

                ListPS(p1, ps, ms, ang);
                ListMS(p1, ms, ang);
            }
        }
        /// <summary>
        /// The same offset rule, for p's direct models only; nested models are reached through
        /// ListPS.
        /// </summary>
        void ListMS(Part p, IList<Model> ms, double ang = 0)
        {
            Point2d pt = new Point2d(), dd = new Point2d();
            foreach (Model m in p.ms)
            {
                pt.X = m.posX;
                pt.Y = m.posY;
                dd = MathFunc.RotatePoint(pt, ang * Math.PI / 180);

                m.x1 = p.x1 + dd.X;
                m.y1 = p.y1 + dd.Y;

                m.z1 = p.z1 + m.posZ;

                ms.Add(m);
            }
        }

        /// <summary>
        /// Climbs from em's parent while the next ancestor exists and is not a frame, returning the
        /// piece just under a frame or the topmost one. Example: board → unit → frame returns the
        /// unit. em must have a parent; the callers pass only collected pieces that have one.
        /// </summary>
        Entity GetParentEntity(Entity em)
        {
            Entity et = em.parent;
            while (et.parent != null && et.parent.type != "frame")
            {
                et = et.parent;
            }
            return et;
        }

        /// <summary>
        /// Returns true when a rectangle within 1 unit on all four coordinates has already been
        /// recorded. Otherwise it records tp and returns false, so a second identical query returns
        /// true. A null tp returns false and is not recorded.
        /// </summary>
        bool hasTwoPoint(List<TwoPoint> tps, TwoPoint tp)
        {
            if (tp == null) return false;
            if (tps == null)
            {
                tps = new List<TwoPoint>();
            }
            if (tps.Count == 0)
            {
                tps.Add(tp);
                return false;
            }
            foreach (TwoPoint tp1 in tps)
            {
                if (Math.Abs(tp1.x1 - tp.x1) < 1 && Math.Abs(tp1.y1 - tp.y1) < 1 && (Math.Abs(tp1.x2 - tp.x2) < 1 && Math.Abs(tp1.y2 - tp.y2) < 1))
                {
                    return true;
                }
            }
            tps.Add(tp);
            return false;
        }
        /// <summary>
        /// The same test, but r must also be within 1.
        /// </summary>
        bool hasTwoPointPlane(List<TwoPoint> tps, TwoPoint tp)
        {
            if (tps.Count == 0)
            {
                tps.Add(tp);
                return false;
            }
            foreach (TwoPoint tp1 in tps)
            {
                if (Math.Abs(tp1.x1 - tp.x1) < 1 && Math.Abs(tp1.y1 - tp.y1) < 1 && (Math.Abs(tp1.x2 - tp.x2) < 1 && Math.Abs(tp1.y2 - tp.y2) < 1 && Math.Abs(tp1.r - tp.r) < 1))
                {
                    return true;
                }
            }
            tps.Add(tp);
            return false;
        }
        /// <summary>
        /// Draws the room's plan. A clone is turned by the main angle when that angle exceeds 5
        /// degrees, and its footprint box is found. Parts are then shifted so that bottom parts
        /// start at m_dStartX and top parts start 800 past the right edge, both from m_dDownY. Each
        /// part is inserted as a rotated block with its children and dimensioned according to which
        /// way it faces; the line profiles and the material legend follow.
        /// </summary>
        private void CreateSystemHor()
        {
            double xmin = 0, ymin = 0, xmax = 0, ymax = 0;
            Point3d pt;

            int i = 0, j = 0;
            ProjectV2 dup_prj = prj.Clone();

            double dAngle = m_dMainAngle;
            if (Math.Abs(m_dMainAngle) > 5)
            {
                foreach (Part p in dup_prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(p.posX, p.posY, 0), -dAngle * Math.PI / 180);
                    p.posX = pt.X;
                    p.posY = pt.Y;
                    p.rotateZ -= dAngle;
                }

            }

            bool bOne = true;
            IList<CommModel.Point2d> pts = new List<CommModel.Point2d>();
            foreach (Part p in dup_prj.parts)
            {
                if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                pts = MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * Math.PI / 180);
                if (bOne)
                {
                    bOne = false;
                    xmin = p.posX + pts[0].X;
                    ymin = p.posY + pts[0].Y;
                    xmax = p.posX + pts[1].X;
                    ymax = p.posY + pts[1].Y;
                }
                else
                {
                    if (xmin > p.posX + pts[0].X)
                    {
                        xmin = p.posX + pts[0].X;
                    }
                    if (xmax < p.posX + pts[1].X)
                    {
                        xmax = p.posX + pts[1].X;
                    }
                    if (ymin > p.posY + pts[0].Y)
                    {
                        ymin = p.posY + pts[0].Y;
                    }
                    if (ymax < p.posY + pts[1].Y)
                    {
                        ymax = p.posY + pts[1].Y;
                    }
                }
            }

            // The plan sits below the frame's drawing origin.
            m_dDownY = -1000;

            if (cw_param.RemarkPos == 1 && cw_param.RemarkPos == 3 && RemarkX < RemarkY)
                m_dDownY += RemarkY;


            // The top-cabinet plan starts 800 to the right of where the full footprint ends.
            double topxx = m_dStartX + xmax - xmin + 800;

            {

                foreach (Part p in dup_prj.parts)
                {
                    if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                    // oldPosZ decides the split, the same field the elevations use.
                    if (p.oldPosZ > topHeight)
                    {
                        p.posX = p.posX - xmin + topxx;
                        p.posY = p.posY - ymin + m_dDownY;
                    }
                    else
                    {
                        p.posX = p.posX - xmin + m_dStartX;
                        p.posY = p.posY - ymin + m_dDownY;
                    }
                }
                foreach (LineData l in dup_prj.lines)
                {
                    if (curRoom != null && l.RoomUID != curRoom.uid) continue;
                    // Lines follow the same split only when the room has top cabinets; otherwise
                    // they all go with the bottom plan.
                    if (hasTopWardrobe)
                    {
                        if (l.pathZ > topHeight)
                        {
                            i = 0;
                            for (i = 0; i < l.paths.Count; i++)
                            {
                                for (j = 0; j < l.paths[i].pts.Count; j++)
                                {
                                    l.paths[i].pts[j].X = l.paths[i].pts[j].X - xmin + topxx;
                                    l.paths[i].pts[j].Y = l.paths[i].pts[j].Y - ymin + m_dDownY;
                                }
                            }
                            i = 0;
                            for (i = 0; i < l.profile.Count; i++)
                            {
                                l.profile[i].X = l.profile[i].X - xmin + topxx;
                                l.profile[i].Y = l.profile[i].Y - ymin + m_dDownY;
                            }
                        }
                        else
                        {
                            i = 0;
                            for (i = 0; i < l.paths.Count; i++)
                            {
                                for (j = 0; j < l.paths[i].pts.Count; j++)
                                {
                                    l.paths[i].pts[j].X = l.paths[i].pts[j].X - xmin + m_dStartX;
                                    l.paths[i].pts[j].Y = l.paths[i].pts[j].Y - ymin + m_dDownY;
                                }
                            }
                            i = 0;
                            for (i = 0; i < l.profile.Count; i++)
                            {
                                l.profile[i].X = l.profile[i].X - xmin + m_dStartX;
                                l.profile[i].Y = l.profile[i].Y - ymin + m_dDownY;
                            }
                        }
                    }
                    else
                    {
                        i = 0;
                        for (i = 0; i < l.paths.Count; i++)
                        {
                            for (j = 0; j < l.paths[i].pts.Count; j++)
                            {
                                l.paths[i].pts[j].X = l.paths[i].pts[j].X - xmin + m_dStartX;
                                l.paths[i].pts[j].Y = l.paths[i].pts[j].Y - ymin + m_dDownY;
                            }
                        }
                        i = 0;
                        for (i = 0; i < l.profile.Count; i++)
                        {
                            l.profile[i].X = l.profile[i].X - xmin + m_dStartX;
                            l.profile[i].Y = l.profile[i].Y - ymin + m_dDownY;
                        }
                    }

                }
            }

            // Separate boxes for the shifted top and bottom plans.
            double bxmin = 0, bymin = 0, bxmax = 0, bymax = 0;
            double txmin = 0, tymin = 0, txmax = 0, tymax = 0;
            bool bOne2 = true;
            bool bOne3 = true;
            foreach (Part p in dup_prj.parts)
            {
                if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                pts = MathFunc.RotateLengthWidthMinMax(p.width, p.depth, p.rotateZ * Math.PI / 180);
                if (p.oldPosZ > topHeight)
                {
                    if (bOne3)
                    {
                        bOne3 = false;
                        txmin = p.posX + pts[0].X;
                        tymin = p.posY + pts[0].Y;
                        txmax = p.posX + pts[1].X;
                        tymax = p.posY + pts[1].Y;
                    }
                    else
                    {
                        if (txmin > p.posX + pts[0].X)
                        {
                            txmin = p.posX + pts[0].X;
                        }
                        if (txmax < p.posX + pts[1].X)
                        {
                            txmax = p.posX + pts[1].X;
                        }
                        if (tymin > p.posY + pts[0].Y)
                        {
                            tymin = p.posY + pts[0].Y;
                        }
                        if (tymax <= p.posY + pts[1].Y)
                        {
                            tymax = p.posY + pts[1].Y;
                        }
                    }
                }
                else
                {
                    if (bOne2)
                    {
                        bOne2 = false;
                        bxmin = p.posX + pts[0].X;
                        bymin = p.posY + pts[0].Y;
                        bxmax = p.posX + pts[1].X;
                        bymax = p.posY + pts[1].Y;
                    }
                    else
                    {
                        if (bxmin > p.posX + pts[0].X)
                        {
                            bxmin = p.posX + pts[0].X;
                        }
                        if (bxmax < p.posX + pts[1].X)
                        {
                            bxmax = p.posX + pts[1].X;
                        }
                        if (bymin > p.posY + pts[0].Y)
                        {
                            bymin = p.posY + pts[0].Y;
                        }
                        if (bymax < p.posY + pts[1].Y)
                        {
                            bymax = p.posY + pts[1].Y;
                        }
                    }

                }
            }

            // The combined box is used when both plans exist; the else branch also covers a room
            // with neither flag and uses the top box values.
            if (hasBottomWardrobe && hasTopWardrobe)
            {
                xmin = bxmin < txmin ? bxmin : txmin;
                ymin = bymin < tymin ? bymin : tymin;
                xmax = bxmax > txmax ? bxmax : txmax;
                ymax = bymax > tymax ? bymax : tymax;
            }
            else if (hasBottomWardrobe && !hasTopWardrobe)
            {
                xmin = bxmin;
                ymin = bymin;
                xmax = bxmax;
                ymax = bymax;
            }
            else
            {
                xmin = txmin;
                ymin = tymin;
                xmax = txmax;
                ymax = tymax;
            }
            Point3d p1 = new Point3d(0, 0, 0), p2 = new Point3d(0, 0, 0);

            double gap = 200;

            List<TwoPoint> tPts = new List<TwoPoint>();

            List<DimLevelDef> thors = new List<DimLevelDef>();
            List<DimLevelDef> vers = new List<DimLevelDef>();
            List<DimLevelDef> ver2s = new List<DimLevelDef>();
            Entity p0 = null;
            CommModel.Point2d pp = new Point2d(), pp2 = new Point2d();
            foreach (Part p in dup_prj.parts)
            {
                if (curRoom != null && p.RoomUID != curRoom.uid) continue;
                p.x1 = p.posX;
                p.y1 = p.posY;
                p.rz = p.rotateZ;
                // Parts spanning the full width, within 100, are left to the overall dimension. A
                // part facing 0 is dimensioned along the top, one facing 90 along the left
                // (ver2s), and one facing -90 or 270 along the right (vers).
                if (p.width < xmax - xmin - 100)
                {
                    if (Math.Abs(p.rz) < 5)
                    {
                        p1 = new Point3d(0, 0, 0);
                        p2 = new Point3d(p.width, 0, 0);
                        new DimLevelDef(p1.Add(p.x1, ymax, 0), p2.Add(p.x1, ymax, 0), p.width, 0, true).AddListEx(thors);
                    }
                    else if (Math.Abs(p.rz - 90) < 5)
                    {

                        p1 = new Point3d(0, 0, 0);
                        p2 = new Point3d(0, p.width, 0);
                        new DimLevelDef(p1.Add(xmin, p.y1, 0), p2.Add(xmin, p.y1, 0), p.width, 0, false).AddListEx(ver2s);
                    }
                    else if (Math.Abs(p.rz + 90) < 5 || Math.Abs(p.rz - 270) < 5)
                    {
                        p1 = new Point3d(0, 0, 0);
                        p2 = new Point3d(0, -p.width, 0);
                        new DimLevelDef(p1.Add(xmax, p.y1, 0), p2.Add(xmax, p.y1, 0), p.width, 0, false).AddListEx(vers);
                    }
                }
                if (p.type == "frame")
                {
                    foreach (Part p1t in p.parts)
                    {
                        if (p1t.type != "unit") continue;
                        pp.X = p1t.posX;
                        pp.Y = p1t.posY;
                        // A frame's units get their positions from the frame's own rotation, and
                        // duplicates are checked on a TwoPoint built from the position, the width,
                        // the negative depth and the combined angle.
                        pp2 = MathFunc.RotatePoint(pp, p.rotateZ * Math.PI / 180);
                        p1t.x1 = p.x1 + pp2.X;
                        p1t.y1 = p.y1 + pp2.Y;

                        p1t.z1 = p.z1 + p1t.posZ;
                        p1t.rz = p.rotateZ;
                        p0 = p;
                        p0.rz = p.rotateZ;
                        TwoPoint tp = new TwoPoint(p1t.x1, p1t.y1, p1t.width, -p1t.depth, p1t.rotateZ + p1t.rz);
                        if (!hasTwoPoint(tPts, tp))
                        {
                            if (Math.Abs(p0.rz) < 5)
                            {
                                p1 = new Point3d(0, 0, 0);
                                p2 = new Point3d(p1t.width, 0, 0);
                                new DimLevelDef(p1.Add(p1t.x1, ymax, 0), p2.Add(p1t.x1, ymax, 0), p1t.width, 0, true).AddListEx(thors);
                            }
                            else if (Math.Abs(p0.rz - 90) < 5)
                            {

                                p1 = new Point3d(0, 0, 0);
                                p2 = new Point3d(0, p1t.width, 0);
                                new DimLevelDef(p1.Add(xmin, p1t.y1, 0), p2.Add(xmin, p1t.y1, 0), p1t.width, 0, false).AddListEx(ver2s);
                            }
                            else if (Math.Abs(p0.rz + 90) < 5 || Math.Abs(p0.rz - 270) < 5)
                            {
                                p1 = new Point3d(0, 0, 0);
                                p2 = new Point3d(0, -p1t.width, 0);
                                new DimLevelDef(p1.Add(xmax, p1t.y1, 0), p2.Add(xmax, p1t.y1, 0), p1t.width, 0, false).AddListEx(vers);
                            }
                        }
                    }
                }
                // Each part becomes a block rotated by its rotateZ, and its children are drawn in
                // the block's local coordinates.
                XElement xe_block = CommOutput.AddBlock(xe_out, p.name, "柜", p.rotateZ, CommOutput.ToPoint3dStr(p.posX, p.posY, 0), "LV-2D");
                foreach (Part sub in p.parts)
                {
                    CreatePartPlane(xe_block, sub);
                }
                foreach (Model m in p.ms)
                {
                    CreateModelPlane(xe_block, m);
                }
            }

            gap = 500;
            // Overall dimensions and the title for the bottom plan. The direction image is added
            // only when the room has several angles; it is centred on the plan and turned by the
            // main angle.
            if (hasBottomWardrobe)
            {
                xmin = bxmin;
                ymin = bymin;
                xmax = bxmax;
                ymax = bymax;
                p1 = new Point3d(xmin, ymin, 0);
                p2 = new Point3d(xmin, ymax, 0);
                new DimLevelDef(p1, p2, ymax - ymin, 0, false).AddListEx(ver2s);
                p1 = new Point3d(xmin, ymax, 0);
                p2 = new Point3d(xmax, ymax, 0);
                new DimLevelDef(p1, p2, xmax - xmin, 0, true).AddListEx(thors);
                if (m_AngleList.Count > 1)
                {

                    Point2d pp1 = new Point2d((xmax + xmin) / 2, (ymax + ymin) / 2);

                    string png = "direction";
                    png = Comm.GenParam.GetDwgFromCode(png);

                    if (File.Exists(png))
                    {
                        TorlaVel.CommOutput.AddFile(xe_out, png, TorlaVel.CommOutput.ToPoint3dStr(pp1.X, pp1.Y, 0), "direction", "", "板件", 0, 0, 0, "LV-2D", 2, 0, 0,
                              m_dMainAngle);
                    }
                }


                TorlaVel.CommOutput.AddTextC(xe_out, "地柜平面图", "", "三维家文字", 180, 0, TorlaVel.CommOutput.ToPoint3dStr((xmax + xmin) / 2, ymin - 500, 0), "", "", "", "LV-2D");
            }
            // Overall dimensions and the title for the top plan, using its own box.
            if (hasTopWardrobe)
            {
                xmin = txmin;
                ymin = tymin;
                xmax = txmax;
                ymax = tymax;
                p1 = new Point3d(xmin, ymin, 0);
                p2 = new Point3d(xmin, ymax, 0);
                new DimLevelDef(p1, p2, ymax - ymin, 0, false).AddList(ver2s);
                p1 = new Point3d(xmin, ymax, 0);
                p2 = new Point3d(xmax, ymax, 0);
                new DimLevelDef(p1, p2, xmax - xmin, 0, true).AddListEx(thors);

                TorlaVel.CommOutput.AddText(xe_out, "顶柜平面图", "", "三维家文字", 180, 0, TorlaVel.CommOutput.ToPoint3dStr((xmax + xmin) / 2, ymin - 800, 0), "", "", "", "LV-2D");
            }
            // Row offsets are 200 plus 100 per FixDim level: upward for the top row, leftward for
            // ver2s and rightward for vers.
            gap = 100;
            if (thors.Count > 0)
            {
                DimLevelDef.FixDim(thors);
                foreach (DimLevelDef ddl in thors)
                {
                    p1 = new Point3d(ddl.StartPoint.X, ddl.StartPoint.Y + 200 + gap * ddl.Level, 0);
                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(ddl.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(ddl.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(ddl.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(p1),
                         "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            if (ver2s.Count > 0)
            {
                DimLevelDef.FixDim(ver2s);
                foreach (DimLevelDef ddl in ver2s)
                {
                    p1 = new Point3d(ddl.StartPoint.X - 200 - gap * ddl.Level, ddl.StartPoint.Y, 0);
                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(ddl.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(ddl.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(ddl.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(p1),
                         "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            if (vers.Count > 0)
            {
                DimLevelDef.FixDim(vers);
                foreach (DimLevelDef ddl in vers)
                {
                    p1 = new Point3d(ddl.StartPoint.X + 200 + gap * ddl.Level, ddl.StartPoint.Y, 0);
                    TorlaVel.CommOutput.AddDim(xe_out, Math.Round(ddl.Length, 0).ToString(), TorlaVel.CommOutput.ToPoint3dStr(ddl.StartPoint), TorlaVel.CommOutput.ToPoint3dStr(ddl.EndPoint), TorlaVel.CommOutput.ToPoint3dStr(p1),
                         "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
            }
            IList<CommModel.Point2d> pps = new List<CommModel.Point2d>();
            pts = new List<CommModel.Point2d>();
            foreach (LineData li in dup_prj.lines)
            {
                if (curRoom != null && li.RoomUID != curRoom.uid) continue;
                // Each path is drawn twice with GetProfileEx, once at the section's minimum X and
                // once at its maximum X, giving both edges of the line in the plan.
                if (li.section.Count == 0) continue;
                pps = MathFunc.GetPointsMinMax(li.section);
                foreach (PlaneComm.Path path in li.paths)
                {
                    pts = MathFunc.GetProfileEx(path.pts, li.profile, pps[0].X);
                    TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                        path.isClose, false, "ACAD_ISO03W100", 0, TorlaVel.CommOutput.ToPoint3dStr(0, 0, 0), li.type, "线型", "0,0,255", "LV-2D", 50);

                    pts = MathFunc.GetProfileEx(path.pts, li.profile, pps[1].X);
                    TorlaVel.CommOutput.AddPolyline(xe_out, TorlaVel.CommOutput.ToPoint2dListStr(pts),
                        path.isClose, false, "ACAD_ISO03W100", 0, TorlaVel.CommOutput.ToPoint3dStr(0, 0, 0), li.type, "线型", "0,0,255", "LV-2D", 50);
                }

                // Each line also gives a legend entry through MaterialList.AddList.
                MaterialList ml = new MaterialList();
                ml.Series = "线型";
                ml.Name = li.type;
                ml.MaterialId = li.materialId;

                MaterialList.AddList(ms_list, ml);
            }

            // Names are resolved by material id; an id that matches nothing leaves MaterialName
            // unchanged.
            if (ms_list.Count > 0)
            {
                foreach (MaterialList ml in ms_list)
                {
                    Material material1 = CommMaterial.GetMaterialById(ml.MaterialId);
                    if (material1 != null)
                    {
                        ml.MaterialName = material1.Name;
                    }
                }

                // The legend starts 1000 to the right of xmax, at ymin, taken from the top plan
                // when there is one and from the bottom plan otherwise; rows are two font heights
                // apart. Example: a UnitFontSize of 50 puts rows 100 apart, with each text 25
                // above its row.
                double xx = xmax + 1000;
                double yy = ymin;

                foreach (MaterialList ml in ms_list)
                {
                    TorlaVel.CommOutput.AddText(xe_out, ml.Series + " " + ml.Name + " " + ml.MaterialName, "0, 0, 0", "三维家文字", cw_param.UnitFontSize, 0, TorlaVel.CommOutput.ToPoint3dStr(xx, yy + cw_param.UnitFontSize / 2, 0), "", "", "", "LV-2D");

                    yy += cw_param.UnitFontSize * 2;
                }
            }
        }
        /// <summary>
        /// Draws a model's plan shape inside a block: a -p file found by the model's name, then by
        /// its type, or else its footprint rectangle. The footprint uses rotateX and rotateY with a
        /// Z rotation of 0, and rotateZ is passed to the output separately. Water faucets are
        /// skipped.
        /// </summary>
        void CreateModelPlane(XElement xe_block, Model part)
        {
            if (part.type == "water_faucet") return;

            IList<CommModel.Point3d> pts1;
            IList<CommModel.Point2d> pps = new List<CommModel.Point2d>();
            pts1 = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY, 0.0);
            bool bHas = false;
            string png = part.name;

            png = png + "-p";

            png = Comm.GenParam.GetDwgFromCode(png);

            if (png != "" && File.Exists(png))
            {
                bHas = true;
            }
            if (!bHas)
            {
                png = part.type + "-p";
                png = Comm.GenParam.GetDwgFromCode(png);
                if (png != "" && File.Exists(png))
                {
                    bHas = true;
                }
            }
            if (bHas)
            {

                CommOutput.AddFile(xe_block, png, CommOutput.ToPoint3dStr(part.posX, part.posY, 0),
                           part.name + "-p", part.name, "模型", pts1[1].X - pts1[0].X, pts1[1].Y - pts1[0].Y, 0, "LV-2D", 2, 0, 0, part.rotateZ);
            }
            else
            {
                pps.Clear();
                pps.Add(new Point2d(pts1[0].X, pts1[0].Y));
                pps.Add(new Point2d(pts1[1].X, pts1[0].Y));
                pps.Add(new Point2d(pts1[1].X, pts1[1].Y));
                pps.Add(new Point2d(pts1[0].X, pts1[1].Y));

                TorlaVel.CommOutput.AddPolyline(xe_block, TorlaVel.CommOutput.ToPoint2dListStr(pps),
                        true, false, "", part.rotateZ, TorlaVel.CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "模型", "", "LV-2D", 50);
            }

        }
        /// <summary>
        /// Draws a part's plan shape inside its parent's block. A -p file found by name is inserted
        /// at the footprint's min-X, max-Y corner. A part with children and no file gets a nested
        /// block, drawn recursively. Door boards add a legend entry, and a functor with models
        /// stops there. Otherwise, named parts directly under a top-level part, parts whose
        /// grandparent is a frame, and swing door leaves get their outline: their custom points
        /// when unturned in X and Y, or else the footprint.
        /// </summary>
        void CreatePartPlane(XElement xe_block, Part part)
        {
            IList<CommModel.Point3d> pts1;
            IList<CommModel.Point2d> pps = new List<CommModel.Point2d>();
            IList<CommModel.Point3d> pps1;
            bool bOne = false;

            string funName = part.name;

            string funPath = funName + "-p";


            bool bHas = false;
            funPath = Comm.GenParam.GetDwgFromCode(funPath);
            if (funPath != "" && File.Exists(funPath))
            {
                bHas = true;
                pts1 = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY, 0.0);
                if (bHas)
                {
                    TorlaVel.CommOutput.AddFile(xe_block, funPath, TorlaVel.CommOutput.ToPoint3dStr(part.posX + pts1[0].X, part.posY + pts1[1].Y, 0), funName + "-p", funName, "模型",
                         pts1[1].X - pts1[0].X, pts1[1].Y - pts1[0].Y, 0, "LV-2D", 1, 0, 0, part.rotateZ);
                }
            }

            if (part.parts.Count > 0 || part.ms.Count > 0)
            {
                if (!bHas)
                {
                    XElement xe_block1 = CommOutput.AddBlock(xe_block, part.name, "类型", 0, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D");
                    if (xe_block1 != null)
                    {
                        foreach (Part p in part.parts)
                        {
                            CreatePartPlane(xe_block1, p);
                        }
                        foreach (Model m in part.ms)
                        {
                            CreateModelPlane(xe_block1, m);
                        }
                    }
                }
            }

            if (part.type == "door_board")
            {
                MaterialList ml = new MaterialList();
                ml.Series = "门板";
                ml.Name = part.name;
                ml.MaterialId = part.materialMapVoId;
                MaterialList.AddList(ms_list, ml);
            }
            if (part.type == "functor")
            {
                if (part.ms.Count > 0)
                {
                    return;
                }
            }

            if (!bOne)
            {
                if (part.name != "")
                {
                    if ((part.parent != null && part.parent.parent == null) || (part.parent != null && part.parent.parent != null && part.parent.parent.type == "frame") || part.type == "swingDoorLeafEntity")
                    {
                        if (part.fb != null && part.fb.pts.Count > 0)
                        {
                            if (part.rotateX == 0 && part.rotateY == 0)
                            {
                                pps1 = PointDef.CalcPoint3ds(part.fb.pts);
                                TorlaVel.CommOutput.AddPolyline(xe_block, TorlaVel.CommOutput.ToPoint3dListStr(pps1),
                                    true, false, "", part.rotateZ, TorlaVel.CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", "", "LV-2D", 50);

                            }
                            else
                            {
                                pts1 = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY, 0.0);
                                pps.Clear();
                                pps.Add(new CommModel.Point2d(pts1[0].X, pts1[0].Y));
                                pps.Add(new CommModel.Point2d(pts1[1].X, pts1[0].Y));
                                pps.Add(new CommModel.Point2d(pts1[1].X, pts1[1].Y));
                                pps.Add(new CommModel.Point2d(pts1[0].X, pts1[1].Y));

                                TorlaVel.CommOutput.AddPolyline(xe_block, TorlaVel.CommOutput.ToPoint2dListStr(pps),
                                    true, false, "", part.rotateZ, TorlaVel.CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", "", "LV-2D", 50);
                            }
                        }
                        else
                        {
                            pts1 = MathFunc.GetMinMaxByWDH(part.width, part.depth, part.height, part.rotateX, part.rotateY, 0.0);
                            if (bHas)
                            {
                                TorlaVel.CommOutput.AddFile(xe_block, funPath, TorlaVel.CommOutput.ToPoint3dStr(part.posX + pts1[0].X, part.posY + pts1[1].Y, 0), funName + "-p", funName, "模型",
                                     pts1[1].X - pts1[0].X, pts1[1].Y - pts1[0].Y, 0, "LV-2D", 1, 0, 0, part.rotateZ);
                            }
                            else
                            {
                                pps.Clear();
                                pps.Add(new CommModel.Point2d(pts1[0].X, pts1[0].Y));
                                pps.Add(new CommModel.Point2d(pts1[1].X, pts1[0].Y));
                                pps.Add(new CommModel.Point2d(pts1[1].X, pts1[1].Y));
                                pps.Add(new CommModel.Point2d(pts1[0].X, pts1[1].Y));

                                TorlaVel.CommOutput.AddPolyline(xe_block, TorlaVel.CommOutput.ToPoint2dListStr(pps),
                                    true, false, "", part.rotateZ, TorlaVel.CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "板件", "", "LV-2D", 50);
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Draws the room's sliding doors after the last elevation; each door uses (m_dStartX,
        /// m_dTopY) as left by the elevations.
        /// </summary>
        void CreateSlidingDoorEx2()
        {
            if (sdds.Count == 0)
            {
                return;
            }
            foreach (Part p in sdds)
            {
                CreateSingleSlidingDoorEx2(p);
            }
        }
        /// <summary>
        /// Draws one sliding door: its outline with height and width dimensions, the rails, the
        /// leaves in X order with each leaf's frame members, and then two note lines summarising
        /// the rail length and member materials. Only the first leaf is dimensioned. A door with no
        /// parts draws nothing.
        /// </summary>
        void CreateSingleSlidingDoorEx2(Part sd)
        {
            if (sd.parts.Count == 0)
            {
                return;
            }
            Point3d p0, p2, p3;
            Point3d ps = new Point3d(m_dStartX, m_dTopY, 0);
            double len = 200;
            IList<CommModel.Point2d> pts = new List<CommModel.Point2d>();
            double xmin1 = 0, ymin1 = 0, xmax1 = 0, ymax1 = 0;
            string mat1 = "", mat2 = "", mat3 = "", mat4 = "", mat5 = "";

            Material material = null;
            // ps is passed as a base point to the dimensions; other shapes are placed at ps plus a
            // part offset.
            CommOutput.AddRec(xe_out, sd.width, sd.height, 0, CommOutput.ToPoint3dStr(ps), sd.name, "趟门", "", "LV-2D");


            len = 300;
            xmin1 = 0; ymin1 = 0; xmax1 = sd.width; ymax1 = sd.height;
            p0 = new Point3d(xmin1, ymin1, 0);
            p3 = new Point3d(xmin1, ymax1, 0);
            p2 = new Point3d(xmin1 - len, ymin1, 0);
            CommOutput.AddDim(xe_out, Math.Round(ymax1 - ymin1, 0).ToString(), CommOutput.ToPoint3dStr(p0), CommOutput.ToPoint3dStr(p3),
                CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, CommOutput.ToPoint3dStr(ps), "", "", "0,0,255", "LV-2D");

            p0 = new Point3d(xmin1, ymax1, 0);
            p3 = new Point3d(xmax1, ymax1, 0);
            p2 = new Point3d(xmin1, ymax1 + len, 0);
            CommOutput.AddDim(xe_out, Math.Round(xmax1 - xmin1, 0).ToString(), CommOutput.ToPoint3dStr(p0), CommOutput.ToPoint3dStr(p3),
                CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, CommOutput.ToPoint3dStr(ps), "", "", "0,0,255", "LV-2D");


            Part part = null;

            // The upper rail's width goes into the note; with no upper rail, it reads 0.
            part = sd.parts.FirstOrDefault(p => p.type == "upRail");
            double x1 = 0;
            if (part != null)
            {
                CommOutput.AddRec(xe_out, part.width, part.height, 0, CommOutput.ToPoint3dStr(ps.Add(new Point3d(part.posX, part.posZ, 0))), "上导轨", "导轨", "", "LV-2D");
                x1 = part.width;
            }


            part = sd.parts.FirstOrDefault(p => p.type == "downRail");
            if (part != null)
            {
                CommOutput.AddRec(xe_out, part.width, part.height, 0, CommOutput.ToPoint3dStr(ps.Add(new Point3d(part.posX, part.posZ, 0))), "下导轨", "导轨", "", "LV-2D");
            }

            bool bFirst = true;
            foreach (Part p in sd.parts.Where(p => p.type == "slidingDoorLeafEntity").OrderBy(p => p.posX))
            {

                CommOutput.AddRec(xe_out, p.width, p.height, 0, CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX, p.posZ, 0))), p.name, "门", "", "LV-2D");
                if (bFirst)
                {
                    len = 200;
                    xmin1 = 0; ymin1 = 0; xmax1 = p.width; ymax1 = p.height;
                    p0 = new Point3d(xmin1, ymin1, 0);
                    p3 = new Point3d(xmax1, ymin1, 0);
                    p2 = new Point3d(xmin1, ymin1 - len, 0);
                    CommOutput.AddDim(xe_out, Math.Round(xmax1 - xmin1, 0).ToString(), CommOutput.ToPoint3dStr(p0), CommOutput.ToPoint3dStr(p3),
                        CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX, p.posZ, 0))), "", "", "0,0,255", "LV-2D");
                }
                if (p.parts.Count > 0)
                {
                    // Members are taken from the leaf's first child only.
                    var ps1 = p.parts[0].parts;
                    foreach (Part p1 in ps1)
                    {
                        switch (p1.type)
                        {
                            case "door_core":
                                CommOutput.AddRec(xe_out, p1.width, p1.depth, 0,
                                CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX, p.posZ + p1.posZ, 0))), p1.name, "门板", "", "LV-2D");

                                break;
                            case "mullion":
                                if (p1.bb == null) break;
                                material = CommMaterial.GetMaterialById(p1.bb.edgesVoId);
                                if (material == null) break;
                                // The mullion width comes from the X range of the edge profile
                                // stored on its material. Example: a profile X range of -10 to 15
                                // gives a width of 25; unmirrored, it starts at posX + p1.posX -
                                // 10, and mirrored, at posX + p1.posX + 10 - 25 = posX + p1.posX -
                                // 15.
                                pts = MathFunc.GetPointsMinMax(MathFunc.GetPointListFromStr(material.Point.Element("Path").Attribute("value").Value));
                                if (p1.bb.isMirror)
                                {
                                    CommOutput.AddRec(xe_out, pts[1].X - pts[0].X, p1.height, 0,
                                    CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX - pts[0].X - (pts[1].X - pts[0].X), p.posZ + p1.posZ, 0))), p1.name, "竖框", "", "LV-2D");
                                }
                                else
                                {
                                    CommOutput.AddRec(xe_out, pts[1].X - pts[0].X, p1.height, 0,
                                    CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX + pts[0].X, p.posZ + p1.posZ, 0))), p1.name, "竖框", "", "LV-2D");
                                }


                                break;
                            case "down_transom":
                            case "up_transom":
                            case "middle_trabecula":
                                if (p1.bb == null) break;
                                material = CommMaterial.GetMaterialById(p1.bb.edgesVoId);
                                if (material == null) break;
                                // The transom height comes from the profile's Y range, and the
                                // transom is shifted up by the profile's minimum Y.
                                pts = MathFunc.GetPointsMinMax(MathFunc.GetPointListFromStr(material.Point.Element("Path").Attribute("value").Value));

                                CommOutput.AddRec(xe_out, p1.width, pts[1].Y - pts[0].Y, 0,
                                CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX, p.posZ + p1.posZ + pts[0].Y, 0))), p1.name, "横框", "", "LV-2D");
                                break;

                            default:
                                CommOutput.AddRec(xe_out, p1.width, p1.depth, 0,
                                  CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX, p.posZ + p1.posZ, 0))), p1.name, "门板", "", "LV-2D");
                                break;
                        }

                        // Door cores are labelled with their material name, or with partNumber
                        // when no material is found, and the label is added to mat1 once. Contains
                        // is a substring test, so a name that appears within one already listed is
                        // not added again.
                        if (p1.type == "door_core")
                        {
                            material = CommMaterial.GetMaterialById(p1.materialMapVoId);
                            if (material != null)
                            {

                                string danshen = material.Name;
                                if (p1.rotateX == -90 || p1.rotateX == 270)
                                {
                                    CommOutput.AddTextC(xe_out, danshen, "", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(ps.X + p.posX + p1.posX + p1.width / 2,
                            ps.Y + p.posZ + p1.posZ + p1.depth / 2, 0), "", "", "", "LV-2D");
                                }
                                else
                                {
                                    CommOutput.AddTextC(xe_out, danshen, "", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(ps.X + p.posX + p1.posX + p1.width / 2,
                            ps.Y + p.posZ + p1.posZ + p1.height / 2, 0), "", "", "", "LV-2D");
                                }
                                if (mat1 == "")
                                {
                                    mat1 += danshen;
                                }
                                else
                                {
                                    if (!mat1.Contains(danshen))
                                    {
                                        mat1 = mat1 + "," + danshen;
                                    }
                                }
                            }
                            else
                            {
                                if (p1.rotateX == -90 || p1.rotateX == 270)
                                {
                                    CommOutput.AddTextC(xe_out, p1.partNumber, "", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(ps.X + p.posX + p1.posX + p1.width / 2,
                            ps.Y + p.posZ + p1.posZ + p1.depth / 2, 0), "", "", "", "LV-2D");
                                }
                                else
                                {
                                    CommOutput.AddTextC(xe_out, p1.partNumber, "", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(ps.X + p.posX + p1.posX + p1.width / 2,
                           ps.Y + p.posZ + p1.posZ + p1.height / 2, 0), "", "", "", "LV-2D");
                                }
                                if (mat1 == "")
                                {
                                    mat1 += p1.partNumber;
                                }
                                else
                                {
                                    if (!mat1.Contains(p1.partNumber))
                                    {
                                        mat1 = mat1 + "," + p1.partNumber;
                                    }
                                }
                            }
                            // First leaf only: the core's height, or its depth when turned -90 or
                            // 270 about X, is dimensioned on the right when the leaf's posX
                            // exceeds 200, and on the left otherwise.
                            if (bFirst)
                            {
                                len = 200;
                                if (p1.rotateX == -90 || p1.rotateX == 270)
                                {
                                    if (p.posX > 200)
                                    {
                                        p0 = new Point3d(p1.width, 0, 0);
                                        p3 = new Point3d(p1.width, p1.depth, 0);
                                        p2 = new Point3d(p1.width + len, 0, 0);
                                        CommOutput.AddDim(xe_out, Math.Round(p1.depth, 0).ToString(), CommOutput.ToPoint3dStr(p0), CommOutput.ToPoint3dStr(p3),
                                CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX, p.posZ + p1.posZ, 0))), "", "", "0,0,255", "LV-2D");
                                    }
                                    else
                                    {
                                        p0 = new Point3d(0, 0, 0);
                                        p3 = new Point3d(0, p1.depth, 0);
                                        p2 = new Point3d(-len, 0, 0);
                                        CommOutput.AddDim(xe_out, Math.Round(p1.depth, 0).ToString(), CommOutput.ToPoint3dStr(p0), CommOutput.ToPoint3dStr(p3),
                                CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX, p.posZ + p1.posZ, 0))), "", "", "0,0,255", "LV-2D");
                                    }
                                }
                                else
                                {
                                    if (p.posX > 200)
                                    {
                                        p0 = new Point3d(p1.width, 0, 0);
                                        p3 = new Point3d(p1.width, p1.height, 0);
                                        p2 = new Point3d(p1.width + len, 0, 0);
                                        CommOutput.AddDim(xe_out, Math.Round(p1.height, 0).ToString(), CommOutput.ToPoint3dStr(p0), CommOutput.ToPoint3dStr(p3),
                                CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX, p.posZ + p1.posZ, 0))), "", "", "0,0,255", "LV-2D");
                                    }
                                    else
                                    {
                                        p0 = new Point3d(0, 0, 0);
                                        p3 = new Point3d(0, p1.height, 0);
                                        p2 = new Point3d(-len, 0, 0);
                                        CommOutput.AddDim(xe_out, Math.Round(p1.height, 0).ToString(), CommOutput.ToPoint3dStr(p0), CommOutput.ToPoint3dStr(p3),
                                CommOutput.ToPoint3dStr(p2), "syrenor-s", 0, CommOutput.ToPoint3dStr(ps.Add(new Point3d(p.posX + p1.posX, p.posZ + p1.posZ, 0))), "", "", "0,0,255", "LV-2D");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other members record their material names; a later member of the
                            // same type replaces an earlier one.
                            material = p1.bb != null ? CommMaterial.GetMaterialById(p1.bb.materialMapVoId) : null;
                            if (material != null)
                            {

                                switch (p1.type)
                                {
                                    case "mullion":
                                        mat2 = material.Name;
                                        break;
                                    case "down_transom":
                                        mat4 = material.Name;
                                        break;
                                    case "up_transom":
                                        mat3 = material.Name;
                                        break;
                                    case "middle_trabecula":
                                        mat5 = material.Name;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                bFirst = false;
            }

            // The note texts are built from the collected values and added at ps, with the strings
            // "0, -600, 0" and "0, -800, 0" as their second argument.
            string str1 = "上下导轨长度：" + x1.ToString() + "，竖框：" + mat2 + "，中横条：" + mat5;

            string str2 = "上横框：" + mat3 + "，下横框：" + mat4 + "，门框材料：" + mat1;

            CommOutput.AddText(xe_out, str1, "0, -600, 0", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(ps), "", "", "", "LV-2D");
            CommOutput.AddText(xe_out, str2, "0, -800, 0", "三维家文字", 50, 0, CommOutput.ToPoint3dStr(ps), "", "", "", "LV-2D");
        }


        /// <summary>
        /// Inserts the frame template at StartPoint, scaled to the shared frame size, then the
        /// remark template: RemarkPos 0 places it at (X, Y + height), 1 at StartPoint, 2 at (X +
        /// width, Y + height) and 3 at (X + width, Y); any other value inserts none. Both files are
        /// read from the template folder under genfunc.path.
        /// </summary>
        private void ReadTemplateFile()
        {
            string physicsPath = genfunc.path + @"template\sframe.dwg";
            string name = "Framer_2D_S";
            CommOutput.AddFileEx(xe_out, physicsPath, CommOutput.ToPoint3dStr(StartPoint), name, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight,
                0, 1, "LV-2D", 1, 0, 0, 0);

            physicsPath = genfunc.path + @"template\stemplate.dwg";
            name = "Template_2D_S";
            var pt = StartPoint.Clone();
            switch (cw_param.RemarkPos)
            {
                case 0:
                    pt.Y += m_dPlaneHeight;
                    CommOutput.AddFileEx(xe_out, physicsPath, CommOutput.ToPoint3dStr(pt), name, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight,
                        0, 0, "LV-2D", 2, 0, 0, 0);

                    break;
                case 1:
                    CommOutput.AddFileEx(xe_out, physicsPath, CommOutput.ToPoint3dStr(pt), name, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight,
                        0, 0, "LV-2D", 1, 0, 0, 0);
                    break;
                case 2:
                    pt.Y += m_dPlaneHeight;
                    pt.X += m_dVerPlaneWidth;
                    CommOutput.AddFileEx(xe_out, physicsPath, CommOutput.ToPoint3dStr(pt), name, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight,
                        0, 0, "LV-2D", 3, 0, 0, 0);
                    break;
                case 3:
                    pt.X += m_dVerPlaneWidth;
                    CommOutput.AddFileEx(xe_out, physicsPath, CommOutput.ToPoint3dStr(pt), name, "", "图框", m_dVerPlaneWidth, m_dPlaneHeight,
                        0, 0, "LV-2D", 4, 0, 0, 0);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// The 3D model covers every part of a clone of the project, not just one room, and is
        /// written under xe_out.
        /// </summary>
        private void CreateWardrobe3DEx2()
        {
            ProjectV2 dup_prj = prj.Clone();
            IList<Part> ps = dup_prj.parts;
            Create3DParts(ps, xe_out);
        }

        void Create3DLines(IList<LineData> lines)
        {
            foreach (LineData l in lines)
            {
                CreateLineFuns(l);
            }
        }
        /// <summary>
        /// Sweeps a line's section along each of its paths as a solid. Lines with fewer than 3
        /// section points or no paths are skipped, and so are paths with fewer than 2 points. The
        /// profile is oriented by the first segment, a closed path repeats its first point, and the
        /// solid sits at the first point and pathZ. Example: a path (0,0),(2000,0) gives the
        /// direction (2000,0).
        /// </summary>
        void CreateLineFuns(LineData line)
        {
            if (line.section == null || line.section.Count < 3)
            {
                return;
            }
            if (line.paths == null || line.paths.Count == 0)
            {
                return;
            }
            foreach (PlaneComm.Path path in line.paths)
            {
                if (path.pts.Count < 2)
                {
                    continue;
                }

                IList<CommModel.Point3d> pss = MathFunc.GetVerProfile(line.section, new Point2d(path.pts[1].X - path.pts[0].X, path.pts[1].Y - path.pts[0].Y));
                IList<CommModel.Point3d> pss1 = new List<CommModel.Point3d>();
                foreach (CommModel.Point2d p in path.pts)
                {
                    pss1.Add(new Point3d(p.X, p.Y, 0));
                }
                if (path.isClose)
                {
                    pss1.Add(new Point3d(path.pts[0].X, path.pts[0].Y, 0));
                }

                CommOutput.AddSolidByPath(xe_out, CommOutput.ToPoint3dListStr(pss), CommOutput.ToPoint3dListStr(pss1), 0, 0, 0,
                        CommOutput.ToPoint3dStr(pss1[0].X, pss1[0].Y, line.pathZ), line.type, "线形", "", "LV-3D");



            }
        }
        /// <summary>
        /// Writes one block per part. The m_Id value is read before AddBlock; for a part with
        /// children, it is passed with the block to Rotate and Move, which apply the part's
        /// rotation and position, and the children then go inside the block in local coordinates.
        /// Leaf parts are built by CreateW3DFuns, which applies the transform itself.
        /// </summary>
        void Create3DParts(IList<Part> parts, XElement xe_block)
        {
            foreach (Part part in parts)
            {
                int p1 = TorlaVel.CommOutput.m_Id;
                XElement xe = CommOutput.AddBlock(xe_block, part.name, "类型", 0, CommOutput.ToPoint3dStr(), "LV-3D");
                if (part.parts.Count == 0 && part.ms.Count == 0)
                {
                    CreateW3DFuns(part, xe);
                }
                else
                {
                    CommOutput.Rotate(xe, p1, CommOutput.ToPoint3dStr(), part.rotateX, part.rotateY, part.rotateZ);
                    CommOutput.Move(xe, p1, CommOutput.ToPoint3dStr(), CommOutput.ToPoint3dStr(part.posX, part.posY, part.posZ));

                    Create3DParts(part.parts, xe);
                    Create3DModels(part.ms, xe);
                }
            }
        }
        void Create3DModels(IList<Model> ms, XElement xe)
        {
            foreach (Model m in ms)
            {
                Create3DModel(m, xe);
            }
        }
        /// <summary>
        /// Builds a model as a block from the file named by its materialId, or else as a box: a
        /// width-by-depth rectangle in -Y, extruded to the model's height. The model's rotation and
        /// position are then applied.
        /// </summary>
        void Create3DModel(Model m, XElement xe)
        {
            string dan = m.name;

            string danshen = m.materialId;

            danshen = Comm.GenParam.GetDwgFromCode(danshen);

            double x = m.posX;
            double y = m.posY;
            double z = m.posZ;
            double ax = m.rotateX;
            double ay = m.rotateY;
            double az = m.rotateZ;
            int p1 = TorlaVel.CommOutput.m_Id;
            XElement xe1;
            if (danshen != "" && File.Exists(danshen))
            {
                xe1 = CommOutput.AddFile(xe, danshen, CommOutput.ToPoint3dStr(),
                    m.name, dan, "名称", m.width, m.depth, m.height, "LV-3D", 2, 0, 0, 0);
            }
            else
            {
                IList<CommModel.Point3d> ps = new List<CommModel.Point3d>();
                ps.Add(new Point3d(0, 0, 0));
                ps.Add(new Point3d(0, 0, m.height));
                IList<CommModel.Point2d> pts = new List<CommModel.Point2d>();
                pts.Add(new Point2d(m.width, 0));
                pts.Add(new Point2d(m.width, -m.depth));
                pts.Add(new Point2d(0, -m.depth));
                pts.Add(new Point2d(0, 0));

                xe1 = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(pts),
                    CommOutput.ToPoint3dListStr(ps), "", 0, 0, 0, CommOutput.ToPoint3dStr(), m.name, "板件", "", "LV-3D");
            }


            CommOutput.Rotate(xe1, p1, CommOutput.ToPoint3dStr(), ax, ay, az);
            CommOutput.Move(xe1, p1, CommOutput.ToPoint3dStr(), CommOutput.ToPoint3dStr(x, y, z));
        }
        /// <summary>
        /// Builds a leaf part: from a file found by its name; else from the bb section, extruded
        /// along the height, or along the width and then turned 90 degrees about Y when not
        /// vertical; else from the fb outline, extruded along the height; else as a width-by-depth
        /// box. The rotation and position are applied in every case.
        /// </summary>
        void CreateW3DFuns(Part part, XElement xe)
        {
            string danshen = part.name;


            danshen = Comm.GenParam.GetDwgFromCode(danshen);

            double x = part.posX;
            double y = part.posY;
            double z = part.posZ;
            double ax = part.rotateX;
            double ay = part.rotateY;
            double az = part.rotateZ;

            int p1 = TorlaVel.CommOutput.m_Id;

            XElement xe1 = null;
            if (danshen != "" && File.Exists(danshen))
            {
                xe1 = CommOutput.AddFile(xe, danshen, CommOutput.ToPoint3dStr(),
                    part.name, part.name, "名称", part.width, part.depth, part.height, "LV-3D", 2, 0, 0, 0);
            }
            else
            {
                IList<CommModel.Point3d> ps = new List<CommModel.Point3d>();
                if (part.bb != null && part.bb.section.Count > 0)
                {
                    if (part.bb.isVerticalDir)
                    {
                        ps.Add(new Point3d(0, 0, 0));
                        ps.Add(new Point3d(0, 0, part.height));
                        xe1 = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(part.bb.section),
                            CommOutput.ToPoint3dListStr(ps), "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }
                    else
                    {

                        ps.Add(new Point3d(0, 0, 0));
                        ps.Add(new Point3d(0, 0, part.width));
                        xe1 = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(part.bb.section),
                       CommOutput.ToPoint3dListStr(ps), "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");

                        CommOutput.Rotate(xe1, p1, CommOutput.ToPoint3dStr(), 0, 90, 0);
                    }
                }
                else
                {
                    ps.Add(new Point3d(0, 0, 0));
                    ps.Add(new Point3d(0, 0, part.height));
                    if (part.fb != null && part.fb.pts.Count > 0)
                    {
                        var pss = PointDef.CalcPoint3ds(part.fb.pts);
                        xe1 = CommOutput.AddSolid(xe, CommOutput.ToPoint3dListStr(pss), CommOutput.ToPoint3dListStr(ps),
                            "", 0, 0.0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }
                    else
                    {
                        IList<CommModel.Point2d> pts = new List<CommModel.Point2d>();
                        pts.Add(new Point2d(part.width, 0));
                        pts.Add(new Point2d(part.width, -part.depth));
                        pts.Add(new Point2d(0, -part.depth));
                        pts.Add(new Point2d(0, 0));
                        xe1 = CommOutput.AddSolid(xe, CommOutput.ToPoint2dListStr(pts),
                            CommOutput.ToPoint3dListStr(ps), "", 0, 0, 0, CommOutput.ToPoint3dStr(), part.name, "板件", "", "LV-3D");
                    }


                }
            }
            CommOutput.Rotate(xe1, p1, CommOutput.ToPoint3dStr(), ax, ay, az);
            CommOutput.Move(xe1, p1, CommOutput.ToPoint3dStr(), CommOutput.ToPoint3dStr(x, y, z));
        }
    }
}
