using System.Collections.Generic;
using System.Linq;
using Comm;
using CommModel;
using TorlaVel;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>
    /// The bottom libraries: Comm, TorlaVel and CommModel, with the Media3D stand-in.
    /// </summary>
    public class CommTests
    {
        [Fact]
        public void ArcCenterAndMidFromBulge()
        {
            // Quarter arc (bulge tan(22.5°)) from (0,0) to (2,0): centre (1,1), mid point (1, 1-√2).
            Point2d c = Maths.GetArcCenter(new Point2d(0, 0), new Point2d(2, 0), 0.4142);
            Point2d m = Maths.GetArcMid(new Point2d(0, 0), new Point2d(2, 0), 0.4142);
            Assert.Equal(1, c.X, 3);
            Assert.Equal(1, c.Y, 3);
            Assert.Equal(1, m.X, 3);
            Assert.Equal(-0.414, m.Y, 3);
        }

        [Fact]
        public void MinMaxOfBoxTurnedAboutZ()
        {
            // w 100, d 50, h 30: corners (0,0) (0,-50) (100,-50) (100,0) turned 90° go to x 0..50, y 0..100.
            IList<Point3d> mm = MathFunc.GetMinMaxByWDH(100, 50, 30, 0, 0, 90);
            Assert.Equal(new[] { 0.0, 0, 0, 50, 100, 30 }, new[] { mm[0].X, mm[0].Y, mm[0].Z, mm[1].X, mm[1].Y, mm[1].Z }.Select(v => System.Math.Round(v, 9)));
        }

        [Fact]
        public void PointsColineOrdersPointsByXThenY()
        {
            Assert.True(Maths.IsPointsColine(new List<Point3d> { new Point3d(2, 2, 0), new Point3d(0, 0, 0), new Point3d(1, 1, 0) }));
            Assert.False(Maths.IsPointsColine(new List<Point3d> { new Point3d(2, 2, 0), new Point3d(0, 0, 0), new Point3d(1, 0, 0) }));
            // A peak between two ends at the same height is not a line.
            Assert.False(Maths.IsPointsColine(new List<Point3d> { new Point3d(0, 0, 0), new Point3d(1, 5, 0), new Point3d(2, 0, 0) }));
        }

        [Fact]
        public void DimChainStacksOverallSpanAndDropsDuplicates()
        {
            List<DimLevelDef> dims = new List<DimLevelDef>();
            Point3d s = new Point3d(0, 0, 0), e = new Point3d(0, 100, 0);
            new DimLevelDef(s, e, 0, 0, false).AddListEx(dims);
            // The dim keeps its own copies: moving s and e on makes the next span.
            s.Y = 100; e.Y = 300;
            new DimLevelDef(s, e, 0, 0, false).AddListEx(dims);
            new DimLevelDef(new Point3d(0, 0, 0), new Point3d(0, 300, 0), 0, 0, false).AddListEx(dims);
            new DimLevelDef(new Point3d(0, 100, 0), new Point3d(0, 0, 0), 0, 0, false).AddListEx(dims);
            DimLevelDef.SetDimLevel(dims);
            Assert.Equal(new[] { 100.0, 200, 300 }, dims.Select(d => d.Length));
            Assert.Equal(new[] { 0, 0, 1 }, dims.Select(d => d.Level));
        }
    }
}
