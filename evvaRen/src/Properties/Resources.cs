// Placeholder art: the program's images are not in the repository, so every image the code names is a
// plain blank bitmap of the size and a colour of its place (no drawing on it).
using System.Drawing;

namespace _evvaRen.Properties
{
    /// <summary>
    /// Each image property builds a new single-colour bitmap on every read. The caller owns the
    /// returned Bitmap, and no two reads share an instance.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Creates the bitmap, then clears it to the colour parsed from the hex string. The
        /// Graphics is disposed, but the bitmap is returned undisposed.
        /// </summary>
        private static Bitmap Blank(int width, int height, string color)
        {
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(ColorTranslator.FromHtml(color));
            }
            return bmp;
        }
        internal static Bitmap back_hover { get { return Blank(47, 47, "#2f86e8"); } }
        internal static Bitmap back_link { get { return Blank(47, 47, "#1558a8"); } }
        internal static Bitmap back_visited { get { return Blank(47, 47, "#1a5cb5"); } }
        /// <summary>
        /// The close_ sizes match BtnClose's 47×47 and the min_ sizes match BtnMini's 40×47, so
        /// each button image fills its control.
        /// </summary>
        internal static Bitmap close_hover { get { return Blank(47, 47, "#e04343"); } }
        internal static Bitmap close_link { get { return Blank(47, 47, "#1a5cb5"); } }
        internal static Bitmap close_visited { get { return Blank(47, 47, "#b02a2a"); } }
        internal static Bitmap min_hover { get { return Blank(40, 47, "#2f86e8"); } }
        internal static Bitmap min_link { get { return Blank(40, 47, "#1a5cb5"); } }
        internal static Bitmap min_visited { get { return Blank(40, 47, "#1558a8"); } }
        /// <summary>
        /// These sizes match the title panel, MenuControl and its logo box as laid out in MainForm.
        /// </summary>
        internal static Bitmap title_cad_bg { get { return Blank(734, 47, "#1e6fd9"); } }
        internal static Bitmap mylist_bg { get { return Blank(120, 37, "#1e6fd9"); } }
        internal static Bitmap my_min { get { return Blank(35, 35, "#e8eef7"); } }
        /// <summary>
        /// The login_ images are 100×32, the size of MsgWindow's OK button, which uses three of
        /// them.
        /// </summary>
        internal static Bitmap login_hover { get { return Blank(100, 32, "#45a85a"); } }
        internal static Bitmap login_link { get { return Blank(100, 32, "#2d7a3e"); } }
        internal static Bitmap login_visited { get { return Blank(100, 32, "#38954c"); } }
        internal static Bitmap login_off { get { return Blank(100, 32, "#b0b0b0"); } }
        internal static Bitmap exit_hover { get { return Blank(100, 32, "#e06a43"); } }
        internal static Bitmap exit_link { get { return Blank(100, 32, "#a8462a"); } }
        internal static Bitmap exit_visited { get { return Blank(100, 32, "#cf5a35"); } }
        internal static Bitmap exit_off { get { return Blank(100, 32, "#b0b0b0"); } }
        internal static Bitmap clean_click { get { return Blank(76, 14, "#8a8a8a"); } }
        internal static Bitmap clean_hover { get { return Blank(76, 14, "#b8b8b8"); } }
        internal static Bitmap clean_none { get { return Blank(76, 14, "#d0d0d0"); } }
        /// <summary>
        /// Matches MainForm's 734×494 client size, so the background covers the whole window.
        /// </summary>
        internal static Bitmap bg_720_480 { get { return Blank(734, 494, "#f5f7fa"); } }
        internal static Bitmap downloading { get { return Blank(100, 20, "#9cc4f0"); } }
        internal static Bitmap update_visited { get { return Blank(100, 32, "#38954c"); } }
        internal static Bitmap update_off { get { return Blank(100, 32, "#b0b0b0"); } }
        internal static Bitmap stop_visited { get { return Blank(100, 32, "#cf5a35"); } }
        internal static Bitmap stop_off { get { return Blank(100, 32, "#b0b0b0"); } }
    }
}
