/*
 * Login window that either signs in through the service or continues offline, then opens MainForm
 * at its own position. Online login sends a User/Login command, copies the returned fields into
 * UserAuth and GlobalVariable, and calls GlobalVariable.SetIsFactory. Offline mode fills UserAuth
 * with empty values and a fixed display name. The title panel's mouse handlers let the window be
 * dragged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using _evvaRen.Class;
using _evvaRen.Models;
using _evvaRen.Properties;

namespace _evvaRen
{
    /// <summary>
    /// 登录窗口：在线登录或离线模式
    /// </summary>
    public class LoginForm : LayeredSkin.Forms.LayeredForm
    {
        private System.Drawing.Point mouseOff;
        private bool leftFlag;

        public LoginForm()
        {
            InitializeComponent();
        }

        private void BtnLogin_Click(object sender, EventArgs e)
        {
            ServiceData data = new ServiceData();
            data.command = "User/Login";
            // The user name is trimmed; the password is sent exactly as typed.
            data.Params.Add("userName", TxtUser.Text.Trim());
            data.Params.Add("password", TxtPwd.Text);
            // DoService returns the result directly, so the window waits for the reply on the UI
            // thread.
            ServiceResult result = ServiceHelper.DoService(AppConfig.ServiceUrl, data);
            if (result.Status != 200)
            {
                new MsgWindow(MsgType.error, result.ErrorMessage).ShowDialog();
                return;
            }
            // The reply must be a flat string map; a missing key throws KeyNotFoundException,
            // which is not caught here.
            Dictionary<string, string> user = JsonConvert.DeserializeObject<Dictionary<string, string>>(result.JSON);
            UserAuth.UserId = user["UserId"];
            UserAuth.UserName = user["UserName"];
            UserAuth.AuthCode = user["AuthCode"];
            GlobalVariable.GlobalTicket = new ApiTicket { AuthCode = user["AuthCode"], DeptId = user["DeptId"] };
            GlobalVariable.SetIsFactory();
            OpenMain();
        }

        private void BtnOffline_Click(object sender, EventArgs e)
        {
            // GlobalVariable.GlobalTicket is not touched offline and keeps any earlier value.
            UserAuth.UserId = "";
            UserAuth.UserName = "离线模式";
            UserAuth.AuthCode = "";
            OpenMain();
        }

        private void OpenMain()
        {
            base.Close();
            MainForm main = new MainForm();
            main.Location = this.Location;
            main.Show();
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            // Exits the whole application, not just this window.
            Application.Exit();
        }

        private void TopPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Stores the negated click point; since the panel is docked at the form's
                // top-left, screen position plus this offset is the new window corner. Click at
                // (20,10) with mouse at (500,300) gives Location (480,290).
                mouseOff = new System.Drawing.Point(-e.X, -e.Y);
                leftFlag = true;
            }
        }

        private void TopPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (leftFlag)
            {
                var mousePet = Control.MousePosition;
                mousePet.Offset(mouseOff.X, mouseOff.Y);
                this.Location = mousePet;
            }
        }

        private void TopPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag so later moves no longer shift the window.
            leftFlag = false;
        }

        private LayeredSkin.Controls.LayeredPanel TitlePanel;
        private LayeredSkin.Controls.LayeredButton BtnClose;
        private LayeredSkin.Controls.LayeredLabel LblUser;
        private LayeredSkin.Controls.LayeredLabel LblPwd;
        private System.Windows.Forms.TextBox TxtUser;
        private System.Windows.Forms.TextBox TxtPwd;
        private LayeredSkin.Controls.LayeredButton BtnLogin;
        private LayeredSkin.Controls.LayeredButton BtnOffline;

        private void InitializeComponent()
        {
            this.TitlePanel = new LayeredSkin.Controls.LayeredPanel();
            this.BtnClose = new LayeredSkin.Controls.LayeredButton();
            this.LblUser = new LayeredSkin.Controls.LayeredLabel();
            this.LblPwd = new LayeredSkin.Controls.LayeredLabel();
            this.TxtUser = new System.Windows.Forms.TextBox();
            this.TxtPwd = new System.Windows.Forms.TextBox();
            this.BtnLogin = new LayeredSkin.Controls.LayeredButton();
            this.BtnOffline = new LayeredSkin.Controls.LayeredButton();
            this.TitlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.BackgroundImage = Resources.title_cad_bg;
            this.TitlePanel.Controls.Add(this.BtnClose);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(400, 47);
            this.TitlePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseDown);
            this.TitlePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseMove);
            this.TitlePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseUp);
            // 
            // BtnClose
            // 
            this.BtnClose.HoverImage = Resources.close_hover;
            this.BtnClose.Location = new System.Drawing.Point(353, 0);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.NormalImage = Resources.close_link;
            this.BtnClose.PressedImage = Resources.close_visited;
            this.BtnClose.Size = new System.Drawing.Size(47, 47);
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // LblUser
            // 
            this.LblUser.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.LblUser.Location = new System.Drawing.Point(40, 80);
            this.LblUser.Name = "LblUser";
            this.LblUser.Size = new System.Drawing.Size(70, 24);
            this.LblUser.Text = "用户名";
            // 
            // LblPwd
            // 
            this.LblPwd.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.LblPwd.Location = new System.Drawing.Point(40, 125);
            this.LblPwd.Name = "LblPwd";
            this.LblPwd.Size = new System.Drawing.Size(70, 24);
            this.LblPwd.Text = "密码";
            // 
            // TxtUser
            // 
            this.TxtUser.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.TxtUser.Location = new System.Drawing.Point(120, 78);
            this.TxtUser.Name = "TxtUser";
            this.TxtUser.Size = new System.Drawing.Size(230, 26);
            // 
            // TxtPwd
            // 
            this.TxtPwd.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.TxtPwd.Location = new System.Drawing.Point(120, 123);
            this.TxtPwd.Name = "TxtPwd";
            this.TxtPwd.PasswordChar = '*';
            this.TxtPwd.Size = new System.Drawing.Size(230, 26);
            // 
            // BtnLogin
            // 
            this.BtnLogin.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.BtnLogin.ForeColor = System.Drawing.Color.White;
            this.BtnLogin.HoverImage = Resources.login_hover;
            this.BtnLogin.Location = new System.Drawing.Point(80, 180);
            this.BtnLogin.Name = "BtnLogin";
            this.BtnLogin.NormalImage = Resources.login_visited;
            this.BtnLogin.PressedImage = Resources.login_link;
            this.BtnLogin.Size = new System.Drawing.Size(100, 32);
            this.BtnLogin.Text = "登录";
            this.BtnLogin.Click += new System.EventHandler(this.BtnLogin_Click);
            // 
            // BtnOffline
            // 
            this.BtnOffline.Font = new System.Drawing.Font("Microsoft YaHei", 10F);
            this.BtnOffline.ForeColor = System.Drawing.Color.White;
            this.BtnOffline.HoverImage = Resources.exit_hover;
            this.BtnOffline.Location = new System.Drawing.Point(220, 180);
            this.BtnOffline.Name = "BtnOffline";
            this.BtnOffline.NormalImage = Resources.exit_visited;
            this.BtnOffline.PressedImage = Resources.exit_link;
            this.BtnOffline.Size = new System.Drawing.Size(100, 32);
            this.BtnOffline.Text = "离线模式";
            this.BtnOffline.Click += new System.EventHandler(this.BtnOffline_Click);
            // 
            // LoginForm
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = Resources.bg_720_480;
            this.ClientSize = new System.Drawing.Size(400, 250);
            this.Controls.Add(this.BtnOffline);
            this.Controls.Add(this.BtnLogin);
            this.Controls.Add(this.TxtPwd);
            this.Controls.Add(this.TxtUser);
            this.Controls.Add(this.LblPwd);
            this.Controls.Add(this.LblUser);
            this.Controls.Add(this.TitlePanel);
            this.Name = "LoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "辅助工具 登录";
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
