/*
 * Colour-coded message box. Its Show and ShowDialog reroute calls made off the UI thread through
 * another open window. ShowDialog blocks its caller until OK closes the box.
 */
using System;
using System.Windows.Forms;
using _evvaRen.Models;
using _evvaRen.Properties;

namespace _evvaRen
{
    /// <summary>
    /// 消息窗口：确认、错误、警告、提醒。Show和ShowDialog也从工作线程调用，
    /// 这时窗口在界面线程上打开。
    /// </summary>
    public class MsgWindow : LayeredSkin.Forms.LayeredForm
    {
        public MsgWindow(MsgType type, string message)
        {
            InitializeComponent();
            // The type's integer value indexes both arrays, so values 0 to 3 pair with these
            // titles and colours in order.
            string[] titles = { "确认", "错误", "警告", "提醒" };
            string[] colors = { "#38954c", "#cf3a35", "#e0a030", "#1e6fd9" };
            LblTitle.Text = titles[(int)type];
            TitlePanel.BackColor = System.Drawing.ColorTranslator.FromHtml(colors[(int)type]);
            LblMsg.Text = message;
        }

        /// <summary>
        /// 界面线程上已打开的窗口，用来把调用转到界面线程
        /// </summary>
        private static Form UiForm()
        {
            foreach (Form f in Application.OpenForms)
            {
                // The first visible, live window that is not a message box serves as the
                // marshalling target. With none open, the calls run on the current thread.
                if (!(f is MsgWindow) && f.Visible && f.IsHandleCreated && !f.IsDisposed)
                    return f;
            }
            return null;
        }

        public new void Show()
        {
            Form ui = UiForm();
            if (ui != null && ui.InvokeRequired)
                ui.BeginInvoke(new Action(() => base.Show()));
            else
                base.Show();
        }

        public new DialogResult ShowDialog()
        {
            Form ui = UiForm();
            if (ui != null && ui.InvokeRequired)
                return (DialogResult)ui.Invoke(new Func<DialogResult>(() => base.ShowDialog()));
            return base.ShowDialog();
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Set before closing so that ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;
            base.Close();
        }

        private LayeredSkin.Controls.LayeredPanel TitlePanel;
        private LayeredSkin.Controls.LayeredLabel LblTitle;
        private LayeredSkin.Controls.LayeredLabel LblMsg;
        private LayeredSkin.Controls.LayeredButton BtnOk;

        private void InitializeComponent()
        {
            this.TitlePanel = new LayeredSkin.Controls.LayeredPanel();
            this.LblTitle = new LayeredSkin.Controls.LayeredLabel();
            this.LblMsg = new LayeredSkin.Controls.LayeredLabel();
            this.BtnOk = new LayeredSkin.Controls.LayeredButton();
            this.TitlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Controls.Add(this.LblTitle);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(360, 36);
            // 
            // LblTitle
            // 
            this.LblTitle.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F);
            this.LblTitle.ForeColor = System.Drawing.Color.White;
            this.LblTitle.Location = new System.Drawing.Point(12, 7);
            this.LblTitle.Name = "LblTitle";
            this.LblTitle.Size = new System.Drawing.Size(200, 22);
            // 
            // LblMsg
            // 
            this.LblMsg.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.LblMsg.Location = new System.Drawing.Point(20, 50);
            this.LblMsg.Name = "LblMsg";
            this.LblMsg.Size = new System.Drawing.Size(320, 80);
            this.LblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BtnOk
            // 
            this.BtnOk.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.BtnOk.ForeColor = System.Drawing.Color.White;
            this.BtnOk.HoverImage = Resources.login_hover;
            this.BtnOk.Location = new System.Drawing.Point(130, 140);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.NormalImage = Resources.login_visited;
            this.BtnOk.PressedImage = Resources.login_link;
            this.BtnOk.Size = new System.Drawing.Size(100, 32);
            this.BtnOk.Text = "确定";
            this.BtnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // MsgWindow
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(360, 185);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.LblMsg);
            this.Controls.Add(this.TitlePanel);
            this.Name = "MsgWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "消息";
            this.TopMost = true;
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
