/*
 * Plain record of two XY points plus one extra number r, which is zero when omitted.
 */
namespace CommModel
{
    /// <summary>
    /// 两点（矩形或线段）记录，r 为附加值（如高度或角度）
    /// </summary>
    public class TwoPoint
    {
        public double x1 { get; set; }
        public double y1 { get; set; }
        public double x2 { get; set; }
        public double y2 { get; set; }
        public double r { get; set; }

        public TwoPoint(double x1, double y1, double x2, double y2, double r = 0)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.r = r;
        }
    }
}
