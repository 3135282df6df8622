/*
 * Draws one wall's cabinet elevation into xe_out. Parts of the current room whose rotateZ lies
 * within 5 degrees of ang are copied and turned into one frame together with the room's lines. The
 * copies are measured and shifted so the view's left edge sits at startX and its lowest point at
 * the lowered startY. Each part is then labelled and drawn through CreateCabinetVer, and overall
 * height and width dimensions plus a title are added. Line sections are hatched and dimensioned on
 * the left, and CreateCabinetDetail draws beside the view. startY is shared across calls: it is
 * lowered before drawing and again at the end, so successive calls stack their views downward.
 */
using Comm;
using CommModel;
using TorlaVel;
using PlaneComm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SystemCabinet2
{
	public partial class ParseS2V2 : ParseCAD
	{
		private void CreatePerAngleVer(double ang)
		{
			// The tolerance is 5 degrees either side, so ang 90 takes rotateZ 87 or 94 but not 95.
			IEnumerable<Part> wallParts = from p in this.prj.parts
			where p.RoomUID == this.curRoom.uid && Math.Abs(p.rotateZ - ang) < 5.0
			select p;
			// With no matching part the method returns before touching startY, so no view and no
			// vertical gap are produced.
			if (wallParts.Count() == 0)
			{
				return;
			}
			IList<Part> viewParts = new List<Part>();
			int i = 0;
			int j = 0;
			// Lines are taken for the whole room, not filtered by angle, and are turned and
			// shifted along with this wall's parts.
			IEnumerable<LineData> roomLines = from l in this.prj.lines
			where l.RoomUID == this.curRoom.uid
			select l;
			IList<LineData> viewLines = new List<LineData>();
			// Beyond 5 degrees the copies are rotated by -ang, converted to radians, so this
			// wall's parts end with rotateZ near zero, the frame the else branch already has. Only
			// X and Y are rotated, and Z is kept.
			if (Math.Abs(ang) > 5.0)
			{
				foreach (Part part in wallParts)
				{
					Part copy = part.Clone();
					Point3d rotatePoint = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(copy.posX, copy.posY, 0.0), -ang * Math.PI / 180.0);
					copy.posX = rotatePoint.X;
					copy.posY = rotatePoint.Y;
					copy.rotateZ = genfunc.CalcAngle(copy.rotateZ - ang);
					viewParts.Add(copy);
				}
				foreach (LineData lineData in roomLines)
				{
					LineData lineCopy = lineData.Clone();
					for (i = 0; i < lineCopy.paths.Count; i++)
					{
						for (j = 0; j < lineCopy.paths[i].pts.Count; j++)
						{
							// Path points and profile points turn by the same angle as the parts
							// so they stay aligned with them.
							lineCopy.paths[i].pts[j] = MathFunc.RotatePoint(lineCopy.paths[i].pts[j], -ang * Math.PI / 180.0);
						}
					}
					for (i = 0; i < lineCopy.profile.Count; i++)
					{
						lineCopy.profile[i] = MathFunc.RotatePoint(lineCopy.profile[i], -ang * Math.PI / 180.0);
					}
					viewLines.Add(lineCopy);
				}
			}
			else
			{
				foreach (Part part in wallParts)
				{
					Part copy = part.Clone();
					viewParts.Add(copy);
				}
				foreach (LineData line in roomLines)
				{
					LineData lineCopy = line.Clone();
					viewLines.Add(lineCopy);
				}
			}
			double minX = 0.0;
			double maxX = 0.0;
			double minZ = 0.0;
			double maxZ = 0.0;
			double margin = 0.0;
			int minxNum = 0;
			int maxxNum = 0;
			int minyNum = 0;
			int maxyNum = 0;
			// The first part seeds the extents. minX/maxX hold min/max X, minZ/maxZ min/max Z, and
			// the *Num variables keep the Index of the part that set each bound.
			bool first = true;
			foreach (Part part in viewParts)
			{
				// footprint[0] and footprint[1] are the min and max offsets of the rotated
				// width-by-depth rectangle, added to posX and posY. minz and maxz come from posZ
				// and height.
				IList<Point2d> footprint = MathFunc.RotateLengthWidthMinMax(part.width, part.depth, part.rotateZ * Math.PI / 180.0);
				part.minx = part.posX + footprint[0].X;
				part.miny = part.posY + footprint[0].Y;
				part.maxx = part.posX + footprint[1].X;
				part.maxy = part.posY + footprint[1].Y;
				part.minz = part.posZ;
				part.maxz = part.posZ + part.height;
				if (first)
				{
					first = false;
					minX = part.posX + footprint[0].X;
					minZ = part.minz;
					maxX = part.posX + footprint[1].X;
					maxZ = part.maxz;
					minxNum = part.Index;
					maxxNum = part.Index;
					minyNum = part.Index;
					maxyNum = part.Index;
					// margin is the largest footprint depth plus height. Only the seed adds a 1000
					// margin, which survives unless a later part alone exceeds it.
					margin = footprint[1].Y - footprint[0].Y + part.height + 1000.0;
				}
				else
				{
					if (minX > part.posX + footprint[0].X)
					{
						minX = part.posX + footprint[0].X;
						minxNum = part.Index;
					}
					if (maxX < part.posX + footprint[1].X)
					{
						maxX = part.posX + footprint[1].X;
						maxxNum = part.Index;
					}
					if (minZ > part.minz)
					{
						minZ = part.minz;
						minyNum = part.Index;
					}
					if (maxZ < part.maxz)
					{
						maxZ = part.maxz;
						maxyNum = part.Index;
					}
					if (margin < footprint[1].Y - footprint[0].Y + part.height)
					{
						margin = footprint[1].Y - footprint[0].Y + part.height;
					}
				}
			}
			IList<Point2d> sectionBox = new List<Point2d>();
			IList<Point2d> hatch = new List<Point2d>();
			foreach (LineData line in viewLines)
			{
				// Only lines with a section of at least three points and at least one path count.
				// Their section Y range, raised by pathZ, can widen the Z range past the parts:
				// pathZ 2400 with section Y 0..80 lifts maxZ to 2480.
				if (line.section.Count >= 3 && line.paths.Count != 0)
				{
					sectionBox = MathFunc.GetPointsMinMax(line.section);
					if (line.pathZ + sectionBox[0].Y < minZ)
					{
						minZ = line.pathZ + sectionBox[0].Y;
					}
					if (line.pathZ + sectionBox[1].Y > maxZ)
					{
						maxZ = line.pathZ + sectionBox[1].Y;
					}
				}
			}
			this.startX = 0.0;
			// Each view is stacked below the previous one by its height plus depth margin, e.g. Z
			// range 0..2400 with margin 3000 moves startY down 5400.
			this.startY -= maxZ - minZ + margin;
			// Only X and Z are shifted. posY, miny, maxy and the Y of path points stay in plan
			// coordinates.
			foreach (Part part in viewParts)
			{
				Entity entity = part;
				// Shifting by minX and minZ puts the leftmost part edge at startX and the lowest
				// point at startY.
				entity.posX = entity.posX - minX + this.startX;
				entity.posZ = entity.posZ - minZ + this.startY;
				entity.minx = entity.minx - minX + this.startX;
				entity.maxx = entity.maxx - minX + this.startX;
				entity.minz = entity.minz - minZ + this.startY;
				entity.maxz = entity.maxz - minZ + this.startY;
			}
			// Line X values and pathZ get the same shift as the parts, so hatches and dims below
			// stay registered with the cabinets.
			foreach (LineData line in viewLines)
			{
				for (i = 0; i < line.paths.Count; i++)
				{
					for (j = 0; j < line.paths[i].pts.Count; j++)
					{
						line.paths[i].pts[j].X = line.paths[i].pts[j].X - minX + this.startX;
					}
				}
				for (i = 0; i < line.profile.Count; i++)
				{
					line.profile[i].X = line.profile[i].X - minX + this.startX;
				}
				line.pathZ = line.pathZ - minZ + this.startY;
			}
			// The bounds are re-read from the parts that set them, now in shifted coordinates. A
			// lower Z that came only from a moulding is lost here and minZ returns to that part's
			// minz. The lookup assumes Index is unique within the view.
			minX = viewParts.ToList().Where(delegate(Part p)
			{
				return p.Index == minxNum;
			}).ToList()[0].minx;
			maxX = viewParts.ToList().Where(delegate(Part p)
			{
				return p.Index == maxxNum;
			}).ToList()[0].maxx;
			minZ = viewParts.ToList().Where(delegate(Part p)
			{
				return p.Index == minyNum;
			}).ToList()[0].minz;
			maxZ = viewParts.ToList().Where(delegate(Part p)
			{
				return p.Index == maxyNum;
			}).ToList()[0].maxz;
			foreach (Part part in viewParts)
			{
				// The label uses the shifted part itself, while CreateCabinetVer receives a fresh
				// clone of it.
				Part copy = part.Clone();
				// Tatami parts get no index text or circle but are still drawn. The label sits at
				// the middle of the shifted minx..maxx and minz..maxz box, with a circle of radius
				// NoFontSize + 10 around it.
				if (copy.classify != "Tatami")
				{
					CommOutput.AddTextC(this.xe_out, part.Index.ToString(), "0, 0, 0", "三维家文字", this.cw_param.NoFontSize, 0.0, CommOutput.ToPoint3dStr((part.minx + part.maxx) / 2.0, (part.minz + part.maxz) / 2.0, 0.0), "", "", this.cw_param.NoFontColor, "LV-2D");
					CommOutput.AddCircle(this.xe_out, "0, 0, 0", this.cw_param.NoFontSize + 10, CommOutput.ToPoint3dStr((part.minx + part.maxx) / 2.0, (part.minz + part.maxz) / 2.0, 0.0), "", "", this.cw_param.NoFontColor, "LV-2D");
				}
				this.CreateCabinetVer(this.xe_out, copy, "");
			}
			// levelSpacing is the spacing between dimension levels, offset 150 from the geometry. Overall
			// height is dimensioned on the left, overall width below.
			double levelSpacing = 150.0;
			List<DimLevelDef> leftDims = new List<DimLevelDef>();
			List<DimLevelDef> bottomDims = new List<DimLevelDef>();
			Point3d start = new Point3d(minX, minZ, 0.0);
			Point3d end = new Point3d(minX, maxZ, 0.0);
			new DimLevelDef(start, end).AddListEx(leftDims);
			start = new Point3d(minX, minZ, 0.0);
			end = new Point3d(maxX, minZ, 0.0);
			new DimLevelDef(start, end).AddListEx(bottomDims);
			// These overall dims are emitted now. leftDims and bottomDims are kept and emitted again at
			// the end, together with the moulding dims added to leftDims.
			DimLevelDef.SetDimLevel(leftDims);
			foreach (DimLevelDef dim in leftDims)
			{
				// Text goes 150 left of the dimension plus 150 per level, so level 0 sits 150 left
				// and level 2 sits 450 left.
				Point3d textPoint = new Point3d(dim.StartPoint.X - 150.0 - levelSpacing * dim.Level, dim.StartPoint.Y, 0.0);
				CommOutput.AddDim(this.xe_out, Math.Round(dim.Length, 0).ToString(), CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint), CommOutput.ToPoint3dStr(textPoint), "3vjia-s", 0.0, "", "", "", "0,0,255", "LV-2D");
			}
			DimLevelDef.SetDimLevel(bottomDims);
			foreach (DimLevelDef dim in bottomDims)
			{
				Point3d textPoint = new Point3d(dim.StartPoint.X, dim.StartPoint.Y - 150.0 - levelSpacing * dim.Level, 0.0);
				CommOutput.AddDim(this.xe_out, Math.Round(dim.Length, 0).ToString(), CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint), CommOutput.ToPoint3dStr(textPoint), "3vjia-s", 0.0, "", "", "", "0,0,255", "LV-2D");
			}
			// A letter is prefixed only when the project has more than one angle. wallAngle adds
			// m_dMainAngle back to ang: ang 90 with main angle 0 gives D, and ang -90 wraps to 270
			// and gives B. Any angle not within 5 of 90, 180 or 270 keeps A.
			if (this.m_AngleList.Count > 1)
			{
				string letter = "A";
				double wallAngle = ang + this.m_dMainAngle;
				// Only one 360 is added, so the result is assumed to be no lower than -360.
				if (wallAngle < 0.0)
				{
					wallAngle += 360.0;
				}
				if (Math.Abs(wallAngle - 90.0) < 5.0)
				{
					letter = "D";
				}
				else if (Math.Abs(wallAngle - 180.0) < 5.0)
				{
					letter = "C";
				}
				else if (Math.Abs(wallAngle - 270.0) < 5.0)
				{
					letter = "B";
				}
				// The title is centred on the view's width, 350 below its lowest edge.
				CommOutput.AddTextC(this.xe_out, letter + "向柜体立面图", "", "三维家文字", 180.0, 0.0, CommOutput.ToPoint3dStr((maxX + minX) / 2.0, minZ - 150.0 - 200.0, 0.0), "", "", "", "LV-2D");
			}
			else
			{
				CommOutput.AddTextC(this.xe_out, "柜体立面图", "", "三维家文字", 180.0, 0.0, CommOutput.ToPoint3dStr((maxX + minX) / 2.0, minZ - 150.0 - 200.0, 0.0), "", "", "", "LV-2D");
			}
			IList<Point2d> pathBox = new List<Point2d>();
			hatch = new List<Point2d>();
			foreach (LineData line in viewLines)
			{
				if (line.section.Count >= 3 && line.paths.Count != 0)
				{
					sectionBox = MathFunc.GetPointsMinMax(line.section);
					foreach (Path path in line.paths)
					{
						if (path.pts.Count >= 2)
						{
							pathBox = MathFunc.GetPointsMinMax(path.pts);
							// The path extent is clamped to the parts' X range: a path from -100
							// to 2500 with minX 0 and maxX 2400 is hatched over 0..2400.
							if (pathBox[0].X < minX)
							{
								pathBox[0].X = minX;
							}
							if (pathBox[1].X > maxX)
							{
								pathBox[1].X = maxX;
							}
							// A negative section min X makes a trapezoid whose top edge reaches
							// past each end by that amount. With length 2000 and section X -30 the
							// top runs from -30 to 2030. Otherwise the hatch is a plain rectangle
							// of length by section height.
							if (sectionBox[0].X < 0.0)
							{
								hatch.Clear();
								hatch.Add(new Point2d(0.0, sectionBox[0].Y));
								hatch.Add(new Point2d(pathBox[1].X - pathBox[0].X, sectionBox[0].Y));
								hatch.Add(new Point2d(pathBox[1].X - pathBox[0].X - sectionBox[0].X, sectionBox[1].Y));
								hatch.Add(new Point2d(sectionBox[0].X, sectionBox[1].Y));
								// Hatch points are relative to the clamped path start at height
								// pathZ, so the rectangle starts at X 0 rather than at
								// pathBox[0].X.
								CommOutput.AddHatch(this.xe_out, CommOutput.ToPoint2dListStr(hatch), "ANSI31", 20.0, 0.0, CommOutput.ToPoint3dStr(pathBox[0].X, line.pathZ, 0.0), line.type, "线型", "0,0,255", "LV-2D");
								start = new Point3d(minX, sectionBox[0].Y + line.pathZ, 0.0);
								end = new Point3d(minX, sectionBox[1].Y + line.pathZ, 0.0);
								// Each hatched path adds a height dimension at minX spanning its
								// section, so several paths of one line add several entries to
								// leftDims.
								new DimLevelDef(start, end, Math.Abs(sectionBox[0].Y - sectionBox[1].Y), 0, false).AddListEx(leftDims);
							}
							else
							{
								hatch.Clear();
								hatch.Add(new Point2d(0.0, sectionBox[0].Y));
								hatch.Add(new Point2d(pathBox[1].X - pathBox[0].X, sectionBox[0].Y));
								hatch.Add(new Point2d(pathBox[1].X - pathBox[0].X, sectionBox[1].Y));
								hatch.Add(new Point2d(0.0, sectionBox[1].Y));
								CommOutput.AddHatch(this.xe_out, CommOutput.ToPoint2dListStr(hatch), "ANSI31", 20.0, 0.0, CommOutput.ToPoint3dStr(pathBox[0].X, line.pathZ, 0.0), line.type, "线型", "0,0,255", "LV-2D");
								start = new Point3d(minX, sectionBox[0].Y + line.pathZ, 0.0);
								end = new Point3d(minX, sectionBox[1].Y + line.pathZ, 0.0);
								new DimLevelDef(start, end, Math.Abs(sectionBox[0].Y - sectionBox[1].Y), 0, false).AddListEx(leftDims);
							}
						}
					}
				}
			}
			if (leftDims.Count > 0)
			{
				DimLevelDef.SetDimLevel(leftDims);
				foreach (DimLevelDef dim in leftDims)
				{
					Point3d textPoint = new Point3d(dim.StartPoint.X - 150.0 - levelSpacing * dim.Level, dim.StartPoint.Y, 0.0);
					CommOutput.AddDim(this.xe_out, Math.Round(dim.Length, 0).ToString(), CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint), CommOutput.ToPoint3dStr(textPoint), "3vjia-s", 0.0, "", "", "", "0,0,255", "LV-2D");
				}
			}
			if (bottomDims.Count > 0)
			{
				DimLevelDef.SetDimLevel(bottomDims);
				foreach (DimLevelDef dim in bottomDims)
				{
					Point3d textPoint = new Point3d(dim.StartPoint.X, dim.StartPoint.Y - 150.0 - levelSpacing * dim.Level, 0.0);
					CommOutput.AddDim(this.xe_out, Math.Round(dim.Length, 0).ToString(), CommOutput.ToPoint3dStr(dim.StartPoint), CommOutput.ToPoint3dStr(dim.EndPoint), CommOutput.ToPoint3dStr(textPoint), "3vjia-s", 0.0, "", "", "", "0,0,255", "LV-2D");
				}
			}
			// Parts are sorted by Index before CreateCabinetDetail, so the detail follows label
			// numbers rather than query order.
			viewParts = viewParts.OrderBy((Part p) => p.Index).ToList();
			// The detail starts 1000 right of the view's right edge at the view's base Y. Both
			// values are passed by ref, so CreateCabinetDetail may move them.
			double detailX = this.startX + maxX + 1000.0;
			double detailY = this.startY;
			this.CreateCabinetDetail(viewParts, ref detailX, ref detailY);
			// A further 2000 gap is left below this view before the next call lowers startY again.
			this.startY -= 2000.0;
		}
	}
}
