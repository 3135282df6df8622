/*
 * Draws the plan-view (XY) outlines of wardrobe parts and models into an XML block tree. Each
 * entity's box corners are rotated by its own rotation and then by every ancestor's rotation, and
 * the rotated position is written back onto the entity. If a matching "-p" drawing file exists it
 * is inserted. Otherwise a part with children gets a sub-block and recursion, and a leaf part gets
 * a polyline built from its section profile (bb), its point list (fb) or its bounding rectangle.
 * Because positions are overwritten, a second call on the same object would rotate them again.
 */
namespace Wardrobe2V2
{
	using Comm;
	using CommModel;
	using TorlaVel;
	using PlaneComm;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;

	public partial class ParseW2V2 : ParseCAD
	{
		/// <summary>
		/// Emits one model's footprint into xe_block. Models of type "water_faucet" produce
		/// nothing.
		/// </summary>
		private void CreateModelPlane(XElement xe_block, Model part, String strLineType = "")
		{
			if (part.type == "water_faucet")
			{
				return;
			}
			String backColor = "";
			CommModel.Point3d pt3d;
			IList<Point3d> vs;
			List<Point2d> ps2d = new List<Point2d>();
			// Corners of the width×depth×height box under the model's own rotation. The loop then
			// applies each ancestor's rotation, nearest parent first, to both corners and
			// position.
			vs = MathFunc.GetTransformPoint(
				part.width, part.depth, part.height,
				part.rotateX, part.rotateY, part.rotateZ);

			pt3d = new Point3d(part.posX, part.posY, part.posZ);
			Entity p = part.parent;
			while (p != null)
			{
				vs = MathFunc.GetTransformPoints(vs, p.rotateX, p.rotateY, p.rotateZ);
				pt3d = MathFunc.GetTransformPostion(pt3d.X, pt3d.Y, pt3d.Z, p.rotateX, p.rotateY, p.rotateZ);
				p = p.parent;
			}
			part.posX = pt3d.X;
			part.posY = pt3d.Y;
			part.posZ = pt3d.Z;

			//如果能找到模型dwg，则不用自己画
			Boolean flag = false;
			// The lookup tries name + "-p" first, then type + "-p". An empty result or a missing
			// file counts as not found. For example, a model named "A" of type "B" tries "A-p",
			// then "B-p".
			String filename = part.name;
			if (IsBelongDoor(part))
			{
				backColor = "255,0,0";
			}
			filename = filename + "-p";
			filename = GenParam.GetDwgFromCode(filename);
			if (filename != "" && File.Exists(filename))
			{
				flag = true;
			}

			if (!flag)
			{
				filename = part.type + "-p";
				filename = GenParam.GetDwgFromCode(filename);
				if (filename != "" && File.Exists(filename))
				{
					flag = true;
				}
			}
			if (flag)
			{
				// GetMaxMin leaves the min corner at index 0 and the max corner at index 1. The
				// file is inserted at the model position with Z 0, sized to that footprint and
				// turned by rotateZ.
				vs = Maths.GetMaxMin(vs);
				CommOutput.AddFile(xe_block, filename, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name + "-p", part.name, "模型", vs[1].X - vs[0].X, vs[1].Y - vs[0].Y, 0, "LV-2D", 2, 0, 0, part.rotateZ);
			}
			else
			{
				vs = Maths.GetMaxMin(vs);
				// With no file found, the closed outline runs from the min corner through
				// (maxX,minY), the max corner and (minX,maxY).
				ps2d.Clear();
				ps2d.Add(new Point2d(vs[0].X, vs[0].Y));
				ps2d.Add(new Point2d(vs[1].X, vs[0].Y));
				ps2d.Add(new Point2d(vs[1].X, vs[1].Y));
				ps2d.Add(new Point2d(vs[0].X, vs[1].Y));
				CommOutput.AddPolyline(xe_block, CommOutput.ToPoint2dListStr(ps2d), true, false, strLineType, part.rotateZ, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), part.name, "模型", backColor, "LV-2D", 50);
			}

		}

