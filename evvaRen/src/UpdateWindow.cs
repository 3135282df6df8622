/*
 * Shows the running version and the newest version last stored by the update check; closing the
 * window resets the single-instance slot.
 */
using System;
using System.Windows.Forms;
using _evvaRen.Properties;

namespace _evvaRen
{
    /// <summary>
    /// 检测更新窗口；同时只开一个（AppConfig.update），关闭时清空
    /// </summary>
    public class UpdateWindow : LayeredSkin.Forms.LayeredForm
    {
        public UpdateWindow()
        {
            InitializeComponent();
            LblCurrent.Text = "当前版本：" + Application.ProductVersion;
            // Read only once at construction, so the check must run before the window opens; later
            // checks do not refresh it.
            LblNewest.Text = string.IsNullOrEmpty(AppConfig.NewVersion) ? "已是最新版本" : "最新版本：" + AppConfig.NewVersion;
        }

        private void UpdateWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the slot lets the next request open a new window.
            AppConfig.update = null;
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private LayeredSkin.Controls.LayeredPanel TitlePanel;
        private LayeredSkin.Controls.LayeredButton BtnClose;
        private LayeredSkin.Controls.LayeredLabel LblCurrent;
        private LayeredSkin.Controls.LayeredLabel LblNewest;

        private void InitializeComponent()
        {
            this.TitlePanel = new LayeredSkin.Controls.LayeredPanel();
            this.BtnClose = new LayeredSkin.Controls.LayeredButton();
            this.LblCurrent = new LayeredSkin.Controls.LayeredLabel();
            this.LblNewest = new LayeredSkin.Controls.LayeredLabel();
            this.TitlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.BackgroundImage = Resources.title_cad_bg;
            this.TitlePanel.Controls.Add(this.BtnClose);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(360, 47);
            // 
            // BtnClose
            // 
            this.BtnClose.HoverImage = Resources.close_hover;
            this.BtnClose.Location = new System.Drawing.Point(313, 0);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.NormalImage = Resources.close_link;
            this.BtnClose.PressedImage = Resources.close_visited;
            this.BtnClose.Size = new System.Drawing.Size(47, 47);
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // LblCurrent
            // 
            this.LblCurrent.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.LblCurrent.Location = new System.Drawing.Point(30, 70);
            this.LblCurrent.Name = "LblCurrent";
            this.LblCurrent.Size = new System.Drawing.Size(300, 24);
            this.LblCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LblNewest
            // 
            this.LblNewest.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.LblNewest.Location = new System.Drawing.Point(30, 110);
            this.LblNewest.Name = "LblNewest";
            this.LblNewest.Size = new System.Drawing.Size(300, 24);
            this.LblNewest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UpdateWindow
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(360, 170);
            this.Controls.Add(this.LblNewest);
            this.Controls.Add(this.LblCurrent);
            this.Controls.Add(this.TitlePanel);
            this.Name = "UpdateWindow";
            this.ShowInTaskbar = false;
            this.Text = "检测更新";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UpdateWindow_FormClosed);
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
