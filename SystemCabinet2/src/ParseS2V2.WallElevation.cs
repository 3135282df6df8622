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
		/// <summary>
		/// Draws one elevation view for the parts of the current room that face the wall at angle
		/// ang (degrees, matched within 5). Works on clones, so the project's parts and lines keep
		/// their coordinates.
		/// </summary>
		private void CreatePerAngleVer(double ang)
		{
			IEnumerable<Part> list = from p in this.prj.parts
			where p.RoomUID == this.curRoom.uid && Math.Abs(p.rotateZ - ang) < 5.0
			select p;
			// A wall direction with no parts produces nothing and leaves startY unchanged, so the
			// next view starts at the same height.
			if (list.Count<Part>() == 0)
			{
				return;
			}
			IList<Part> list2 = new List<Part>();
			int num = 0;
			int index = 0;
			IEnumerable<LineData> enumerable = from l in this.prj.lines
			where l.RoomUID == this.curRoom.uid
			select l;
			IList<LineData> list3 = new List<LineData>();
			// Rotating by -ang turns this wall to face the default direction, so X runs along the
			// wall in the view. Angles within 5 degrees of zero are taken as already aligned and
			// only cloned.
			if (Math.Abs(ang) > 5.0)
			{
				foreach (Part part in list)
				{
					Part part2 = part.Clone();
					Point3d rotatePoint = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(part2.posX, part2.posY, 0.0), -ang * 3.141592653589793 / 180.0);
					part2.posX = rotatePoint.X;
					part2.posY = rotatePoint.Y;
					// Part rotation becomes relative to the wall, e.g. rotateZ 95 on a 90 wall
					// becomes 5.
					part2.rotateZ = genfunc.CalcAngle(part2.rotateZ - ang);
					list2.Add(part2);
				}
				foreach (LineData lineData in enumerable)
				{
					LineData lineData2 = lineData.Clone();
					for (num = 0; num < lineData2.paths.Count; num++)
					{
						for (index = 0; index < lineData2.paths[num].pts.Count; index++)
						{
							lineData2.paths[num].pts[index] = MathFunc.RotatePoint(lineData2.paths[num].pts[index], -ang * 3.141592653589793 / 180.0);
						}
					}
					for (num = 0; num < lineData2.profile.Count; num++)
					{
						lineData2.profile[num] = MathFunc.RotatePoint(lineData2.profile[num], -ang * 3.141592653589793 / 180.0);
					}
					list3.Add(lineData2);
				}
			}
			else
			{
				foreach (Part part3 in list)
				{
					Part part4 = part3.Clone();
					list2.Add(part4);
				}
				foreach (LineData lineData3 in enumerable)
				{
					LineData lineData4 = lineData3.Clone();
					list3.Add(lineData4);
				}
			}
			double num2 = 0.0;
			double num3 = 0.0;
			double num4 = 0.0;
			double num5 = 0.0;
			double num6 = 0.0;
			int minxNum = 0;
			int maxxNum = 0;
			int minyNum = 0;
			int maxyNum = 0;
			// The first part seeds the extents. num2/num3 hold min/max X, num4/num5 min/max Z, and
			// the *Num variables keep the Index of the part that set each bound.
			bool flag = true;
			foreach (Part part5 in list2)
			{
				IList<Point2d> list4 = MathFunc.RotateLengthWidthMinMax(part5.width, part5.depth, part5.rotateZ * 3.141592653589793 / 180.0);
				part5.minx = part5.posX + list4[0].X;
				part5.miny = part5.posY + list4[0].Y;
				part5.maxx = part5.posX + list4[1].X;
				part5.maxy = part5.posY + list4[1].Y;
				part5.minz = part5.posZ;
				part5.maxz = part5.posZ + part5.height;
				if (flag)
				{
					flag = false;
					num2 = part5.posX + list4[0].X;
					num4 = part5.minz;
					num3 = part5.posX + list4[1].X;
					num5 = part5.maxz;
					minxNum = part5.Index;
					maxxNum = part5.Index;
					minyNum = part5.Index;
					maxyNum = part5.Index;
					// num6 is the largest footprint depth plus height. Only the seed adds a 1000
					// margin, which survives unless a later part alone exceeds it.
					num6 = list4[1].Y - list4[0].Y + part5.height + 1000.0;
				}
				else
				{
					if (num2 > part5.posX + list4[0].X)
					{
						num2 = part5.posX + list4[0].X;
						minxNum = part5.Index;
					}
					if (num3 < part5.posX + list4[1].X)
					{
						num3 = part5.posX + list4[1].X;
						maxxNum = part5.Index;
					}
					if (num4 > part5.minz)
					{
						num4 = part5.minz;
						minyNum = part5.Index;
					}
					if (num5 < part5.maxz)
					{
						num5 = part5.maxz;
						maxyNum = part5.Index;
					}
					if (num6 < list4[1].Y - list4[0].Y + part5.height)
					{
						num6 = list4[1].Y - list4[0].Y + part5.height;
					}
				}
			}
			IList<Point2d> list5 = new List<Point2d>();
			IList<Point2d> list6 = new List<Point2d>();
			foreach (LineData lineData5 in list3)
			{
				// Mouldings with a section of at least 3 points and a path widen the vertical
				// range. Their X is not counted, so they never move the left or right edge.
				if (lineData5.section.Count >= 3 && lineData5.paths.Count != 0)
				{
					list5 = MathFunc.GetPointsMinMax(lineData5.section);
					if (lineData5.pathZ + list5[0].Y < num4)
					{
						num4 = lineData5.pathZ + list5[0].Y;
					}
					if (lineData5.pathZ + list5[1].Y > num5)
					{
						num5 = lineData5.pathZ + list5[1].Y;
					}
				}
			}
			this.startX = 0.0;
			// Each view is stacked below the previous one by its height plus depth margin, e.g. Z
			// range 0..2400 with num6 3000 moves startY down 5400.
			this.startY -= num5 - num4 + num6;
			foreach (Part part6 in list2)
			{
				Entity entity = part6;
				// Shifting by num2 and num4 puts the leftmost part edge at startX and the lowest
				// point at startY.
				entity.posX = entity.posX - num2 + this.startX;
				entity.posZ = entity.posZ - num4 + this.startY;
				entity.minx = entity.minx - num2 + this.startX;
				entity.maxx = entity.maxx - num2 + this.startX;
				entity.minz = entity.minz - num4 + this.startY;
				entity.maxz = entity.maxz - num4 + this.startY;
			}
			foreach (LineData lineData6 in list3)
			{
				for (num = 0; num < lineData6.paths.Count; num++)
				{
					for (index = 0; index < lineData6.paths[num].pts.Count; index++)
					{
						lineData6.paths[num].pts[index].X = lineData6.paths[num].pts[index].X - num2 + this.startX;
					}
				}
				for (num = 0; num < lineData6.profile.Count; num++)
				{
					lineData6.profile[num].X = lineData6.profile[num].X - num2 + this.startX;
				}
				lineData6.pathZ = lineData6.pathZ - num4 + this.startY;
			}
			// The bounds are re-read from the parts that set them, now in shifted coordinates. A
			// lower Z that came only from a moulding is lost here and num4 returns to that part's
			// minz. The lookup assumes Index is unique within the view.
			num2 = list2.ToList<Part>().Where(delegate(Part p)
			{
				return p.Index == minxNum;
			}).ToList<Part>()[0].minx;
			num3 = list2.ToList<Part>().Where(delegate(Part p)
			{
				return p.Index == maxxNum;
			}).ToList<Part>()[0].maxx;
			num4 = list2.ToList<Part>().Where(delegate(Part p)
			{
				return p.Index == minyNum;
			}).ToList<Part>()[0].minz;
			num5 = list2.ToList<Part>().Where(delegate(Part p)
			{
				return p.Index == maxyNum;
			}).ToList<Part>()[0].maxz;
			foreach (Part part7 in list2)
			{
				Part part8 = part7.Clone();
				// Tatami parts get no number label, but they are still drawn.
				if (part8.classify != "Tatami")
				{
					CommOutput.AddTextC(this.xe_out, part7.Index.ToString(), "0, 0, 0", "三维家文字", (double)this.cw_param.NoFontSize, 0.0, CommOutput.ToPoint3dStr((part7.minx + part7.maxx) / 2.0, (part7.minz + part7.maxz) / 2.0, 0.0), "", "", this.cw_param.NoFontColor, "LV-2D");
					CommOutput.AddCircle(this.xe_out, "0, 0, 0", (double)(this.cw_param.NoFontSize + 10), CommOutput.ToPoint3dStr((part7.minx + part7.maxx) / 2.0, (part7.minz + part7.maxz) / 2.0, 0.0), "", "", this.cw_param.NoFontColor, "LV-2D");
				}
				this.CreateCabinetVer(this.xe_out, part8, "");
			}
			// num7 is the spacing between dimension levels, offset 150 from the geometry. Overall
			// height is dimensioned on the left, overall width below.
			double num7 = 150.0;
			List<DimLevelDef> list7 = new List<DimLevelDef>();
			List<DimLevelDef> list8 = new List<DimLevelDef>();
			Point3d point3d = new Point3d(num2, num4, 0.0);
			Point3d point3d2 = new Point3d(num2, num5, 0.0);
			new DimLevelDef(point3d, point3d2).AddListEx(list7);
			point3d = new Point3d(num2, num4, 0.0);
			point3d2 = new Point3d(num3, num4, 0.0);
			new DimLevelDef(point3d, point3d2).AddListEx(list8);
			// These overall dims are emitted now. list7 and list8 are kept and emitted again at
			// the end, together with the moulding dims added to list7.
			DimLevelDef.SetDimLevel(list7);
			foreach (DimLevelDef dimLevelDef in list7)
			{
				Point3d point3d3 = new Point3d(dimLevelDef.StartPoint.X - 150.0 - num7 * (double)dimLevelDef.Level, dimLevelDef.StartPoint.Y, 0.0);
				CommOutput.AddDim(this.xe_out, Math.Round(dimLevelDef.Length, 0).ToString(), CommOutput.ToPoint3dStr(dimLevelDef.StartPoint), CommOutput.ToPoint3dStr(dimLevelDef.EndPoint), CommOutput.ToPoint3dStr(point3d3), "3vjia-s", 0.0, "", "", "", "0,0,255", "LV-2D");
			}
			DimLevelDef.SetDimLevel(list8);
			foreach (DimLevelDef dimLevelDef2 in list8)
			{
				Point3d point3d4 = new Point3d(dimLevelDef2.StartPoint.X, dimLevelDef2.StartPoint.Y - 150.0 - num7 * (double)dimLevelDef2.Level, 0.0);
				CommOutput.AddDim(this.xe_out, Math.Round(dimLevelDef2.Length, 0).ToString(), CommOutput.ToPoint3dStr(dimLevelDef2.StartPoint), CommOutput.ToPoint3dStr(dimLevelDef2.EndPoint), CommOutput.ToPoint3dStr(point3d4), "3vjia-s", 0.0, "", "", "", "0,0,255", "LV-2D");
			}
			if (this.m_AngleList.Count > 1)
			{
				string text = "A";
				// The label letter comes from the wall angle plus the main room angle, normalised
				// into 0..360: 90→D, 180→C, 270→B, and anything else→A. Letters appear only when
				// the room has more than one direction.
				double num8 = ang + this.m_dMainAngle;
				if (num8 < 0.0)
				{
					num8 += 360.0;
				}
				if (Math.Abs(num8 - 90.0) < 5.0)
				{
					text = "D";
				}
				else if (Math.Abs(num8 - 180.0) < 5.0)
				{
					text = "C";
				}
				else if (Math.Abs(num8 - 270.0) < 5.0)
				{
					text = "B";
				}
				CommOutput.AddTextC(this.xe_out, text + "向柜体立面图", "", "三维家文字", 180.0, 0.0, CommOutput.ToPoint3dStr((num3 + num2) / 2.0, num4 - 150.0 - 200.0, 0.0), "", "", "", "LV-2D");
			}
			else
			{
				CommOutput.AddTextC(this.xe_out, "柜体立面图", "", "三维家文字", 180.0, 0.0, CommOutput.ToPoint3dStr((num3 + num2) / 2.0, num4 - 150.0 - 200.0, 0.0), "", "", "", "LV-2D");
			}
			IList<Point2d> list9 = new List<Point2d>();
			list6 = new List<Point2d>();
			foreach (LineData lineData7 in list3)
			{
				if (lineData7.section.Count >= 3 && lineData7.paths.Count != 0)
				{
					list5 = MathFunc.GetPointsMinMax(lineData7.section);
					foreach (Path path in lineData7.paths)
					{
						if (path.pts.Count >= 2)
						{
							list9 = MathFunc.GetPointsMinMax(path.pts);
							// Moulding path extents are clipped to the cabinet width, so hatches
							// never run past the outer parts.
							if (list9[0].X < num2)
							{
								list9[0].X = num2;
							}
							if (list9[1].X > num3)
							{
								list9[1].X = num3;
							}
							// A section with negative X gets a slanted quad, with the top edge
							// shifted by the overhang. Otherwise the hatch is a plain rectangle of
							// clipped path length by section height, placed at the path's start X
							// and pathZ.
							if (list5[0].X < 0.0)
							{
								list6.Clear();
								list6.Add(new Point2d(0.0, list5[0].Y));
								list6.Add(new Point2d(list9[1].X - list9[0].X, list5[0].Y));
								list6.Add(new Point2d(list9[1].X - list9[0].X - list5[0].X, list5[1].Y));
								list6.Add(new Point2d(list5[0].X, list5[1].Y));
								CommOutput.AddHatch(this.xe_out, CommOutput.ToPoint2dListStr(list6), "ANSI31", 20.0, 0.0, CommOutput.ToPoint3dStr(list9[0].X, lineData7.pathZ, 0.0), lineData7.type, "线型", "0,0,255", "LV-2D");
								point3d = new Point3d(num2, list5[0].Y + lineData7.pathZ, 0.0);
								point3d2 = new Point3d(num2, list5[1].Y + lineData7.pathZ, 0.0);
								// Each moulding adds a height dim on the left edge at level 0.
								// SetDimLevel below restacks it with the overall dim.
								new DimLevelDef(point3d, point3d2, Math.Abs(list5[0].Y - list5[1].Y), 0, false).AddListEx(list7);
							}
							else
							{
								list6.Clear();
								list6.Add(new Point2d(0.0, list5[0].Y));
								list6.Add(new Point2d(list9[1].X - list9[0].X, list5[0].Y));
								list6.Add(new Point2d(list9[1].X - list9[0].X, list5[1].Y));
								list6.Add(new Point2d(0.0, list5[1].Y));
								CommOutput.AddHatch(this.xe_out, CommOutput.ToPoint2dListStr(list6), "ANSI31", 20.0, 0.0, CommOutput.ToPoint3dStr(list9[0].X, lineData7.pathZ, 0.0), lineData7.type, "线型", "0,0,255", "LV-2D");
								point3d = new Point3d(num2, list5[0].Y + lineData7.pathZ, 0.0);
								point3d2 = new Point3d(num2, list5[1].Y + lineData7.pathZ, 0.0);
								new DimLevelDef(point3d, point3d2, Math.Abs(list5[0].Y - list5[1].Y), 0, false).AddListEx(list7);
							}
						}
					}
				}
			}
			if (list7.Count > 0)
			{
				DimLevelDef.SetDimLevel(list7);
				foreach (DimLevelDef dimLevelDef3 in list7)
				{
					Point3d point3d5 = new Point3d(dimLevelDef3.StartPoint.X - 150.0 - num7 * (double)dimLevelDef3.Level, dimLevelDef3.StartPoint.Y, 0.0);
					CommOutput.AddDim(this.xe_out, Math.Round(dimLevelDef3.Length, 0).ToString(), CommOutput.ToPoint3dStr(dimLevelDef3.StartPoint), CommOutput.ToPoint3dStr(dimLevelDef3.EndPoint), CommOutput.ToPoint3dStr(point3d5), "3vjia-s", 0.0, "", "", "", "0,0,255", "LV-2D");
				}
			}
			if (list8.Count > 0)
			{
				DimLevelDef.SetDimLevel(list8);
				foreach (DimLevelDef dimLevelDef4 in list8)
				{
					Point3d point3d6 = new Point3d(dimLevelDef4.StartPoint.X, dimLevelDef4.StartPoint.Y - 150.0 - num7 * (double)dimLevelDef4.Level, 0.0);
					CommOutput.AddDim(this.xe_out, Math.Round(dimLevelDef4.Length, 0).ToString(), CommOutput.ToPoint3dStr(dimLevelDef4.StartPoint), CommOutput.ToPoint3dStr(dimLevelDef4.EndPoint), CommOutput.ToPoint3dStr(point3d6), "3vjia-s", 0.0, "", "", "", "0,0,255", "LV-2D");
				}
			}
			// Parts are sorted by Index so the details follow label order. The detail block starts
			// 1000 to the right of the view.
			list2 = list2.OrderBy((Part p) => p.Index).ToList<Part>();
			double num9 = this.startX + num3 + 1000.0;
			double num10 = this.startY;
			this.CreateCabinetDetail(list2, ref num9, ref num10);
			// A further 2000 gap is left before the next direction's view.
			this.startY -= 2000.0;
		}
	}
}
