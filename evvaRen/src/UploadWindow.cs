/*
 * Drives the upload window. On load it binds to controls by their index inside layered containers,
 * fills the file-type combo according to the user type, and starts a one-minute timer that
 * refreshes upload quotas from the business service. Choosing a folder stores the path both in the
 * text box and in MainForm.UploadPath, and the next load reads it back. Start runs quick checks on
 * the UI thread, then a Task checks allowed extensions, a single Excel sheet, open files, the SVJ
 * folder, the Excel contents and authorisation, and then restructures the folder. Only after these
 * pass does it start a background thread on UpLoadFile with the resulting directory, and the
 * uploading flag keeps a second start from overlapping.
 */
using LayeredSkin.Controls;
using LayeredSkin.DirectUI;
using LayeredSkin.Forms;
using _evvaRen.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using _evvaRen.Class;
using _evvaRen.Properties;
using System.Linq;
using System.Threading.Tasks;

namespace _evvaRen
{
    public partial class UploadWindow : LayeredForm
    {
        /// <summary>
        /// Drag state for the title panel. mouseOff holds the negated click offset and leftFlag is
        /// true only between a left-button MouseDown and the following MouseUp.
        /// </summary>
        Point mouseOff;
        bool leftFlag;
        ZipHelper ziphelper = new ZipHelper();
        MsgWindow MsgForm;
        DuiLabel Change;
        DuiLabel About;
        DuiLabel Updated;
        DuiLabel Setting;
        DuiLabel Float;
        DuiLabel User;
        //文件路径
        DuiTextBox TxtPath;
        DuiTextBox TxtSource;
        DuiTextBox TxtTarget;
        DuiComboBox ComboModel;
        DuiLabel LblModel;
        DuiLabel lblMX;
        DuiLabel lblTT;
        DuiLabel MXBtn;
        DuiLabel TTBtn;

        FolderBrowserDialog filedialog;
        LayeredLabel skinLabel1;
        LayeredTabControl layeredTabControl1;
        TabPage tabPage1;
        TabPage tabPage2;
        LayeredPanel layeredPanel1;
        LayeredTrackBar ProgressBar1;
        LayeredLabel layeredLabel1;
        LayeredPanel layeredPanel2;
        LayeredPanel TitlePanel;
        LayeredBaseControl MenuControl;
        LayeredButton BtnClose;
        LayeredButton BtnMini;
        LayeredButton BtnBack;
        LayeredLabel layeredLabel3;
        LayeredLabel layeredLabel2;
        LayeredButton layeredButton1;
        LayeredButton BtnStart;
        LayeredButton BtnStop;
        LayeredLabel layeredLabel5;
        LayeredLabel layeredLabel4;
        NotifyIcon IconControl;
        LayeredButton layeredButton3;
        LayeredButton layeredButton2;
        LayeredBaseControl layeredBaseControl1;
        LayeredBaseControl layeredBaseControl3;
        LayeredBaseControl layeredBaseControl2;
        LayeredBaseControl ProgressBaseControl;
        LayeredListBox MenuItem;
        LayeredButton BtnExcel;
        LayeredBaseControl layeredBaseControl5;
        LayeredLabel layeredLabel8;
        LayeredLabel layeredLabel6;
        LayeredLabel layeredLabel9;
        LayeredLabel layeredLabel7;
        LayeredListBox ListBox1;
        System.ComponentModel.IContainer components = null;

