/*
 * Draws a two-dimensional front view of a sliding-door assembly by walking a part tree and writing
 * blocks, rectangles and file references into an XML output element on the "LV-2D" layer.
 * CreateSlidingDoorVer adds the parent's rotation into each child, measures the child's rotated
 * bounding box, and projects it onto the X–Z plane, so X is horizontal and Z is vertical in the
 * drawing. A child with a matching drawing file is inserted as that file. Otherwise it is outlined
 * as a closed polyline, and profile materials set the thickness of mullions and transoms. Children
 * with their own parts recurse into a nested block, and models are passed to CreateModelVer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TorlaVel;
using CommModel;
using System.IO;
using PlaneComm;

namespace Wardrobe2V2
{
    public partial class ParseW2V2 : ParseCAD
    {
        //读取滑门的每一片
        private void CreateSlidingDoorVer(XElement xe, Part part)
        {
            // el2 holds the block most recently created at this level; nested parts and outline
            // polylines are written into it.
            XElement el2 = null;
            // strColor is set per call and is not reset between children. Once a slidingDoor child
            // or a matching door leaf sets it to red, every later sibling outline in this call is
            // also red; until then an empty string is passed.
            string strColor = "";
            foreach (Part p in part.parts)
            {
                // Rotations are accumulated into the child objects themselves, so each subtree
                // must be drawn only once, or a second pass would add the parent rotation again.
                p.rotateX += part.rotateX;
                p.rotateY += part.rotateY;
                p.rotateZ += part.rotateZ;
                if (p.name == "")
                    p.name = p.type;
                // m[0] and m[1] are the min and max corners of the rotated box; their X and Z
                // differences give the drawn width and height.
                IList<Point3d> m = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                string strFilePath = "";
                strFilePath = p.name + "-v";
                // A drawing keyed by the name plus "-v" replaces the outline whenever the returned
                // path points to an existing file.
                strFilePath = Comm.GenParam.GetDwgFromCode(strFilePath);
                if (strFilePath != "" && File.Exists(strFilePath))
                {
                    // Inserted at (posX, posZ) with the projected width and height, not the
                    // child's raw width and height.
                    CommOutput.AddFile(xe, strFilePath, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), p.name + "-v", p.name, p.type, m[1].X - m[0].X, m[1].Z - m[0].Z, 0, "LV-2D");
                }
                else if (p.parent == null || !(p.parent.type == "garnish" || p.parent.type == "knob"))//如果属性不是拉手或者装饰板(板需要画出外轮廓)
                {
                    // Children whose names contain these back-panel markers are left out of the
                    // view entirely.
                    if (p.name.Contains("背板") || p.name.Contains("背拉条"))//卡扣背板
                    {
                        continue;
                    }
                    // Rails are skipped only under a slidingDoorEntity; under other parent types
                    // they fall through and are drawn as ordinary boxes.
                    if (part.type == "slidingDoorEntity" && (p.type == "UpRail" || p.type == "DownRail"))//滑轨不画出来
                    {
                        continue;
                    }
                    if (part.type == "slidingDoor")
                    {
                        strColor = "255,0,0";
                        // Recomputes the same box as above; the branches below may replace it with
                        // profile-based dimensions.
                        m = MathFunc.GetMinMaxByWDH(p.width, p.depth, p.height, p.rotateX, p.rotateY, p.rotateZ);
                        if(p.type=="mullion"){
                            if(p.bb!=null){
                                // A mullion without bb or without a known profile material falls
                                // through to the generic drawing below, using the box in m.
                                if(CommMaterial.GetMaterialById(p.bb.edgesVoId)!=null)
                                {
                                    Material mat = CommMaterial.GetMaterialById(p.bb.edgesVoId);
                                    // The profile's Path points are reduced to their bounding
                                    // rectangle. Its X span becomes the mullion width and its Y
                                    // span the depth, while the height keeps the box's Z span.
                                    IList<Point2d> lstFTPoint = MathFunc.GetPointListFromStr(mat.Point.Element("Path").Attribute("value").Value);
                                    IList<Point2d> lstFTRect = MathFunc.GetPointsMinMax(lstFTPoint);
                                    m = MathFunc.GetMinMaxByWDH(lstFTRect[1].X - lstFTRect[0].X, lstFTRect[1].Y - lstFTRect[0].Y, (m[1].Z - m[0].Z),
                                                                p.rotateX, p.rotateY, p.rotateZ);
                                    // A mirrored mullion is shifted left by its projected width.
                                    // With an X span of 20 at posX 500, the block is placed at 480
                                    // so it reaches back to 500.
                                    if (p.bb.isMirror == true)
                                        el2 = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX - (m[1].X - m[0].X), p.posZ, 0), "LV-2D");
                                    else
                                        el2 = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                                    // Rectangle corners are block-local, taken from the X and Z
                                    // extents of the recomputed box.
                                    IList<Point2d> lst2d = new List<Point2d>();
                                    lst2d.Add(new Point2d(m[0].X, m[0].Z));
                                    lst2d.Add(new Point2d(m[1].X, m[0].Z));
                                    lst2d.Add(new Point2d(m[1].X, m[1].Z));
                                    lst2d.Add(new Point2d(m[0].X, m[1].Z));
                                    CommOutput.AddPolyline(el2, CommOutput.ToPoint2dListStr(lst2d), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                                            p.name, p.type, strColor, "LV-2D", 50);
                                    continue;
                                }
                            }
                           
                        }
                        else if ((p.type == "up_transom" || p.type == "down_transom" || p.type == "middle_trabecula"))//中立档
                        {
                            // Transoms keep the box width and take only their depth from the
                            // profile's Y span.
                            if (p.bb != null)
                            {
                                if (CommMaterial.GetMaterialById(p.bb.edgesVoId) != null)
                                {
                                    Material mat = CommMaterial.GetMaterialById(p.bb.edgesVoId);
                                    IList<Point2d> lstFTPoint = MathFunc.GetPointListFromStr(mat.Point.Element("Path").Attribute("value").Value);
                                    IList<Point2d> lstFTRect = MathFunc.GetPointsMinMax(lstFTPoint);
                                    m = MathFunc.GetMinMaxByWDH(m[1].X - m[0].X, lstFTRect[1].Y - lstFTRect[0].Y, (m[1].Z - m[0].Z),
                                                                p.rotateX, p.rotateY, p.rotateZ);
                                    el2 = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                                    IList<Point2d> lst2d = new List<Point2d>();
                                    // Unlike the mullion, this outline uses the X and Y extents of
                                    // the recomputed box, and the polyline gets an empty base
                                    // point instead of the origin.
                                    lst2d.Add(new Point2d(m[0].X, m[0].Y));
                                    lst2d.Add(new Point2d(m[1].X, m[0].Y));
                                    lst2d.Add(new Point2d(m[1].X, m[1].Y));
                                    lst2d.Add(new Point2d(m[0].X, m[1].Y));
                                    CommOutput.AddPolyline(el2, CommOutput.ToPoint2dListStr(lst2d), true, false, "", 0, "",
                                                            p.name, p.type, strColor, "LV-2D", 50);
                                    continue;
                                }
                            }
                        }
                    }
                    // A cabinet board gets its own block with the box outline, and its children
                    // are not visited here.
                    if (p.type == "cabinet_board")//柜子板
                    {
                        el2 = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                        IList<Point2d> lst2d = new List<Point2d>();
                        lst2d.Add(new Point2d(m[0].X, m[0].Z));
                        lst2d.Add(new Point2d(m[1].X, m[0].Z));
                        lst2d.Add(new Point2d(m[1].X, m[1].Z));
                        lst2d.Add(new Point2d(m[0].X, m[1].Z));
                        CommOutput.AddPolyline(el2, CommOutput.ToPoint2dListStr(lst2d), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                                p.name, p.type, strColor, "LV-2D", 50);
                    }
                    else if ((p.parts.Count > 0 || p.ms.Count > 0))//子有part的块
                    {
                        // A swing door leaf gets no new block, so its contents are written into
                        // el2 as it stands from earlier in this call.
                        if (p.type != "swingDoorLeafEntity")
                        {
                            el2 = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                        }
                        // Parts take precedence; models are drawn only when the child has no
                        // parts.
                        if (p.parts.Count > 0)
                        {
                            // The recursion runs with p as the parent, so p's accumulated rotation
                            // is added into its own children before they are drawn.
                            CreateSlidingDoorVer(el2, p);
                        }
                        else if (p.ms.Count > 0)
                        {
                            foreach (Model m2 in p.ms)
                               CreateModelVer(el2, m2); 
                        }
                    }
                    else//没有子的小块
                    {
                        if (p.type == "cabinet_board"||p.type=="door_board"||p.type=="door_core")
                        {
                            if (part.type == "door_board" || p.type == "door_core")
                            {
                                // A leaf that passes IsBelongDoor gets a red rectangle placed
                                // directly in xe, at posX plus the box's min X and posZ plus its
                                // min Z. From then on, strColor stays red for the rest of this
                                // call.
                                if (IsBelongDoor(p))
                                {
                                    strColor = "255,0,0";
                                    CommOutput.AddRec(xe, m[1].X - m[0].X, m[1].Z - m[0].Z, 0, CommOutput.ToPoint3dStr(new Point3d(p.posX + m[0].X, p.posZ + m[0].Z, 0)), p.name, p.type, "255,0,0", "LV-2D");
                                }
                            }
                            // When the leaf's parent is a cabinet board, the parent's outline is
                            // drawn instead of the leaf, and the leaf's own block is skipped.
                            if (p.parent != null && p.parent.type == "cabinet_board")
                            {
                                Entity e = p.parent;
                                // The parent's box is recomputed from its own width, depth, height
                                // and rotation, and its polyline goes directly into xe without a
                                // block.
                                m = MathFunc.GetMinMaxByWDH(e.width, e.depth, e.height,
                                                    e.rotateX, e.rotateY, e.rotateZ);
                                IList<Point2d> lst2dP = new List<Point2d>();
                                lst2dP.Add(new Point2d(m[0].X, m[0].Z));
                                lst2dP.Add(new Point2d(m[1].X, m[0].Z));
                                lst2dP.Add(new Point2d(m[1].X, m[1].Z));
                                lst2dP.Add(new Point2d(m[0].X, m[1].Z));
                                CommOutput.AddPolyline(xe, CommOutput.ToPoint2dListStr(lst2dP), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                                        e.name, e.type, strColor, "LV-2D", 50);
                                continue;
                            }
                        }
                        // Generic leaf outline: a block at (posX, posZ) holding the closed
                        // rectangle of the box's X and Z extents.
                        el2 = CommOutput.AddBlock(xe, p.name, p.type, 0, CommOutput.ToPoint3dStr(p.posX, p.posZ, 0), "LV-2D");
                        IList<Point2d> lst2d = new List<Point2d>();
                        lst2d.Add(new Point2d(m[0].X, m[0].Z));
                        lst2d.Add(new Point2d(m[1].X, m[0].Z));
                        lst2d.Add(new Point2d(m[1].X, m[1].Z));
                        lst2d.Add(new Point2d(m[0].X, m[1].Z));
                        CommOutput.AddPolyline(el2, CommOutput.ToPoint2dListStr(lst2d), true, false, "", 0, CommOutput.ToPoint3dStr(0, 0, 0),
                                                p.name, p.type, strColor, "LV-2D", 50);
                    }
                }
            }
            // Models attached directly to this part are drawn after all child parts, into xe
            // rather than into a child block.
            if (part.ms.Count > 0)
            {
                foreach (Model m in part.ms)
                {
                    // As with child parts, the parent rotation is added into each model before it
                    // is drawn.
                    m.rotateX += part.rotateX;
                    m.rotateY += part.rotateY;
                    m.rotateZ += part.rotateZ;
                    CreateModelVer(xe, m);
                }
            }
        }
    }
}
