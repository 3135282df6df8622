/*
 * Wraps a fully opened WinForms ColorDialog whose chosen colour is read back through
 * SelectedColor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Utility.Controls
{
    /// <summary>
    /// 颜色选择窗口：WinForms的ColorDialog，ShowDialog选定颜色时返回true
    /// </summary>
    public class FrmColorSelector
    {
        private readonly ColorDialog dialog = new ColorDialog { FullOpen = true };

        /// <summary>
        /// 选中的颜色
        /// </summary>
        public Color SelectedColor
        {
            get { return dialog.Color; }
        }

        public bool? ShowDialog()
        {
            // Any result other than OK, such as Cancel, gives false; null is never returned.
            return dialog.ShowDialog() == DialogResult.OK;
        }
    }
}
