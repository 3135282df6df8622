/*
 * Writes an elevation drawing of a part tree into an XML element, with everything on layer
 * "LV-2D". Each part becomes one of three things: an inserted drawing file, a block holding its
 * children, or a block holding a closed outline projected onto the X–Z plane. CreateCabinetVer
 * calls itself for each child part and hands each entry of p.ms to CreateModelVer. A colour chosen
 * at a functor or door travels down to its descendants through strColor. Each drawn part's posX,
 * posY and posZ are overwritten with the rotated position, so the call changes the part objects it
 * visits.
 */
using System.Collections.Generic;
using System.Linq;


namespace SystemCabinet2
{
    public partial class ParseS2V2 : PlaneComm.ParseCAD
    {
        /// <summary>
        /// Recursive; p.name, p.parts and p.ms must be non-null because they are read without
        /// checks. A part drops out entirely at the door check, the "背拉条" check or the "背板" width
        /// check below.
        /// </summary>
        private void CreateCabinetVer(System.Xml.Linq.XElement xe, PlaneComm.Part p, string strColor = "")
        {
            // Door entities are drawn only when IsBelongFunctor accepts them.
            if (p.type == "swingDoorEntity" || p.type == "slidingDoorEntity")
            {
                if (!IsBelongFunctor(p))
                    return;
            }
            if (p.name.Contains("背拉条") && p.type != "unit") return;
            // An empty name takes the type, so block names and labels are not blank.
            if (p.name == "") p.name = p.type;
            // These assignments override the inherited colour, and the recursion passes the new
            // value to every descendant.
            if (p.type == "functor") strColor = "0,255,255";
            if (p.type == "door_board" || p.type == "door_core")
                strColor = "255,0,0";
            // Labels go only on functors whose name has none of these words and whose parent
            // exists and is not a functor. The label uses posX/posZ before they are rewritten
            // below. Parts taller than 60 get the text at their centre. Shorter parts get it 40
            // below the bottom; for example, posX 100, width 600 and posZ 0 put the text at (400,
            // -40).
            if (p.type == "functor" && !p.name.Contains("层板") && !p.name.Contains("衣杆") && !p.name.Contains("衣通")
                && !p.name.Contains("左转角板") && !p.name.Contains("倒角") && !p.name.Contains("立板")
                && !p.name.Contains("中竖板") && !p.name.Contains("隔板") && p.parent != null && p.parent.type != "functor")
            {
                if (p.height > 60)
                {
                    TorlaVel.CommOutput.AddTextC(xe, p.name, "", "三维家文字",
                               40, 0,
                                TorlaVel.CommOutput.ToPoint3dStr(p.posX + p.width / 2, p.posZ + p.height / 2, 0), "", "", "", Layer: "LV-2D");
                }
                else
                {
                    TorlaVel.CommOutput.AddTextC(xe, p.name, "", "三维家文字",
                                40, 0,
                                 TorlaVel.CommOutput.ToPoint3dStr(p.posX + p.width / 2, p.posZ - 40, 0), "", "", "", Layer: "LV-2D");
                }
            }

            // Box corners of the part after its own rotation.
            var pts = TorlaVel.MathFunc.GetTransformPoint(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
            var t = new CommModel.Point3d(p.posX, p.posY, p.posZ);
            // 获取世界坐标
            for (var pp = p.parent; pp != null; pp = pp.parent)
            {
                // Applies ancestor rotations from the nearest parent outward to the root. Only
                // rotations are applied here; parent positions are not added.
                pts = TorlaVel.MathFunc.GetTransformPoints(pts, pp.rotateX, pp.rotateY, pp.rotateZ);
                t = TorlaVel.MathFunc.GetTransformPostion(t.X, t.Y, t.Z, pp.rotateX, pp.rotateY, pp.rotateZ);
            }
            // The stored position is replaced, so the insertion points below (X and Z) use the
            // rotated values.
            p.posX = t.X;
            p.posZ = t.Z;
            p.posY = t.Y;

            // After GetMaxMin, a back panel whose pts[1].X - pts[0].X exceeds 25 ends the call and
            // is not drawn.
            if (p.name.Contains("背板") && p.type != "unit")
            {
                pts = Comm.Maths.GetMaxMin(pts);
                if (pts[1].X - pts[0].X > 25)
                    return;
            }
            string dwg = "";
            // The lookup key is the name plus "-v". When it yields an existing file, that drawing
            // is inserted, sized to the box extents, and no children are drawn.
            dwg = p.name + "-v";
            dwg = Comm.GenParam.GetDwgFromCode(dwg);
            if (dwg != "" && System.IO.File.Exists(dwg))
            {
                pts = Comm.Maths.GetMaxMin(pts);

                TorlaVel.CommOutput.AddFile(xe, dwg, TorlaVel.CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), p.name + "-v", p.name, p.type, pts[1].X - pts[0].X, pts[1].Z - pts[0].Z, 0, Layer: "LV-2D"
                    , Index: 1, RotateX: 0, RotateY: 0, RotateZ: 0);
                return;
            }
            // A part with children becomes a block at (posX, posZ), and its children are drawn
            // inside it.
            if (p.parts.Count > 0 || p.ms.Count > 0)
            {
                var xe2 = TorlaVel.CommOutput.AddBlock(xe, p.name, p.type, 0, TorlaVel.CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), Layer: "LV-2D");
                if (p.type == "functor")
                {
                    // The query is lazy: Count() and foreach each run the filter. When a functor
                    // has any door-type child, only those children are drawn; its other parts and
                    // its models are skipped.
                    var parts = p.parts.Where(d => d.type == "swingDoorEntity" || d.type == "slidingDoorEntity" || d.type == "door_board" || d.type == "door_core");   // 把门放在家具前面
                    if (parts.Count() > 0)
                    {
                        foreach (var p2 in parts)
                            CreateCabinetVer(xe2, p2, strColor);
                    }
                    else
                    {
                        foreach (var p2 in p.parts)
                            CreateCabinetVer(xe2, p2, strColor);
                        foreach (var m in p.ms)
                        {
                            CreateModelVer(xe2, m, strColor);
                        }
                    }
                }
                else
                {
                    foreach (var p2 in p.parts)
                        CreateCabinetVer(xe2, p2, strColor);
                    foreach (var m in p.ms)
                    {
                        CreateModelVer(xe2, m, strColor);
                    }
                }
            }
            else
            {
                // A leaf with a section profile is drawn by extruding that profile.
                if (p.bb != null && p.bb.section.Count > 0)
                {
                    var lss = new List<CommModel.Point3d>();
                    IList<CommModel.Point2d> section = p.bb.section.ToList();
                    // Mirroring negates every profile X.
                    if (p.bb.isMirror)
                    {
                        section.Clear();
                        foreach (var s in p.bb.section)
                            section.Add(new CommModel.Point2d(-s.X, s.Y));
                    }
                    // The profile is placed at Z=0, then again in reverse order at Z=height,
                    // giving 2n points. The first n points are one complete profile copy.
                    if (p.bb.isVerticalDir)
                    {
                        foreach (var s in section)
                            lss.Add(new CommModel.Point3d(s.X, s.Y, 0));
                        section = section.Reverse().ToList();
                        foreach (var s in section)
                            lss.Add(new CommModel.Point3d(s.X, s.Y, p.height));
                        // This shifts the profile so that a negative minimum X or Y becomes 0. For
                        // example, a minimum X of -18 adds 18 to every X. The reversed list has
                        // the same minimum.
                        if (p.bb.isResetEdegs)
                        {
                            var pmd = TorlaVel.MathFunc.GetPointsMinMax(section);
                            var vv = -pmd[0].X;
                            var vv1 = -pmd[0].Y;
                            if (pmd[0].X < 0)
                                foreach (var vv2 in lss)
                                    vv2.X += vv;
                            if (pmd[0].Y < 0)
                                foreach (var vv2 in lss)
                                    vv2.Y += vv1;
                        }
                    }
                    else
                    {
                        // For horizontal profiles, the copies lie in the Y–Z plane at X=0 and at
                        // X=-width when mirrored, or X=+width otherwise.
                        if (p.bb.isMirror)
                        {
                            foreach (var s in section)
                                lss.Add(new CommModel.Point3d(0, s.X, s.Y));
                            section = section.Reverse().ToList();
                            foreach (var s in section)
                                lss.Add(new CommModel.Point3d(-p.width, s.X, s.Y));
                        }
                        else
                        {
                            foreach (var s in section)
                                lss.Add(new CommModel.Point3d(0, -s.X, s.Y));
                            section = section.Reverse().ToList();
                            foreach (var s in section)
                                lss.Add(new CommModel.Point3d(p.width, -s.X, s.Y));
                        }
                        {
                            // Collects (Y, Z) pairs only to find the minimums for the edge reset.
                            var vvs = new List<CommModel.Point2d>();
                            foreach (var ps in lss)
                                vvs.Add(new CommModel.Point2d(ps.Y, ps.Z));
                            if (p.bb.isResetEdegs)
                            {
                                var pmd = TorlaVel.MathFunc.GetPointsMinMax(vvs);
                                var vv = -pmd[0].X;
                                var vv1 = -pmd[0].Y;
                                if (pmd[0].X < 0)
                                    foreach (var vv2 in lss)
                                        vv2.Y += vv;
                                if (pmd[0].Y < 0)
                                    foreach (var vv2 in lss)
                                        vv2.Z += vv1;
                            }
                        }
                    }

                    // Applies the same rotation chain as the box corners: first the part's own
                    // rotation, then each ancestor's.
                    pts = TorlaVel.MathFunc.GetTransformPoints(lss, p.rotateX, p.rotateY, p.rotateZ);
                    for (var pp = p.parent; pp != null; pp = pp.parent)
                    {
                        pts = TorlaVel.MathFunc.GetTransformPoints(pts.ToList(), pp.rotateX, pp.rotateY, pp.rotateZ);
                    }
                    // Only the first half, one profile copy, is tested. If it projects to a line
                    // (the profile is seen edge-on), the outline is the rectangle around all the
                    // points. Otherwise the first copy itself is the outline; for example, 8
                    // points keep the first 4.
                    pts = Comm.Maths.GetProjection(pts, "xz");
                    if (Comm.Maths.IsPointsColine(pts.Where(a=>pts.IndexOf(a)< pts.Count / 2).ToList()))
                    {
                        pts = Comm.Maths.GetRectangle(pts);
                    }
                    else
                    {
                        pts = pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList();
                    }
                    // Z is cleared because the polyline is drawn flat inside the block.
                    for (int i = 0; i < pts.Count; i++)
                        pts[i].Z = 0;
                }
                else if (p.fb != null && p.fb.pts.Count > 0)
                {
                    // A polygon from p.fb is extruded as a bottom ring at Z=0 and a reversed top
                    // ring at Z=height.
                    var pts1 = PlaneComm.PointDef.CalcPoint3ds(p.fb.pts);
                    var pts2 = new List<CommModel.Point3d>();
                    foreach (var p1 in pts1)
                    {
                        pts2.Add(new CommModel.Point3d(p1.X, p1.Y, 0));
                    }
                    foreach (var p1 in pts1.Reverse())
                    {
                        pts2.Add(new CommModel.Point3d(p1.X, p1.Y, p.height));
                    }
                    pts = TorlaVel.MathFunc.GetTransformPoints(pts2, p.rotateX, p.rotateY, p.rotateZ);
                    for (var pp = p.parent; pp != null; pp = pp.parent)
                    {
                        pts = TorlaVel.MathFunc.GetTransformPoints(pts.ToList(), pp.rotateX, pp.rotateY, pp.rotateZ);
                    }
                    pts = Comm.Maths.GetProjection(pts, "xz");
                    if (Comm.Maths.IsPointsColine(pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList()))
                    {
                        // An edge-on polygon falls back to the bounding rectangle with Z cleared,
                        // as in the profile case.
                        pts = Comm.Maths.GetRectangle(pts);
                        for (int i = 0; i < pts.Count; i++)
                            pts[i].Z = 0;
                    }
                    else
                    {
                        // The first half, the bottom ring, becomes the outline. Its Z is copied
                        // from pts1 by index, not cleared.
                        pts = pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList();
                        for (int i = 0; i < pts1.Count; i++)
                            pts[i].Z = pts1[i].Z;
                    }

                }
                else
                {
                    // With no profile or polygon, the outline is the rectangle around the
                    // projected box corners.
                    pts = Comm.Maths.GetProjection(pts, "xz");
                    pts = Comm.Maths.GetRectangle(pts);
                    for (int i = 0; i < pts.Count; i++)
                        pts[i].Z = 0;
                }
                // The leaf block holds one closed polyline in strColor; its insertion point is the
                // rotated position.
                var xe2 = TorlaVel.CommOutput.AddBlock(xe, p.name, p.type, 0, TorlaVel.CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), Layer: "LV-2D");
                TorlaVel.CommOutput.AddPolyline(xe2, TorlaVel.CommOutput.ToPoint3dListStr(pts),
                            true, false, "", 0, TorlaVel.CommOutput.ToPoint3dStr(0, 0, 0), p.name, p.type, strColor, "LV-2D");
            }
        }

    }
}
