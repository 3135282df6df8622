/*
 * Shows the application name and running version in a layered window. Closing it by any route
 * clears AppConfig.about, the shared slot that holds the open instance.
 */
using System;
using System.Windows.Forms;
using _evvaRen.Properties;

namespace _evvaRen
{
    /// <summary>
    /// 关于窗口；同时只开一个（AppConfig.about），关闭时清空
    /// </summary>
    public class AboutWindow : LayeredSkin.Forms.LayeredForm
    {
        public AboutWindow()
        {
            InitializeComponent();
            // The version comes from the running assembly at construction, not from the designer
            // code.
            LblVersion.Text = "版本 " + Application.ProductVersion;
        }

        private void AboutWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            AppConfig.about = null;
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private LayeredSkin.Controls.LayeredPanel TitlePanel;
        private LayeredSkin.Controls.LayeredButton BtnClose;
        private LayeredSkin.Controls.LayeredLabel LblName;
        private LayeredSkin.Controls.LayeredLabel LblVersion;

        private void InitializeComponent()
        {
            this.TitlePanel = new LayeredSkin.Controls.LayeredPanel();
            this.BtnClose = new LayeredSkin.Controls.LayeredButton();
            this.LblName = new LayeredSkin.Controls.LayeredLabel();
            this.LblVersion = new LayeredSkin.Controls.LayeredLabel();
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
            // LblName
            // 
            this.LblName.Font = new System.Drawing.Font("Microsoft YaHei", 12F);
            this.LblName.Location = new System.Drawing.Point(30, 70);
            this.LblName.Name = "LblName";
            this.LblName.Size = new System.Drawing.Size(300, 28);
            this.LblName.Text = "evvaRen 辅助工具";
            this.LblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LblVersion
            // 
            this.LblVersion.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.LblVersion.Location = new System.Drawing.Point(30, 110);
            this.LblVersion.Name = "LblVersion";
            this.LblVersion.Size = new System.Drawing.Size(300, 24);
            this.LblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // AboutWindow
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(360, 170);
            this.Controls.Add(this.LblVersion);
            this.Controls.Add(this.LblName);
            this.Controls.Add(this.TitlePanel);
            this.Name = "AboutWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "关于";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AboutWindow_FormClosed);
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