        double start = 0;
        double total = 1;
        /// <summary>
        /// Holds the worker that runs UpLoadFile. BtnStart_Click refuses to start another one while
        /// this thread is still alive.
        /// </summary>
        private Thread thread = null;//实例化线程对象
        System.Timers.Timer tim = new System.Timers.Timer();
        string in_FILEPATH = string.Empty;
        public UploadWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Control references are taken by index from DUIControls and Items, so the order of the
        /// child controls in the designer must stay as these lines expect. Otherwise a cast fails
        /// or the wrong control is wired.
        /// </summary>
        private void UploadWindow_Load(object sender, EventArgs e)
        {
            tim.Interval = 5 * 1000;
            tim.Elapsed += new System.Timers.ElapsedEventHandler(Tim_Elapsed);
            tim.AutoReset = true;
            // Collapses the drop-down menu at start-up. TopPanel_MouseMove also sets the height
            // back to zero to hide it again.
            MenuItem.Height = 0;

            Float = (DuiLabel)ProgressBaseControl.DUIControls[0];

            // The four menu entries share the same hover and click handlers. Lbl_MouseClick tells
            // them apart by the DuiLabel Name, not by their position in Items.
            Change = (DuiLabel)MenuItem.Items[0];
            Updated = (DuiLabel)MenuItem.Items[1];
            Setting = (DuiLabel)MenuItem.Items[2];
            About = (DuiLabel)MenuItem.Items[3];
            Change.MouseEnter += new EventHandler(Lbl_MouseEnter);
            About.MouseEnter += new EventHandler(Lbl_MouseEnter);
            Change.MouseLeave += new EventHandler(Lbl_MouseLeave);
            About.MouseLeave += new EventHandler(Lbl_MouseLeave);
            Change.MouseClick += new EventHandler<DuiMouseEventArgs>(Lbl_MouseClick);
            About.MouseClick += new EventHandler<DuiMouseEventArgs>(Lbl_MouseClick);
            Updated.MouseClick += new EventHandler<DuiMouseEventArgs>(Lbl_MouseClick);
            Updated.MouseLeave += new EventHandler(Lbl_MouseLeave);
            Updated.MouseEnter += new EventHandler(Lbl_MouseEnter);
            Setting.MouseClick += new EventHandler<DuiMouseEventArgs>(Lbl_MouseClick);
            Setting.MouseLeave += new EventHandler(Lbl_MouseLeave);
            Setting.MouseEnter += new EventHandler(Lbl_MouseEnter);
            // Turned off because other threads set control properties directly. The Task in
            // BtnStart_Click changes text, visibility and button images without Invoke, and would
            // otherwise throw on those cross-thread calls.
            CheckForIllegalCrossThreadCalls = false;

            User = (DuiLabel)MenuControl.DUIControls[1];
            // Long user names are shortened to six characters plus an ellipsis. For example,
            // "abcdefghi" (9 characters) becomes "abcdef…", while an 8-character name is shown in
            // full.
            if (UserAuth.UserName.Length > 8)
                User.Text = UserAuth.UserName.Substring(0, 6) + "…";
            else
                User.Text = UserAuth.UserName;

            TxtPath = (DuiTextBox)layeredBaseControl1.DUIControls[0];
            TxtSource = (DuiTextBox)layeredBaseControl2.DUIControls[0];
            TxtTarget = (DuiTextBox)layeredBaseControl3.DUIControls[0];
            LblModel = (DuiLabel)layeredBaseControl5.DUIControls[1];
            ComboModel = ((DuiComboBox)layeredBaseControl5.DUIControls[0]);
            ComboModel.SelectedIndexChanged += new EventHandler(ComboModel_SelectedIndexChanged);
            ComboModel.ToolStripDropDown.BorderColor = System.Drawing.ColorTranslator.FromHtml("#1890ff");
            AddItem();

            // Item 4 of the menu is shown only when a new version has been recorded.
            // Timer_update_Elapsed repeats this check every minute, so the entry can also appear
            // later.
            if (!string.IsNullOrEmpty(AppConfig.NewVersion))
            {
                MenuItem.Items[4].Visible = true;
            }

            lblMX = (DuiLabel)layeredLabel7.DUIControls[0];
            MXBtn = (DuiLabel)layeredLabel7.DUIControls[1];
            MXBtn.MouseClick += new EventHandler<DuiMouseEventArgs>(MXBtn_MouseClick);

            lblTT = (DuiLabel)layeredLabel9.DUIControls[0];
            TTBtn = (DuiLabel)layeredLabel9.DUIControls[1];
            TTBtn.MouseClick += new EventHandler<DuiMouseEventArgs>(TTBtn_MouseClick);

            // Fills the quota labels once straight away, because the timer started below fires
            // only after its first full minute.
            getAssetsCost();

            // 60 * 1000 ms gives one quota refresh per minute. AutoReset keeps it firing until the
            // form is disposed.
            timer_update.Interval = 60 * 1000;
            timer_update.Elapsed += new ElapsedEventHandler(Timer_update_Elapsed);
            timer_update.AutoReset = true;
            timer_update.Start();

            // Factory users have no quota labels or top-up buttons. For them, BtnStart_Click also
            // skips the UploadType.Check quota test.
            if(GlobalVariable.UserType == UserTypeEnum.Factory)
            {
                this.layeredLabel7.Visible = false;
                this.layeredLabel9.Visible = false;
            }

            LoadListBoxFromMainForm();

            // Restores the folder chosen in an earlier session of this window.
            // LayeredButton1_Click writes the same static.
            if(!string.IsNullOrEmpty(MainForm.UploadPath))
            {
                this.TxtPath.Text = MainForm.UploadPath;
            }
        }

