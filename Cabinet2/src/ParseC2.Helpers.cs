/*
 * Helper members of the ParseC2 partial class: comparison methods for sorting Part objects,
 * recursive searches of a part tree for door components, two tests of whether two parts'
 * footprints overlap, and the placement of the drawing frame and remark template in the output.
 * ComparePartAngle orders parts around the point held in m_cen, so that field needs the intended
 * centre before a sort uses it. InsertCabinetFrame reads StartPoint, the plane size and
 * cw_param.RemarkPos, and writes into xe_out.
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
    public partial class ParseC2:ParseCAD
    {
        #region 变量 定义

        double DwgX = 10000;
        double DwgY = 8 * 10000;
        double RemarkX = 10000;
        double RemarkY = 2300;
        double tableHeight = 40;
        double tablePosZ = 40;

        private CWParam cw_param = new CWParam();

        IList<double> m_AngleList = new List<double>();


        double dwg_startx = 1000;
        double dwg_starty = 800;
        double dwg_space = 2000;

        string[] doorAr = new string[] { };
        /// <summary>
        /// Seven door type names, in a fixed order.
        /// </summary>
        string[] m_door_type = new string[] { "上左开门", "下左开门", "上右开门", "下右开门", "翻门", "左开门", "右开门" };

        double topHeight = 350;
        double mid_height = 1000;

        IList<int> bottomNos = new List<int>();


        IList<int> topNos = new List<int>();

        /// <summary>
        /// Matches the Comparison&lt;Part&gt; signature, so a sort using it puts parts in ascending
        /// Index order.
        /// </summary>
        int ComparePartIndex(Part p1, Part p2)
        {
            return p1.Index.CompareTo(p2.Index);
        }
        #endregion


        /// <summary>
        /// Sorts parts by the angle MathFunc.TwoPointXAngle gives from m_cen to each part's
        /// position, largest angle first. Two parts whose positions lie less than 1 unit apart are
        /// instead ordered by ascending rotateZ, so stacked parts still get a stable order.
        /// </summary>
        int ComparePartAngle(Part p1, Part p2)
        {

            double angle1 = MathFunc.TwoPointXAngle(m_cen, new Point2d(p1.posX, p1.posY));
            double angle2 = MathFunc.TwoPointXAngle(m_cen, new Point2d(p2.posX, p2.posY));
            Point2d p3 = new Point2d(p1.posX, p1.posY);
            Point2d p4 = new Point2d(p2.posX, p2.posY);
            if (Math.Abs(p4.GetDistanceTo(p3)) < 1)
            {
                return p1.rotateZ.CompareTo(p2.rotateZ);
            }
            
            return angle2.CompareTo(angle1);

        }

        /// <summary>
        /// Depth-first search that returns true as soon as this part or any descendant has type
        /// "swingDoorEntity". A null or empty child list ends that branch with false.
        /// </summary>
        bool IsHaveDoorboard(Part p)
        {
            if (p.type == "swingDoorEntity")
                return true;

            if (p.parts == null)
                return false;

            if (p.parts.Count == 0)
                return false;

            if (p.parts.Count > 0)
            {
                foreach (Part p1 in p.parts)
                {
                    if (IsHaveDoorboard(p1) == true)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search for the first "door_board" whose parent is a "swingDoorLeafEntity"
        /// not named "假门", returning its partNumber. A door_board that fails these parent checks
        /// returns null without searching its own children. A match whose partNumber is null lets
        /// the search go on to the next sibling.
        /// </summary>
        string GetDoorboardPartNumeber(Part p)
        {
            string partNumber = null;
            if (p.type == "door_board")
            {
                if (p.parent != null)
                {
                    if (p.parent.type == "swingDoorLeafEntity")
                    {
                        if (p.parent.name != "假门")
                        {
                            partNumber = p.partNumber;
                            return partNumber;
                        }
                    }
                }
            }
            else
            {
                if (p.parts != null)
                {
                    if (p.parts.Count > 0)
                    {
                        foreach (Part p1 in p.parts)
                        {
                            partNumber = GetDoorboardPartNumeber(p1);
                            if (partNumber != null)
                                return partNumber;
                        }
                    }
                }
            }

            return partNumber;
        }


        /// <summary>
        /// 拆分重叠部分 是否交叉
        /// </summary>
        bool IsPartCross(Part p1, Part p2)
        {
            // RotateLengthWidthMinMax turns the width and depth by rotateZ, converted from degrees
            // to radians. Index 0 is used as the box's minimum corner offset and index 1 as its
            // maximum, both relative to posX/posY.
            IList<Point2d> p2dlist1 = MathFunc.RotateLengthWidthMinMax(p1.width, p1.depth, p1.rotateZ * Math.PI / 180);
            Point2d p2d1 = new Point2d(p1.posX + p2dlist1[0].X, p1.posY + p2dlist1[0].Y);
            Point2d p2d2 = new Point2d(p1.posX + p2dlist1[1].X, p1.posY + p2dlist1[1].Y);

            IList<Point2d> p2dlist2 = MathFunc.RotateLengthWidthMinMax(p2.width, p2.depth, p2.rotateZ * Math.PI / 180);
            Point2d p2d3 = new Point2d(p2.posX + p2dlist2[0].X, p2.posY + p2dlist2[0].Y);
            Point2d p2d4 = new Point2d(p2.posX + p2dlist2[1].X, p2.posY + p2dlist2[1].Y);


            // On each axis, compares the distance between the two box centres with the sum of
            // their half-extents. For X ranges [0,100] and [100,200], disx is 100 and widthx is
            // 100, so boxes that only touch count as crossing. The 0.2 tolerance also accepts gaps
            // up to 0.2.
            double disx = Math.Abs((p2d2.X + p2d1.X) / 2 - (p2d4.X + p2d3.X) / 2);
            double widthx = (p2d2.X + p2d4.X - p2d1.X - p2d3.X) / 2;

            double disy = Math.Abs((p2d2.Y + p2d1.Y) / 2 - (p2d4.Y + p2d3.Y) / 2);
            double widthy = (p2d2.Y + p2d4.Y - p2d1.Y - p2d3.Y) / 2;

            if (disx <= widthx+0.2 && disy <= widthy+0.2)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 拆分重叠部分 boardpart 是否交叉
        /// </summary>
        bool IsPartsCross(Part p1, Part p2)
        {

            Part part1 = p1.Clone();
            Part part2 = p2.Clone();


            // Same footprint as IsPartCross, but built from oldPosX, oldPosY and oldRotateZ rather
            // than the current position.
            IList<Point2d> p2dlist1 = MathFunc.RotateLengthWidthMinMax(part1.width, part1.depth, part1.oldRotateZ * Math.PI / 180);
            Point2d p2d1 = new Point2d(part1.oldPosX + p2dlist1[0].X, part1.oldPosY + p2dlist1[0].Y);
            Point2d p2d2 = new Point2d(part1.oldPosX + p2dlist1[1].X, part1.oldPosY + p2dlist1[1].Y);

            IList<Point2d> p2dlist2 = MathFunc.RotateLengthWidthMinMax(part2.width, part2.depth, part2.oldRotateZ * Math.PI / 180);
            Point2d p2d3 = new Point2d(part2.oldPosX + p2dlist2[0].X, part2.oldPosY + p2dlist2[0].Y);
            Point2d p2d4 = new Point2d(part2.oldPosX + p2dlist2[1].X, part2.oldPosY + p2dlist2[1].Y);


            // maxx and maxy are the larger of the two minimum corners, and minMxx and minMyy are
            // the smaller of the two maximum corners. When the larger minimum exceeds the smaller
            // maximum by more than 0.2 on either axis, the boxes are apart. Touching boxes and
            // gaps up to 0.2 return true.
            double maxx, minMxx, maxy, minMyy;

            maxx = MaxDouble(p2d1.X, p2d3.X);
            maxy = MaxDouble(p2d1.Y, p2d3.Y);
            minMxx = MinDouble(p2d2.X, p2d4.X);
            minMyy = MinDouble(p2d2.Y, p2d4.Y);

            if ((maxx - minMxx > 0.2) || (maxy - minMyy > 0.2))
            {
                return false;
            }


            return true;
        }

        double MaxDouble(double d1, double d2)
        {
            if (d1 >= d2)
                return d1;
            else
                return d2;
        }

        double MinDouble(double d1, double d2)
        {
            if (d1 <= d2)
                return d1;
            else
                return d2;
        }


        #region 布局辅助

        /// <summary>
        /// Adds the frame drawing at StartPoint, sized to the plane, then adds the template drawing
        /// at a corner chosen by cw_param.RemarkPos. The choices are 0 for the top-left (Y raised
        /// by the plane height), 1 for StartPoint itself, 2 for the top-right and 3 for the
        /// bottom-right (X moved by the plane width). Any other value adds no template. The last
        /// argument to AddFileEx differs for each corner.
        /// </summary>
        void InsertCabinetFrame()
        {
            string filePath = Comm.genfunc.path + "template\\cframe.dwg";
            string className = "Framer_2D_C";

            CommOutput.AddFileEx(xe_out, filePath, CommOutput.ToPoint3dStr(this.StartPoint), className, "", "图框", m_dPlaneWidth, m_dPlaneHeight, 0, 1, "LV-2D",1);

            filePath = Comm.genfunc.path + "template\\ctemplate.dwg";
            className = "Template_2D_C";

            Point3d pt = this.StartPoint.Clone();
            switch (cw_param.RemarkPos)
            {
                case 0:
                    pt.Y += this.m_dPlaneHeight;
                    CommOutput.AddFileEx(xe_out, filePath, CommOutput.ToPoint3dStr(pt), className,
                    "", "图框", m_dPlaneWidth, m_dPlaneHeight, 0, 0, "LV-2D", 2);
                    break;
                case 1:
                    CommOutput.AddFileEx(xe_out, filePath, CommOutput.ToPoint3dStr(pt), className, "", "图框", m_dPlaneWidth, m_dPlaneHeight, 0, 0, "LV-2D", 1);
                    break;
                case 2:
                    pt.Y += this.m_dPlaneHeight;
                    pt.X += this.m_dPlaneWidth;
                    CommOutput.AddFileEx(xe_out, filePath, CommOutput.ToPoint3dStr(pt), className, "", "图框", m_dPlaneWidth, m_dPlaneHeight, 0, 0, "LV-2D", 3);
                    break;
                case 3:
                    pt.X += this.m_dPlaneWidth;
                    CommOutput.AddFileEx(xe_out, filePath, CommOutput.ToPoint3dStr(pt), className,
                    "", "图框", m_dPlaneWidth, m_dPlaneHeight, 0, 0, "LV-2D", 4);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Origin for the frame and template placed by InsertCabinetFrame.
        /// </summary>
        Point3d StartPoint = new Point3d(0, 0, 0);

        /// <summary>
        /// Centre point for the angles compared in ComparePartAngle.
        /// </summary>
        Point2d m_cen = new Point2d();

    }
}
