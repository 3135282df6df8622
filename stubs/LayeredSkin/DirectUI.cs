// Stands in for the LayeredSkin skin library: LayeredSkin.DirectUI, the windowless elements. An
// element is no window: the LayeredBaseControl that holds it (in DUIControls or a list's Items,
// or through a parent element's Controls) draws it at its bounds and routes the mouse and the
// keyboard to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text;
using System.Windows.Forms;
using LayeredSkin.Controls;

namespace LayeredSkin.DirectUI
{
    /// <summary>元素的鼠标事件参数：坐标相对于元素左上角</summary>
    public class DuiMouseEventArgs : MouseEventArgs
    {
        internal DuiMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {
        }
    }

    /// <summary>
    /// A list of elements (DUIControls, Items, Controls). Safe to change from any thread; it
    /// enumerates a snapshot. One element may sit in several lists.
    /// </summary>
    public class DuiControlCollection : IEnumerable<DuiBaseControl>
    {
        private readonly List<DuiBaseControl> list = new List<DuiBaseControl>();
        private readonly LayeredBaseControl host;
        private readonly DuiBaseControl parent;

        internal DuiControlCollection(LayeredBaseControl host, DuiBaseControl parent)
        {
            this.host = host;
            this.parent = parent;
        }

        public DuiBaseControl this[int index]
        {
            get { lock (list) return list[index]; }
        }

        public int Count
        {
            get { lock (list) return list.Count; }
        }

        public void Add(DuiBaseControl item)
        {
            lock (list) list.Add(item);
            item.AddOwner(this);
            Changed();
        }

        public void AddRange(DuiBaseControl[] items)
        {
            foreach (DuiBaseControl item in items)
            {
                lock (list) list.Add(item);
                item.AddOwner(this);
            }
            Changed();
        }

        public void Clear()
        {
            DuiBaseControl[] old = ToArray();
            lock (list) list.Clear();
            foreach (DuiBaseControl item in old)
                item.RemoveOwner(this);
            Changed();
        }

        internal int IndexOf(DuiBaseControl item)
        {
            lock (list) return list.IndexOf(item);
        }

        internal DuiBaseControl[] ToArray()
        {
            lock (list) return list.ToArray();
        }