        /// <summary>
        /// 添加文件类型
        /// </summary>
        private void AddItem()
        {
            // The items are placed by hand with ClientRectangle, so AutoSize is off. The height is
            // set to fit the item count: 130 for five rows, 70 for two.
            ComboModel.ToolStripDropDown.AutoSize = false;
            ComboModel.ToolStripDropDown.Width = layeredBaseControl5.Width;//根据按钮宽度来设置
            if (GlobalVariable.UserType == UserTypeEnum.Factory)
            {
                // Factory users get five types, placed at y = 1, 21, 42, 63 and 84 with a height
                // of 20 each. The texts must match the cases in ComboModel_SelectedIndexChanged,
                // or the target-path row keeps its previous visibility.
                ComboModel.ToolStripDropDown.Height = 130;
                DuiLabel lblmx = new DuiLabel();
                lblmx.Text = "成品模型";
                lblmx.ClientRectangle = new Rectangle(1, 1, 190, 20);
                lblmx.TextAlign = ContentAlignment.MiddleLeft;
                lblmx.MouseLeave += new EventHandler(Item_MouseLeave);
                lblmx.MouseEnter += new EventHandler(Item_MouseEnter);
                ComboModel.Items.Add(lblmx);

                DuiLabel lblmx2 = new DuiLabel();
                lblmx2.Text = "定制模型";
                lblmx2.ClientRectangle = new Rectangle(1, 21, 190, 20);
                lblmx2.TextAlign = ContentAlignment.MiddleLeft;
                lblmx2.MouseLeave += new EventHandler(Item_MouseLeave);
                lblmx2.MouseEnter += new EventHandler(Item_MouseEnter);
                ComboModel.Items.Add(lblmx2);

                DuiLabel lbltt = new DuiLabel();
                lbltt.Text = "成品贴图";
                lbltt.ClientRectangle = new Rectangle(1, 42, 190, 20);
                lbltt.TextAlign = ContentAlignment.MiddleLeft;
                lbltt.MouseLeave += new EventHandler(Item_MouseLeave);
                lbltt.MouseEnter += new EventHandler(Item_MouseEnter);
                ComboModel.Items.Add(lbltt);

                DuiLabel lbltt2 = new DuiLabel();
                lbltt2.Text = "定制贴图";
                lbltt2.ClientRectangle = new Rectangle(1, 63, 190, 20);
                lbltt2.TextAlign = ContentAlignment.MiddleLeft;
                lbltt2.MouseLeave += new EventHandler(Item_MouseLeave);
                lbltt2.MouseEnter += new EventHandler(Item_MouseEnter);
                ComboModel.Items.Add(lbltt2);

                DuiLabel lblxml = new DuiLabel();
                lblxml.Text = "XML";
                lblxml.ClientRectangle = new Rectangle(1, 84, 190, 20);
                lblxml.TextAlign = ContentAlignment.MiddleLeft;
                lblxml.MouseLeave += new EventHandler(Item_MouseLeave);
                lblxml.MouseEnter += new EventHandler(Item_MouseEnter);
                ComboModel.Items.Add(lblxml);
            }
            else
            {
                // Other users get only the two generic types, at y = 1 and 21.
                ComboModel.ToolStripDropDown.Height = 70;
                DuiLabel lblmx = new DuiLabel();
                lblmx.Text = "模型";
                lblmx.ClientRectangle = new Rectangle(1, 1, 190, 20);
                lblmx.TextAlign = ContentAlignment.MiddleLeft;
                lblmx.MouseLeave += new EventHandler(Item_MouseLeave);
                lblmx.MouseEnter += new EventHandler(Item_MouseEnter);
                ComboModel.Items.Add(lblmx);

                DuiLabel lbltt = new DuiLabel();
                lbltt.Text = "贴图";
                lbltt.ClientRectangle = new Rectangle(1, 21, 190, 20);
                lbltt.TextAlign = ContentAlignment.MiddleLeft;
                lbltt.MouseLeave += new EventHandler(Item_MouseLeave);
                lbltt.MouseEnter += new EventHandler(Item_MouseEnter);
                ComboModel.Items.Add(lbltt);
            }
        }

