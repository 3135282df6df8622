/*
 * Lays out a plan view of the current room's base, bottom-cabinet and tatami parts, writing each
 * part, its dimensions, an optional direction block and a title into xe_out. The parts are turned
 * back by the main angle, measured into one bounding box, and shifted so the box starts at
 * (startX, startY). They are then split into four groups by facing, one per wall, and each group
 * adds dimensions to the list for its side. Each side list gets stacked levels before output, and
 * startX is moved on afterwards so that the next plan is placed to the right.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Data;

using Comm;
using TorlaVel;
using CommModel;
using PlaneComm;
namespace SystemCabinet2
{
    public partial class ParseS2V2:ParseCAD
    {
        #region 函数

        /// <summary>
        /// 绘制功能柜平面图
        /// </summary>
        private void BottomCabinetPlane()
        {
            // Only parts whose RoomUID matches curRoom.uid and whose classify is one of the three
            // plan types are kept; positions and angles are then changed in place on these parts.
            var bottoms = prj.Clone().parts.Where(
                p =>
                    p.RoomUID == curRoom.uid && //在当前房间内
                    (p.classify == "Base" || p.classify == "BottomCabinet" || p.classify == "Tatami"));
            // With no matching parts nothing is written and startX stays unchanged.
            if (bottoms.Count() == 0) return;

            IList<Part> plist = new List<Part>();
            plist = bottoms.ToList();
            double delAngle = m_dMainAngle;

            #region //旋转

            // Main angles within 5 degrees are left as drawn; larger ones turn every part about
            // the origin by the negative main angle, so the main wall lines up with the X axis.
            if (Math.Abs(m_dMainAngle) > 5)
            {
                foreach (Part item in plist)
                {
                    Point3d pt = MathFunc.GetRotatePoint(Point3d.Origin, new Point3d(item.posX, item.posY, 0), -delAngle * Math.PI / 180);
                    item.posX = pt.X;
                    item.posY = pt.Y;
                    // Wrapping by 360 once keeps rotateZ in 0..360 for turns within -360..360, which the
                    // facing groups below depend on.
                    item.rotateZ -= delAngle;
                    // For example, a rotateZ of 30 with a main angle of 90 gives -60, which
                    // becomes 300.
                    if (item.rotateZ < 0) item.rotateZ += 360;
                    if (item.rotateZ >= 360) item.rotateZ -= 360;
                }
            }

            #endregion

            // These track the bounding box of all footprints, and the Index of the part that set
            // each edge, so the edges can be read back after the shift below.
            double minX = 0, maxX = 0, minY = 0, maxY = 0;
            int minxNum = 0, maxxNum = 0;
            int minyNum = 0, maxyNum = 0;
            bool frist=true;
            foreach (Part item in plist)
            {
                // The two returned points are used as the low and high corner offsets of the
                // part's turned footprint, measured from its position.
                IList<Point2d> pointList = MathFunc.RotateLengthWidthMinMax(item.width, item.depth, item.rotateZ * Math.PI / 180);
                item.minx = item.posX + pointList[0].X;
                item.miny = item.posY + pointList[0].Y;
                item.maxx = item.posX + pointList[1].X;
                item.maxy = item.posY + pointList[1].Y;

                if (frist)
                {
                    frist = false;
                    minX = item.posX + pointList[0].X;
                    minY = item.posY + pointList[0].Y;
                    maxX = item.posX + pointList[1].X;
                    maxY = item.posY + pointList[1].Y;
                    minxNum = item.Index;
                    maxxNum = item.Index;
                    minyNum = item.Index;
                    maxyNum = item.Index;
                }
                else
                {

                    // Strict comparisons mean that on a tie the earlier part keeps the edge.
                    if (minX > item.posX + pointList[0].X) { minX = item.posX + pointList[0].X; minxNum = item.Index; }
                    if (maxX < item.posX + pointList[1].X) { maxX = item.posX + pointList[1].X; maxxNum = item.Index; }
                    if (minY > item.posY + pointList[0].Y) { minY = item.posY + pointList[0].Y; minyNum = item.Index; }
                    if (maxY < item.posY + pointList[1].Y) { maxY = item.posY + pointList[1].Y; maxyNum = item.Index; }
                }
            }


            // Every part is moved by the same offset, so the box's lower-left corner lands on
            // (startX, startY); for example, with minX -500 and startX 2000, a part at -500 moves
            // to 2000.
            foreach (Part item in plist)
            {
                Entity pe = (Entity)item;
                pe.posX = pe.posX - minX + startX;
                pe.posY = pe.posY - minY + startY;
                pe.minx = pe.minx - minX + startX;
                pe.maxx = pe.maxx - minX + startX;
                pe.miny = pe.miny - minY + startY;
                pe.maxy = pe.maxy - minY + startY;
            }
            #region //计算最大最小值

            // The edges are read back from the first part carrying each stored Index, so they give
            // the shifted box.
            minX = (plist.Where(p => p.Index == minxNum)).ToList()[0].minx;
            maxX = (plist.Where(p => p.Index == maxxNum)).ToList()[0].maxx;
            minY = (plist.Where(p => p.Index == minyNum)).ToList()[0].miny;
            maxY = (plist.Where(p => p.Index == maxyNum)).ToList()[0].maxy;
            #endregion

            #region //标注
            List<DimLevelDef> xdimListUp = new List<DimLevelDef>();//embed z 0
            List<DimLevelDef> ydimListRi = new List<DimLevelDef>();//z 270
            List<DimLevelDef> xdimListDo = new List<DimLevelDef>();//z 180
            List<DimLevelDef> ydimListLe = new List<DimLevelDef>();//z 90

            // Facings are matched within 5 degrees, and the 0 group also takes angles near 360. A
            // part at any other angle, such as 45, is in no group and is neither drawn nor
            // dimensioned. Top and bottom rows are ordered by minx, and the side columns by miny.
            var embed = plist.Where(p => Math.Abs(p.rotateZ) < 5 || Math.Abs(p.rotateZ - 360) < 5).OrderBy(p => p.minx).ThenBy(p => p.miny);
            var t270 = plist.Where(p => Math.Abs(p.rotateZ - 270) < 5).OrderBy(p => p.miny).ThenBy(p => p.minx);
            var t180 = plist.Where(p => Math.Abs(p.rotateZ - 180) < 5).OrderBy(p => p.minx).ThenBy(p => p.miny);
            var t90 = plist.Where(p => Math.Abs(p.rotateZ - 90) < 5).OrderBy(p => p.miny).ThenBy(p => p.minx);

            double embedWi = 0, t270Wi = 0, t180Wi = 0, t90Wi = 0;//每一边长度
            double dimStartX = 0, dimEndX = 0, dimStartY = 0, dimEndY = 0;//分尺寸线最大最小值

            // Each top part is drawn and its width is dimensioned on the line y = maxY; the run
            // across the whole row is then added.
            if (embed.Count() > 0)
            {
                foreach (Part item in embed)
                {
                    CreateCabinetPlane(xe_out, item, "");
                    Point3d p1 = new Point3d(item.minx, maxY, 0), p2 = new Point3d(item.maxx, maxY, 0);
                    new DimLevelDef(p1, p2).AddListEx(xdimListUp);
                }
                // If the highest left-facing part reaches more than 0.1 above the first top part's
                // bottom, the two share the corner and the run starts at that side part. Otherwise
                // the run starts at the top part, and its depth is dimensioned on the left edge.
                if (t90.Count() > 0 && t90.Last().maxy - embed.First().miny > 0.1) dimStartX = t90.Last().minx;
                else
                {
                    dimStartX = embed.First().minx;
                    Point3d p1 = new Point3d(minX, embed.First().miny, 0), p2 = new Point3d(minX, embed.First().maxy, 0);
                    new DimLevelDef(p1, p2).AddListEx(ydimListLe);
                }

                // The same corner test is made on the right, using the highest right-facing part
                // and the last top part.
                if (t270.Count() > 0 && t270.Last().maxy - embed.Last().miny > 0.1) dimEndX = t270.Last().maxx;
                else
                {
                    dimEndX = embed.Last().maxx;
                    Point3d p1 = new Point3d(maxX, embed.Last().miny, 0), p2 = new Point3d(maxX, embed.Last().maxy, 0);
                    new DimLevelDef(p1, p2).AddListEx(ydimListRi);
                }

                // This run length is compared with the full box width further down.
                embedWi = dimEndX - dimStartX;
                Point3d s1 = new Point3d(dimStartX, maxY, 0), s2 = new Point3d(dimEndX, maxY, 0);
                new DimLevelDef(s1, s2).AddListEx(xdimListUp);
            }

            // Each right-side part is dimensioned on the line x = maxX, and the run along Y is
            // then set between the two corners.
            if (t270.Count() > 0)
            {
                foreach (Part item in t270)
                {
                    CreateCabinetPlane(xe_out, item, "");
                    Point3d p1 = new Point3d(maxX, item.miny, 0), p2 = new Point3d(maxX, item.maxy, 0);
                    new DimLevelDef(p1, p2).AddListEx(ydimListRi);
                }

                // The last top part overlapping this column in X by more than 0.1 makes the column
                // run end at that part's top edge. Otherwise the last column part's width is
                // dimensioned along the top.
                if (embed.Count() > 0 && embed.Last().maxx - t270.Last().minx > 0.1) dimEndY = embed.Last().maxy;
                else
                {
                    dimEndY = t270.Last().maxy;
                    Point3d k1 = new Point3d(t270.Last().minx, maxY, 0), k2 = new Point3d(t270.Last().maxx, maxY, 0);
                    new DimLevelDef(k1, k2).AddListEx(xdimListUp);
                }
                // A bottom-row part reaching into the column's X range sets the run's start;
                // otherwise the first column part is dimensioned along the bottom.
                if (t180.Count() > 0 && t180.Last().maxx - t270.First().minx > 0.1) dimStartY = t180.Last().miny;
                else
                {
                    dimStartY = t270.First().miny;
                    Point3d k1 = new Point3d(t270.First().minx, minY, 0), k2 = new Point3d(t270.First().maxx, minY, 0);
                    new DimLevelDef(k1, k2).AddListEx(xdimListDo);
                }

                t270Wi = dimEndY - dimStartY;
                Point3d s1 = new Point3d(maxX, dimStartY, 0), s2 = new Point3d(maxX, dimEndY, 0);
                new DimLevelDef(s1, s2).AddListEx(ydimListRi);
            }
            // Bottom parts are dimensioned on the line y = minY, with the same corner tests
            // against the left and right columns.
            if (t180.Count() > 0)
            {
                foreach (Part item in t180)
                {
                    CreateCabinetPlane(xe_out, item, "");
                    Point3d p1 = new Point3d(item.minx, minY, 0), p2 = new Point3d(item.maxx, minY, 0);
                    new DimLevelDef(p1, p2).AddListEx(xdimListDo);
                }
                // The start is taken from the lowest left-facing part when the first bottom part
                // rises above it by more than 0.1.
                if (t90.Count() > 0 && t180.First().maxy - t90.First().miny > 0.1) dimStartX = t90.First().minx;
                else
                {
                    dimStartX = t180.First().minx;
                    Point3d p1 = new Point3d(minX, t180.First().miny, 0), p2 = new Point3d(minX, t180.First().maxy, 0);
                    new DimLevelDef(p1, p2).AddListEx(ydimListLe);
                }
                // The end is taken from the lowest right-facing part when the last bottom part
                // rises above it by more than 0.1.
                if (t270.Count() > 0 && t180.Last().maxy - t270.First().miny > 0.1) dimEndX = t270.First().maxx;
                else
                {
                    dimEndX = t180.Last().maxx;
                    Point3d p1 = new Point3d(maxX, t180.Last().miny, 0), p2 = new Point3d(maxX, t180.Last().maxy, 0);
                    new DimLevelDef(p1, p2).AddListEx(ydimListRi);
                }
                t180Wi = dimEndX - dimStartX;
                Point3d s1 = new Point3d(dimStartX, minY, 0), s2 = new Point3d(dimEndX, minY, 0);
                new DimLevelDef(s1, s2).AddListEx(xdimListDo);
            }
            // Left parts are dimensioned on the line x = minX, with corner tests against the
            // bottom row and the top row.
            if (t90.Count() > 0)
            {
                foreach (Part item in t90)
                {
                    CreateCabinetPlane(xe_out, item, "");
                    Point3d p1 = new Point3d(minX, item.miny, 0), p2 = new Point3d(minX, item.maxy, 0);
                    new DimLevelDef(p1, p2).AddListEx(ydimListLe);
                }
                if (t180.Count() > 0 && t90.First().maxx - t180.First().minx > 0.1) dimStartY = t180.First().miny;
                else
                {
                    dimStartY = t90.First().miny;
                    Point3d p1 = new Point3d(t90.First().minx, minY, 0), p2 = new Point3d(t90.First().maxx, minY, 0);
                    new DimLevelDef(p1, p2).AddListEx(xdimListDo);
                }
                // The first top part is used here because top parts are ordered by minx, so it is
                // the one nearest the left column.
                if (embed.Count() > 0 && t90.Last().maxx - embed.First().minx > 0.1) dimEndY = embed.First().maxy;
                else
                {
                    dimEndY = t90.Last().maxy;
                    Point3d p1 = new Point3d(t90.Last().minx, maxY, 0), p2 = new Point3d(t90.Last().maxx, maxY, 0);
                    new DimLevelDef(p1, p2).AddListEx(xdimListUp);
                }
                t90Wi = dimEndY - dimStartY;
                Point3d s1 = new Point3d(minX, dimStartY, 0), s2 = new Point3d(minX, dimEndY, 0);
                new DimLevelDef(s1, s2).AddListEx(ydimListLe);
            }
            // The full width is added only when neither the top run nor the bottom run already
            // equals it; the comparison is exact, so a run of 3000 in a 3000 box skips it.
            if ((embedWi != maxX - minX) && (t180Wi != maxX - minX))
            {
                Point3d o1 = new Point3d(minX, maxY, 0), o2 = new Point3d(maxX, maxY, 0);
                new DimLevelDef(o1, o2).AddListEx(xdimListUp);
            }
            // The full depth goes on the right side when a right run exists, and on the left
            // otherwise.
            if ((t270Wi != maxY - minY) && (t90Wi != maxY - minY))
            {
                if (t270Wi > 0)
                {
                    Point3d p1 = new Point3d(maxX, minY, 0), p2 = new Point3d(maxX, maxY, 0);
                    new DimLevelDef(p1, p2).AddListEx(ydimListRi);
                }
                else if (t90Wi > 0)
                {
                    Point3d p1 = new Point3d(minX, minY, 0), p2 = new Point3d(minX, maxY, 0);
                    new DimLevelDef(p1, p2).AddListEx(ydimListLe);
                }
            }
            #region 标注输出
            // Each dimension level sits 150 further out than the last, starting 150 from its
            // measured edge; for example, level 2 puts the text 150 + 300 = 450 out.
            int yhigh = 150;
            // These four variables are reused from here on to hold how far each side's dimension
            // stack reaches out from the box.
            dimStartX = 0; dimStartY = 0; dimEndX = 0; dimEndY = 0;
            if (xdimListUp.Count > 0)
            {

                // Levels must be set before the loop, because each text position depends on Level.
                DimLevelDef.SetDimLevel(xdimListUp);
                foreach (DimLevelDef ddef in xdimListUp)
                {

                    CommModel.Point3d textpos = new CommModel.Point3d(ddef.StartPoint.X, ddef.StartPoint.Y + 150 + yhigh * ddef.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(ddef.Length, 0).ToString(), CommOutput.ToPoint3dStr(ddef.StartPoint),
                        CommOutput.ToPoint3dStr(ddef.EndPoint), CommOutput.ToPoint3dStr(textpos),
                        "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }

                // The reach is the highest level times 150, plus 150; for example, levels 0 to 2
                // give 450.
                dimEndY = xdimListUp.OrderBy(d => d.Level).Last().Level * yhigh + yhigh;
            }
            if (xdimListDo.Count > 0)
            {
                DimLevelDef.SetDimLevel(xdimListDo);
                foreach (DimLevelDef ddef in xdimListDo)
                {
                    CommModel.Point3d textpos = new CommModel.Point3d(ddef.StartPoint.X, ddef.StartPoint.Y - 150 - yhigh * ddef.Level, 0);
                    CommOutput.AddDim(xe_out, Math.Round(ddef.Length, 0).ToString(), CommOutput.ToPoint3dStr(ddef.StartPoint),
                        CommOutput.ToPoint3dStr(ddef.EndPoint), CommOutput.ToPoint3dStr(textpos),
                        "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
                // The bottom reach is stored in dimStartY and used to drop the title below the
                // dimensions.
                dimStartY = xdimListDo.OrderBy(d => d.Level).Last().Level * yhigh + yhigh;
            }
            if (ydimListLe.Count > 0)
            {
                DimLevelDef.SetDimLevel(ydimListLe);
                foreach (DimLevelDef ddef in ydimListLe)
                {
                    CommModel.Point3d textpos = new CommModel.Point3d(ddef.StartPoint.X - 150 - yhigh * ddef.Level, ddef.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(ddef.Length, 0).ToString(), CommOutput.ToPoint3dStr(ddef.StartPoint),
                        CommOutput.ToPoint3dStr(ddef.EndPoint), CommOutput.ToPoint3dStr(textpos),
                        "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
                dimStartX = ydimListLe.OrderBy(d => d.Level).Last().Level * yhigh + yhigh;
            }
            if (ydimListRi.Count > 0)
            {
                DimLevelDef.SetDimLevel(ydimListRi);
                foreach (DimLevelDef ddef in ydimListRi)
                {
                    CommModel.Point3d textpos = new CommModel.Point3d(ddef.StartPoint.X + 150 + yhigh * ddef.Level, ddef.StartPoint.Y, 0);
                    CommOutput.AddDim(xe_out, Math.Round(ddef.Length, 0).ToString(), CommOutput.ToPoint3dStr(ddef.StartPoint),
                        CommOutput.ToPoint3dStr(ddef.EndPoint), CommOutput.ToPoint3dStr(textpos),
                        "syrenor-s", 0, "", "", "", "0,0,255", "LV-2D");
                }
                // The right reach is stored in dimEndX and used to clear the dimensions when
                // startX is advanced.
                dimEndX = ydimListRi.OrderBy(d => d.Level).Last().Level * yhigh + yhigh;
            }
            #endregion

            #endregion
            #region 方向块

            // A direction block is placed at the box centre, turned by the main angle, only when
            // more than one angle is listed and the mapped drawing file exists.
            if (m_AngleList.Count > 1)
            {
                Point2d pt1 = new Point2d((maxX + minX) / 2, (maxY + minY) / 2);
                string fileName = "directions";
                fileName = GenParam.GetDwgFromCode(fileName);

                if (File.Exists(fileName))
                      CommOutput.AddFile(xe_out, fileName, CommOutput.ToPoint3dStr(pt1.X, pt1.Y, 0), "direction", "", "板件", 0, 0, 0, "LV-2D", 2, 0, 0, m_dMainAngle);

            }

            #endregion

            // The title is centred under the box, 200 below the bottom dimension stack.
            CommOutput.AddTextC(xe_out, "地柜平面图", "", "三维家文字", 180, 0, CommOutput.ToPoint3dStr((maxX + minX) / 2, minY - dimStartY - 200, 0), "", "", "", "LV-2D");
            // The next plan starts 1500 past the right edge and its dimension stack.
            startX = maxX + dimEndX + 1500;
        }
        #endregion


    }
}
