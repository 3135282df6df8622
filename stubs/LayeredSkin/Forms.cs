// Stands in for the LayeredSkin skin library: LayeredSkin.Forms.LayeredForm.
using System.Drawing;
using System.Windows.Forms;

namespace LayeredSkin.Forms
{
    /// <summary>
    /// The skinned top-level window: a borderless Form (the windows draw their own title bar and
    /// move themselves) that accepts BackColor = Color.Transparent. Everything else is Form's,
    /// except that it keeps its designed pixel layout: the windows test the mouse against fixed
    /// design coordinates (e.g. CadForm_MouseMove: x 515–636 is MenuControl), so no font-based
    /// auto-scaling moves the controls away from them.
    /// </summary>
    public class LayeredForm : Form
    {
        public LayeredForm()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            FormBorderStyle = FormBorderStyle.None;
        }

        /// <summary>
        /// A window cannot show the desktop through a transparent BackColor here, so the colour is
        /// painted opaque (Transparent gives white) before the BackgroundImage.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackColor.A < 255)
            {
                using (SolidBrush b = new SolidBrush(Color.FromArgb(255, BackColor)))
                    e.Graphics.FillRectangle(b, ClientRectangle);
                Draw.Image(e.Graphics, BackgroundImage, ClientRectangle, BackgroundImageLayout);
                return;
            }
            base.OnPaintBackground(e);
        }

        protected override bool ScaleChildren
        {
            get { return false; }
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
        }
    }
}