        /// <summary>
        /// 前往充值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TTBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Sits beside lblTT, which shows ChartletSurplus, the same value that getAssetsCost
            // refreshes.
            Process.Start("explorer.exe", "http://service.example/Service/detail/00001351");
        }

        /// <summary>
        /// 前往充值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MXBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Sits beside lblMX, which shows ModelSurplus from getAssetsCost.
            Process.Start("explorer.exe", "http://service.example/Service/detail/00001352");
        }

        /// <summary>
        /// 更新配额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_update_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Called every minute by timer_update. It re-checks the new-version menu entry and
            // refreshes the quota counts.
            if (!string.IsNullOrEmpty(AppConfig.NewVersion))
            {
                MenuItem.Items[4].Visible = true;
            }
            getAssetsCost();
        }

        System.Timers.Timer timer_update = new System.Timers.Timer();
        System.Timers.Timer ProcessTimer = new System.Timers.Timer();

        /// <summary>
        /// 计费
        /// </summary>
        private void getAssetsCost()
        {
            // Sends DeptId to the getAssetsCost command and copies ModelSurplus and
            // ChartletSurplus into GlobalVariable.UploadType, where the shop quota check in
            // BtnStart_Click reads them. The labels change only when the result carries a
            // non-empty DeptId. Any exception, from the request or from Convert.ToInt32, is
            // swallowed, so the previous counts stay in place.
            try
            {
                ServiceData BSdata = new ServiceData();
                BSdata.command = "api/services/bcs/assetscost/getAssetsCost";
                //客户和后台用户ID不一样
                BSdata.Params.Add("DeptId", GlobalVariable.GlobalTicket.DeptId);
                var dutyResult = ServiceHelper.BusinessService<Assets>(AppConfig.BusinessServiceUrl, BSdata, null);
                if (dutyResult.result != null)
                {
                    if (!string.IsNullOrEmpty(dutyResult.result.DeptId))
                    {
                        GlobalVariable.UploadType.ModelSurplus = Convert.ToInt32(dutyResult.result.ModelSurplus);
                        GlobalVariable.UploadType.ChartletSurplus = Convert.ToInt32(dutyResult.result.ChartletSurplus);
                        lblMX.Text = GlobalVariable.UploadType.ModelSurplus.ToString();
                        lblTT.Text = GlobalVariable.UploadType.ChartletSurplus.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 选择文件类型
        /// </summary>
        private void ComboModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Decides by the item's text rather than its index, because the factory and
            // non-factory lists differ in length and order.
            string text = ((DuiLabel)ComboModel.Items[ComboModel.SelectedIndex]).Text;
            switch (text)
            {
                case "模型":
                case "成品模型":
                case "定制模型":
                case "XML":
                case "吊顶顶墙":
                    // Model and XML types hide the target-path row: its label, its text box
                    // container and its browse button.
                    layeredLabel5.Visible = false;
                    layeredBaseControl3.Visible = false;
                    layeredButton3.Visible = false;
                    break;
                case "贴图":
                case "成品贴图":
                case "定制贴图":
                    // Texture types show the target-path row again.
                    layeredLabel5.Visible = true;
                    layeredBaseControl3.Visible = true;
                    layeredButton3.Visible = true;
                    break;
            }
            // Mirrors the chosen text into the label that serves as the combo's visible caption.
            LblModel.Text = text;
        }

        #region 菜单事件
        private void Item_MouseLeave(object sender, EventArgs e)
        {
            ((DuiLabel)sender).BackColor = Color.White;
        }

        private void Item_MouseEnter(object sender, EventArgs e)
        {
            ((DuiLabel)sender).BackColor = ColorTranslator.FromHtml("#E7F4FF");
        }

        /// <summary>
        /// Dispatches on the Name set in the designer, and unknown names do nothing.
        /// </summary>
        private void Lbl_MouseClick(object sender, DuiMouseEventArgs e)
        {
            switch (((DuiLabel)sender).Name)
            {
                // "ChangeUser" clears the authorisation code before closing, so BtnStart_Click
                // would reject uploads until a new login. The login form opens at this window's
                // position.
                case "ChangeUser":
                    UserAuth.AuthCode = string.Empty;
                    Close();
                    LoginForm loginform = new LoginForm();
                    loginform.Location = Location;
                    loginform.Show();
                    break;
                // Update and About keep a single instance through the AppConfig fields. A second
                // click while one is recorded there opens nothing new.
                case "Update":
                    UpdateHelper.CheckVersion();
                    if (AppConfig.update == null)
                    {
                        AppConfig.update = new UpdateWindow();
                        AppConfig.update.Show();
                    }
                    break;
                // Settings replaces this window: it is closed before the settings form is shown.
                case "Setting":
                    Close();
                    SettingForm _setting = new SettingForm();
                    _setting.Show();
                    break;
                case "AboutForm":
                    if (AppConfig.about == null)
                    {
                        AppConfig.about = new AboutWindow();
                        AppConfig.about.Location = Location;
                        AppConfig.about.Show();
                    }
                    break;
            }
        }
        private void Lbl_MouseLeave(object sender, EventArgs e)
        {
            ((DuiLabel)sender).BackColor = Color.White;
        }

        private void Lbl_MouseEnter(object sender, EventArgs e)
        {
            ((DuiLabel)sender).BackColor = ColorTranslator.FromHtml("#c9e5ff");
        }
        #endregion

        #region 顶部移动事件
        private void TopPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Stores the negated cursor offset within the panel. For example, a click at (30, 10)
            // gives mouseOff (-30, -10).
            if (e.Button == MouseButtons.Left)  //如果是鼠标左键  
            {
                mouseOff = new Point(-e.X, -e.Y);
                leftFlag = true;
            }
        }

        private void TopPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Hides the menu when the pointer leaves the horizontal band 515–636 of the title
            // panel, which is presumably where the menu trigger sits.
            if (e.X < 515 || e.X > 636) MenuItem.Height = 0;
            if (leftFlag)
            {
                // The new location is the screen cursor plus the stored offset. With the cursor at
                // (530, 210) and mouseOff (-30, -10), the window moves to (500, 200), keeping the
                // clicked point under the cursor.
                Point mouseSet = Control.MousePosition;
                mouseSet.Offset(mouseOff.X, mouseOff.Y);  // 设置移动后的位置   
                Location = mouseSet;
            }
        }

        private void TopPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (leftFlag)
            {
                leftFlag = false;//释放鼠标后标注为false;  
            }
        }
        #endregion

        //选择目录
        private void LayeredButton1_Click(object sender, EventArgs e)
        {
            // Opens the dialog at the current path. On OK, the choice also goes to
            // MainForm.UploadPath, which UploadWindow_Load restores later.
            filedialog.SelectedPath = TxtPath.Text;
            DialogResult result = filedialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                TxtPath.Text = filedialog.SelectedPath;
                MainForm.UploadPath = filedialog.SelectedPath;
            }
        }

        /// <summary>
        /// Re-entry guard for BtnStart_Click. Every failing check resets it to false. On the path
        /// that starts the upload thread it is left true.
        /// </summary>
        private bool uploading = false;

        /// <summary>
        /// 开始上传
        /// </summary>
        private void BtnStart_Click(object sender, EventArgs e)
        {
            // Set before any check, so a second click during the background checks returns at
            // once.
            if (uploading)
            {
                return;
            }
            uploading = true;
            string path = TxtPath.Text.Trim();
            if (string.IsNullOrEmpty(UserAuth.AuthCode))
            {
                uploading = false;
                ShowMsgWindow(MsgType.warning, "未获取授权码,请重新登录。");
                return;
            }
            if (string.IsNullOrEmpty(path))
            {
                uploading = false;
                ShowMsgWindow(MsgType.remind, "请先选择路径...");
                return;
            }
            // Paths containing any space are rejected outright.
            if (path.IndexOf(" ") >= 0)
            {
                uploading = false;
                ShowMsgWindow(MsgType.remind, "文件路径不能包含空格，请检查。");
                return;
            }
            if (!Directory.Exists(path))
            {
                uploading = false;
                ShowMsgWindow(MsgType.error, "文件不存在，请重新选择！");
                return;
            }
            // Stops a new run while the previous upload thread is still alive. The message asks
            // the user to stop it first.
            if (thread != null && thread.IsAlive)
            {
                uploading = false;
                ShowMsgWindow(MsgType.warning, "文件正在上传到服务器，请先停止再重新上传！");
                return;
            }

            // Reset before the checks, so a failed run does not keep a row count from an earlier
            // one.
            GlobalVariable.UploadType.Count = 0;

            Task.Factory.StartNew(() =>
            {
                // Any file whose extension is not in the allowed list aborts the run, and each
                // offending path is reported.
                List<string> er = CheckFile(path);
                if (er != null && er.Count > 0)
                {
                    foreach (string item in er)
                    {
                        ShowMsg(item);
                    }
                    ShowMsg("请将不安全文件删除后再上传。");
                    uploading = false;
                    return;
                }

                string[] excelPattern = { "*.xls", "*.xlsx" };
                // Searches all subfolders. Exactly one .xls or .xlsx file is required, because
                // files[0] is later taken as the sheet to inspect.
                List<FileInfo> files = DirectoryAction.SearchFile(path, SearchOption.AllDirectories, excelPattern);
                if (files.Count == 0)
                {
                    ShowMsg("上传目录不含excel表格,请检查后再上传。");
                    uploading = false;
                    return;
                }
                else if (files.Count > 1)
                {
                    ShowMsg("上传目录包含多个excel表格,请清理不需要的excel再上传。");
                    uploading = false;
                    return;
                }

                ShowMsg("检查您选择目录下的文件是否被打开！");
                DirectoryInfo Folder = new DirectoryInfo(path);
                // Every file in the tree is checked for being in use. The first open file stops
                // the run, with both a message window and a log line.
                FileInfo[] fileInfos = Folder.GetFiles("*.*", System.IO.SearchOption.AllDirectories);
                for (int i = 0; i < fileInfos.Length; i++)
                {
                    if (FileAction.IsFileInUse(fileInfos[i].FullName))
                    {
                        ShowMsgWindow(MsgType.error, "文件【" + fileInfos[i].Name + "】被打开，请关闭后重试！");
                        ShowMsg("文件【" + fileInfos[i].Name + "】被打开，请关闭后重试！");
                        uploading = false;
                        return;
                    }
                }
                // The SVJ folder directly under the chosen path is mandatory for both models and
                // textures. CheckAuth is later run on this folder.
                if (!Directory.Exists(path + "\\" + DirectoryAction._svjFolderName))
                {
                    ShowMsgWindow(MsgType.error, "缺少SVJ文件夹，请选择正确的目录后重试！");
                    uploading = false;
                    return;
                }
                //通过文件后缀识别上传模型还是贴图
                string[] customPattern = { "*.3AR", "*.A3D", "*.3VJ", "*.svj" };
                // The upload type is decided by extension. Any .3AR, .A3D, .3VJ or .svj file
                // anywhere in the tree makes it a model upload, and otherwise it is treated as
                // textures (Map).
                List<FileInfo> modelFiles = DirectoryAction.SearchFile(path, SearchOption.AllDirectories, customPattern);
                if (modelFiles != null && modelFiles.Count > 0)
                {
                    GlobalVariable.UploadType.Type = UploadTypeEnum.Model;
                }
                else
                {
                    GlobalVariable.UploadType.Type = UploadTypeEnum.Map;
                }
                ShowMsg("开始检查excel表格内容及文件夹内容...");
                // InspectExcel checks the sheet against the folder. Any error lines it returns are
                // listed and the run stops. On success, its ExcelDt table is reused below.
                List<string> fileError = InspectHelper.InspectExcel(files[0].FullName, path);
                if (fileError.Count > 0)
                {
                    ShowMsg("检查过程中发现如下错误：");
                    foreach (string item in fileError)
                    {
                        ShowMsg(item);
                    }
                    ShowMsg("请修改后重新上传！");
                    uploading = false;
                }
                else
                {
                    ShowMsg("检查完毕！");
                    // The count is the number of rows in ExcelDt minus one. For example, a table
                    // of 11 rows records 10.
                    GlobalVariable.UploadType.Count = InspectHelper.ExcelDt.Rows.Count - 1;
                    DirectoryInfo targetPath = null;
                    if (GlobalVariable.UploadType.Type == UploadTypeEnum.Model)
                    {
                        ShowMsg("上传模型......");
                        if (!CheckAuth(path + "\\" + DirectoryAction._svjFolderName, GlobalVariable.UploadType.Type))
                        {
                            uploading = false;
                            return;
                        }

                        // For models, the folder is restructured only when
                        // AppConfig.ResetDirectoryStruct is set. Otherwise the chosen folder is
                        // uploaded as it is.
                        if (AppConfig.ResetDirectoryStruct)
                        {
                            ShowMsg("调整目录结构......");
                            targetPath = DirectoryAction.ResetModelDirectoryStruct(path);
                        }
                        else
                        {
                            targetPath = Folder;
                        }
                    }
                    else 
                    {
                        if (Directory.Exists(path + "\\" + DirectoryAction._svjFolderName))
                        {
                            ShowMsg("上传贴图......");
                            if (!CheckAuth(path + "\\" + DirectoryAction._svjFolderName, GlobalVariable.UploadType.Type))
                            {
                                uploading = false;
                                return;
                            }
                            // Texture sheets that have an "XML文件" column get the XML layout, and
                            // all others get the texture layout. A null result from either method
                            // ends in the error message below.
                            if (InspectHelper.ExcelDt.Columns.Contains("XML文件"))
                            {
                                targetPath = DirectoryAction.ResetXMLDirectoryStruct(path);
                            }
                            else 
                            {
                                targetPath = DirectoryAction.ResetMapsDirectoryStruct(path);
                            }
                        }
                        else
                        {
                            ShowMsgWindow(MsgType.error, "请选择正确的贴图目录后重试！");
                            uploading = false;
                            return;
                        }
                    }
                    
                    if (targetPath != null)
                    {
                        // The upload thread receives the full path of the directory to upload,
                        // which may be a restructured copy rather than the folder the user picked.
                        var fileFullName = targetPath.FullName;
                        switch (GlobalVariable.UserType)
                        {
                            case UserTypeEnum.Factory:
                                // The Start button is disabled and the Stop button enabled before
                                // the thread starts, so the buttons reflect the running upload.
                                BtnStart.Enabled = false;
                                BtnStart.NormalImage = Resources.update_off;
                                BtnStop.Enabled = true;
                                BtnStop.NormalImage = Resources.stop_visited;
                                thread = new Thread(new ParameterizedThreadStart(UpLoadFile));
                                thread.IsBackground = true;
                                thread.Start(fileFullName);
                                break;
                            case UserTypeEnum.Shop:
                                //检查是否符合规范
                                if (GlobalVariable.UploadType.Check())
                                {
                                    BtnStart.Enabled = false;
                                    BtnStart.NormalImage = Resources.update_off;
                                    BtnStop.Enabled = true;
                                    BtnStop.NormalImage = Resources.stop_visited;
                                    thread = new Thread(new ParameterizedThreadStart(UpLoadFile));
                                    thread.IsBackground = true;
                                    thread.Start(fileFullName);
                                }
                                else
                                {
                                    uploading = false;
                                    switch (GlobalVariable.UploadType.Type)
                                    {
                                        case UploadTypeEnum.Map:
                                            ShowMsgWindow(MsgType.error, "剩余上传贴图次数不够,请充值.");
                                            break;
                                        case UploadTypeEnum.Model:
                                            ShowMsgWindow(MsgType.error, "剩余上传模型次数不够,请充值.");
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        uploading = false;
                        ShowMsgWindow(MsgType.error, "调整目录结构出现问题，请检查后重试！");
                    }
                }
            });
        }

        /// <summary>
        /// 检验文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private List<string> CheckFile(string path)
        {
            // Collects messages rather than stopping at the first match, so the user sees every
            // disallowed file at once. The list is empty, never null, when all files pass or none
            // are found.
            List<string> msg = new List<string>();
            List<FileInfo> files = FileAction.ListFiles(new DirectoryInfo(path));
            if (files != null && files.Count > 0)
            {
                for (int i = 0; i < files.Count; i++)
                {
                    FileInfo fileInfo = files[i];
                    // The extension includes the dot and is lower-cased before the lookup. For
                    // example, "A.SVJ" is looked up as ".svj".
                    if (!AppConfig.ContainExtensionNmae.Contains(fileInfo.Extension.ToLower()))
                    {
                        // Paths over 60 characters are shortened to their first 30 and last 30
                        // characters joined by "...". For an 80-character path, that is characters
                        // 0–29, then "...", then characters 50–79.
                        if (fileInfo.FullName.Length > 60)
                        {
                            msg.Add($"存在不安全文件：{(fileInfo.FullName.Substring(0, 30) + "..." + fileInfo.FullName.Substring(fileInfo.FullName.Length - 30, 30))}");
                        }
                        else
                        { 
                            msg.Add($"存在不安全文件：{fileInfo.FullName}");
                        }
                    }
                }
            }
            return msg;
        }
    }
}
