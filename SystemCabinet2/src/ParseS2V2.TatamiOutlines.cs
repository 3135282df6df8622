/*
 * Draws 2D outlines of a furniture part tree into an XML output. CreateTatamiHor projects each
 * part onto the XY plane and CreateTatamiVer onto the XZ plane. Both rotate a part's box corners
 * and position through its own rotation and then each ancestor's. They then do one of three
 * things: insert a prepared drawing file found from the part name, add a block and recurse into
 * child parts and models, or, for a leaf, emit a polyline built from its extruded section, its
 * point outline or its box. A colour string is passed down the recursion, so a colour set on a
 * functor or door reaches the descendants drawn beneath it. Each call overwrites the part's posX,
 * posY and posZ with the rotated position, so a later call on the same part starts from already
 * rotated values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using Comm;
using CommModel;

using System.Xml.Linq;
using TorlaVel;

namespace SystemCabinet2
{
    public partial class ParseS2V2 : PlaneComm.ParseCAD
    {



        #region 家具2.0生成视图

        /// <summary>
        /// 生成Layout
        /// </summary>
        private void CreateTatamiHor(XElement xe, PlaneComm.Part p,string strColor="")
        {
            // Door-like parts are drawn in this view only when IsBelongFunctor accepts them;
            // otherwise the method returns before adding anything for them or their children.
            if (p.type == "swingDoorEntity" || p.type == "slidingDoorEntity" || p.type == "door_board" || p.type == "door_core")
            {
                if (!IsBelongFunctor(p))
                    return;
            }
            // The colour chosen here is handed to every recursive call below, so descendants of a
            // functor inherit cyan, while a door board or core switches to red for itself and
            // everything under it.
            if (p.type == "functor")
                strColor = "0,255,255";
            if (p.type == "door_board" || p.type == "door_core")
                strColor = "255,0,0";

            XElement xeTemp = null;
            // Box corners from width, depth and height, rotated by the part's own angles; this
            // list is only used for the drawing-file size and the plain-box fallback, because the
            // section and outline branches replace it.
            IList<Point3d> points = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
            Point3d ptPos = new Point3d(p.posX, p.posY, p.posZ);

            // Walks the parent chain from the nearest ancestor to the root, applying each
            // ancestor's rotation to both the corners and the position, so both end up in the root
            // frame.
            for (PlaneComm.Entity e = p.parent; e != null; e = e.parent)
            {
                points = MathFunc.GetTransformPoints(points, e.rotateX, e.rotateY, e.rotateZ);
                ptPos = MathFunc.GetTransformPostion(ptPos.X, ptPos.Y, ptPos.Z, e.rotateX, e.rotateY, e.rotateZ);
            }



            // The rotated position is written back into the part; the block origins and file
            // insertion point below read these fields.
            p.posX = ptPos.X; p.posZ = ptPos.Z; p.posY = ptPos.Y;
            string strTemp = "";
            strTemp = p.name + "-v";
            // A prepared drawing is looked up from the name plus "-v"; when the lookup gives a
            // non-empty path that exists on disk, that file stands in for all generated geometry
            // of this part and its children.
            strTemp = GenParam.GetDwgFromCode(strTemp);
            if (strTemp != "" && System.IO.File.Exists(strTemp))
            {
                // After GetMaxMin, points[0] is used as the minimum corner and points[1] as the
                // maximum. The inserted file is sized from the X span and the Y span of the
                // rotated box.
                points = Maths.GetMaxMin(points);

                CommOutput.AddFile(xe, strTemp, CommOutput.ToPoint3dStr(p.posX,  p.posY, 0), p.name + "-v", p.name, p.type, points[1].X - points[0].X, points[1].Y - points[0].Y, 0.0, "LV-2D", 1);
                return;
            }
            // A part with any child parts or models becomes a block placed at its XY position, and
            // the children are drawn inside that block.
            if (p.parts.Count > 0 || p.ms.Count > 0)
            {
                xeTemp = CommOutput.AddBlock(xe, p.name,  p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posY, 0), "LV-2D");
                //如果有分隔件
                if (p.type == "functor")
                {
                    // Only swing doors, door boards and door cores pass this filter; sliding doors
                    // do not, so a functor holding only sliding doors takes the else branch and
                    // draws all its children.
                    IEnumerable<PlaneComm.Part> doorboards = from d in p.parts where d.type == "swingDoorEntity" || d.type == "door_board" || d.type=="door_core" select d;
                    // When a functor has at least one such door child, only those doors are drawn
                    // and its other parts and models are left out of this view.
                    if (doorboards.Count() > 0)
                    {
                        foreach (PlaneComm.Part d in doorboards)
                        {
                            CreateTatamiHor(xeTemp, d,strColor);
                        }
                    }
                    else
                    {
                        foreach (PlaneComm.Part d in p.parts)
                        {
                            CreateTatamiHor(xeTemp, d,strColor);
                        }
                        foreach (PlaneComm.Model m in p.ms)
                        {
                            // Models here go to CreateModelPlane without the inherited colour.
                            CreateModelPlane(xeTemp, m);
                        }
                    }
                }
                else
                {
                    foreach (PlaneComm.Part d in p.parts)
                    {
                        CreateTatamiHor(xeTemp, d,strColor);
                    }
                    foreach (PlaneComm.Model m in p.ms)
                    {
                        CreateModelPlane(xeTemp, m);
                    }
                }
            }
            else
            {
                //generate Lines
                if (p.bb != null && p.bb.section.Count > 0)
                {
                    // The leaf outline comes from an extruded 2D section. The section is laid out
                    // once at the start of the extrusion and once, in reverse order, at its end,
                    // giving a ring of 2n points whose first n points form the start face.
                    List<Point3d> linesTemp = new List<Point3d>();
                    IList<Point2d> lines2dExtrude = p.bb.section.ToList();
                    // Mirroring negates each section X, for example (15,4) becomes (-15,4); the
                    // list is cleared and rebuilt from the unmirrored section, so X is negated
                    // exactly once.
                    if (p.bb.isMirror)
                    {
                        lines2dExtrude.Clear();
                        foreach (Point2d point2d in p.bb.section)
                        {
                            lines2dExtrude.Add(new Point2d(-point2d.X, point2d.Y));
                        }
                    }

                    // A vertical section lies in XY and is extruded along Z from 0 to the part
                    // height.
                    if (p.bb.isVerticalDir)
                    {
                        foreach (Point2d point2d in lines2dExtrude)
                        {
                            linesTemp.Add(new Point3d(point2d.X, point2d.Y, 0.0));
                        }
                        lines2dExtrude = lines2dExtrude.Reverse().ToList();
                        foreach (Point2d point2d in lines2dExtrude)
                        {
                            linesTemp.Add(new Point3d(point2d.X, point2d.Y, p.height));
                        }
                        // Resetting edges shifts the whole ring so that the section minimum
                        // becomes 0 on each axis where it was negative. Example: X values -10, 20,
                        // 20 give an offset of 10, so X becomes 0, 30, 30, while a minimum Y of 0
                        // leaves Y unchanged. The points are changed in place through the loop
                        // variable.
                        if (p.bb.isResetEdegs)
                        {
                            // The reversed list holds the same points as the section, so its
                            // minimum is the section minimum.
                            IList<Point2d> maxmin = MathFunc.GetPointsMinMax(lines2dExtrude);
                            double dOffSetX = -maxmin[0].X;
                            double dOffSetY = -maxmin[0].Y;
                            if (maxmin[0].X < 0)
                            {
                                foreach (Point3d point3d in linesTemp)
                                {
                                    point3d.X += dOffSetX;
                                }
                            }
                            if (maxmin[0].Y < 0)
                            {
                                foreach (Point3d point3d in linesTemp)
                                {
                                    point3d.Y += dOffSetY;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other sections lie in the YZ plane, with section Y becoming Z. In both
                        // branches Y ends up as the negated original section X, because the mirror
                        // branch has already negated it. The branches differ only in extruding
                        // toward -width or +width.
                        if (p.bb.isMirror)
                        {

                            foreach (Point2d point2d in lines2dExtrude)
                            {
                                linesTemp.Add(new Point3d(0.0, point2d.X, point2d.Y));
                            }
                            lines2dExtrude = lines2dExtrude.Reverse().ToList();
                            foreach (Point2d point2d in lines2dExtrude)
                            {
                                linesTemp.Add(new Point3d(-p.width, point2d.X, point2d.Y));
                            }
                        }
                        else
                        {
                            foreach (Point2d point2d in lines2dExtrude)
                            {
                                linesTemp.Add(new Point3d(0.0, -point2d.X, point2d.Y));
                            }
                            lines2dExtrude = lines2dExtrude.Reverse().ToList();
                            foreach (Point2d point2d in lines2dExtrude)
                            {
                                linesTemp.Add(new Point3d(p.width, -point2d.X, point2d.Y));
                            }
                        }
                        {
                            // Here the minimum is taken over the ring's Y and Z, the two section
                            // axes, and the offsets are applied to those same axes.
                            List<Point2d> points2dExtrude = new List<Point2d>();
                            foreach (Point3d point3d in linesTemp)
                            {
                                points2dExtrude.Add(new Point2d(point3d.Y, point3d.Z));
                            }
                            if (p.bb.isResetEdegs)
                            {
                                IList<Point2d> maxmin = MathFunc.GetPointsMinMax(points2dExtrude);
                                double dOffSetX = -maxmin[0].X;
                                double dOffSetY = -maxmin[0].Y;
                                if (maxmin[0].X < 0)
                                {
                                    foreach (Point3d point3d in linesTemp)
                                    {
                                        point3d.Y += dOffSetX;
                                    }
                                }
                                if (maxmin[0].Y < 0)
                                {
                                    foreach (Point3d point3d in linesTemp)
                                    {
                                        point3d.Z += dOffSetY;
                                    }
                                }
                            }
                        }

                    }
                    // The ring gets the part's own rotation first and then each ancestor's, the
                    // same order used for the position.
                    points = MathFunc.GetTransformPoints(linesTemp, p.rotateX, p.rotateY, p.rotateZ);
                    for (PlaneComm.Entity p1 = p.parent; p1 != null; p1 = p1.parent)
                    {
                        points = MathFunc.GetTransformPoints(points.ToList(), p1.rotateX, p1.rotateY, p1.rotateZ);
                    }
                    points = Maths.GetProjection(points, "xy");
                    // After projection the first half of the ring is the start face. If that face
                    // projects to a line, it is seen edge-on, so the bounding rectangle of all
                    // projected points is used instead; otherwise the face itself is the outline.
                    // Example: an 8-point ring keeps points 0 to 3.
                    if (Maths.IsPointsColine(points.ToList().Where(a => points.IndexOf(a) < points.Count / 2).ToList()))
                    {
                        points = Maths.GetRectangle(points);
                    }
                    else
                        points = points.ToList().Where(a => points.IndexOf(a) < (points.Count / 2)).ToList();
                    // Z is cleared so the outline lies in the drawing plane.
                    for (int i = 0; i < points.Count; i++)
                    {
                        points[i].Z = 0;
                    }
                }
                else if (p.fb != null && p.fb.pts.Count > 0)
                {
                    // A point outline is converted to 3D points and extruded along Z to the part
                    // height in the same way, start face first.
                    IList<Point3d> points3dFB = PlaneComm.PointDef.CalcPoint3ds(p.fb.pts);
                    List<Point3d> linesTemp = new List<Point3d>();
                    foreach (Point3d point3d in points3dFB)
                    {
                        linesTemp.Add(new Point3d(point3d.X, point3d.Y, 0.0));
                    }
                    foreach (Point3d point3d in points3dFB.Reverse())
                    {
                        linesTemp.Add(new Point3d(point3d.X, point3d.Y, p.height));
                    }

                    points = MathFunc.GetTransformPoints(linesTemp, p.rotateX, p.rotateY, p.rotateZ);
                    for (PlaneComm.Entity p1 = p.parent; p1 != null; p1 = p1.parent)
                    {
                        points = MathFunc.GetTransformPoints(points.ToList(), p1.rotateX, p1.rotateY, p1.rotateZ);
                    }
                    points = Maths.GetProjection(points, "xy");
                    if (Maths.IsPointsColine(points.ToList().Where(a => points.IndexOf(a) < points.Count / 2).ToList()))
                    {
                        points = Maths.GetRectangle(points);
                        for (int i = 0; i < points.Count; i++)
                        {
                            points[i].Z = 0;
                        }
                    }
                    else
                    {
                        points = points.ToList().Where(a => points.IndexOf(a) < (points.Count / 2)).ToList();
                        // In the non-collinear case each outline point keeps the Z of its source
                        // point instead of 0; the kept half has exactly as many points as
                        // points3dFB.
                        for (int i = 0; i < points3dFB.Count; i++)
                        {
                            points[i].Z = points3dFB[i].Z;
                        }
                    }
                }
                else
                {
                    // With no section and no point outline, the leaf is drawn as the rectangle
                    // around its rotated box.
                    points = Maths.GetProjection(points, "xy");
                    points = Maths.GetRectangle(points);
                    for (int i = 0; i < points.Count; i++)
                    {
                        points[i].Z = 0;
                    }
                }
                // Outline points are relative to a block placed at the part's XY position, which
                // is why the polyline's own base point is 0,0,0.
                xeTemp = CommOutput.AddBlock(xe, p.name,  p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posY, 0), "LV-2D");
                CommOutput.AddPolyline(xeTemp, CommOutput.ToPoint3dListStr(points), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p.name, p.type, strColor, "LV-2D",50);
            }
        }
        /// <summary>
        /// Elevation counterpart of CreateTatamiHor with the same steps, projected to XZ and placed
        /// at (posX, posZ). Door parts skip the IsBelongFunctor check, a swing door also turns red,
        /// and a functor sets no colour of its own.
        /// </summary>
        private void CreateTatamiVer(XElement xe, PlaneComm.Part p, string strColor = "")
        {
            if (p.type == "door_board" || p.type == "door_core" || p.type == "swingDoorEntity")
                strColor = "255,0,0";
            IList<Point3d> points = MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
            XElement xeTemp;
            Point3d ptPos = new Point3d(p.posX, p.posY, p.posZ);

            // This is the same ancestor walk as in the plan view, and it also overwrites the
            // part's position fields below.
            for (PlaneComm.Entity e = p.parent; e != null; e = e.parent)
            {
                points = MathFunc.GetTransformPoints(points, e.rotateX, e.rotateY, e.rotateZ);
                ptPos = MathFunc.GetTransformPostion(ptPos.X, ptPos.Y, ptPos.Z, e.rotateX, e.rotateY, e.rotateZ);
            }



            p.posX = ptPos.X; p.posZ = ptPos.Z; p.posY = ptPos.Y;
            string strTemp = "";
            strTemp = p.name + "-v";
            strTemp = GenParam.GetDwgFromCode(strTemp);
            if (strTemp != "" && System.IO.File.Exists(strTemp))
            {
                points = Maths.GetMaxMin(points);

                // The elevation places the drawing file at (posX, posZ), sized by the X and Z
                // span.
                CommOutput.AddFile(xe, strTemp, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), p.name + "-v", p.name, p.type, points[1].X - points[0].X, points[1].Z - points[0].Z, 0.0, "LV-2D", 1);
                return;
            }
            // A container becomes a block at (posX, posZ), matching the XZ projection used for the
            // children.
            if (p.parts.Count > 0 || p.ms.Count > 0)
            {
                xeTemp = CommOutput.AddBlock(xe, p.name,  p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                //如果有分隔件
                if (p.type == "functor")
                {
                    IEnumerable<PlaneComm.Part> doorboards = from d in p.parts where d.type == "swingDoorEntity" || d.type == "door_board" || d.type=="door_core" select d;
                    // In this view a functor with no door children returns after adding its empty
                    // block, so its other parts and models are not drawn.
                    if (doorboards.Count() > 0)
                    {
                        foreach (PlaneComm.Part d in doorboards)
                        {
                            CreateTatamiVer(xeTemp, d, strColor);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    foreach (PlaneComm.Part d in p.parts)
                    {
                        CreateTatamiVer(xeTemp, d, strColor);
                    }
                    foreach (PlaneComm.Model m in p.ms)
                    {
                        // Unlike the plan view, models here receive the inherited colour.
                        CreateModelVer(xeTemp, m,strColor);    
                    }
                }
            }
            else
            {


                //generate Lines
                if (p.bb != null && p.bb.section.Count > 0)
                {
                    // Section extrusion, mirroring and edge reset match the plan view step for
                    // step; only the projection plane differs.
                    List<Point3d> linesTemp = new List<Point3d>();
                    IList<Point2d> lines2dExtrude = p.bb.section.ToList();
                    if (p.bb.isMirror)
                    {
                        lines2dExtrude.Clear();
                        foreach (Point2d point2d in p.bb.section)
                        {
                            lines2dExtrude.Add(new Point2d(-point2d.X, point2d.Y));
                        }
                    }

                    if (p.bb.isVerticalDir)
                    {
                        foreach (Point2d point2d in lines2dExtrude)
                        {
                            linesTemp.Add(new Point3d(point2d.X, point2d.Y, 0.0));
                        }
                        lines2dExtrude = lines2dExtrude.Reverse().ToList();
                        foreach (Point2d point2d in lines2dExtrude)
                        {
                            linesTemp.Add(new Point3d(point2d.X, point2d.Y, p.height));
                        }
                        if (p.bb.isResetEdegs)
                        {
                            IList<Point2d> maxmin = MathFunc.GetPointsMinMax(lines2dExtrude);
                            double dOffSetX = -maxmin[0].X;
                            double dOffSetY = -maxmin[0].Y;
                            if (maxmin[0].X < 0)
                            {
                                foreach (Point3d point3d in linesTemp)
                                {
                                    point3d.X += dOffSetX;
                                }
                            }
                            if (maxmin[0].Y < 0)
                            {
                                foreach (Point3d point3d in linesTemp)
                                {
                                    point3d.Y += dOffSetY;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (p.bb.isMirror)
                        {

                            foreach (Point2d point2d in lines2dExtrude)
                            {
                                linesTemp.Add(new Point3d(0.0, point2d.X, point2d.Y));
                            }
                            lines2dExtrude = lines2dExtrude.Reverse().ToList();
                            foreach (Point2d point2d in lines2dExtrude)
                            {
                                linesTemp.Add(new Point3d(-p.width, point2d.X, point2d.Y));
                            }
                        }
                        else
                        {
                            foreach (Point2d point2d in lines2dExtrude)
                            {
                                linesTemp.Add(new Point3d(0.0, -point2d.X, point2d.Y));
                            }
                            lines2dExtrude = lines2dExtrude.Reverse().ToList();
                            foreach (Point2d point2d in lines2dExtrude)
                            {
                                linesTemp.Add(new Point3d(p.width, -point2d.X, point2d.Y));
                            }
                        }
                        {
                            List<Point2d> points2dExtrude = new List<Point2d>();
                            foreach (Point3d point3d in linesTemp)
                            {
                                points2dExtrude.Add(new Point2d(point3d.Y, point3d.Z));
                            }
                            if (p.bb.isResetEdegs)
                            {
                                IList<Point2d> maxmin = MathFunc.GetPointsMinMax(points2dExtrude);
                                double dOffSetX = -maxmin[0].X;
                                double dOffSetY = -maxmin[0].Y;
                                if (maxmin[0].X < 0)
                                {
                                    foreach (Point3d point3d in linesTemp)
                                    {
                                        point3d.Y += dOffSetX;
                                    }
                                }
                                if (maxmin[0].Y < 0)
                                {
                                    foreach (Point3d point3d in linesTemp)
                                    {
                                        point3d.Z += dOffSetY;
                                    }
                                }
                            }
                        }

                    }
                    points = MathFunc.GetTransformPoints(linesTemp, p.rotateX, p.rotateY, p.rotateZ);
                    for (PlaneComm.Entity p1 = p.parent; p1 != null; p1 = p1.parent)
                    {
                        points = MathFunc.GetTransformPoints(points.ToList(), p1.rotateX, p1.rotateY, p1.rotateZ);
                    }
                    // Projecting to XZ keeps height as the drawing's second axis; a start face
                    // seen edge-on from the front falls back to the bounding rectangle.
                    points = Maths.GetProjection(points, "xz");
                    if (Maths.IsPointsColine(points.ToList().Where(a => points.IndexOf(a) < points.Count / 2).ToList()))
                    {
                        points = Maths.GetRectangle(points);

                    }
                    else
                        points = points.ToList().Where(a => points.IndexOf(a) < (points.Count / 2)).ToList();
                    for (int i = 0; i < points.Count; i++)
                    {
                        points[i].Z = 0;
                    }
                }
                else if (p.fb != null && p.fb.pts.Count > 0)
                {
                    // The point outline is extruded along Z exactly as in the plan view, so after
                    // the XZ projection the start face lies at one height level.
                    IList<Point3d> points3dFB = PlaneComm.PointDef.CalcPoint3ds(p.fb.pts);
                    List<Point3d> linesTemp = new List<Point3d>();
                    foreach (Point3d point3d in points3dFB)
                    {
                        linesTemp.Add(new Point3d(point3d.X, point3d.Y, 0.0));
                    }
                    foreach (Point3d point3d in points3dFB.Reverse())
                    {
                        linesTemp.Add(new Point3d(point3d.X, point3d.Y, p.height));
                    }

                    points = MathFunc.GetTransformPoints(linesTemp, p.rotateX, p.rotateY, p.rotateZ);
                    for (PlaneComm.Entity p1 = p.parent; p1 != null; p1 = p1.parent)
                    {
                        points = MathFunc.GetTransformPoints(points.ToList(), p1.rotateX, p1.rotateY, p1.rotateZ);
                    }
                    points = Maths.GetProjection(points, "xz");
                    if (Maths.IsPointsColine(points.ToList().Where(a => points.IndexOf(a) < points.Count / 2).ToList()))
                    {
                        points = Maths.GetRectangle(points);
                        for (int i = 0; i < points.Count; i++)
                        {
                            points[i].Z = 0;
                        }
                    }
                    else
                    {
                        points = points.ToList().Where(a => points.IndexOf(a) < (points.Count / 2)).ToList();
                        for (int i = 0; i < points3dFB.Count; i++)
                        {
                            // As in the plan view, the kept outline takes its Z from the source
                            // points.
                            points[i].Z = points3dFB[i].Z;
                        }
                    }
                }
                else
                {
                    // With no section and no outline, the leaf becomes the rectangle around its
                    // rotated box as seen in XZ.
                    points = Maths.GetProjection(points, "xz");
                    points = Maths.GetRectangle(points);
                    for (int i = 0; i < points.Count; i++)
                    {
                        points[i].Z = 0;
                    }
                }
                // The block origin uses posZ as the drawing's second coordinate, matching the XZ
                // projection of the outline.
                xeTemp = CommOutput.AddBlock(xe, p.name,  p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                CommOutput.AddPolyline(xeTemp, CommOutput.ToPoint3dListStr(points), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0), p.name, p.type, strColor, "LV-2D",50);
            }
        }
        #endregion 
    }
}
