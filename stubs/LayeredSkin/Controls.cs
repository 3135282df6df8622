// Stands in for the LayeredSkin skin library: LayeredSkin.Controls, the windowed controls. Each
// is a WinForms Control with a transparent background by default; it draws its DUIControls
// (windowless elements) and routes the mouse and keyboard to them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using LayeredSkin.DirectUI;

namespace LayeredSkin.Controls
{
    public enum ControlStates
    {
        Normal,
        Hover,
        Pressed
    }

    public enum ListOrientation
    {
        Vertical
    }

    /// <summary>
    /// 控件基类：背景色/背景图（Control 自身）、内容、DUIControls 元素、边框依次绘制。鼠标在元素
    /// 间移动时触发元素的 MouseEnter/MouseLeave，松开时 MouseUp，按下并松开于同一元素时
    /// MouseClick（由最深的元素向外逐层触发）。
    /// </summary>
    public class LayeredBaseControl : Control
    {
        private List<KeyValuePair<DuiBaseControl, Rectangle>> hover = new List<KeyValuePair<DuiBaseControl, Rectangle>>();
        private DuiBaseControl pressed;
        private DuiBaseControl keyTarget;

        public LayeredBaseControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            Borders = new Borders(InvalidateSafe);
            DUIControls = new DuiControlCollection(this, null);
        }

        public Borders Borders { get; private set; }
        /// <summary>设计器保存的画布缓存；此实现直接绘制，不使用它</summary>
        public Bitmap Canvas { get; set; }
        /// <summary>元素，按各自 ClientRectangle 放置</summary>
        public DuiControlCollection DUIControls { get; private set; }

        /// <summary>单击了某个顶层元素（供下拉框使用）</summary>
        internal event Action<DuiBaseControl> ItemClicked;

        internal virtual bool BordersShown
        {
            get { return true; }
        }

