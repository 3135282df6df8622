/*
 * Event handlers for a settings form. They filter numeric text input, lay out the character
 * controls inside text boxes, record a chosen font colour as an "R,G,B" string, keep a combo box's
 * text and item hover colours in step with its list, and store a chosen executable path in the
 * shared AppConfig.Set object.
 */
using _evvaRen.Common;
using _evvaRen.Models;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization.Json;
using LayeredSkin.DirectUI;

namespace _evvaRen
{
    public partial class SettingForm : LayeredSkin.Forms.LayeredForm
    {
        private void FontSize_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Digits, backspace (8) and Enter (13) pass through; every other key is suppressed.
            if ((!char.IsNumber(e.KeyChar)) && e.KeyChar != (char)8 && (e.KeyChar != 13))
            {
                e.Handled = true;
                // With no characters typed yet, the bad key is only swallowed; otherwise an error
                // window is shown and all existing characters are removed.
                if ((sender as DuiTextBox).Controls.Count == 0)
                    return;
               
                MsgWindow frmMsg = new MsgWindow(MsgType.error, "输入内容必须为数字");
                frmMsg.Show();
                (sender as DuiTextBox).Controls.Clear();
            }
        }

        private void DuiTextBox_PrePaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if ((sender as DuiTextBox).Controls.Count == 0)
            {
                { return; }
            }

            // Characters are placed left to right from x = 3 and centred vertically: box height 30
            // and char height 16 give y = 7, and widths 8 and 9 put chars at x = 3 and 11.
            int x = 3;
            foreach (DuiChar item in (sender as DuiTextBox).Controls)
            {
                item.Location = new System.Drawing.Point(x, (sender as DuiTextBox).Height / 2 - item.Height / 2);
                x += item.Width;
            }
        }

        private void BtnNoFontColor_MouseClick(object sender, DuiMouseEventArgs e)
        {
            Utility.Controls.FrmColorSelector frm = new Utility.Controls.FrmColorSelector();
            if (frm.ShowDialog() == true)
            {
                // Only R, G and B are copied, so the button colour is fully opaque; NoFontColor
                // then holds text such as "255,0,0".
                btnNoFontColor.BackColor = Color.FromArgb(frm.SelectedColor.R, frm.SelectedColor.G, frm.SelectedColor.B);
                NoFontColor = frm.SelectedColor.R + "," + frm.SelectedColor.G + "," + frm.SelectedColor.B;
            }
        }

        private void RemarkPos_SelectedIndexChanged(object sender, EventArgs e)
        {
            (RemarkPos as DuiComboBox).Text = (RemarkPos as DuiComboBox).InnerListBox.Items[(RemarkPos as DuiComboBox).SelectedIndex].Name;
        }

        private void InnerLBItem_MouseLeave(object sender, EventArgs e)
        {
            (sender as DuiBaseControl).BackColor = Color.White;
        }

        private void InnerLBItem_MouseEnter(object sender, EventArgs e)
        {
            (sender as DuiBaseControl).BackColor = ColorTranslator.FromHtml("#ebebeb");
        }

        private void RemarkPos_MouseClick(object sender, DuiMouseEventArgs e)
        {
            (RemarkPos as DuiComboBox).InnerListBox.SetRollValue(0);
           
        }
        private void BcBtnPath_MouseClick(object sender, DuiMouseEventArgs e)
        {
            if (FileDialog.ShowDialog() == DialogResult.OK)
            {
                // AppConfig.Set is created on demand so the path can be stored; the chained
                // assignment writes one path to both config and text box.
                if (AppConfig.Set == null)
                    AppConfig.Set = new AppSetting();
                TxtSource.Text = AppConfig.Set.CADEXEPath = FileDialog.FileName;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
