/*
 * Draws an elevation of the cabinet project for one view angle and writes it into xe_out. It picks
 * a view letter from the angle and works out a drawing origin from the start point, dwg_startx/y
 * and the remark offset. It then rotates a clone of prj by -ang, measures the X and height extent
 * of the parts that count, and shifts parts, lines and tables so that extent's lower-left corner
 * lands on the origin. It writes a title and hands the moved clone to DrawSingleCabinetVerPlane,
 * which fills four dimension lists. Those dimensions are then placed in tiers outward from the
 * drawing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using PlaneComm;
using TorlaVel;
using CommModel;

namespace Cabinet2
{
    public partial class ParseC2 : ParseCAD
    {
       private void DrawCabinetVerPlane(double ang)
        {
            // "A" is the fallback: any angle not within 5 degrees of 90, 180 or 270 (including 0
            // and, say, 45) gives "A".
            string sPosChar = "A";

            // tAng is used only to choose the letter; the rotations below use the raw ang, so a
            // negative angle such as -90 picks "D" (-90 + 360 = 270) but still rotates by +90
            // degrees.
            double tAng = ang;
            if (tAng < 0)
                tAng += 360;

            if (Math.Abs(tAng - 90) < 5)
            {
                sPosChar = "B";
            }
            else if (Math.Abs(tAng - 180) < 5)
            {
                sPosChar = "C";
            }
            else if (Math.Abs(tAng - 270) < 5)
            {
                sPosChar = "D";
            }

            //相对零点
            double tdStartX = StartPoint.X+dwg_startx;
            double tdStartY=StartPoint.Y+dwg_starty;

            // tdStartZ is not used for placement in this method; it is only passed to
            // DrawSingleCabinetVerPlane, after any RemarkPos adjustment.
            double tdStartZ = m_dPlaneHeight - 500;

            // Shifts the origin to make room for the remark block. Cases 0 and 1 shift along X
            // when RemarkX < RemarkY, and cases 2 and 3 shift only otherwise; any other RemarkPos
            // leaves the origin unchanged.
            switch (cw_param.RemarkPos)
            {
                case 0:
                    {
                        if (RemarkX < RemarkY)
                        {
                            tdStartX = tdStartX + RemarkX;
                        }
                        else
                        {
                            tdStartZ = tdStartZ - RemarkY;
                        }
                    }
                    break;
                case 1:
                    {
                        if (RemarkX < RemarkY)
                        {
                            tdStartX = tdStartX + RemarkX;
                        }
                        else
                        {
                            tdStartY = tdStartY + RemarkY;
                        }
                    }
                    break;
                case 2:
                    {
                        if (RemarkX >= RemarkY)
                        {
                            tdStartZ = tdStartZ - RemarkY;
                        }
                    }
                    break;
                case 3:
                    {
                        if (RemarkX >= RemarkY)
                        {
                            tdStartY = tdStartY + RemarkY;
                        }
                    }
                    break;

            }

            // All rotation and shifting below is applied to tprj, the object returned by
            // prj.Clone(), and that is what gets drawn.
            ProjectV2 tprj = prj.Clone();

            int i = 0;
            int j = 0;

            foreach (Part part in tprj.parts)
            {               
                Point3d tip = new Point3d(part.posX, part.posY, 0);
                // Degrees are converted to radians with the sign flipped. For example, ang = 90
                // rotates each position by -π/2 about the origin, so the viewed side ends up along
                // the X axis.
                tip = MathFunc.GetRotatePoint(Point3d.Origin, tip, -ang / 180 * Math.PI);
                part.posX = tip.X;
                part.posY = tip.Y;
                // Part orientation is reduced by the same angle, so a part facing this view ends
                // up with rotateZ near 0, which the extent filter below relies on.
                part.rotateZ -= ang;
            }

            foreach(LineData line in tprj.lines)
            {
                for (i = 0; i < line.paths.Count; i++)
                {
                    for (j = 0; j < line.paths[i].pts.Count; j++)
                    {
                        line.paths[i].pts[j] = MathFunc.RotatePoint(line.paths[i].pts[j], -ang / 180 * Math.PI);
                    }
                }
                for (i = 0; i < line.profile.Count; i++)
                {
                    line.profile[i] = MathFunc.RotatePoint(line.profile[i], -ang / 180 * Math.PI);
                }
            }

            foreach (Table t2 in tprj.tables)
            {
                for (i = 0; i < t2.profile.Count; i++)
                {
                    t2.profile[i] = MathFunc.RotatePoint(t2.profile[i], -ang / 180 * Math.PI);
                }

                foreach (Path pp in t2.holes)
                {
                    for (i = 0; i < pp.pts.Count; i++)
                    {
                        pp.pts[i] = MathFunc.RotatePoint(pp.pts[i], -ang / 180 * Math.PI);
                    }
                }

                foreach (Path pp in t2.FrontPaths)
                {
                    for (i = 0; i < pp.pts.Count; i++)
                    {
                        pp.pts[i] = MathFunc.RotatePoint(pp.pts[i], -ang / 180 * Math.PI);
                    }
                }
                foreach (Path pp in t2.BackPaths)
                {
                    for (i = 0; i < pp.pts.Count; i++)
                    {
                        pp.pts[i] = MathFunc.RotatePoint(pp.pts[i], -ang / 180 * Math.PI);
                    }
                }
            }


            //处理不可用的数据！
            double minX = 0, maxX = 0;
            double minY = 0, maxY = 0;
            // isFirst seeds the extent from the first part that passes the filters. If none pass,
            // all four bounds stay 0 and the shift below just adds tdStartX/tdStartY.
            bool isFirst = true;

            foreach (Part part in tprj.parts)
            {
                //处理门！
                if(Math.Abs(part.rotateZ-180)<5||Math.Abs(part.rotateZ+180)<5)
                {
                    continue;
                }

                // Parts turned more than 5 degrees are excluded only when their oldPosZ is above
                // topHeight; upright or low parts always count.
                if(Math.Abs(part.rotateZ)>5)//不处理不是直立的单体
                {
                    if(part.oldPosZ>topHeight)//位于上方的
                    {
                        continue;
                    }
                }

                // liPos[0] and liPos[1] are used as the min and max X offsets of the part's
                // footprint at its rotation. Drawing Y is taken from posZ and height, so the
                // elevation maps height to the sheet's vertical axis.
                IList<Point2d> liPos = MathFunc.RotateLengthWidthMinMax(part.width, part.depth, part.rotateZ / 180 * Math.PI);

                if (isFirst)
                {
                    isFirst = false;
                    minX = part.posX + liPos[0].X;
                    maxX = part.posX + liPos[1].X;
                    minY = part.posZ;
                    maxY = part.posZ + part.height;
                }
                else
                {
                    if (minX > (part.posX + liPos[0].X))
                        minX = (part.posX + liPos[0].X);

                    if (maxX < (part.posX + liPos[1].X))
                        maxX = (part.posX + liPos[1].X);

                    if (minY > (part.posZ))
                        minY = (part.posZ);

                    if (maxY < (part.posZ + part.height))
                        maxY = (part.posZ + part.height);
                }           
            }
 
            foreach (Part part in tprj.parts)
            {
                // Moves the extent's left edge onto tdStartX. For example, minX = -300 and
                // tdStartX = 1000 turn posX -300 into 1000, and posX 200 into 1500. posZ is mapped
                // the same way onto tdStartY.
                part.posX = part.posX - minX + tdStartX;
                part.posZ = part.posZ - minY + tdStartY;
            }

            foreach (LineData line in tprj.lines)
            {
                // Only X of line path and profile points is shifted; their Y is left as rotated,
                // and the line's height is carried by pathZ.
                line.pathZ =  line.pathZ - minY + tdStartY;

                for (i = 0; i < line.paths.Count; i++)
                {
                    for (j = 0; j < line.paths[i].pts.Count; j++)
                    {
                        line.paths[i].pts[j].X = line.paths[i].pts[j].X - minX + tdStartX;
                    }
                }
                for (i = 0; i < line.profile.Count; i++)
                {
                    line.profile[i].X = line.profile[i].X - minX + tdStartX;
                }

            }

            foreach (Table t2 in tprj.tables)
            {
                // Tables shift both coordinates of every profile, hole, front and back path point,
                // plus groundHeightValue, by the same offsets as the parts.
                t2.groundHeightValue = t2.groundHeightValue - minY + tdStartY;

                for (i = 0; i < t2.profile.Count; i++)
                {
                    t2.profile[i].X = t2.profile[i].X - minX + tdStartX;
                    t2.profile[i].Y = t2.profile[i].Y - minY + tdStartY;
                }

                foreach (Path pp in t2.holes)
                {
                    for (i = 0; i < pp.pts.Count; i++)
                    {
                        pp.pts[i].X = pp.pts[i].X - minX + tdStartX;
                        pp.pts[i].Y = pp.pts[i].Y - minY + tdStartY;
                    }
                }

                foreach (Path pp in t2.FrontPaths)
                {
                    for (i = 0; i < pp.pts.Count; i++)
                    {
                        pp.pts[i].X = pp.pts[i].X - minX + tdStartX;
                        pp.pts[i].Y = pp.pts[i].Y - minY + tdStartY;

                    }
                }
                foreach (Path pp in t2.BackPaths)
                {
                    for (i = 0; i < pp.pts.Count; i++)
                    {
                        pp.pts[i].X = pp.pts[i].X - minX + tdStartX;
                        pp.pts[i].Y = pp.pts[i].Y - minY + tdStartY;
                    }

                }                
            }

            // Converts the extent into drawing coordinates to match the moved geometry. Parts
            // spanning X -300..900 with tdStartX = 1000 give minX = 1000 and maxX = 2200.
            maxX = maxX - minX + tdStartX;
            maxY = maxY - minY + tdStartY;
            minX = tdStartX;
            minY = tdStartY;

            // Title text centred at StartPoint.X plus half of m_dPlaneWidth, 600 units below the
            // drawing's bottom edge tdStartY.
            CommOutput.AddTextC(xe_out, sPosChar+"向立面图", "0, 0, 0", "三维家文字",
                 180, 0, CommOutput.ToPoint3dStr(StartPoint.X + m_dPlaneWidth / 2, tdStartY-600, 0), "", "", "", "LV-2D");


            // DrawSingleCabinetVerPlane fills these four lists with the dimensions wanted on each
            // side. They are emitted only after it returns, so levels can be assigned across each
            // whole side.
            List<DimLevelDef> liLeftDim=new List<DimLevelDef>();
            List<DimLevelDef> liRightDim = new List<DimLevelDef>();
            List<DimLevelDef> liUpDim = new List<DimLevelDef>();
            List<DimLevelDef> liDownDim= new List<DimLevelDef>();

            DrawSingleCabinetVerPlane(ang, tprj,tdStartX,tdStartY,minX, minY, maxX, maxY, tdStartZ,
                liLeftDim, liRightDim, liUpDim, liDownDim);


            
           // OutOffset is the gap from the measured point to the first dimension tier;
           // StrideOffset is the spacing between tiers.
           double OutOffset=150;
           double StrideOffset=150;  

            if (liLeftDim.Count > 0)
            {
                // SetDimLevel assigns dld.Level for this side so overlapping dimensions get
                // separate tiers. The text is the length rounded to a whole number.
                DimLevelDef.SetDimLevel(liLeftDim);
                foreach (DimLevelDef dld in liLeftDim)
                {
                    // Left dimensions step outward in -X. Level 2 puts the dimension line at
                    // StartPoint.X - 150 - 300, i.e. 450 units left of the start point.
                    Point3d p = new Point3d(dld.StartPoint.X - OutOffset- StrideOffset * dld.Level, dld.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dld.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dld.StartPoint), CommOutput.ToPoint3dStr(dld.EndPoint), CommOutput.ToPoint3dStr(p),
                        "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");

                }
            }

            if (liRightDim.Count > 0)
            {
                DimLevelDef.SetDimLevel(liRightDim);
                foreach (DimLevelDef dld in liRightDim)
                {
                    // Right dimensions mirror the left side, stepping outward in +X by the same
                    // amounts.
                    Point3d p = new Point3d(dld.StartPoint.X + OutOffset + StrideOffset * dld.Level, dld.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dld.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dld.StartPoint), CommOutput.ToPoint3dStr(dld.EndPoint), CommOutput.ToPoint3dStr(p),
                        "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");

                }
            }

            if (liUpDim.Count > 0)
            {
                DimLevelDef.SetDimLevel(liUpDim);
                foreach (DimLevelDef dld in liUpDim)
                {
                    // Top dimensions step upward in +Y from the start point, so each higher level
                    // sits 150 units further from the drawing.
                    Point3d p = new Point3d(dld.StartPoint.X, dld.StartPoint.Y + OutOffset + StrideOffset * dld.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dld.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dld.StartPoint), CommOutput.ToPoint3dStr(dld.EndPoint), CommOutput.ToPoint3dStr(p),
                        "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");

                }
            }

            if (liDownDim.Count > 0)
            {
                DimLevelDef.SetDimLevel(liDownDim);
                foreach (DimLevelDef dld in liDownDim)
                {
                    // Bottom dimensions step downward in -Y, which puts them on the same side as
                    // the title text placed 600 units below tdStartY.
                    Point3d p = new Point3d(dld.StartPoint.X, dld.StartPoint.Y - OutOffset- StrideOffset * dld.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(dld.Length, 0).ToString(),
                        CommOutput.ToPoint3dStr(dld.StartPoint), CommOutput.ToPoint3dStr(dld.EndPoint), CommOutput.ToPoint3dStr(p),
                        "syrenor-c", 0, "", "", "", "0,0,255", "LV-2D");

                }
            }
        
        }


    }
}