        public IEnumerator<DuiBaseControl> GetEnumerator()
        {
            return ((IEnumerable<DuiBaseControl>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Changed()
        {
            if (host != null)
                host.InvalidateSafe();
            if (parent != null)
                parent.Invalidate();
        }
    }

    /// <summary>无窗口元素的基类</summary>
    public class DuiBaseControl
    {
        private readonly List<DuiControlCollection> owners = new List<DuiControlCollection>();
        private Rectangle bounds = new Rectangle(0, 0, 100, 23);
        private Color backColor = Color.Transparent;
        private Color foreColor = SystemColors.ControlText;
        private Font font;
        private Image backgroundImage;
        private ImageLayout backgroundImageLayout = ImageLayout.None;
        private bool visible = true;
        private bool showBorder = true;
        private Padding margin;

        public DuiBaseControl()
        {
            Borders = new Borders(Invalidate);
            Controls = new DuiControlCollection(null, this);
            Enabled = true;
            CanFocus = true;
        }

        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;
        public event EventHandler<DuiMouseEventArgs> MouseClick;
        public event EventHandler<DuiMouseEventArgs> MouseUp;
        /// <summary>绘制之前触发（可在此调整子元素位置）</summary>
        public event PaintEventHandler PrePaint;

        public string Name { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; }
        public Borders Borders { get; private set; }
        /// <summary>子元素，位置相对于本元素</summary>
        public DuiControlCollection Controls { get; private set; }

        public Color BackColor { get { return backColor; } set { backColor = value; Invalidate(); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Invalidate(); } }
        public Font Font { get { return font ?? Control.DefaultFont; } set { font = value; Invalidate(); } }
        public Image BackgroundImage { get { return backgroundImage; } set { backgroundImage = value; Invalidate(); } }
        public ImageLayout BackgroundImageLayout { get { return backgroundImageLayout; } set { backgroundImageLayout = value; Invalidate(); } }
        public bool Visible { get { return visible; } set { visible = value; Invalidate(); } }
        public bool ShowBorder { get { return showBorder; } set { showBorder = value; Invalidate(); } }
        /// <summary>列表中排列时的外边距</summary>
        public Padding Margin { get { return margin; } set { margin = value; Invalidate(); } }

        /// <summary>元素在宿主（或父元素）中的区域</summary>
        public Rectangle ClientRectangle
        {
            get { return bounds; }
            set
            {
                if (bounds == value)
                    return;
                bounds = value;
                Invalidate();
            }
        }
        public Point Location { get { return bounds.Location; } set { ClientRectangle = new Rectangle(value, bounds.Size); } }
        public Size Size { get { return bounds.Size; } set { ClientRectangle = new Rectangle(bounds.Location, value); } }
        public int Left { get { return bounds.X; } set { Location = new Point(value, bounds.Y); } }
        public int Top { get { return bounds.Y; } set { Location = new Point(bounds.X, value); } }
        public int Width { get { return bounds.Width; } set { Size = new Size(value, bounds.Height); } }
        public int Height { get { return bounds.Height; } set { Size = new Size(bounds.Width, value); } }

        /// <summary>为 true 时修改属性不重绘宿主</summary>
        public bool SuspendInvalidate { get; set; }

        // 以下外观设置在此实现中不起作用
        public bool AutoSize { get; set; }
        public object BackgroundRender { get; set; }
        public bool BitmapCache { get; set; }
        public object BorderPath { get; set; }
        public object BorderRender { get; set; }
        public bool CanFocus { get; set; }
        public Cursor CurrentCursor { get; set; }
        public Cursor Cursor { get; set; }
        public DockStyle Dock { get; set; }
        public bool IsMoveParentPaint { get; set; }
        public bool ParentInvalidate { get; set; }

        /// <summary>宿主已把键盘焦点交给本元素</summary>
        internal bool HasFocus { get; set; }

        internal virtual bool TakesKeys
        {
            get { return false; }
        }

        internal void AddOwner(DuiControlCollection c)
        {
            lock (owners) owners.Add(c);
        }

        internal void RemoveOwner(DuiControlCollection c)
        {
            lock (owners) owners.Remove(c);
        }

        /// <summary>请所有宿主重绘（可从任意线程调用）</summary>
        internal void Invalidate()
        {
            if (SuspendInvalidate)
                return;
            DuiControlCollection[] o;
            lock (owners) o = owners.ToArray();
            foreach (DuiControlCollection c in o)
                c.Changed();
        }

        /// <summary>在 r（宿主坐标）处绘制本元素及其子元素</summary>
        internal void Paint(Graphics g, Rectangle r)
        {
            if (!visible || r.Width <= 0 || r.Height <= 0)
                return;
            GraphicsState st = g.Save();
            g.SetClip(r, CombineMode.Intersect);
            g.TranslateTransform(r.X, r.Y);
            Rectangle own = new Rectangle(0, 0, r.Width, r.Height);
            Arrange();
            PaintEventHandler pre = PrePaint;
            if (pre != null)
                pre(this, new PaintEventArgs(g, own));
            Draw.Fill(g, backColor, own);
            Draw.Image(g, backgroundImage, own, backgroundImageLayout);
            OnPaint(g, own);
            foreach (DuiBaseControl c in Controls.ToArray())
                c.Paint(g, c.ClientRectangle);
            if (showBorder)
                Borders.Paint(g, own);
            g.Restore(st);
        }

        /// <summary>绘制前摆放子元素</summary>
        internal virtual void Arrange()
        {
        }

        internal virtual void OnPaint(Graphics g, Rectangle r)
        {
        }

        /// <summary>把 p 处从本元素到最深子元素的路径（宿主坐标的区域）加入 path</summary>
        internal void HitTest(Point p, Rectangle r, List<KeyValuePair<DuiBaseControl, Rectangle>> path)
        {
            path.Add(new KeyValuePair<DuiBaseControl, Rectangle>(this, r));
            DuiBaseControl[] cs = Controls.ToArray();
            for (int i = cs.Length - 1; i >= 0; i--)
            {
                Rectangle cr = cs[i].ClientRectangle;
                cr.Offset(r.Location);
                if (cs[i].visible && cs[i].Enabled && cr.Contains(p))
                {
                    cs[i].HitTest(p, cr, path);
                    return;
                }
            }
        }

        internal void RaiseMouseEnter()
        {
            MouseEnter?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseMouseLeave()
        {
            MouseLeave?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseMouseUp(DuiMouseEventArgs e)
        {
            MouseUp?.Invoke(this, e);
        }

        /// <summary>按下并在本元素上松开；r 为元素在宿主中的区域</summary>
        internal virtual void OnClick(Control host, Rectangle r, DuiMouseEventArgs e)
        {
            MouseClick?.Invoke(this, e);
        }

        internal virtual void OnKeyPress(KeyPressEventArgs e)
        {
        }
    }

    /// <summary>文字元素</summary>
    public class DuiLabel : DuiBaseControl
    {
        private string text = "";
        private ContentAlignment textAlign = ContentAlignment.TopLeft;
        private StringFormat format = Draw.Format(ContentAlignment.TopLeft);
        private int textPadding;
        private TextRenderingHint textRenderMode = TextRenderingHint.SystemDefault;

        public string Text { get { return text; } set { text = value ?? ""; Invalidate(); } }

        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set
            {
                textAlign = value;
                StringFormat f = Draw.Format(value);
                format.Alignment = f.Alignment;
                format.LineAlignment = f.LineAlignment;
                Invalidate();
            }
        }

        public StringFormat StringFormat { get { return format; } set { format = value ?? Draw.Format(textAlign); Invalidate(); } }
        public int TextPadding { get { return textPadding; } set { textPadding = value; Invalidate(); } }
        public TextRenderingHint TextRenderMode { get { return textRenderMode; } set { textRenderMode = value; Invalidate(); } }

        internal override void OnPaint(Graphics g, Rectangle r)
        {
            Rectangle t = Rectangle.Inflate(r, -textPadding, -textPadding);
            Draw.Text(g, text, Font, ForeColor, t, format, textRenderMode, false, Color.Empty, 0);
        }
    }

    /// <summary>按钮元素：居中的文字</summary>
    public class DuiButton : DuiLabel
    {
        public DuiButton()
        {
            TextAlign = ContentAlignment.MiddleCenter;
        }
    }

    /// <summary>复选框元素：单击切换 Checked</summary>
    public class DuiCheckBox : DuiLabel
    {
        private bool isChecked;

        public DuiCheckBox()
        {
            TextAlign = ContentAlignment.MiddleLeft;
        }

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal override void OnClick(Control host, Rectangle r, DuiMouseEventArgs e)
        {
            Checked = !Checked;
            base.OnClick(host, r, e);
        }

        internal override void OnPaint(Graphics g, Rectangle r)
        {
            int s = Math.Max(4, Math.Min(14, r.Height - 2));
            Rectangle box = new Rectangle(r.X + 1, r.Y + (r.Height - s) / 2, s - 1, s - 1);
            g.FillRectangle(Brushes.White, box);
            g.DrawRectangle(Pens.Gray, box);
            if (isChecked)
            {
                using (Pen p = new Pen(ForeColor, 2))
                    g.DrawLines(p, new[] { new Point(box.X + 2, box.Y + s / 2), new Point(box.X + s / 2 - 1, box.Bottom - 3), new Point(box.Right - 2, box.Y + 2) });
            }
            base.OnPaint(g, new Rectangle(r.X + s + 4, r.Y, Math.Max(0, r.Width - s - 4), r.Height));
        }
    }

    /// <summary>下拉框的弹出层</summary>
    public class DuiDropDown : ToolStripDropDown
    {
        private Color borderColor = Color.Gray;

        public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderColor.A > 0)
                using (Pen p = new Pen(borderColor))
                    e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
        }
    }

    /// <summary>
    /// 下拉框元素：单击弹出 InnerListBox（Items 即其 Items），选中一项后设置 SelectedIndex
    /// 并触发 SelectedIndexChanged。
    /// </summary>
    public class DuiComboBox : DuiLabel
    {
        private readonly ToolStripControlHost listHost;
        private int selectedIndex = -1;

        public DuiComboBox()
        {
            TextAlign = ContentAlignment.MiddleLeft;
            InnerListBox = new LayeredListBox();
            InnerListBox.BackColor = Color.White;
            InnerListBox.ItemClicked += Pick;
            listHost = new ToolStripControlHost(InnerListBox);
            listHost.AutoSize = false;
            listHost.Margin = Padding.Empty;
            listHost.Padding = Padding.Empty;
            ToolStripDropDown = new DuiDropDown();
            ToolStripDropDown.Padding = new Padding(1);
            ToolStripDropDown.Items.Add(listHost);
        }

        public event EventHandler SelectedIndexChanged;

        public LayeredListBox InnerListBox { get; private set; }
        public DuiDropDown ToolStripDropDown { get; private set; }

        public DuiControlCollection Items
        {
            get { return InnerListBox.Items; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= Items.Count)
                    throw new ArgumentOutOfRangeException("value", value, "SelectedIndex");
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                Invalidate();
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal override void OnClick(Control host, Rectangle r, DuiMouseEventArgs e)
        {
            base.OnClick(host, r, e);
            Size s;
            if (ToolStripDropDown.AutoSize)
                s = new Size(r.Width - 2, Math.Max(20, Math.Min(InnerListBox.ContentLength(), 200)));
            else
                s = new Size(ToolStripDropDown.Width - 2, ToolStripDropDown.Height - 2);
            listHost.Size = s;
            InnerListBox.Size = s;
            ToolStripDropDown.Show(host, new Point(r.Left, r.Bottom));
            // Mono 的 ToolStripControlHost 可能按旧尺寸摆放列表，这里对齐到宿主项
            InnerListBox.Location = listHost.Bounds.Location;
        }

        private void Pick(DuiBaseControl item)
        {
            ToolStripDropDown.Close();
            int i = Items.IndexOf(item);
            if (i >= 0)
                SelectedIndex = i;
        }

        internal override void OnPaint(Graphics g, Rectangle r)
        {
            base.OnPaint(g, new Rectangle(r.X, r.Y, Math.Max(0, r.Width - 16), r.Height));
            int x = r.Right - 12, y = r.Y + r.Height / 2 - 2;
            using (SolidBrush b = new SolidBrush(ForeColor))
                g.FillPolygon(b, new[] { new Point(x, y), new Point(x + 8, y), new Point(x + 4, y + 4) });
        }
    }

    /// <summary>图片元素</summary>
    public class DuiPictureBox : DuiBaseControl
    {
        private Image image;
        private PictureBoxSizeMode sizeMode;

        public Image Image { get { return image; } set { image = value; Invalidate(); } }
        public PictureBoxSizeMode SizeMode { get { return sizeMode; } set { sizeMode = value; Invalidate(); } }
        // 多帧动画设置在此实现中不起作用：只显示 Image
        public Image[] Images { get; set; }
        public bool AutoPlay { get; set; }
        public int Interval { get; set; }
        public bool MultiImageAnimation { get; set; }

        internal override void OnPaint(Graphics g, Rectangle r)
        {
            Draw.Image(g, image, r, sizeMode == PictureBoxSizeMode.StretchImage ? ImageLayout.Stretch : ImageLayout.None);
        }
    }

    /// <summary>文本框中的一个字符</summary>
    public class DuiChar : DuiBaseControl
    {
        private static readonly Graphics Measurer = Graphics.FromImage(new Bitmap(1, 1));
        private static readonly StringFormat Typographic = MakeFormat();
        internal readonly char Char;

        internal DuiChar(char c, Font font, Color color)
        {
            Char = c;
            Font = font;
            ForeColor = color;
            SizeF s;
            lock (Measurer)
                s = Measurer.MeasureString(c.ToString(), font, PointF.Empty, Typographic);
            Size = new Size((int)Math.Ceiling(s.Width), (int)Math.Ceiling(Math.Max(s.Height, font.GetHeight())));
        }

        private static StringFormat MakeFormat()
        {
            StringFormat f = (StringFormat)StringFormat.GenericTypographic.Clone();
            f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            return f;
        }

        internal override void OnPaint(Graphics g, Rectangle r)
        {
            using (SolidBrush b = new SolidBrush(ForeColor))
                g.DrawString(Char.ToString(), Font, b, r.X, r.Y, Typographic);
        }
    }

    /// <summary>
    /// 文本框元素：Controls 中每个字符一个 DuiChar；单击后宿主把键盘交给它，KeyPress 之后
    /// （未 Handled 时）退格删除末字符、其他可见字符追加到末尾。
    /// </summary>
    public class DuiTextBox : DuiBaseControl
    {
        public event KeyPressEventHandler KeyPress;

        public string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (DuiBaseControl c in Controls)
                    if (c is DuiChar)
                        sb.Append(((DuiChar)c).Char);
                return sb.ToString();
            }
            set
            {
                Controls.Clear();
                Append(value ?? "");
            }
        }

        internal override bool TakesKeys
        {
            get { return true; }
        }

        private int EndX()
        {
            int x = 3;
            foreach (DuiBaseControl c in Controls)
                x = Math.Max(x, c.Left + c.Width);
            return x;
        }

        private void Append(string s)
        {
            foreach (char ch in s)
                Controls.Add(new DuiChar(ch, Font, ForeColor));
        }

        /// <summary>字符从左边距 3 起依次排列、垂直居中（PrePaint 之前）</summary>
        internal override void Arrange()
        {
            int x = 3;
            foreach (DuiBaseControl c in Controls)
            {
                c.Location = new Point(x, Height / 2 - c.Height / 2);
                x += c.Width;
            }
        }

        internal override void OnKeyPress(KeyPressEventArgs e)
        {
            KeyPress?.Invoke(this, e);
            if (e.Handled)
                return;
            if (e.KeyChar == '\b')
            {
                string t = Text;
                if (t.Length > 0)
                    Text = t.Substring(0, t.Length - 1);
            }
            else if (!char.IsControl(e.KeyChar))
                Append(e.KeyChar.ToString());
        }

        internal override void OnPaint(Graphics g, Rectangle r)
        {
            if (!HasFocus)
                return;
            // 插入符：末字符之后
            int h = Font.Height;
            using (Pen p = new Pen(ForeColor))
                g.DrawLine(p, EndX(), r.Height / 2 - h / 2, EndX(), r.Height / 2 + h / 2);
        }
    }
}
