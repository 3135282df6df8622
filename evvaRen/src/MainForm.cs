/*
 * Main hub window. Every navigation closes it and opens the next window at its screen location,
 * and only the close button ends the program, through Application.Exit. Static fields keep state
 * across hubs, notably one reminder list box that each new hub re-adds and that FormClosing
 * detaches. The title-bar drop-down is hidden by setting its height to 0 and shown by hovering
 * over MenuControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _evvaRen.Properties;

namespace _evvaRen
{
    /// <summary>
    /// 主界面：其它窗口返回到这里；关闭它即退出程序
    /// </summary>
    public class MainForm : LayeredSkin.Forms.LayeredForm
    {
        /// <summary>
        /// 插件下载中（SettingForm设置）
        /// </summary>
        public static bool DownLoading = false;

        /// <summary>
        /// 上次上传所选的文件夹（UploadWindow）
        /// </summary>
        public static string UploadPath = "";

        /// <summary>
        /// 上传提示信息，离开上传窗口后仍在主界面显示
        /// </summary>
        public static LayeredSkin.Controls.LayeredListBox RemindListBox = new LayeredSkin.Controls.LayeredListBox();

        /// <summary>
        /// Holds the negated cursor position inside the title panel at the moment of a left press.
        /// </summary>
        private System.Drawing.Point mouseOff;
        private bool leftFlag;

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            MenuItem.Height = 0;
            // Only the first four items are text labels. Item 4 is the picture box added last in
            // InitializeComponent and gets no handlers.
            for (int i = 0; i < 4; i++)
            {
                LayeredSkin.DirectUI.DuiLabel lbl = (LayeredSkin.DirectUI.DuiLabel)MenuItem.Items[i];
                lbl.MouseEnter += Lbl_MouseEnter;
                lbl.MouseLeave += Lbl_MouseLeave;
                lbl.MouseClick += Lbl_MouseClick;
            }
            // Index 1 is the user-name label, which is added after the logo.
            LayeredSkin.DirectUI.DuiLabel user = (LayeredSkin.DirectUI.DuiLabel)MenuControl.DUIControls[1];
            // Names over 8 characters are cut to 6 plus "…", so a 10-character name shows its
            // first 6 characters and the ellipsis. Names of 8 or fewer appear in full.
            user.Text = UserAuth.UserName.Length > 8 ? UserAuth.UserName.Substring(0, 6) + "…" : UserAuth.UserName;
            MenuItem.Items[4].Visible = !string.IsNullOrEmpty(AppConfig.NewVersion);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The list outlives this window: the next hub shows it again.
            Controls.Remove(RemindListBox);
        }

        private void Lbl_MouseClick(object sender, LayeredSkin.DirectUI.DuiMouseEventArgs e)
        {
            // Names come from the menu array in InitializeComponent, so each case must match those
            // strings exactly.
            switch (((LayeredSkin.DirectUI.DuiLabel)sender).Name)
            {
                case "ChangeUser":
                    UserAuth.AuthCode = string.Empty;
                    // Closing first does not end the program, because the Program message loop is
                    // not tied to a form. Location is still read afterwards to place the next
                    // window.
                    base.Close();
                    LoginForm loginForm = new LoginForm();
                    loginForm.Location = this.Location;
                    loginForm.Show();
                    break;
                case "Update":
                    UpdateHelper.CheckVersion();
                    // At most one update window is created while AppConfig.update still holds one.
                    if (AppConfig.update == null)
                    {
                        AppConfig.update = new UpdateWindow();
                        AppConfig.update.Show();
                    }
                    break;
                case "Setting":
                    base.Close();
                    new SettingForm().Show();
                    break;
                case "AboutForm":
                    if (AppConfig.about == null)
                    {
                        AppConfig.about = new AboutWindow();
                        AppConfig.about.Location = this.Location;
                        AppConfig.about.Show();
                    }
                    break;
            }
        }

        private void BtnCad_Click(object sender, EventArgs e)
        {
            base.Close();
            CadForm form = new CadForm();
            form.Location = this.Location;
            form.Show();
        }

        private void BtnUpload_Click(object sender, EventArgs e)
        {
            base.Close();
            UploadWindow form = new UploadWindow();
            form.Location = this.Location;
            form.Show();
        }

        private void Lbl_MouseLeave(object sender, EventArgs e)
        {
            ((LayeredSkin.DirectUI.DuiLabel)sender).BackColor = Color.White;
        }

        private void Lbl_MouseEnter(object sender, EventArgs e)
        {
            ((LayeredSkin.DirectUI.DuiLabel)sender).BackColor = ColorTranslator.FromHtml("#c9e5ff");
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void BtnMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void TopPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // For example, a press at (100, 20) stores (-100, -20). If the cursor then sits at
                // screen (600, 320), the move handler places the form at (500, 300).
                mouseOff = new System.Drawing.Point(-e.X, -e.Y);
                leftFlag = true;
            }
        }

        private void TopPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // The x range 515 to 636 is the strip under MenuControl and its drop-down. Moving
            // along the title bar outside it collapses the menu.
            if (e.X < 515 || e.X > 636)
                MenuItem.Height = 0;
            if (leftFlag)
            {
                var mousePet = Control.MousePosition;
                mousePet.Offset(mouseOff.X, mouseOff.Y);
                this.Location = mousePet;
            }
        }

        private void TopPanel_MouseUp(object sender, MouseEventArgs e)
        {
            leftFlag = false;
        }

        private void MenuControl_MouseHover(object sender, EventArgs e)
        {
            MenuItem.Height = 181;
        }

        private void MainForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Keeps the menu open only for x from 515 to 636 and y from 9 to 228. That runs from
            // MenuControl's top (9) to the drop-down's bottom (47 + 181). For example, (600, 100)
            // keeps it open, while (600, 240) or (400, 100) collapses it.
            if (!(e.X >= 515 && e.X <= 636 && e.Y <= 228) || e.Y < 9)
                MenuItem.Height = 0;
        }

        private LayeredSkin.Controls.LayeredPanel TitlePanel;
        private LayeredSkin.Controls.LayeredBaseControl MenuControl;
        private LayeredSkin.Controls.LayeredButton BtnClose;
        private LayeredSkin.Controls.LayeredButton BtnMini;
        private LayeredSkin.Controls.LayeredLabel layeredLabel1;
        private LayeredSkin.Controls.LayeredButton BtnCad;
        private LayeredSkin.Controls.LayeredButton BtnUpload;
        private LayeredSkin.Controls.LayeredListBox MenuItem;

        private void InitializeComponent()
        {
            this.TitlePanel = new LayeredSkin.Controls.LayeredPanel();
            this.MenuControl = new LayeredSkin.Controls.LayeredBaseControl();
            this.BtnClose = new LayeredSkin.Controls.LayeredButton();
            this.BtnMini = new LayeredSkin.Controls.LayeredButton();
            this.layeredLabel1 = new LayeredSkin.Controls.LayeredLabel();
            this.BtnCad = new LayeredSkin.Controls.LayeredButton();
            this.BtnUpload = new LayeredSkin.Controls.LayeredButton();
            this.MenuItem = new LayeredSkin.Controls.LayeredListBox();
            this.TitlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.BackgroundImage = Resources.title_cad_bg;
            this.TitlePanel.Controls.Add(this.MenuControl);
            this.TitlePanel.Controls.Add(this.BtnClose);
            this.TitlePanel.Controls.Add(this.BtnMini);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(734, 47);
            this.TitlePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseDown);
            this.TitlePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseMove);
            this.TitlePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseUp);
            // 
            // MenuControl
            // 
            LayeredSkin.DirectUI.DuiPictureBox minLogo = new LayeredSkin.DirectUI.DuiPictureBox();
            minLogo.BackgroundImage = Resources.my_min;
            minLogo.Location = new System.Drawing.Point(10, 2);
            minLogo.Name = "MinLogo";
            minLogo.Size = new System.Drawing.Size(35, 35);
            LayeredSkin.DirectUI.DuiLabel userName = new LayeredSkin.DirectUI.DuiLabel();
            userName.Font = new System.Drawing.Font("SimSun", 10.5F);
            userName.ForeColor = System.Drawing.Color.White;
            userName.Location = new System.Drawing.Point(50, 10);
            userName.Name = "UserName";
            userName.Size = new System.Drawing.Size(70, 18);
            this.MenuControl.BackgroundImage = Resources.mylist_bg;
            this.MenuControl.DUIControls.AddRange(new LayeredSkin.DirectUI.DuiBaseControl[] { minLogo, userName });
            this.MenuControl.Location = new System.Drawing.Point(515, 9);
            this.MenuControl.Name = "MenuControl";
            this.MenuControl.Size = new System.Drawing.Size(120, 37);
            this.MenuControl.MouseHover += new System.EventHandler(this.MenuControl_MouseHover);
            // 
            // BtnClose
            // 
            this.BtnClose.HoverImage = Resources.close_hover;
            this.BtnClose.Location = new System.Drawing.Point(687, 0);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.NormalImage = Resources.close_link;
            this.BtnClose.PressedImage = Resources.close_visited;
            this.BtnClose.Size = new System.Drawing.Size(47, 47);
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // BtnMini
            // 
            this.BtnMini.HoverImage = Resources.min_hover;
            this.BtnMini.Location = new System.Drawing.Point(643, 0);
            this.BtnMini.Name = "BtnMini";
            this.BtnMini.NormalImage = Resources.min_link;
            this.BtnMini.PressedImage = Resources.min_visited;
            this.BtnMini.Size = new System.Drawing.Size(40, 47);
            this.BtnMini.Click += new System.EventHandler(this.BtnMin_Click);
            // 
            // layeredLabel1
            // 
            this.layeredLabel1.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.layeredLabel1.Location = new System.Drawing.Point(31, 81);
            this.layeredLabel1.Name = "layeredLabel1";
            this.layeredLabel1.Size = new System.Drawing.Size(200, 22);
            this.layeredLabel1.Text = "辅助工具";
            // 
            // BtnCad
            // 
            this.BtnCad.BaseColor = System.Drawing.ColorTranslator.FromHtml("#1890ff");
            this.BtnCad.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.BtnCad.ForeColor = System.Drawing.Color.White;
            this.BtnCad.IsPureColor = true;
            this.BtnCad.Location = new System.Drawing.Point(31, 128);
            this.BtnCad.Name = "BtnCad";
            this.BtnCad.ShowBorder = false;
            this.BtnCad.Size = new System.Drawing.Size(120, 32);
            this.BtnCad.Text = "AutoCad 本地服务";
            this.BtnCad.Click += new System.EventHandler(this.BtnCad_Click);
            // 
            // BtnUpload
            // 
            this.BtnUpload.BaseColor = System.Drawing.ColorTranslator.FromHtml("#1890ff");
            this.BtnUpload.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.BtnUpload.ForeColor = System.Drawing.Color.White;
            this.BtnUpload.IsPureColor = true;
            this.BtnUpload.Location = new System.Drawing.Point(181, 128);
            this.BtnUpload.Name = "BtnUpload";
            this.BtnUpload.ShowBorder = false;
            this.BtnUpload.Size = new System.Drawing.Size(120, 32);
            this.BtnUpload.Text = "模型贴图上传";
            this.BtnUpload.Click += new System.EventHandler(this.BtnUpload_Click);
            // 
            // RemindListBox
            // 
            RemindListBox.BackColor = System.Drawing.Color.White;
            RemindListBox.Location = new System.Drawing.Point(31, 278);
            RemindListBox.Name = "RemindListBox";
            RemindListBox.Size = new System.Drawing.Size(677, 204);
            // 
            // MenuItem
            // 
            string[,] menu = { { "ChangeUser", "切换用户" }, { "Update", "检测更新" }, { "Setting", "设置" }, { "AboutForm", "关于...." } };
            for (int i = 0; i < 4; i++)
            {
                LayeredSkin.DirectUI.DuiLabel item = new LayeredSkin.DirectUI.DuiLabel();
                item.Font = new System.Drawing.Font("SimSun", 9F);
                item.Location = new System.Drawing.Point(10, 40 * i);
                item.Name = menu[i, 0];
                item.Size = new System.Drawing.Size(100, 40);
                item.Text = menu[i, 1];
                item.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                this.MenuItem.Items.Add(item);
            }
            LayeredSkin.DirectUI.DuiPictureBox newPng = new LayeredSkin.DirectUI.DuiPictureBox();
            newPng.Location = new System.Drawing.Point(65, 55);
            newPng.Name = "NewPng";
            newPng.Size = new System.Drawing.Size(20, 20);
            newPng.BackColor = System.Drawing.Color.Red;
            newPng.Visible = false;
            this.MenuItem.Items.Add(newPng);
            this.MenuItem.BackColor = System.Drawing.Color.White;
            this.MenuItem.Location = new System.Drawing.Point(515, 47);
            this.MenuItem.Name = "MenuItem";
            this.MenuItem.Size = new System.Drawing.Size(120, 181);
            // 
            // MainForm
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = Resources.bg_720_480;
            this.ClientSize = new System.Drawing.Size(734, 494);
            this.Controls.Add(this.MenuItem);
            this.Controls.Add(this.BtnCad);
            this.Controls.Add(this.BtnUpload);
            this.Controls.Add(RemindListBox);
            this.Controls.Add(this.layeredLabel1);
            this.Controls.Add(this.TitlePanel);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "辅助工具";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
