// Stands in for the LayeredSkin skin library: the shared pieces (TextShowModes, the Borders of every
// control and element, drawing helpers) and the namespaces LayeredSkin.Efforts / LayeredSkin.Gdip,
// which the callers only name in a using.
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace LayeredSkin
{
    /// <summary>文字显示方式：普通或带光晕</summary>
    public enum TextShowModes
    {
        Ordinary,
        Halo
    }

    /// <summary>
    /// The four borders of a control or element. A side is drawn when its colour is not Empty
    /// (nor fully transparent) and its width is above 0; a change repaints the owner.
    /// </summary>
    public class Borders
    {
        private readonly Action changed;
        private Color topColor, bottomColor, leftColor, rightColor;
        private int topWidth = 1, bottomWidth = 1, leftWidth = 1, rightWidth = 1;

        internal Borders(Action changed)
        {
            this.changed = changed;
        }

        public Color TopColor { get { return topColor; } set { topColor = value; changed(); } }
        public Color BottomColor { get { return bottomColor; } set { bottomColor = value; changed(); } }
        public Color LeftColor { get { return leftColor; } set { leftColor = value; changed(); } }
        public Color RightColor { get { return rightColor; } set { rightColor = value; changed(); } }
        public int TopWidth { get { return topWidth; } set { topWidth = value; changed(); } }
        public int BottomWidth { get { return bottomWidth; } set { bottomWidth = value; changed(); } }
        public int LeftWidth { get { return leftWidth; } set { leftWidth = value; changed(); } }
        public int RightWidth { get { return rightWidth; } set { rightWidth = value; changed(); } }

        internal void Paint(Graphics g, Rectangle r)
        {
            Side(g, topColor, new Rectangle(r.X, r.Y, r.Width, topWidth));
            Side(g, bottomColor, new Rectangle(r.X, r.Bottom - bottomWidth, r.Width, bottomWidth));
            Side(g, leftColor, new Rectangle(r.X, r.Y, leftWidth, r.Height));
            Side(g, rightColor, new Rectangle(r.Right - rightWidth, r.Y, rightWidth, r.Height));
        }

        private static void Side(Graphics g, Color c, Rectangle r)
        {
            if (c.A == 0 || r.Width <= 0 || r.Height <= 0)
                return;
            using (SolidBrush b = new SolidBrush(c))
                g.FillRectangle(b, r);
        }
    }

    /// <summary>绘制辅助：图片布局、文字（含光晕）</summary>
    internal static class Draw
    {
        internal static void Fill(Graphics g, Color c, Rectangle r)
        {
            if (c.A == 0)
                return;
            using (SolidBrush b = new SolidBrush(c))
                g.FillRectangle(b, r);
        }

        internal static void Image(Graphics g, Image img, Rectangle r, ImageLayout layout)
        {
            if (img == null)
                return;
            Size s = img.Size;
            switch (layout)
            {
                case ImageLayout.Tile:
                    for (int y = r.Y; y < r.Bottom; y += s.Height)
                        for (int x = r.X; x < r.Right; x += s.Width)
                            g.DrawImage(img, x, y, s.Width, s.Height);
                    break;
                case ImageLayout.Stretch:
                    g.DrawImage(img, r);
                    break;
                default:
                    g.DrawImage(img, r.X, r.Y, s.Width, s.Height);
                    break;
            }
        }

        /// <summary>ContentAlignment 转成 StringFormat</summary>
        internal static StringFormat Format(ContentAlignment a)
        {
            StringFormat f = new StringFormat();
            int v = (int)a;
            // ContentAlignment: Top* 0x001-0x004, Middle* 0x010-0x040, Bottom* 0x100-0x400
            f.LineAlignment = v < 0x10 ? StringAlignment.Near : v < 0x100 ? StringAlignment.Center : StringAlignment.Far;
            int h = v < 0x10 ? v : v < 0x100 ? v >> 4 : v >> 8;
            f.Alignment = h == 1 ? StringAlignment.Near : h == 2 ? StringAlignment.Center : StringAlignment.Far;
            return f;
        }

        internal static void Text(Graphics g, string text, Font font, Color color, RectangleF r, StringFormat f,
            TextRenderingHint hint, bool halo, Color haloColor, int haloSize)
        {
            if (string.IsNullOrEmpty(text) || color.A == 0)
                return;
            TextRenderingHint old = g.TextRenderingHint;
            g.TextRenderingHint = hint;
            if (halo && haloSize > 0 && haloColor.A > 0)
            {
                // 光晕：在文字四周以半透明光晕色重复绘制
                int s = Math.Max(1, haloSize / 2);
                using (SolidBrush hb = new SolidBrush(Color.FromArgb(Math.Max(1, haloColor.A / 3), haloColor)))
                    for (int dy = -s; dy <= s; dy++)
                        for (int dx = -s; dx <= s; dx++)
                            if (dx * dx + dy * dy <= s * s)
                                g.DrawString(text, font, hb, new RectangleF(r.X + dx, r.Y + dy, r.Width, r.Height), f);
            }
            using (SolidBrush b = new SolidBrush(color))
                g.DrawString(text, font, b, r, f);
            g.TextRenderingHint = old;
        }
    }
}

namespace LayeredSkin.Efforts
{
    // Only named in a using (SettingForm.cs); nothing of it is used.
    internal static class EffortsNamespace
    {
    }
}

namespace LayeredSkin.Gdip
{
    // Only named in a using (SettingForm.CadParams.cs); nothing of it is used.
    internal static class GdipNamespace
    {
    }
}
