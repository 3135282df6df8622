using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _evvaRen.Properties;
using LayeredSkin.Controls;
using LayeredSkin.DirectUI;

namespace _evvaRen
{
    public partial class SettingForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DuiPictureBox minLogo = new DuiPictureBox();
            DuiLabel userName = new DuiLabel();
            DuiCheckBox checkUpdate = new DuiCheckBox();
            this.TitlePanel = new LayeredPanel();
            this.BtnBack = new LayeredButton();
            this.MenuControl = new LayeredBaseControl();
            this.BtnClose = new LayeredButton();
            this.BtnMini = new LayeredButton();
            this.IconControl = new NotifyIcon(this.components);
            this.layeredLabel1 = new LayeredLabel();
            this.MenuItem = new LayeredListBox();
            this.layeredListBox1 = new LayeredListBox();
            this.lbSet = new LayeredListBox();
            this.layeredLabel2 = new LayeredLabel();
            this.layeredBaseControl3 = new LayeredBaseControl();
            this.layeredButton2 = new LayeredButton();
            this.layeredBaseControl1 = new LayeredBaseControl();
            this.layeredBaseControl2 = new LayeredBaseControl();
            this.layeredBaseControl4 = new LayeredBaseControl();
            this.lbCADSet = new LayeredListBox();
            this.layeredBaseControl5 = new LayeredBaseControl();
            this.layeredBaseControl6 = new LayeredBaseControl();
            this.layeredBaseControl7 = new LayeredBaseControl();
            this.lbPlug = new LayeredListBox();
            this.pictureDownLoading = new PictureBox();
            this.FileDialog = new OpenFileDialog();
            this.FileDialogCad2014 = new OpenFileDialog();
            this.TitlePanel.SuspendLayout();
            this.lbSet.SuspendLayout();
            this.lbCADSet.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.BackgroundImage = Resources.title_cad_bg;
            this.TitlePanel.Controls.Add(this.BtnBack);
            this.TitlePanel.Controls.Add(this.layeredLabel1);
            this.TitlePanel.Controls.Add(this.MenuControl);
            this.TitlePanel.Controls.Add(this.BtnClose);
            this.TitlePanel.Controls.Add(this.BtnMini);
            this.TitlePanel.Dock = DockStyle.Top;
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new Size(734, 47);
            this.TitlePanel.MouseDown += new MouseEventHandler(this.TopPanel_MouseDown);
            this.TitlePanel.MouseMove += new MouseEventHandler(this.TopPanel_MouseMove);
            this.TitlePanel.MouseUp += new MouseEventHandler(this.TopPanel_MouseUp);
            // 
            // BtnBack
            // 
            this.BtnBack.HoverImage = Resources.back_hover;
            this.BtnBack.Location = new Point(1, 0);
            this.BtnBack.Name = "BtnBack";
            this.BtnBack.NormalImage = Resources.back_visited;
            this.BtnBack.PressedImage = Resources.back_link;
            this.BtnBack.Size = new Size(47, 47);
            this.BtnBack.Click += new EventHandler(this.BtnBack_Click);
            // 
            // layeredLabel1
            // 
            this.layeredLabel1.Font = new Font("Microsoft YaHei", 12F);
            this.layeredLabel1.ForeColor = Color.White;
            this.layeredLabel1.Location = new Point(58, 11);
            this.layeredLabel1.Name = "layeredLabel1";
            this.layeredLabel1.Size = new Size(120, 26);
            this.layeredLabel1.Text = "设置";
            this.layeredLabel1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // MenuControl
            // 
            minLogo.BackgroundImage = Resources.my_min;
            minLogo.Location = new Point(10, 2);
            minLogo.Name = "MinLogo";
            minLogo.Size = new Size(35, 35);
            userName.Font = new Font("SimSun", 10.5F);
            userName.ForeColor = Color.White;
            userName.Location = new Point(50, 10);
            userName.Name = "UserName";
            userName.Size = new Size(70, 18);
            this.MenuControl.BackgroundImage = Resources.mylist_bg;
            this.MenuControl.DUIControls.AddRange(new DuiBaseControl[] { minLogo, userName });
            this.MenuControl.Location = new Point(515, 9);
            this.MenuControl.Name = "MenuControl";
            this.MenuControl.Size = new Size(120, 37);
            this.MenuControl.MouseHover += new EventHandler(this.MenuControl_MouseHover);
            // 
            // BtnClose
            // 
            this.BtnClose.HoverImage = Resources.close_hover;
            this.BtnClose.Location = new Point(687, 0);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.NormalImage = Resources.close_link;
            this.BtnClose.PressedImage = Resources.close_visited;
            this.BtnClose.Size = new Size(47, 47);
            this.BtnClose.Click += new EventHandler(this.BtnClose_Click);
            // 
            // BtnMini
            // 
            this.BtnMini.HoverImage = Resources.min_hover;
            this.BtnMini.Location = new Point(643, 0);
            this.BtnMini.Name = "BtnMini";
            this.BtnMini.NormalImage = Resources.min_link;
            this.BtnMini.PressedImage = Resources.min_visited;
            this.BtnMini.Size = new Size(40, 47);
            this.BtnMini.Click += new EventHandler(this.BtnMin_Click);
            // 
            // IconControl
            // 
            this.IconControl.Text = "辅助工具";
            this.IconControl.Click += new EventHandler(this.IconControl_Click);
            // 
            // MenuItem
            // 
            string[,] menu = { { "ChangeUser", "切换用户" }, { "Update", "检测更新" }, { "Setting", "设置" }, { "AboutForm", "关于...." } };
            for (int i = 0; i < 4; i++)
            {
                DuiLabel item = new DuiLabel();
                item.Font = new Font("SimSun", 9F);
                item.Location = new Point(10, 40 * i);
                item.Name = menu[i, 0];
                item.Size = new Size(100, 40);
                item.Text = menu[i, 1];
                item.TextAlign = ContentAlignment.MiddleLeft;
                this.MenuItem.Items.Add(item);
            }
            DuiPictureBox newPng = new DuiPictureBox();
            newPng.BackColor = Color.Red;
            newPng.Location = new Point(65, 55);
            newPng.Name = "NewPng";
            newPng.Size = new Size(20, 20);
            newPng.Visible = false;
            this.MenuItem.Items.Add(newPng);
            this.MenuItem.BackColor = Color.White;
            this.MenuItem.Location = new Point(515, 47);
            this.MenuItem.Name = "MenuItem";
            this.MenuItem.Size = new Size(120, 181);
            this.MenuItem.MouseLeave += new EventHandler(this.MenuItem_MouseLeave);
            // 
            // layeredListBox1 (左侧导航，项目在Load中添加)
            // 
            this.layeredListBox1.Location = new Point(0, 47);
            this.layeredListBox1.Name = "layeredListBox1";
            this.layeredListBox1.ShowScrollBar = false;
            this.layeredListBox1.Size = new Size(167, 447);
            // 
            // lbSet (基本设置)
            // 
            this.lbSet.BackColor = Color.White;
            this.lbSet.Controls.Add(this.layeredLabel2);
            this.lbSet.Controls.Add(this.layeredBaseControl3);
            this.lbSet.Controls.Add(this.layeredButton2);
            this.lbSet.Controls.Add(this.layeredBaseControl1);
            this.lbSet.Controls.Add(this.layeredBaseControl2);
            this.lbSet.Controls.Add(this.layeredBaseControl4);
            this.lbSet.Location = new Point(167, 47);
            this.lbSet.Name = "lbSet";
            this.lbSet.Size = new Size(560, 440);
            // 
            // layeredLabel2
            // 
            this.layeredLabel2.BackColor = Color.White;
            this.layeredLabel2.Font = this._font;
            this.layeredLabel2.Location = new Point(20, 20);
            this.layeredLabel2.Name = "layeredLabel2";
            this.layeredLabel2.Size = new Size(300, 26);
            this.layeredLabel2.Text = "AutoCAD程序路径(acad.exe)";
            this.layeredLabel2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // layeredBaseControl3 (CAD路径输入框，TxtSource在Init中放入)
            // 
            this.layeredBaseControl3.BackColor = Color.White;
            this.layeredBaseControl3.Borders.BottomColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl3.Borders.LeftColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl3.Borders.RightColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl3.Borders.TopColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl3.Location = new Point(20, 52);
            this.layeredBaseControl3.Name = "layeredBaseControl3";
            this.layeredBaseControl3.Size = new Size(410, 30);
            this.layeredBaseControl3.MouseHover += new EventHandler(this.BaseControl_MouseHover);
            this.layeredBaseControl3.MouseLeave += new EventHandler(this.BaseControl_MouseLeave);
            // 
            // layeredButton2
            // 
            this.layeredButton2.BaseColor = ColorTranslator.FromHtml("#1890ff");
            this.layeredButton2.Font = new Font("Microsoft YaHei", 10F);
            this.layeredButton2.ForeColor = Color.White;
            this.layeredButton2.IsPureColor = true;
            this.layeredButton2.Location = new Point(440, 52);
            this.layeredButton2.Name = "layeredButton2";
            this.layeredButton2.ShowBorder = false;
            this.layeredButton2.Size = new Size(90, 30);
            this.layeredButton2.Text = "选择";
            this.layeredButton2.Click += new EventHandler(this.layeredButton2_Click);
            // 
            // layeredBaseControl1 (分隔线)
            // 
            this.layeredBaseControl1.BackColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl1.Location = new Point(20, 104);
            this.layeredBaseControl1.Name = "layeredBaseControl1";
            this.layeredBaseControl1.Size = new Size(510, 1);
            // 
            // layeredBaseControl2 (自动检查更新)
            // 
            checkUpdate.Font = this._font;
            checkUpdate.Location = new Point(0, 0);
            checkUpdate.Name = "CheckUpdate";
            checkUpdate.Size = new Size(300, 30);
            checkUpdate.Text = "启动时自动检查更新";
            this.layeredBaseControl2.BackColor = Color.White;
            this.layeredBaseControl2.DUIControls.Add(checkUpdate);
            this.layeredBaseControl2.Location = new Point(20, 122);
            this.layeredBaseControl2.Name = "layeredBaseControl2";
            this.layeredBaseControl2.Size = new Size(300, 30);
            // 
            // layeredBaseControl4 (分隔线)
            // 
            this.layeredBaseControl4.BackColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl4.Location = new Point(20, 170);
            this.layeredBaseControl4.Name = "layeredBaseControl4";
            this.layeredBaseControl4.Size = new Size(510, 1);
            // 
            // lbCADSet (CAD工具设置，各行在Init中添加；5、6、7为三组标题下的分隔线)
            // 
            this.lbCADSet.BackColor = Color.White;
            this.lbCADSet.Controls.Add(this.layeredBaseControl5);
            this.lbCADSet.Controls.Add(this.layeredBaseControl6);
            this.lbCADSet.Controls.Add(this.layeredBaseControl7);
            this.lbCADSet.Location = new Point(167, 47);
            this.lbCADSet.Name = "lbCADSet";
            this.lbCADSet.Size = new Size(560, 440);
            this.lbCADSet.Visible = false;
            this.layeredBaseControl5.BackColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl5.Location = new Point(20, 53);
            this.layeredBaseControl5.Name = "layeredBaseControl5";
            this.layeredBaseControl5.Size = new Size(510, 1);
            this.layeredBaseControl6.BackColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl6.Location = new Point(20, 155);
            this.layeredBaseControl6.Name = "layeredBaseControl6";
            this.layeredBaseControl6.Size = new Size(510, 1);
            this.layeredBaseControl7.BackColor = ColorTranslator.FromHtml("#d1d1d1");
            this.layeredBaseControl7.Location = new Point(20, 293);
            this.layeredBaseControl7.Name = "layeredBaseControl7";
            this.layeredBaseControl7.Size = new Size(510, 1);
            // 
            // lbPlug (插件下载，项目在Init中添加)
            // 
            this.lbPlug.BackColor = Color.White;
            this.lbPlug.Location = new Point(167, 47);
            this.lbPlug.Name = "lbPlug";
            this.lbPlug.Size = new Size(560, 440);
            this.lbPlug.Visible = false;
            // 
            // pictureDownLoading
            // 
            this.pictureDownLoading.BackColor = Color.White;
            this.pictureDownLoading.Location = new Point(465, 79);
            this.pictureDownLoading.Name = "pictureDownLoading";
            this.pictureDownLoading.Size = new Size(2, 20);
            this.pictureDownLoading.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // FileDialog
            // 
            this.FileDialog.Filter = "EXE程序(*.exe)|*.exe|所有文件(*.*)|*.*";
            this.FileDialog.Title = "选择AutoCAD程序";
            // 
            // FileDialogCad2014
            // 
            this.FileDialogCad2014.Filter = "AutoCAD 2014(acad.exe)|acad.exe|所有文件(*.*)|*.*";
            this.FileDialogCad2014.Title = "选择AutoCAD 2014安装目录中的acad.exe";
            // 
            // SettingForm
            // 
            this.BackColor = Color.Transparent;
            this.BackgroundImage = Resources.bg_720_480;
            this.ClientSize = new Size(734, 494);
            this.Controls.Add(this.MenuItem);
            this.Controls.Add(this.pictureDownLoading);
            this.Controls.Add(this.lbSet);
            this.Controls.Add(this.lbCADSet);
            this.Controls.Add(this.lbPlug);
            this.Controls.Add(this.layeredListBox1);
            this.Controls.Add(this.TitlePanel);
            this.Name = "SettingForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "设置";
            this.FormClosing += new FormClosingEventHandler(this.SettingForm_FormClosing);
            this.Load += new EventHandler(this.SettingForm_Load);
            this.MouseMove += new MouseEventHandler(this.SettingForm_MouseMove);
            this.TitlePanel.ResumeLayout(false);
            this.lbSet.ResumeLayout(false);
            this.lbCADSet.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 三个设置页：把代码中创建的元素放到页上并绑定事件，新建CAD设置的四个复选框
        /// </summary>
        private void Init()
        {
            lbList = new List<LayeredListBox> { lbSet, lbCADSet, lbPlug };
            Color border = ColorTranslator.FromHtml("#d1d1d1");
            Color blue = ColorTranslator.FromHtml("#1890ff");

            // 输入元素：白底灰框
            Action<DuiBaseControl> frame = c =>
            {
                c.BackColor = Color.White;
                c.Borders.TopColor = c.Borders.BottomColor = c.Borders.LeftColor = c.Borders.RightColor = border;
            };

            #region 基本设置

            TxtSource.BackColor = Color.White;
            TxtSource.CanFocus = false;
            TxtSource.ClientRectangle = new Rectangle(1, 1, 374, 28);
            TxtSource.Font = _font1;
            TxtSource.PrePaint += new PaintEventHandler(DuiTextBox_PrePaint);
            DuiButton btnPath = new DuiButton();
            btnPath.ClientRectangle = new Rectangle(375, 1, 34, 28);
            btnPath.Font = _font1;
            btnPath.Name = "BtnPath";
            btnPath.Text = "…";
            btnPath.MouseClick += new EventHandler<DuiMouseEventArgs>(BcBtnPath_MouseClick);
            layeredBaseControl3.DUIControls.AddRange(new DuiBaseControl[] { TxtSource, btnPath });

            #endregion

            #region CAD工具设置

            OnlyVisFrame = new DuiCheckBox();
            Gas_Turbine = new DuiCheckBox();
            Wash_BasinName = new DuiCheckBox();
            MinDoorDepth = new DuiCheckBox();
            OnlyVisFrame.Text = "只显示外框";
            Gas_Turbine.Text = "单独显示门宽";
            Wash_BasinName.Text = "洗面器显示房间名";
            MinDoorDepth.Text = "门口缩进";

            foreach (DuiTextBox box in new DuiTextBox[] { NoFontSize, GroupFontSize, UnitFontSize, DashedScale, DoorDepth })
            {
                box.KeyPress += new KeyPressEventHandler(FontSize_KeyPress);
            }
            foreach (DuiTextBox box in new DuiTextBox[] { NoFontSize, GroupFontSize, UnitFontSize, TopStyle, LightStyle, FootStyle, WallStyle, TableStyle, DashedStyle, DashedScale, DoorDepth })
            {
                frame(box);
                box.Font = _font1;
                box.PrePaint += new PaintEventHandler(DuiTextBox_PrePaint);
            }
            frame(btnNoFontColor);
            btnNoFontColor.MouseClick += new EventHandler<DuiMouseEventArgs>(BtnNoFontColor_MouseClick);

            // 备注位置：序号即保存的值（0 左上，1 右上，2 左下，3 右下）
            frame(RemarkPos);
            RemarkPos.Font = _font1;
            foreach (string pos in new string[] { "左上", "右上", "左下", "右下" })
            {
                DuiLabel item = new DuiLabel();
                item.BackColor = Color.White;
                item.Font = _font1;
                item.Name = pos;
                item.Size = new Size(118, 24);
                item.Text = pos;
                item.TextAlign = ContentAlignment.MiddleLeft;
                item.MouseEnter += new EventHandler(InnerLBItem_MouseEnter);
                item.MouseLeave += new EventHandler(InnerLBItem_MouseLeave);
                RemarkPos.Items.Add(item);
            }
            RemarkPos.SelectedIndexChanged += new EventHandler(RemarkPos_SelectedIndexChanged);
            RemarkPos.MouseClick += new EventHandler<DuiMouseEventArgs>(RemarkPos_MouseClick);
            RemarkPos.SelectedIndex = 0;

            // 分组标题
            Action<string> title = text =>
            {
                DuiLabel head = new DuiLabel();
                head.Font = new Font("微软雅黑", 11F, FontStyle.Bold);
                head.ForeColor = blue;
                head.Left = 20;
                head.Margin = new Padding(0, lbCADSet.Items.Count == 0 ? 24 : 0, 0, 0);
                head.Size = new Size(300, 30);
                head.Text = text;
                head.TextAlign = ContentAlignment.MiddleLeft;
                lbCADSet.Items.Add(head);
            };
            // 一行两项：标题+输入元素；复选框没有标题
            Action<string, DuiBaseControl, string, DuiBaseControl> row = (text1, box1, text2, box2) =>
            {
                DuiBaseControl line = new DuiBaseControl();
                line.Size = new Size(540, 36);
                string[] texts = { text1, text2 };
                DuiBaseControl[] boxes = { box1, box2 };
                for (int i = 0; i < 2 && boxes[i] != null; i++)
                {
                    int x = 20 + i * 270;
                    if (texts[i] == null)
                    {
                        boxes[i].Font = _font;
                        boxes[i].ClientRectangle = new Rectangle(x, 5, 250, 26);
                    }
                    else
                    {
                        DuiLabel caption = new DuiLabel();
                        caption.ClientRectangle = new Rectangle(x, 0, 110, 36);
                        caption.Font = _font;
                        caption.Text = texts[i];
                        caption.TextAlign = ContentAlignment.MiddleLeft;
                        line.Controls.Add(caption);
                        boxes[i].ClientRectangle = new Rectangle(x + 110, 5, 140, 26);
                    }
                    line.Controls.Add(boxes[i]);
                }
                lbCADSet.Items.Add(line);
            };
            title("字体");
            row("等号字体大小", NoFontSize, "等号字体色彩", btnNoFontColor);
            row("组字体大小", GroupFontSize, "单元字体大小", UnitFontSize);
            title("样式");
            row("顶填充样式", TopStyle, "采光带", LightStyle);
            row("地面", FootStyle, "墙体样式", WallStyle);
            row("台面样式", TableStyle, "虚线样式名", DashedStyle);
            title("其它");
            row("虚线比例", DashedScale, "注释位置", RemarkPos);
            row("门缩进量", DoorDepth, null, null);
            row(null, OnlyVisFrame, null, Gas_Turbine);
            row(null, Wash_BasinName, null, MinDoorDepth);

            #endregion

            #region 插件下载

            // 项目依次排列；[1]、[4]、[6]为按钮（Load中绑定），下载中的图片盖在按钮位置：
            // pictureDownLoading (465,79)/(465,219)，即页内 (298,32)/(298,172)；不下载时它宽2，
            // 所以按钮从300开始，CAD页第一行从54开始
            string[] plugTexts = { "3ds Max 2014 插件（安装到3ds Max目录）", "下载3dMax插件", "", "插件更新", "更新插件", "AutoCAD 2014 插件（安装到AutoCAD目录）", "下载CAD插件" };
            int[] plugHeights = { 32, 30, 20, 32, 30, 28, 30 };
            for (int i = 0; i < plugTexts.Length; i++)
            {
                DuiLabel item = (i == 1 || i == 4 || i == 6) ? new DuiButton() : new DuiLabel();
                item.Font = _font;
                item.Height = plugHeights[i];
                item.Name = "Plug" + i;
                item.Text = plugTexts[i];
                if (item is DuiButton)
                {
                    item.BackColor = blue;
                    item.Font = new Font("微软雅黑", 9F);
                    item.ForeColor = Color.White;
                    item.Left = 300;
                    item.Width = 100;
                }
                else
                {
                    item.Left = 20;
                    item.TextAlign = ContentAlignment.MiddleLeft;
                    item.Width = 500;
                }
                lbPlug.Items.Add(item);
            }

            #endregion
        }
    }
}
