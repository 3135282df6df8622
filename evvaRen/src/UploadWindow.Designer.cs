using _evvaRen.Properties;

namespace _evvaRen
{
    partial class UploadWindow
    {
        /// <summary>
        /// 设计器支持所需的方法（字段与Dispose在其它部分中）
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            LayeredSkin.DirectUI.DuiPictureBox minLogo = new LayeredSkin.DirectUI.DuiPictureBox();
            LayeredSkin.DirectUI.DuiLabel userName = new LayeredSkin.DirectUI.DuiLabel();
            LayeredSkin.DirectUI.DuiPictureBox newPng = new LayeredSkin.DirectUI.DuiPictureBox();
            LayeredSkin.DirectUI.DuiTextBox txtPath = new LayeredSkin.DirectUI.DuiTextBox();
            LayeredSkin.DirectUI.DuiTextBox txtSource = new LayeredSkin.DirectUI.DuiTextBox();
            LayeredSkin.DirectUI.DuiTextBox txtTarget = new LayeredSkin.DirectUI.DuiTextBox();
            LayeredSkin.DirectUI.DuiComboBox comboModel = new LayeredSkin.DirectUI.DuiComboBox();
            LayeredSkin.DirectUI.DuiLabel lblModel = new LayeredSkin.DirectUI.DuiLabel();
            LayeredSkin.DirectUI.DuiLabel lblFloat = new LayeredSkin.DirectUI.DuiLabel();
            LayeredSkin.DirectUI.DuiLabel lblModelCount = new LayeredSkin.DirectUI.DuiLabel();
            LayeredSkin.DirectUI.DuiLabel lblModelPay = new LayeredSkin.DirectUI.DuiLabel();
            LayeredSkin.DirectUI.DuiLabel lblMapCount = new LayeredSkin.DirectUI.DuiLabel();
            LayeredSkin.DirectUI.DuiLabel lblMapPay = new LayeredSkin.DirectUI.DuiLabel();
            System.Drawing.Font font9 = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            System.Drawing.Color frameColor = System.Drawing.ColorTranslator.FromHtml("#d1d1d1");
            System.Drawing.Color blue = System.Drawing.ColorTranslator.FromHtml("#1890ff");
            this.TitlePanel = new LayeredSkin.Controls.LayeredPanel();
            this.BtnBack = new LayeredSkin.Controls.LayeredButton();
            this.MenuControl = new LayeredSkin.Controls.LayeredBaseControl();
            this.BtnClose = new LayeredSkin.Controls.LayeredButton();
            this.BtnMini = new LayeredSkin.Controls.LayeredButton();
            this.IconControl = new System.Windows.Forms.NotifyIcon(this.components);
            this.MenuItem = new LayeredSkin.Controls.LayeredListBox();
            this.skinLabel1 = new LayeredSkin.Controls.LayeredLabel();
            this.layeredTabControl1 = new LayeredSkin.Controls.LayeredTabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.layeredPanel1 = new LayeredSkin.Controls.LayeredPanel();
            this.layeredPanel2 = new LayeredSkin.Controls.LayeredPanel();
            this.layeredLabel1 = new LayeredSkin.Controls.LayeredLabel();
            this.layeredBaseControl1 = new LayeredSkin.Controls.LayeredBaseControl();
            this.layeredButton1 = new LayeredSkin.Controls.LayeredButton();
            this.filedialog = new System.Windows.Forms.FolderBrowserDialog();
            this.BtnStart = new LayeredSkin.Controls.LayeredButton();
            this.BtnStop = new LayeredSkin.Controls.LayeredButton();
            this.layeredLabel7 = new LayeredSkin.Controls.LayeredLabel();
            this.layeredLabel9 = new LayeredSkin.Controls.LayeredLabel();
            this.layeredLabel2 = new LayeredSkin.Controls.LayeredLabel();
            this.ProgressBar1 = new LayeredSkin.Controls.LayeredTrackBar();
            this.ProgressBaseControl = new LayeredSkin.Controls.LayeredBaseControl();
            this.layeredLabel3 = new LayeredSkin.Controls.LayeredLabel();
            this.ListBox1 = new LayeredSkin.Controls.LayeredListBox();
            this.layeredLabel4 = new LayeredSkin.Controls.LayeredLabel();
            this.layeredBaseControl2 = new LayeredSkin.Controls.LayeredBaseControl();
            this.layeredButton2 = new LayeredSkin.Controls.LayeredButton();
            this.layeredLabel6 = new LayeredSkin.Controls.LayeredLabel();
            this.layeredBaseControl5 = new LayeredSkin.Controls.LayeredBaseControl();
            this.layeredLabel5 = new LayeredSkin.Controls.LayeredLabel();
            this.layeredBaseControl3 = new LayeredSkin.Controls.LayeredBaseControl();
            this.layeredButton3 = new LayeredSkin.Controls.LayeredButton();
            this.BtnExcel = new LayeredSkin.Controls.LayeredButton();
            this.layeredLabel8 = new LayeredSkin.Controls.LayeredLabel();
            this.TitlePanel.SuspendLayout();
            this.layeredTabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.layeredPanel1.SuspendLayout();
            this.layeredPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.BackgroundImage = Resources.title_cad_bg;
            this.TitlePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TitlePanel.Controls.Add(this.BtnBack);
            this.TitlePanel.Controls.Add(this.MenuControl);
            this.TitlePanel.Controls.Add(this.BtnClose);
            this.TitlePanel.Controls.Add(this.BtnMini);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Location = new System.Drawing.Point(0, 0);
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(734, 47);
            this.TitlePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseDown);
            this.TitlePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseMove);
            this.TitlePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseUp);
            // 
            // BtnBack
            // 
            this.BtnBack.HoverImage = Resources.back_hover;
            this.BtnBack.Location = new System.Drawing.Point(1, 1);
            this.BtnBack.Name = "BtnBack";
            this.BtnBack.NormalImage = Resources.back_visited;
            this.BtnBack.PressedImage = Resources.back_link;
            this.BtnBack.Size = new System.Drawing.Size(47, 47);
            this.BtnBack.Click += new System.EventHandler(this.BtnBack_Click);
            // 
            // MenuControl
            // 
            minLogo.BackgroundImage = Resources.my_min;
            minLogo.ClientRectangle = new System.Drawing.Rectangle(10, 2, 35, 35);
            minLogo.Name = "MinLogo";
            userName.ClientRectangle = new System.Drawing.Rectangle(50, 10, 70, 18);
            userName.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            userName.ForeColor = System.Drawing.Color.White;
            userName.Name = "UserName";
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
            // IconControl
            // 
            this.IconControl.Text = "辅助工具";
            this.IconControl.Click += new System.EventHandler(this.IconControl_Click);
            // 
            // MenuItem
            // 
            string[,] menu = { { "ChangeUser", "切换用户" }, { "Update", "检测更新" }, { "Setting", "设置" }, { "AboutForm", "关于...." } };
            for (int i = 0; i < 4; i++)
            {
                LayeredSkin.DirectUI.DuiLabel item = new LayeredSkin.DirectUI.DuiLabel();
                item.ClientRectangle = new System.Drawing.Rectangle(10, 40 * i, 100, 40);
                item.Font = font9;
                item.Name = menu[i, 0];
                item.Text = menu[i, 1];
                item.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                this.MenuItem.Items.Add(item);
            }
            newPng.BackColor = System.Drawing.Color.Red;
            newPng.ClientRectangle = new System.Drawing.Rectangle(65, 55, 20, 20);
            newPng.Name = "NewPng";
            newPng.Visible = false;
            this.MenuItem.Items.Add(newPng);
            this.MenuItem.BackColor = System.Drawing.Color.White;
            this.MenuItem.Location = new System.Drawing.Point(515, 47);
            this.MenuItem.Name = "MenuItem";
            this.MenuItem.Orientation = LayeredSkin.Controls.ListOrientation.Vertical;
            this.MenuItem.Size = new System.Drawing.Size(120, 181);
            // 
            // skinLabel1
            // 
            this.skinLabel1.Font = new System.Drawing.Font("Microsoft YaHei", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.skinLabel1.Location = new System.Drawing.Point(31, 55);
            this.skinLabel1.Name = "skinLabel1";
            this.skinLabel1.Size = new System.Drawing.Size(200, 22);
            this.skinLabel1.Text = "模型贴图上传";
            this.skinLabel1.TextShowMode = LayeredSkin.TextShowModes.Halo;
            // 
            // layeredTabControl1
            // 
            this.layeredTabControl1.Controls.Add(this.tabPage1);
            this.layeredTabControl1.Controls.Add(this.tabPage2);
            this.layeredTabControl1.Font = font9;
            this.layeredTabControl1.Location = new System.Drawing.Point(31, 80);
            this.layeredTabControl1.Name = "layeredTabControl1";
            this.layeredTabControl1.SelectedIndex = 0;
            this.layeredTabControl1.Size = new System.Drawing.Size(677, 405);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.layeredPanel1);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Text = "上传";
            // 
            // layeredPanel1
            // 
            this.layeredPanel1.BackColor = System.Drawing.Color.White;
            this.layeredPanel1.Controls.Add(this.layeredLabel1);
            this.layeredPanel1.Controls.Add(this.layeredBaseControl1);
            this.layeredPanel1.Controls.Add(this.layeredButton1);
            this.layeredPanel1.Controls.Add(this.BtnStart);
            this.layeredPanel1.Controls.Add(this.BtnStop);
            this.layeredPanel1.Controls.Add(this.layeredLabel7);
            this.layeredPanel1.Controls.Add(this.layeredLabel9);
            this.layeredPanel1.Controls.Add(this.layeredLabel2);
            this.layeredPanel1.Controls.Add(this.ProgressBar1);
            this.layeredPanel1.Controls.Add(this.ProgressBaseControl);
            this.layeredPanel1.Controls.Add(this.layeredLabel3);
            this.layeredPanel1.Controls.Add(this.ListBox1);
            this.layeredPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layeredPanel1.Font = font9;
            this.layeredPanel1.Name = "layeredPanel1";
            // 
            // layeredLabel1
            // 
            this.layeredLabel1.Location = new System.Drawing.Point(10, 13);
            this.layeredLabel1.Name = "layeredLabel1";
            this.layeredLabel1.Size = new System.Drawing.Size(70, 22);
            this.layeredLabel1.Text = "上传目录：";
            this.layeredLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // layeredBaseControl1
            // 
            txtPath.ClientRectangle = new System.Drawing.Rectangle(2, 2, 446, 24);
            txtPath.Name = "TxtPath";
            this.layeredBaseControl1.BackColor = System.Drawing.Color.White;
            this.layeredBaseControl1.Borders.BottomColor = frameColor;
            this.layeredBaseControl1.Borders.LeftColor = frameColor;
            this.layeredBaseControl1.Borders.RightColor = frameColor;
            this.layeredBaseControl1.Borders.TopColor = frameColor;
            this.layeredBaseControl1.DUIControls.Add(txtPath);
            this.layeredBaseControl1.Location = new System.Drawing.Point(80, 10);
            this.layeredBaseControl1.Name = "layeredBaseControl1";
            this.layeredBaseControl1.Size = new System.Drawing.Size(450, 28);
            this.layeredBaseControl1.MouseHover += new System.EventHandler(this.BaseControl_MouseHover);
            this.layeredBaseControl1.MouseLeave += new System.EventHandler(this.BaseControl_MouseLeave);
            // 
            // layeredButton1
            // 
            this.layeredButton1.BaseColor = blue;
            this.layeredButton1.ForeColor = System.Drawing.Color.White;
            this.layeredButton1.IsPureColor = true;
            this.layeredButton1.Location = new System.Drawing.Point(540, 10);
            this.layeredButton1.Name = "layeredButton1";
            this.layeredButton1.ShowBorder = false;
            this.layeredButton1.Size = new System.Drawing.Size(90, 28);
            this.layeredButton1.Text = "选择目录";
            this.layeredButton1.Click += new System.EventHandler(this.LayeredButton1_Click);
            // 
            // filedialog
            // 
            this.filedialog.Description = "请选择上传目录";
            // 
            // BtnStart
            // 
            this.BtnStart.ForeColor = System.Drawing.Color.White;
            this.BtnStart.Location = new System.Drawing.Point(80, 50);
            this.BtnStart.Name = "BtnStart";
            this.BtnStart.NormalImage = Resources.update_visited;
            this.BtnStart.ShowBorder = false;
            this.BtnStart.Size = new System.Drawing.Size(100, 32);
            this.BtnStart.Text = "开始上传";
            this.BtnStart.Click += new System.EventHandler(this.BtnStart_Click);
            // 
            // BtnStop
            // 
            this.BtnStop.Enabled = false;
            this.BtnStop.ForeColor = System.Drawing.Color.White;
            this.BtnStop.Location = new System.Drawing.Point(200, 50);
            this.BtnStop.Name = "BtnStop";
            this.BtnStop.NormalImage = Resources.stop_off;
            this.BtnStop.ShowBorder = false;
            this.BtnStop.Size = new System.Drawing.Size(100, 32);
            this.BtnStop.Text = "停止";
            this.BtnStop.Click += new System.EventHandler(this.BtnStop_Click);
            // 
            // layeredLabel7
            // 
            lblModelCount.ClientRectangle = new System.Drawing.Rectangle(70, 0, 35, 32);
            lblModelCount.Name = "lblMX";
            lblModelCount.Text = "0";
            lblModelCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblModelPay.ClientRectangle = new System.Drawing.Rectangle(105, 0, 40, 32);
            lblModelPay.ForeColor = blue;
            lblModelPay.Name = "MXBtn";
            lblModelPay.Text = "充值";
            lblModelPay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.layeredLabel7.DUIControls.AddRange(new LayeredSkin.DirectUI.DuiBaseControl[] { lblModelCount, lblModelPay });
            this.layeredLabel7.Location = new System.Drawing.Point(330, 50);
            this.layeredLabel7.Name = "layeredLabel7";
            this.layeredLabel7.Size = new System.Drawing.Size(150, 32);
            this.layeredLabel7.Text = "剩余模型：";
            this.layeredLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // layeredLabel9
            // 
            lblMapCount.ClientRectangle = new System.Drawing.Rectangle(70, 0, 35, 32);
            lblMapCount.Name = "lblTT";
            lblMapCount.Text = "0";
            lblMapCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblMapPay.ClientRectangle = new System.Drawing.Rectangle(105, 0, 40, 32);
            lblMapPay.ForeColor = blue;
            lblMapPay.Name = "TTBtn";
            lblMapPay.Text = "充值";
            lblMapPay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.layeredLabel9.DUIControls.AddRange(new LayeredSkin.DirectUI.DuiBaseControl[] { lblMapCount, lblMapPay });
            this.layeredLabel9.Location = new System.Drawing.Point(490, 50);
            this.layeredLabel9.Name = "layeredLabel9";
            this.layeredLabel9.Size = new System.Drawing.Size(150, 32);
            this.layeredLabel9.Text = "剩余贴图：";
            this.layeredLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // layeredLabel2
            // 
            this.layeredLabel2.Location = new System.Drawing.Point(10, 95);
            this.layeredLabel2.Name = "layeredLabel2";
            this.layeredLabel2.Size = new System.Drawing.Size(70, 22);
            this.layeredLabel2.Text = "上传进度：";
            this.layeredLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProgressBar1
            // 
            this.ProgressBar1.Location = new System.Drawing.Point(80, 99);
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new System.Drawing.Size(450, 14);
            this.ProgressBar1.Value = 0D;
            // 
            // ProgressBaseControl
            // 
            lblFloat.ClientRectangle = new System.Drawing.Rectangle(0, 0, 90, 24);
            lblFloat.Name = "Float";
            lblFloat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ProgressBaseControl.DUIControls.Add(lblFloat);
            this.ProgressBaseControl.Location = new System.Drawing.Point(540, 94);
            this.ProgressBaseControl.Name = "ProgressBaseControl";
            this.ProgressBaseControl.Size = new System.Drawing.Size(90, 24);
            // 
            // layeredLabel3
            // 
            this.layeredLabel3.Location = new System.Drawing.Point(10, 125);
            this.layeredLabel3.Name = "layeredLabel3";
            this.layeredLabel3.Size = new System.Drawing.Size(70, 22);
            this.layeredLabel3.Text = "提示信息";
            this.layeredLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ListBox1
            // 
            this.ListBox1.BackColor = System.Drawing.Color.White;
            this.ListBox1.Borders.BottomColor = frameColor;
            this.ListBox1.Borders.LeftColor = frameColor;
            this.ListBox1.Borders.RightColor = frameColor;
            this.ListBox1.Borders.TopColor = frameColor;
            this.ListBox1.Location = new System.Drawing.Point(10, 150);
            this.ListBox1.Name = "ListBox1";
            this.ListBox1.Orientation = LayeredSkin.Controls.ListOrientation.Vertical;
            this.ListBox1.Size = new System.Drawing.Size(650, 220);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.layeredPanel2);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Text = "生成表格";
            // 
            // layeredPanel2
            // 
            this.layeredPanel2.BackColor = System.Drawing.Color.White;
            this.layeredPanel2.Controls.Add(this.layeredLabel4);
            this.layeredPanel2.Controls.Add(this.layeredBaseControl2);
            this.layeredPanel2.Controls.Add(this.layeredButton2);
            this.layeredPanel2.Controls.Add(this.layeredLabel6);
            this.layeredPanel2.Controls.Add(this.layeredBaseControl5);
            this.layeredPanel2.Controls.Add(this.layeredLabel5);
            this.layeredPanel2.Controls.Add(this.layeredBaseControl3);
            this.layeredPanel2.Controls.Add(this.layeredButton3);
            this.layeredPanel2.Controls.Add(this.BtnExcel);
            this.layeredPanel2.Controls.Add(this.layeredLabel8);
            this.layeredPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layeredPanel2.Font = font9;
            this.layeredPanel2.Name = "layeredPanel2";
            // 
            // layeredLabel4
            // 
            this.layeredLabel4.Location = new System.Drawing.Point(10, 13);
            this.layeredLabel4.Name = "layeredLabel4";
            this.layeredLabel4.Size = new System.Drawing.Size(70, 22);
            this.layeredLabel4.Text = "源目录：";
            this.layeredLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // layeredBaseControl2
            // 
            txtSource.ClientRectangle = new System.Drawing.Rectangle(2, 2, 446, 24);
            txtSource.Name = "TxtSource";
            this.layeredBaseControl2.BackColor = System.Drawing.Color.White;
            this.layeredBaseControl2.Borders.BottomColor = frameColor;
            this.layeredBaseControl2.Borders.LeftColor = frameColor;
            this.layeredBaseControl2.Borders.RightColor = frameColor;
            this.layeredBaseControl2.Borders.TopColor = frameColor;
            this.layeredBaseControl2.DUIControls.Add(txtSource);
            this.layeredBaseControl2.Location = new System.Drawing.Point(80, 10);
            this.layeredBaseControl2.Name = "layeredBaseControl2";
            this.layeredBaseControl2.Size = new System.Drawing.Size(450, 28);
            this.layeredBaseControl2.MouseHover += new System.EventHandler(this.BaseControl_MouseHover);
            this.layeredBaseControl2.MouseLeave += new System.EventHandler(this.BaseControl_MouseLeave);
            // 
            // layeredButton2
            // 
            this.layeredButton2.BaseColor = blue;
            this.layeredButton2.ForeColor = System.Drawing.Color.White;
            this.layeredButton2.IsPureColor = true;
            this.layeredButton2.Location = new System.Drawing.Point(540, 10);
            this.layeredButton2.Name = "layeredButton2";
            this.layeredButton2.ShowBorder = false;
            this.layeredButton2.Size = new System.Drawing.Size(90, 28);
            this.layeredButton2.Text = "选择目录";
            this.layeredButton2.Click += new System.EventHandler(this.layeredButton2_Click);
            // 
            // layeredLabel6
            // 
            this.layeredLabel6.Location = new System.Drawing.Point(10, 53);
            this.layeredLabel6.Name = "layeredLabel6";
            this.layeredLabel6.Size = new System.Drawing.Size(70, 22);
            this.layeredLabel6.Text = "生成类型：";
            this.layeredLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // layeredBaseControl5
            // 
            comboModel.ClientRectangle = new System.Drawing.Rectangle(0, 0, 200, 28);
            comboModel.Name = "ComboModel";
            lblModel.ClientRectangle = new System.Drawing.Rectangle(4, 0, 170, 28);
            lblModel.Enabled = false;
            lblModel.Name = "LblModel";
            lblModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.layeredBaseControl5.BackColor = System.Drawing.Color.White;
            this.layeredBaseControl5.Borders.BottomColor = frameColor;
            this.layeredBaseControl5.Borders.LeftColor = frameColor;
            this.layeredBaseControl5.Borders.RightColor = frameColor;
            this.layeredBaseControl5.Borders.TopColor = frameColor;
            this.layeredBaseControl5.DUIControls.AddRange(new LayeredSkin.DirectUI.DuiBaseControl[] { comboModel, lblModel });
            this.layeredBaseControl5.Location = new System.Drawing.Point(80, 50);
            this.layeredBaseControl5.Name = "layeredBaseControl5";
            this.layeredBaseControl5.Size = new System.Drawing.Size(200, 28);
            this.layeredBaseControl5.MouseHover += new System.EventHandler(this.BaseControl_MouseHover);
            this.layeredBaseControl5.MouseLeave += new System.EventHandler(this.BaseControl_MouseLeave);
            // 
            // layeredLabel5
            // 
            this.layeredLabel5.Location = new System.Drawing.Point(10, 93);
            this.layeredLabel5.Name = "layeredLabel5";
            this.layeredLabel5.Size = new System.Drawing.Size(70, 22);
            this.layeredLabel5.Text = "生成目录：";
            this.layeredLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.layeredLabel5.Visible = false;
            // 
            // layeredBaseControl3
            // 
            txtTarget.ClientRectangle = new System.Drawing.Rectangle(2, 2, 446, 24);
            txtTarget.Name = "TxtTarget";
            this.layeredBaseControl3.BackColor = System.Drawing.Color.White;
            this.layeredBaseControl3.Borders.BottomColor = frameColor;
            this.layeredBaseControl3.Borders.LeftColor = frameColor;
            this.layeredBaseControl3.Borders.RightColor = frameColor;
            this.layeredBaseControl3.Borders.TopColor = frameColor;
            this.layeredBaseControl3.DUIControls.Add(txtTarget);
            this.layeredBaseControl3.Location = new System.Drawing.Point(80, 90);
            this.layeredBaseControl3.Name = "layeredBaseControl3";
            this.layeredBaseControl3.Size = new System.Drawing.Size(450, 28);
            this.layeredBaseControl3.Visible = false;
            this.layeredBaseControl3.MouseHover += new System.EventHandler(this.BaseControl_MouseHover);
            this.layeredBaseControl3.MouseLeave += new System.EventHandler(this.BaseControl_MouseLeave);
            // 
            // layeredButton3
            // 
            this.layeredButton3.BaseColor = blue;
            this.layeredButton3.ForeColor = System.Drawing.Color.White;
            this.layeredButton3.IsPureColor = true;
            this.layeredButton3.Location = new System.Drawing.Point(540, 90);
            this.layeredButton3.Name = "layeredButton3";
            this.layeredButton3.ShowBorder = false;
            this.layeredButton3.Size = new System.Drawing.Size(90, 28);
            this.layeredButton3.Text = "选择目录";
            this.layeredButton3.Visible = false;
            this.layeredButton3.Click += new System.EventHandler(this.layeredButton3_Click);
            // 
            // BtnExcel
            // 
            this.BtnExcel.BaseColor = blue;
            this.BtnExcel.ForeColor = System.Drawing.Color.White;
            this.BtnExcel.IsPureColor = true;
            this.BtnExcel.Location = new System.Drawing.Point(80, 135);
            this.BtnExcel.Name = "BtnExcel";
            this.BtnExcel.ShowBorder = false;
            this.BtnExcel.Size = new System.Drawing.Size(100, 32);
            this.BtnExcel.Text = "生成表格";
            this.BtnExcel.Click += new System.EventHandler(this.BtnExcel_Click);
            // 
            // layeredLabel8
            // 
            this.layeredLabel8.ForeColor = System.Drawing.Color.Gray;
            this.layeredLabel8.Location = new System.Drawing.Point(10, 185);
            this.layeredLabel8.Name = "layeredLabel8";
            this.layeredLabel8.Size = new System.Drawing.Size(620, 60);
            this.layeredLabel8.Text = "模型：源目录下每个子目录一行，尺寸取自其中的“长X宽X高.size”文件，表格保存在源目录。\r\n贴图：源目录中的图片复制到生成目录\\SVJ\\图片名\\，表格保存在该SVJ目录。";
            // 
            // UploadWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = Resources.bg_720_480;
            this.ClientSize = new System.Drawing.Size(734, 494);
            this.Controls.Add(this.MenuItem);
            this.Controls.Add(this.layeredTabControl1);
            this.Controls.Add(this.skinLabel1);
            this.Controls.Add(this.TitlePanel);
            this.Name = "UploadWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "模型贴图上传";
            this.Load += new System.EventHandler(this.UploadWindow_Load);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.layeredPanel2.ResumeLayout(false);
            this.layeredPanel1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.layeredTabControl1.ResumeLayout(false);
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