		/// <summary>
		/// Emits one part's footprint, or for a container part a sub-block holding its children's
		/// footprints. "functor" and "slidingDoorEntity" parts return early.
		/// </summary>
		private void CreatePartPlane(XElement xe_block, Part part, String strLineType = "")
		{
			String backColor = "";
			if (part.type == "functor")
			{
				return;
			}

			if (part.name.IndexOf("衣通") >= 0 || part.name.IndexOf("背拉条") >= 0)
			{
				// This dashed linetype is also passed down in the recursion below, so all children
				// of such a part inherit it.
				strLineType = "ACAD_ISO03W100";
			}

			if (part.type == "slidingDoorEntity")
			{
				return;
			}

			if (IsBelongDoor(part))
			{
				backColor = "255,0,0";
			}
			List<Point2d> ps2d = new List<Point2d>();
			IList<Point3d> vs = MathFunc.GetTransformPoint(part.width, part.depth, part.height,
				part.rotateX, part.rotateY, part.rotateZ);
			Point3d center = new Point3d(part.posX, part.posY, part.posZ);
			Entity p = part.parent;
			while (p != null)
			{
				vs = MathFunc.GetTransformPoints(vs, p.rotateX, p.rotateY, p.rotateZ);
				center = MathFunc.GetTransformPostion(center.X, center.Y, center.Z, p.rotateX, p.rotateY, p.rotateZ);
				p = p.parent;
			}
			part.posX = center.X;
			part.posZ = center.Z;
			part.posY = center.Y;


			//如果能找到模型dwg，则不用自己画
			Boolean flag = false;
			String filename0 = part.name;
			String filename = part.name + "-p";
			Boolean isFindFile = false;
			filename = GenParam.GetDwgFromCode(filename);
			if (filename != "" && File.Exists(filename))
			{
				isFindFile = true;
				vs = Maths.GetMaxMin(vs);
				if (isFindFile)
				{
					// The file is anchored at the min-X, max-Y corner of the footprint. Execution
					// then continues, so a leaf part also gets the outline drawn below.
					CommOutput.AddFile(xe_block, filename, CommOutput.ToPoint3dStr(part.posX + vs[0].X, part.posY + vs[1].Y, 0), filename0 + "-p", filename0, "模型", vs[1].X - vs[0].X, vs[1].Y - vs[0].Y, 0, "LV-2D", 1, 0, 0, 0);
				}
			}
			// A part with child parts or models becomes its own block at its position. Its
			// children are drawn inside that block and nothing more is drawn for the part itself.
			if ((part.parts.Count > 0 || part.ms.Count > 0) && !isFindFile)
			{
				XElement xe_sub = CommOutput.AddBlock(xe_block, part.name, "类型", 0, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D");
				if (xe_sub != null)
				{
					foreach (Part p1 in part.parts)
					{
						CreatePartPlane(xe_sub, p1, strLineType);
					}

					foreach (Model m in part.ms)
					{
						CreateModelPlane(xe_sub, m, strLineType);
					}
				}
				return;
			}

			//门板，Materiallist添加分类
			if (part.type == "door_board")
			{
				MaterialList doorboard = new MaterialList();
				doorboard.Series = "门板";
				doorboard.Name = part.name;
				doorboard.MaterialId = part.materialMapVoId;
				MaterialList.AddList(ms_list, doorboard);
			}

			if (part.type == "functor" && part.ms.Count > 0)
			{
				return;
			}

			// Applies to parts directly under a root, parts in a "unit" whose parent is a "frame",
			// swing door leaves, and names containing "衣通" or "抽面". "背拉条" is checked last, so its
			// grey wins over red when a name matches both.
			if ((!flag) && part.name != "" && ((part.parent != null && part.parent.parent == null)
				|| (part.parent != null && part.parent.parent != null
				&& part.parent.type == "unit" && part.parent.parent.type == "frame")
				|| (part.type == "swingDoorLeafEntity" || part.name.IndexOf("衣通") >= 0 || part.name.IndexOf("抽面") >= 0)))
			{
				if (part.name.IndexOf("掩门") >= 0 || part.name.IndexOf("趟门") >= 0 || part.name.IndexOf("门") >= 0 || part.name.IndexOf("抽面") >= 0)
				{
					backColor = "255,0,0";
				}
				if (part.name.IndexOf("背拉条") >= 0)
				{
					backColor = "100,100,100";
				}
			}

			// Builds a closed prism ring from the section. The first half is the bottom outline
			// and the second half is the same outline reversed at the far end, which the
			// projection step below relies on.
			if (part.bb != null && part.bb.section.Count > 0)
			{
				List<Point3d> bp3ds = new List<Point3d>();
				IList<Point2d> bpts = part.bb.section.ToList();
				// Mirroring negates every section X.
				if (part.bb.isMirror)
				{
					bpts.Clear();
					foreach (Point2d p2 in part.bb.section)
					{
						bpts.Add(new Point2d(-p2.X, p2.Y));
					}
				}
				if (part.bb.isVerticalDir)
				{
					foreach (Point2d b in bpts)
					{
						bp3ds.Add(new Point3d(b.X, b.Y, 0));
					}
					bpts = bpts.Reverse().ToList();
					foreach (Point2d b in bpts)
					{
						bp3ds.Add(new Point3d(b.X, b.Y, part.height));
					}
					if(part.bb.isResetEdegs)
					{
						IList<Point2d> pointRet=MathFunc.GetPointsMinMax(bpts);
						double x2 = -pointRet[0].X;
						double y2 = -pointRet[0].Y;
						if (pointRet[0].X < 0)
						{
							foreach (Point3d p3 in bp3ds)
							{
								p3.X += x2;
							}
						}
						if (pointRet[0].Y < 0)
						{
							foreach (Point3d p3 in bp3ds)
							{
								p3.Y += y2;
							}
						}
					}
				}
				else
				{

					// Otherwise the section lies in YZ and is extruded along X. Either way Y ends
					// up as the negated original section X, so mirroring only sends the extrusion
					// to -width instead of +width.
					if (part.bb.isMirror)
					{
						foreach (Point2d b in bpts)
						{
							bp3ds.Add(new Point3d(0, b.X, b.Y));
						}
						bpts = bpts.Reverse().ToList();
						foreach (Point2d b in bpts)
						{
							bp3ds.Add(new Point3d(-part.width, b.X, b.Y));
						}
					}
					else
					{
						foreach (Point2d b in bpts)
						{
							bp3ds.Add(new Point3d(0, -b.X, b.Y));
						}
						bpts = bpts.Reverse().ToList();
						foreach (Point2d b in bpts)
						{
							bp3ds.Add(new Point3d(part.width, -b.X, b.Y));
						}
					}
					if (part.bb.isResetEdegs)
					{
						List<Point2d> legsPoint = new List<Point2d>();
						foreach (Point3d p3 in bp3ds)
						{
							legsPoint.Add(new Point2d(p3.Y, p3.Z));
						}
						IList<Point2d> pointRet = MathFunc.GetPointsMinMax(legsPoint);
						double x2 = -pointRet[0].X;
						double y2 = -pointRet[0].Y;
						if (pointRet[0].X < 0)
						{
							foreach (Point3d p3 in bp3ds)
							{
								p3.Y += x2;
							}
						}
						if (pointRet[0].Y < 0)
						{
							foreach (Point3d p3 in bp3ds)
							{
								p3.Z += y2;
							}
						}
					}
				}
				// Only rotations are applied here. The translation comes from placing the block at
				// the part position.
				vs = MathFunc.GetTransformPoints(bp3ds, part.rotateX, part.rotateY, part.rotateZ); ;
				Entity p1 = part.parent;
				while (p1 != null)
				{
					vs = MathFunc.GetTransformPoints(vs.ToList(), p1.rotateX, p1.rotateY, p1.rotateZ);
					p1 = p1.parent;
				}
				vs = Maths.GetProjection(vs, "xy");
				// If the bottom half projects onto a line (the section seen edge-on), its bounding
				// rectangle is used. Otherwise the bottom half alone becomes the outline.
				if (Maths.IsPointsColine(vs.ToList().Where(a => vs.IndexOf(a) < vs.Count / 2).ToList()))
				{
					vs = Maths.GetRectangle(vs);
				}
				else
				{
					vs = vs.ToList().Where(a => vs.IndexOf(a) < vs.Count / 2).ToList();
				}
				for (int i = 0; i < vs.Count; i++)
				{
					vs[i].Z = 0;
				}
			}
			else if ((part.fb != null) && part.fb.pts.Count > 0)
			{
				// A point-list part is extruded to height in the same two-half layout as the
				// section case.
				IList<Point3d> pps = PointDef.CalcPoint3ds(part.fb.pts);
				List<Point3d> pps2 = new List<Point3d>();
				foreach (Point3d pt in pps)
				{
					pps2.Add(new Point3d(pt.X, pt.Y, 0));
				}
				foreach (Point3d pt in pps.Reverse())
				{
					pps2.Add(new Point3d(pt.X, pt.Y, part.height));
				}
				vs = MathFunc.GetTransformPoints(pps2, part.rotateX, part.rotateY, part.rotateZ);
				Entity p1 = part.parent;
				while (p1 != null)
				{
					vs = MathFunc.GetTransformPoints(vs.ToList(), p1.rotateX, p1.rotateY, p1.rotateZ);
					p1 = p1.parent;
				}
				vs = Maths.GetProjection(vs, "xy");
				if (Maths.IsPointsColine(vs.ToList().Where(a => vs.IndexOf(a) < vs.Count / 2).ToList()))
				{
					vs = Maths.GetRectangle(vs);
					for (int i = 0; i < vs.Count; i++)
					{
						vs[i].Z = 0;
					}
				}
				else
				{
					vs = vs.ToList().Where(a => vs.IndexOf(a) < vs.Count / 2).ToList();
					// In the non-collinear case, the Z of each kept point is taken back from the
					// original points in the same order.
					for (int i = 0; i < pps.Count; i++)
					{
						vs[i].Z = pps[i].Z;
					}
				}
			}
			else
			{
				// Default: the bounding rectangle of the rotated box.
				vs = Maths.GetProjection(vs, "xy");
				vs = Maths.GetRectangle(vs);
				for (int i = 0; i < vs.Count; i++)
				{
					vs[i].Z = 0;
				}
			}
			// A block named after the part is placed at its position, and the outline is drawn
			// inside it at offset 0,0.
			CommOutput.AddPolyline(CommOutput.AddBlock(xe_block, part.name, part.type, 0, CommOutput.ToPoint3dStr(part.posX, part.posY, 0), "LV-2D"), CommOutput.ToPoint3dListStr(vs), true, false, strLineType, 0, CommOutput.ToPoint3dStr(0, 0, 0), part.name, part.type, backColor, "LV-2D", 50);
		}

		/// <summary>
		/// Draws each collected sliding door in turn; an empty slingdds draws nothing.
		/// </summary>
		private void CreateSlidingDoorEx2()
		{
			if (slingdds.Count == 0)
			{
				return;
			}
			foreach (Part p in slingdds)
			{
				CreateSingleSlidingDoorEx2(p);
			}
		}


	}
}
