/*
 * Builds the vertical elevation drawing of a wardrobe tree into XML output by walking parts and
 * models recursively and emitting blocks, polylines, labels, linked drawing files and dimension
 * entries. CreatePartVer visits each child of a part. It rotates the child's box and base position
 * through every ancestor's rotation and writes the result back into the entity. It then either
 * inserts a matching drawing file or draws the child's outline in the X/Z plane, recursing into
 * sub-parts and handing models to CreateModelVer. The IsBelong helpers walk the parent chain to
 * choose the highlight colour, and frame and unit children also add entries to the dimension
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CommModel;
using Comm;
using System.IO;
using TorlaVel;
using PlaneComm;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        /// <summary>
        /// Emits one element per drawable child of part under xe, recursing into children that have
        /// their own parts or models. Child positions are overwritten with rotated coordinates, so
        /// running this twice on the same tree would apply the ancestor rotations again.
        /// </summary>
        private void CreatePartVer(XElement xe, Part part)
        {
            // Reused for every child; it holds the block that the latest drawn child, and its
            // recursion, is written into.
            XElement elemBlock = null;
            string compareColor = "";
            // Set when part is a functor that directly holds door_board or swingDoorEntity
            // children; in that case only those door children are drawn and all other children are
            // skipped.
            bool isHasDoor = false; //推拉门中 门板，偏移
            if (part.type == "functor")
            {
                var doors = part.parts.Where(p => p.type == "door_board" || p.type == "swingDoorEntity").ToList();
                if (doors.Count > 0)
                {
                    isHasDoor = true;
                }
            }
            foreach (var item in part.parts)
            {
                // Corner points of the child's width/depth/height box after its own rotation,
                // relative to its base position.
                IList<Point3d> pts = MathFunc.GetTransformPoint(item.width, item.depth, item.height, item.rotateX, item.rotateY, item.rotateZ); //旋转的东东            
                Point3d basePos = new Point3d(item.posX, item.posY, item.posZ);
                Entity parent;
                // Applies each ancestor's rotation from the nearest outward, so both the corners
                // and the base position end up in the outermost ancestor's orientation.
                for (parent = item.parent; parent != null; parent = parent.parent)
                {
                    pts = MathFunc.GetTransformPoints(pts, parent.rotateX, parent.rotateY, parent.rotateZ);
                    basePos = MathFunc.GetTransformPostion(basePos.X, basePos.Y, basePos.Z, parent.rotateX, parent.rotateY, parent.rotateZ);
                }
                // Writes the rotated base position back into the child; every later step and the
                // recursive calls read these updated values.
                item.posX = basePos.X;
                item.posZ = basePos.Z;
                item.posY = basePos.Y;

                //碰撞提醒
                compareColor = "";
                // Cyan when the child is a functor or sits anywhere below one; the door check
                // below may override it with red.
                if (IsBelongFunctor(item))
                {
                    compareColor = "0,255,255";
                }
                if (isHasDoor)
                {
                    if (item.type == "door_board" || item.type == "swingDoorEntity")
                    {
                        compareColor = "255,0,0";
                    }
                    else
                    {
                        // Inside a door-holding functor, non-door children are dropped entirely,
                        // including their sub-parts.
                        continue;
                    }
                }
                string dwgFile = "";
                // A child whose name with "-v" appended maps to an existing drawing file is
                // inserted as that file. Its size is the X and Z span of its rotated box, and
                // nothing else is drawn or recursed for it.
                dwgFile = item.name + "-v";
                dwgFile = GenParam.GetDwgFromCode(dwgFile);
                if (dwgFile != "" && File.Exists(dwgFile))
                {
                    pts = Maths.GetMaxMin(pts);
                    CommOutput.AddFile(xe, dwgFile, CommOutput.ToPoint3dStr(item.posX, item.posZ, 0.0), item.name + "-v", item.name, item.type, pts[1].X - pts[0].X, pts[1].Z - pts[0].Z, 0.0, "LV-2D", 1, 0.0, 0.0, 0.0);
                    continue;
                }
                else
                {
                    // Children of garnish or knob parents are never drawn in elevation.
                    if (item.parent != null && (item.parent.type == "garnish" || item.parent.type == "knob"))
                    {
                        continue;
                    }
                    // Parts whose names contain the back-panel words are skipped unless they are
                    // of type unit.
                    if (item.name.Contains("背板") || item.name.Contains("背拉条"))
                    {
                        if (item.type != "unit")
                        {
                            continue;
                        }
                    }
                    // Door entities placed directly in a frame or unit are skipped here.
                    if (item.type == "slidingDoorEntity" || item.type == "swingDoorEntity")
                    {
                        if(item.parent != null && (item.parent.type == "frame" || item.parent.type == "unit"))
                        {
                            continue;
                        }
                    }
                    // Labels functor children whose names contain none of the listed board or rail
                    // words, but only when the current part is not itself a functor.
                    if (item.type == "functor" && (!item.name.Contains("层板") && !item.name.Contains("衣杆") && !item.name.Contains("衣通")
                         && !item.name.Contains("左转角板") && !item.name.Contains("倒角") && !item.name.Contains("立板")
                         && !item.name.Contains("中竖板") && !item.name.Contains("隔板")) && part.type != "functor")
                    {
                        // Tall children get the label at their centre. For items 60 high or less,
                        // the text (height 40) goes 40 below the bottom edge, horizontally
                        // centred.
                        if(item.height > 60)
                        {
                            CommOutput.AddTextC(xe, item.name, "", "三维家文字", 40, 0.0, CommOutput.ToPoint3dStr(item.posX + item.width / 2, item.posZ + item.height / 2, 0.0), "", "", "", "LV-2D");
                        }
                        else
                        {
                            CommOutput.AddTextC(xe, item.name, "", "三维家文字", 40, 0.0, CommOutput.ToPoint3dStr(item.posX + item.width / 2, item.posZ - 40, 0.0), "", "", "", "LV-2D");
                        }
                    }

                    // Frames and units feed the dimension lists, get their own block, and then
                    // recurse.
                    if (item.type == "frame" || item.type == "unit")
                    {
                        // Builds an offset copy for dimensioning, leaving the item's own position
                        // unchanged.
                        Entity pp = item.parent;
                        Part copyItem = item.Clone();
                        bool included = false;
                        while (pp != null)
                        {
                            // An ancestor's offset is added only when the previously visited,
                            // closer ancestor was not a frame or unit with a non-root parent. The
                            // nearest parent is always added, because included starts false.
                            // Example: for parent A (a frame under non-root B), A's offset is
                            // added and B's is skipped.
                            if (!included)
                            {
                                copyItem.posX = pp.posX + copyItem.posX;
                                copyItem.posY = pp.posY + copyItem.posY;
                                copyItem.posZ = pp.posZ + copyItem.posZ;
                            }
                            included = (pp.type == "frame" || pp.type == "unit") && pp.parent != null && pp.parent.type != "root";
                            pp = pp.parent;
                        }
                        // Reduces the rotated corners to a min/max pair; pts[0] is the minimum and
                        // pts[1] the maximum.
                        pts = Maths.GetMaxMin(pts);
                        //右侧底部尺寸--单位的尺寸
                        if (item.type == "unit" && !item.name.Contains("底座"))
                        {
                            // Units not named as a base get their own dimensions; frames and base
                            // units fall through to the generic left, top and bottom dimensions.
                            AddUnitVerDim(item);
                        }
                        else
                        {
                            Point3d ptStart = new Point3d(0.0, copyItem.posZ + pts[0].Z, 0.0);
                            Point3d ptEnd = new Point3d(0.0, copyItem.posZ + pts[1].Z, 0.0);
                            DimLevelDef dim = new DimLevelDef(ptStart, ptEnd, pts[1].Z - pts[0].Z, 0, false);
                            // Extents within 0.1 of 18 are not dimensioned. A 17.95-high piece
                            // gets no left dimension, while a 600-high piece does.
                            if (Math.Abs(pts[1].Z - pts[0].Z - 18) > 0.1)
                            {
                                dim.AddListEx(dims_Left);
                            }
                            ptStart = new Point3d(copyItem.posX + pts[0].X, 0.0, 0.0);
                            ptEnd = new Point3d(copyItem.posX + pts[1].X, 0.0, 0.0);
                            dim = new DimLevelDef(ptStart, ptEnd, pts[1].X - pts[0].X, 0, true);
                            // Horizontal dimensions go to the top list when the copy's bottom lies
                            // above topHeight, otherwise to the bottom list.
                            if (copyItem.posZ > topHeight)
                            {
                                if (Math.Abs(pts[1].X - pts[0].X - 18) > 0.1)
                                {
                                    dim.AddListEx(dims_Top);
                                }
                            }
                            else
                            {
                                if (Math.Abs(pts[1].X - pts[0].X - 18) > 0.1)
                                {
                                    dim.AddListEx(dims_Bottom);
                                }
                            }
                        }

                        // Below a non-root part, the child's offset is combined with its parent's,
                        // and the block is attached one level up in xe.Parent. This keeps the
                        // accumulated position consistent with that outer block.
                        if (part != null && part.type != "root")
                        {
                            item.posX = item.parent.posX + item.posX;
                            item.posY = item.parent.posY + item.posY;
                            item.posZ = item.parent.posZ + item.posZ;
                            elemBlock = CommOutput.AddBlock(xe.Parent, item.name, item.type, 0, CommOutput.ToPoint3dStr(item.posX, item.posZ, 0.0), "LV-2D");
                        }
                        else
                        {
                            elemBlock = CommOutput.AddBlock(xe, item.name, item.type, 0, CommOutput.ToPoint3dStr(item.posX, item.posZ, 0.0), "LV-2D");
                        }
                        // A unit additionally gets a nested block holding the closed rectangle of
                        // its X/Z extent.
                        if (item.type == "unit")
                        {
                            XElement elem = CommOutput.AddBlock(elemBlock, item.name, item.type, 0, "", "LV-2D");
                            IList<Point2d> ptS = new List<Point2d>();
                            ptS.Add(new Point2d(pts[0].X, pts[0].Z));
                            ptS.Add(new Point2d(pts[1].X, pts[0].Z));
                            ptS.Add(new Point2d(pts[1].X, pts[1].Z));
                            ptS.Add(new Point2d(pts[0].X, pts[1].Z));
                            CommOutput.AddPolyline(elem, CommOutput.ToPoint2dListStr(ptS), true, false, "", 0,
                                 CommOutput.ToPoint3dStr(0, 0, 0),
                                 item.name, item.type, compareColor, "LV-2D", 50);
                        }

                        // Sub-parts and models are drawn inside the block just created, so their
                        // positions are relative to it.
                        if (item.parts.Count > 0)
                        {
                            CreatePartVer(elemBlock, item);
                        }
                        if (item.ms.Count > 0)
                        {
                            foreach (var model in item.ms)
                            {
                                CreateModelVer(elemBlock, model);
                            }
                        }
                    }   
                    else
                    {
                        // A non-frame container is drawn only through its children; it gets a
                        // block and recursion and no outline of its own.
                        if (item.parts.Count > 0 || item.ms.Count > 0)
                        {
                            elemBlock = CommOutput.AddBlock(xe, item.name, item.type, 0, CommOutput.ToPoint3dStr(item.posX, item.posZ, 0.0), "LV-2D");
                            if (item.parts.Count > 0)
                            {
                                CreatePartVer(elemBlock, item);
                            }
                            if (item.ms.Count > 0)
                            {
                                foreach (var model in item.ms)
                                {
                                    CreateModelVer(elemBlock, model);
                                }
                            }
                            continue;
                        }
                        // Boards that belong to a door are highlighted red, overriding the functor
                        // cyan.
                        if (item.type == "cabinet_board" || item.type == "door_board")
                        {
                            if (IsBelongDoor(item))
                            {
                                compareColor = "255,0,0";
                            }
                        }
                        // With a cross-section profile, the outline is built by sweeping the 2D
                        // section into a 3D prism, rotating it, projecting it onto X/Z, and then
                        // keeping either one face or the bounding rectangle.
                        if (item.bb != null && item.bb.section.Count > 0) //剖面 立挡: 1、翻转 2、镜像 对称部件3（旋转90度），X轴图片，逻辑复杂;减,加
                        {
                            List<Point3d> ptsList = new List<Point3d>();
                            IList<Point2d> section = item.bb.section.ToList();
                            // A mirrored section has every X negated before it is swept.
                            if (item.bb.isMirror)
                            {
                                section.Clear();
                                foreach (var p in item.bb.section)
                                {
                                    section.Add(new Point2d(-p.X, p.Y));
                                }
                            }
                            // For a vertical profile, the section lies in X/Y and is copied at Z =
                            // 0 and again, in reverse order, at Z = height. The first half of the
                            // points is therefore the bottom face.
                            if (item.bb.isVerticalDir)  //竖而的剖面， X变Z ，Y 不变
                            {
                                foreach (var p in section)
                                {
                                    ptsList.Add(new Point3d(p.X, p.Y, 0.0));
                                }
                                section = section.Reverse().ToList();
                                foreach (var p in section)
                                {
                                    ptsList.Add(new Point3d(p.X, p.Y, item.height));
                                }
                                // Shifts the prism so that no coordinate of the section is
                                // negative. With a section minimum X of -5, every point moves by
                                // +5 in X; a non-negative minimum leaves that axis unchanged.
                                if (item.bb.isResetEdegs)   //处理边界为负值的情况
                                {
                                    IList<Point2d> pmmMax = MathFunc.GetPointsMinMax(section);
                                    double dx = -pmmMax[0].X;
                                    double dy = -pmmMax[0].Y;
                                    if (pmmMax[0].X < 0.0)
                                    {
                                        foreach (var pt in ptsList)
                                        {
                                            pt.X += dx;
                                        }
                                    }
                                    if (pmmMax[0].Y < 0.0)
                                    {
                                        foreach (var pt in ptsList)
                                        {
                                            pt.Y += dy;
                                        }
                                    }
                                }
                            }
                            else  //X变Y
                            {
                                List<Point2d> ptProject;
                                if (item.bb.isMirror) //这可能是镜像之后这么决定
                                {
                                    foreach (var p in section)
                                    {
                                        ptsList.Add(new Point3d(0.0, p.X, p.Y));
                                    }
                                    section = section.Reverse().ToList();
                                    foreach (var p in section)
                                    {
                                        ptsList.Add(new Point3d(-item.width, p.X, p.Y));
                                    }
                                }
                                else
                                {                                 
                                    foreach (var p in section)
                                    {
                                        ptsList.Add(new Point3d(0.0, -p.X, p.Y));
                                    }
                                    section = section.Reverse().ToList();
                                    foreach (var p in section)
                                    {
                                        ptsList.Add(new Point3d(item.width, -p.X, p.Y));
                                    }
                                }
                                // Takes the minimum over the Y/Z coordinates that are actually
                                // used, so the shift below applies to Y and Z rather than X.
                                ptProject = new List<Point2d>();
                                foreach (var p in ptsList)
                                {
                                    ptProject.Add(new Point2d(p.Y, p.Z));
                                } 
                                if (item.bb.isResetEdegs)   //处理边界为负值的情况
                                {
                                    IList<Point2d> pmmMax = MathFunc.GetPointsMinMax(ptProject);
                                    double dx = -pmmMax[0].X;
                                    double dy = -pmmMax[0].Y;
                                    if (pmmMax[0].X < 0.0)
                                    {
                                        foreach (var pt in ptsList)
                                        {
                                            // Point3d is changed through the foreach variable, so
                                            // these edits reach the points stored in ptsList.
                                            pt.Y += dx;
                                        }
                                    }
                                    if (pmmMax[0].Y < 0.0)
                                    {
                                        foreach (var pt in ptsList)
                                        {
                                            pt.Z += dy;
                                        }
                                    }
                                }
                            }
                            // The prism gets the same own-then-ancestor rotations as the box
                            // corners above.
                            pts = MathFunc.GetTransformPoints(ptsList, item.rotateX, item.rotateY, item.rotateZ);
                            for (parent = item.parent; parent != null; parent = parent.parent)
                            {
                                pts = MathFunc.GetTransformPoints(pts.ToList(), parent.rotateX, parent.rotateY,
                                 parent.rotateZ);
                            }
                            pts = Maths.GetProjection(pts, "xz");
                            // If the first face projects onto a line (seen edge-on), the whole
                            // prism's bounding rectangle is used; otherwise that first face is the
                            // outline.
                            if (Maths.IsPointsColine(pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList()))
                            {
                                pts = Maths.GetRectangle(pts);
                            }
                            else
                            {
                                pts = pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList();
                            }
                            for (int i = 0; i < pts.Count; i++)
                            {
                                // The output outline is flat, so every Z is cleared after
                                // projection.
                                pts[i].Z = 0.0;
                            }
                        }
                        else if (item.fb != null && item.fb.pts.Count > 0) //脚边
                        {
                            // For foot edges, the foot points are swept from Z = 0 to the item
                            // height, then rotated and projected like a section.
                            var pts1 = PointDef.CalcPoint3ds(item.fb.pts);
                            List<Point3d> ptsList = new List<Point3d>();
                            foreach(var p in pts1)
                            {
                                ptsList.Add(new Point3d(p.X, p.Y, 0.0));
                            }
                            foreach (var p in pts1.Reverse())
                            {
                                ptsList.Add(new Point3d(p.X, p.Y, item.height));
                            }
                            pts = MathFunc.GetTransformPoints(ptsList, item.rotateX, item.rotateY, item.rotateZ);
                            for (parent = item.parent; parent != null; parent = parent.parent)
                            {
                                pts = MathFunc.GetTransformPoints(pts.ToList(), parent.rotateX, parent.rotateY, parent.rotateZ);
                            }
                            pts = Maths.GetProjection(pts, "xz");
                            if (Maths.IsPointsColine(pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList()))
                            {
                                pts = Maths.GetRectangle(pts);
                                for (int i = 0; i < pts.Count; i++)
                                {
                                    pts[i].Z = 0.0;
                                }
                            }
                            else
                            {
                                pts = pts.Where(a => pts.IndexOf(a) < pts.Count / 2).ToList();
                                // In the non-collinear case, each projected outline point takes
                                // the Z of the matching source foot point instead of zero.
                                for (int i = 0; i < pts1.Count; i++)
                                {
                                    pts[i].Z = pts1[i].Z;
                                }
                            }
                        }
                        else
                        {                      
                            // Default outline: the bounding rectangle of the rotated box projected
                            // onto X/Z.
                            pts = Maths.GetProjection(pts, "xz");  //竖投影索引图               
                            pts = Maths.GetRectangle(pts);
                            for (int i = 0; i < pts.Count; i++)
                            {
                                pts[i].Z = 0.0;
                            }
                        }
                        // The leaf block is placed at the child's position, and its polyline is
                        // drawn relative to that position in the chosen colour.
                        elemBlock = CommOutput.AddBlock(xe, item.name, item.type, 0, CommOutput.ToPoint3dStr(item.posX, item.posZ, 0.0), "LV-2D");
                        CommOutput.AddPolyline(elemBlock, CommOutput.ToPoint3dListStr(pts), true, false, "", 0,
                             CommOutput.ToPoint3dStr(0, 0, 0),
                             item.name, item.type, compareColor, "LV-2D", 50);
                    }
                }
            }
        }
        /// <summary>
        /// Returns true when p or any of its ancestors has type functor.
        /// </summary>
        private bool IsBelongFunctor(Entity p)
        {
            bool ret = false;
            if(p.type == "functor")
            {
                ret = true;
            }
            else
            {
                var parent = p.parent;
                while(parent != null)
                {
                    if(parent.type == "functor")
                    {
                        ret = true;
                        break;
                    }
                    parent = parent.parent;
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns true when e or an ancestor is a sliding or swing door type. Inside a functor, it
        /// also returns true when e or an ancestor is a door_board or door_core.
        /// </summary>
        private bool IsBelongDoor(Entity e)
        {
            bool ret = false;
            if (e.type == "slidingDoor" || e.type == "slidingDoorLeafEntity" || e.type == "slidingDoorEntity" || e.type == "swingDoorLeafEntity" || e.type == "swingDoorEntity")
            {
                ret = true;
            }
            else
            {
                var parent = e.parent;
                while (parent != null)
                {
                    if (parent.type == "slidingDoor" || parent.type == "slidingDoorLeafEntity" || parent.type == "slidingDoorEntity" || parent.type == "swingDoorLeafEntity" || parent.type == "swingDoorEntity")
                    {
                        ret = true;
                        break;
                    }
                    parent = parent.parent;
                }
                if(IsBelongFunctor(e))
                {
                    if(e.type == "door_board" || e.type == "door_core")
                    {
                        ret = true;
                    }
                    else
                    {
                        parent = e.parent;
                        while (parent != null)
                        {
                            if (parent.type == "door_board" || parent.type == "door_core")
                            {
                                ret = true;
                                break;
                            }
                            parent = parent.parent;
                        }
                    }
                }

            }
            return ret;
        }
        /// <summary>
        /// Fills the axis-aligned bounds of e by adding the min/max corners of its rotated box to
        /// its position. Only e's own rotation is used, not the rotations of its ancestors.
        /// </summary>
        private void CalcEntity( Entity e)
        {
            //计算实体 上下文关系
            IList<Point3d> pts = MathFunc.GetMinMaxByWDH(e.width, e.depth, e.height, e.rotateX, e.rotateY, e.rotateZ);
            e.minx = e.posX + pts[0].X;
            e.maxx = e.posX + pts[1].X;
            e.miny = e.posY + pts[0].Y;
            e.maxy = e.posY + pts[1].Y;
            e.minz = e.posZ + pts[0].Z;
            e.maxz = e.posZ + pts[1].Z;
        }
        /// <summary>
        /// Returns true when e or any ancestor has type frame.
        /// </summary>
        private bool IsBelongFrame(Entity e)
        {
            bool ret = false;
            if(e.type == "frame")
            {
                ret = true;
                return ret;
            }
            else
            {
                var parent = e.parent;
                while(parent != null)
                {
                    if(parent.type == "frame")
                    {
                        ret = true;
                        return ret;
                    }
                    parent = parent.parent;
                }
            }
            return ret;
        }
        /// <summary>
        /// True when e belongs to a frame, or when its nearest root ancestor directly holds a frame
        /// child. It is false when no root ancestor exists.
        /// </summary>
        private bool IsVerHasFrame(Entity e)
        {
            bool ret = false;
            if(IsBelongFrame(e))
            {
                ret = true;
                return ret;
            }
            var parent = e.parent;
            while(parent != null && parent.type != "root")
            {
                parent = parent.parent;
            }
            if(parent == null)
            {
                return ret;
            }
            if(parent.type == "root")
            {
                // The root ancestor is read as a Part in order to list its direct children.
                var part = (Part)parent;
                foreach(var p in part.parts)
                {
                    if(p.type == "frame")
                    {
                        ret = true;
                        return ret;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Draws one model either as its linked drawing file or as the rectangle of its rotated
        /// box, using the same ancestor rotation as parts.
        /// </summary>
        private void CreateModelVer(XElement xe, Model m)
        {
            string compareColor = "";
            if (m.parent != null)
            {
                if (m.parent.type == "garnish" || m.parent.type == "knob") //线条&拉手不出
                {
                    return;
                }
            }
            // The colour checks run in sequence and later ones win. A model directly under a
            // functor ends cyan even if it also lies inside a door, and a model directly under a
            // sliding door ends red.
            if (IsBelongFunctor(m))
            {
                compareColor = "0,255,255";
            }
            if (IsBelongDoor(m))
            {
                compareColor = "255,0,0";
            }
            if(m.type == "functor" || (m.parent != null && m.parent.type == "functor"))
            {
                compareColor = "0,255,255";
            }
            //推拉门里的东东也要碰撞
            if (m.parent != null && m.parent.type == "slidingDoor")
            {
                compareColor = "255,0,0";
            }
            IList<Point3d> pts = MathFunc.GetTransformPoint(m.width, m.depth, m.height, m.rotateX, m.rotateY, m.rotateZ); //旋转的东东
            Point3d basePos = new Point3d(m.posX, m.posY, m.posZ);
            Entity parent;
            for (parent = m.parent; parent != null; parent = parent.parent)
            {
                pts = MathFunc.GetTransformPoints(pts, parent.rotateX, parent.rotateY, parent.rotateZ);
                basePos = MathFunc.GetTransformPostion(basePos.X, basePos.Y, basePos.Z, parent.rotateX, parent.rotateY, parent.rotateZ);
            }
            // Overwrites the model position with the rotated base, as CreatePartVer does for
            // parts.
            m.posX = basePos.X;
            m.posY = basePos.Y;
            m.posZ = basePos.Z;
            bool hasShape = false;
            string dwgFile = m.name + "-v";
            dwgFile = GenParam.GetDwgFromCode(dwgFile);
            if (dwgFile != "" && File.Exists(dwgFile))
            {
                hasShape = true;
            }
            if (hasShape)
            {
                pts = Maths.GetMaxMin(pts);
                // Inserted files take the X/Z span of the rotated box as their size and carry a
                // fixed model type text instead of m.type.
                CommOutput.AddFile(xe, dwgFile, CommOutput.ToPoint3dStr(m.posX, m.posZ, 0.0), m.name + "-v", m.name, "模型", pts[1].X - pts[0].X, pts[1].Z - pts[0].Z, 0.0, "LV-2D", 1, 0.0, 0.0, 0.0);
                return;
            }
            else
            {
                // Without a file, the model is drawn as the closed rectangle of its X/Z extent
                // inside a block placed at its position.
                pts = Maths.GetMaxMin(pts);
                IList<Point2d> ptS = new List<Point2d>();
                ptS.Clear();
                ptS.Add(new Point2d(pts[0].X, pts[0].Z));
                ptS.Add(new Point2d(pts[1].X, pts[0].Z));
                ptS.Add(new Point2d(pts[1].X, pts[1].Z));
                ptS.Add(new Point2d(pts[0].X, pts[1].Z));
                XElement elemBlock = CommOutput.AddBlock(xe, m.name, m.type, 0, CommOutput.ToPoint3dStr(m.posX, m.posZ, 0.0), "LV-2D");
                CommOutput.AddPolyline(elemBlock, CommOutput.ToPoint2dListStr(ptS), true, false, "", 0,
                     CommOutput.ToPoint3dStr(0, 0, 0),
                m.name,
                m.type, compareColor, "LV-2D", 50);
            }
        }
    }
}