        /// <summary>重绘；从其他线程调用时转到界面线程</summary>
        internal void InvalidateSafe()
        {
            if (IsDisposed)
                return;
            if (!InvokeRequired)
            {
                Invalidate();
                return;
            }
            if (IsHandleCreated)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(Invalidate));
                }
                catch (InvalidOperationException)
                {
                    // 句柄刚被销毁
                }
            }
        }

        /// <summary>顶层元素及其在控件中的区域</summary>
        internal virtual List<KeyValuePair<DuiBaseControl, Rectangle>> Layout()
        {
            List<KeyValuePair<DuiBaseControl, Rectangle>> l = new List<KeyValuePair<DuiBaseControl, Rectangle>>();
            foreach (DuiBaseControl c in DUIControls)
                l.Add(new KeyValuePair<DuiBaseControl, Rectangle>(c, c.ClientRectangle));
            return l;
        }

        internal virtual void PaintContent(Graphics g)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintContent(e.Graphics);
            foreach (KeyValuePair<DuiBaseControl, Rectangle> x in Layout())
                x.Key.Paint(e.Graphics, x.Value);
            if (BordersShown)
                Borders.Paint(e.Graphics, ClientRectangle);
        }

        private List<KeyValuePair<DuiBaseControl, Rectangle>> HitTest(Point p)
        {
            List<KeyValuePair<DuiBaseControl, Rectangle>> path = new List<KeyValuePair<DuiBaseControl, Rectangle>>();
            List<KeyValuePair<DuiBaseControl, Rectangle>> l = Layout();
            for (int i = l.Count - 1; i >= 0; i--)
            {
                if (l[i].Key.Visible && l[i].Key.Enabled && l[i].Value.Contains(p))
                {
                    l[i].Key.HitTest(p, l[i].Value, path);
                    break;
                }
            }
            return path;
        }

        private static int Find(List<KeyValuePair<DuiBaseControl, Rectangle>> path, DuiBaseControl c)
        {
            return c == null ? -1 : path.FindIndex(x => x.Key == c);
        }

        private static DuiMouseEventArgs Args(MouseEventArgs e, Rectangle r)
        {
            return new DuiMouseEventArgs(e.Button, e.Clicks, e.X - r.X, e.Y - r.Y, e.Delta);
        }

        private void SetHover(List<KeyValuePair<DuiBaseControl, Rectangle>> path)
        {
            List<KeyValuePair<DuiBaseControl, Rectangle>> old = hover;
            hover = path;
            for (int i = old.Count - 1; i >= 0; i--)
                if (Find(path, old[i].Key) < 0)
                    old[i].Key.RaiseMouseLeave();
            foreach (KeyValuePair<DuiBaseControl, Rectangle> x in path)
                if (Find(old, x.Key) < 0)
                    x.Key.RaiseMouseEnter();
        }

        private void SetKeyTarget(DuiBaseControl c)
        {
            if (keyTarget == c)
                return;
            if (keyTarget != null)
            {
                keyTarget.HasFocus = false;
                keyTarget.Invalidate();
            }
            keyTarget = c;
            if (c != null)
            {
                c.HasFocus = true;
                c.Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetHover(HitTest(e.Location));
        }

        /// <summary>内容移动后按鼠标当前位置更新悬停元素</summary>
        internal void RefreshHover()
        {
            Point p = PointToClient(MousePosition);
            SetHover(ClientRectangle.Contains(p) ? HitTest(p) : new List<KeyValuePair<DuiBaseControl, Rectangle>>());
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHover(new List<KeyValuePair<DuiBaseControl, Rectangle>>());
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            List<KeyValuePair<DuiBaseControl, Rectangle>> path = HitTest(e.Location);
            pressed = path.Count > 0 ? path[path.Count - 1].Key : null;
            DuiBaseControl k = null;
            foreach (KeyValuePair<DuiBaseControl, Rectangle> x in path)
                if (x.Key.TakesKeys && x.Key.CanFocus)
                    k = x.Key;
            SetKeyTarget(k);
            if (k != null)
                Focus();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            List<KeyValuePair<DuiBaseControl, Rectangle>> path = HitTest(e.Location);
            int k = Find(path, pressed);
            pressed = null;
            for (int i = path.Count - 1; i >= 0; i--)
                path[i].Key.RaiseMouseUp(Args(e, path[i].Value));
            for (int i = k; i >= 0; i--)
                path[i].Key.OnClick(this, path[i].Value, Args(e, path[i].Value));
            if (k >= 0)
                ItemClicked?.Invoke(path[0].Key);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled && keyTarget != null)
                keyTarget.OnKeyPress(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            SetKeyTarget(null);
        }
    }

    /// <summary>面板：可放置子控件</summary>
    public class LayeredPanel : LayeredBaseControl
    {
    }

    /// <summary>图片按钮：按状态显示 NormalImage / HoverImage / PressedImage</summary>
    public class LayeredButton : LayeredBaseControl
    {
        private Image normalImage, hoverImage, pressedImage;
        private ControlStates controlState;
        private bool adaptImage = true;
        private bool isPureColor;
        private Color baseColor = Color.Wheat;
        private bool showBorder = true;

        public LayeredButton()
        {
            HaloColor = Color.White;
            HaloSize = 5;
            TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        public Image NormalImage { get { return normalImage; } set { normalImage = value; InvalidateSafe(); } }
        public Image HoverImage { get { return hoverImage; } set { hoverImage = value; InvalidateSafe(); } }
        public Image PressedImage { get { return pressedImage; } set { pressedImage = value; InvalidateSafe(); } }
        /// <summary>图片拉伸到按钮大小；否则居中原样显示</summary>
        public bool AdaptImage { get { return adaptImage; } set { adaptImage = value; InvalidateSafe(); } }
        /// <summary>纯色按钮：以 BaseColor 填充而不画图片</summary>
        public bool IsPureColor { get { return isPureColor; } set { isPureColor = value; InvalidateSafe(); } }
        public Color BaseColor { get { return baseColor; } set { baseColor = value; InvalidateSafe(); } }
        public ControlStates ControlState { get { return controlState; } set { controlState = value; InvalidateSafe(); } }
        public bool ShowBorder { get { return showBorder; } set { showBorder = value; InvalidateSafe(); } }
        public Color HaloColor { get; set; }
        public int HaloSize { get; set; }
        public Point TextLocationOffset { get; set; }
        public TextRenderingHint TextRenderingHint { get; set; }
        public TextShowModes TextShowMode { get; set; }
        /// <summary>圆角半径；此实现画直角</summary>
        public int Radius { get; set; }

        internal override bool BordersShown
        {
            get { return showBorder; }
        }

        internal override void PaintContent(Graphics g)
        {
            Rectangle r = ClientRectangle;
            if (isPureColor)
                Draw.Fill(g, controlState == ControlStates.Normal ? baseColor : ControlPaint.Light(baseColor), r);
            else
            {
                Image img = normalImage;
                if (controlState == ControlStates.Pressed && pressedImage != null)
                    img = pressedImage;
                else if (controlState != ControlStates.Normal && hoverImage != null)
                    img = hoverImage;
                Draw.Image(g, img, r, adaptImage ? ImageLayout.Stretch : ImageLayout.None);
            }
            r.Offset(TextLocationOffset);
            Draw.Text(g, Text, Font, ForeColor, r, Draw.Format(ContentAlignment.MiddleCenter), TextRenderingHint,
                TextShowMode == TextShowModes.Halo, HaloColor, HaloSize);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            InvalidateSafe();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            ControlState = ControlStates.Hover;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ControlState = ControlStates.Normal;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
                ControlState = ControlStates.Pressed;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ControlState = ClientRectangle.Contains(e.Location) ? ControlStates.Hover : ControlStates.Normal;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ControlState = ControlStates.Normal;
        }
    }

    /// <summary>文字标签（可带光晕）</summary>
    public class LayeredLabel : LayeredBaseControl
    {
        private ContentAlignment textAlign = ContentAlignment.TopLeft;
        private TextShowModes textShowMode;

        public LayeredLabel()
        {
            HaloColor = Color.White;
            HaloSize = 5;
            TextRenderMode = TextRenderingHint.SystemDefault;
        }

        public ContentAlignment TextAlign { get { return textAlign; } set { textAlign = value; InvalidateSafe(); } }
        public TextShowModes TextShowMode { get { return textShowMode; } set { textShowMode = value; InvalidateSafe(); } }
        public Color HaloColor { get; set; }
        public int HaloSize { get; set; }
        public TextRenderingHint TextRenderMode { get; set; }

        internal override void PaintContent(Graphics g)
        {
            Draw.Text(g, Text, Font, ForeColor, ClientRectangle, Draw.Format(textAlign), TextRenderMode,
                textShowMode == TextShowModes.Halo, HaloColor, HaloSize);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            InvalidateSafe();
        }
    }

    /// <summary>
    /// 文本框：内部是一个 TextBox。Text 与 AppendText 可从任意线程调用（转到界面线程执行）。
    /// </summary>
    public class LayeredTextBox : LayeredBaseControl
    {
        private readonly TextBox box;

        public LayeredTextBox()
        {
            box = new TextBox();
            box.Dock = DockStyle.Fill;
            Controls.Add(box);
        }

        public override string Text
        {
            get { return box == null ? base.Text : box.Text; }
            set
            {
                if (box == null)
                    base.Text = value;
                else
                    Run(() => box.Text = value);
            }
        }

        public BorderStyle BorderStyle { get { return box.BorderStyle; } set { box.BorderStyle = value; } }
        public bool Multiline { get { return box.Multiline; } set { box.Multiline = value; } }
        public bool ReadOnly { get { return box.ReadOnly; } set { box.ReadOnly = value; } }
        public ScrollBars ScrollBars { get { return box.ScrollBars; } set { box.ScrollBars = value; } }
        // 水印与透明键在此实现中不起作用
        public Color TransparencyKey { get; set; }
        public Font WaterFont { get; set; }
        public string WaterText { get; set; }
        public Point WaterTextOffset { get; set; }

        public void AppendText(string text)
        {
            Run(() => box.AppendText(text));
        }

        private void Run(MethodInvoker a)
        {
            if (InvokeRequired && IsHandleCreated)
            {
                try
                {
                    BeginInvoke(a);
                }
                catch (InvalidOperationException)
                {
                    // 句柄刚被销毁
                }
            }
            else
                a();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (BackColor.A == 255)
                box.BackColor = BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            box.ForeColor = ForeColor;
        }
    }

    /// <summary>
    /// 列表：Items 自上而下依次排列（不看各项的 Top），ListTop 为滚动
    /// 偏移（像素），Value 为滚动位置 0..1；滚轮与拖动滚动条可滚动。
    /// </summary>
    public class LayeredListBox : LayeredBaseControl
    {
        private int listTop;
        private bool dragging, thumbHot;
        private int dragOffset;

        public LayeredListBox()
        {
            Items = new DuiControlCollection(this, null);
            EnabledMouseWheel = true;
            RollSize = 20;
            ShowScrollBar = true;
            ScrollBarWidth = 10;
            ScrollBarBackColor = Color.FromArgb(100, 255, 255, 255);
            ScrollBarColor = Color.FromArgb(100, 0, 0, 0);
            ScrollBarHoverColor = Color.FromArgb(150, 0, 0, 0);
        }

        public DuiControlCollection Items { get; private set; }
        public ListOrientation Orientation { get; set; }

        public int ListTop
        {
            get { return listTop; }
            set
            {
                listTop = Math.Max(0, Math.Min(value, MaxScroll()));
                InvalidateSafe();
            }
        }

        public double Value
        {
            get
            {
                int m = MaxScroll();
                return m == 0 ? 0 : Math.Min(1.0, (double)listTop / m);
            }
            set
            {
                double v = double.IsNaN(value) ? 0 : Math.Max(0, Math.Min(1, value));
                ListTop = (int)Math.Round(v * MaxScroll());
            }
        }

        public void SetRollValue(int value)
        {
            ListTop = value;
        }

        public bool EnabledMouseWheel { get; set; }
        /// <summary>滚轮一格滚动的像素</summary>
        public int RollSize { get; set; }
        public bool ShowScrollBar { get; set; }
        public int ScrollBarWidth { get; set; }
        public Color ScrollBarBackColor { get; set; }
        public Color ScrollBarColor { get; set; }
        public Color ScrollBarHoverColor { get; set; }
        // 以下设置在此实现中不起作用
        public bool AutoFocus { get; set; }
        public Size ItemSize { get; set; }
        public bool SmoothScroll { get; set; }
        public bool Ulmul { get; set; }

        private int Extent
        {
            get { return ClientSize.Height; }
        }

        internal int ContentLength()
        {
            int n = 0;
            foreach (DuiBaseControl c in Items)
                if (c.Visible)
                    n += c.Margin.Vertical + c.Height;
            return n;
        }

        private int MaxScroll()
        {
            return Math.Max(0, ContentLength() - Extent);
        }

        internal override List<KeyValuePair<DuiBaseControl, Rectangle>> Layout()
        {
            List<KeyValuePair<DuiBaseControl, Rectangle>> l = base.Layout();
            int p = -Math.Min(listTop, MaxScroll());
            foreach (DuiBaseControl c in Items)
            {
                if (!c.Visible)
                    continue;
                p += c.Margin.Top;
                l.Add(new KeyValuePair<DuiBaseControl, Rectangle>(c, new Rectangle(c.Left + c.Margin.Left, p, c.Width, c.Height)));
                p += c.Height + c.Margin.Bottom;
            }
            return l;
        }

        /// <summary>滚动条的滑块（无需滚动时为空）与轨道</summary>
        private Rectangle Thumb(out Rectangle track)
        {
            Size s = ClientSize;
            track = new Rectangle(s.Width - ScrollBarWidth, 0, ScrollBarWidth, s.Height);
            int content = ContentLength(), ext = Extent;
            if (!ShowScrollBar || ext <= 0 || content <= ext)
                return Rectangle.Empty;
            int len = Math.Max(10, (int)((long)ext * ext / content));
            int pos = (int)((long)(ext - len) * Math.Min(listTop, content - ext) / (content - ext));
            return new Rectangle(track.X, pos, track.Width, len);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle track;
            Rectangle thumb = Thumb(out track);
            if (thumb.IsEmpty)
                return;
            Draw.Fill(e.Graphics, ScrollBarBackColor, track);
            Draw.Fill(e.Graphics, thumbHot || dragging ? ScrollBarHoverColor : ScrollBarColor, thumb);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!EnabledMouseWheel)
                return;
            ListTop -= Math.Sign(e.Delta) * RollSize;
            RefreshHover();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Rectangle track;
            Rectangle thumb = Thumb(out track);
            if (thumb.IsEmpty || !track.Contains(e.Location))
            {
                base.OnMouseDown(e);
                return;
            }
            // 拖动滚动条；点在轨道上时滑块中心跳到该处
            dragging = true;
            dragOffset = thumb.Contains(e.Location) ? e.Y - thumb.Y : thumb.Height / 2;
            DragTo(e.Y);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Rectangle track;
            Rectangle thumb = Thumb(out track);
            if (dragging)
            {
                DragTo(e.Y);
                return;
            }
            if (thumbHot != thumb.Contains(e.Location))
            {
                thumbHot = !thumbHot;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (dragging)
            {
                dragging = false;
                Invalidate();
                return;
            }
            base.OnMouseUp(e);
        }

        private void DragTo(int at)
        {
            Rectangle track;
            Rectangle thumb = Thumb(out track);
            int range = Extent - thumb.Height, content = ContentLength();
            ListTop = range <= 0 ? 0 : (int)((long)(at - dragOffset) * (content - Extent) / range);
        }
    }

    /// <summary>进度条：Value 0..1 为已完成的比例，以 ForeColor 填充</summary>
    public class LayeredTrackBar : LayeredBaseControl
    {
        private double value;

        public LayeredTrackBar()
        {
            BackColor = Color.Gainsboro;
            ForeColor = Color.FromArgb(0x18, 0x90, 0xff);
        }

        public double Value
        {
            get { return value; }
            set
            {
                this.value = double.IsNaN(value) ? 0 : Math.Max(0, Math.Min(1, value));
                InvalidateSafe();
            }
        }

        internal override void PaintContent(Graphics g)
        {
            Draw.Fill(g, ForeColor, new Rectangle(0, 0, (int)Math.Round(ClientSize.Width * value), ClientSize.Height));
        }
    }

    /// <summary>选项卡控件</summary>
    public class LayeredTabControl : TabControl
    {
    }
}
