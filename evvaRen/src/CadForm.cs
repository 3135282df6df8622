/*
 * Runs a local AutoCAD job service. It starts AutoCAD with a loader script, polls a web service
 * for queued CAD jobs, turns each job's XML into CAD content with a matching parser, and hands the
 * result to CAD. The hand-off goes through the named shared-memory block "LV_CAD", which holds one
 * serialized CADFileTran (`ft`), plus messages posted to CAD's window. Each method that touches
 * the block re-inits it, reads back the stored struct, changes its fields and writes the whole
 * struct again. CAD answers with WM_MY_MSG codes handled in DefWndProc: code 1 starts the polling
 * timer and code 3 resumes a job waiting for drawing sizes. The flag m_bRun is shared by the UI
 * thread, the timer thread and worker threads, and lets only one job run at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Comm;
using Wardrobe1;
using System.Threading;

using PlaneComm;
using System.Diagnostics;
using System.Timers;
using _evvaRen.Models;
using Newtonsoft.Json;
using System.Xml.Linq;
using _evvaRen.Properties;
using System.Windows.Threading;
using System.Data;

namespace _evvaRen
{
    /// <summary>
    /// Borderless layered-skin window. Its title bar, drop-down user menu and tray icon are driven
    /// by the mouse handlers below.
    /// </summary>
    public class CadForm : LayeredSkin.Forms.LayeredForm
    {
        /// <summary>
        /// Parameterless delegate that Start_Click uses to queue StartCAD on the UI dispatcher.
        /// </summary>
        public delegate void CADHandler();

        /// <summary>
        /// Used for every sm.Init call and as the read-buffer length, so each read covers the whole
        /// block.
        /// </summary>
        private const int mk = 524288;
        /// <summary>
        /// WM_MY_MSG is received from CAD. The other three are posted to CAD's window. All four are
        /// above WM_USER (1024), the range Windows leaves for application-defined messages.
        /// </summary>
        private const int WM_MY_MSG = 1173;
        private const uint WM_TRANSLATE = 1177;
        private const uint WM_MY_CLOSECAD = 1179;
        private const uint WM_GETXY = 1181;

        /// <summary>
        /// Negated press position inside the title panel, used while dragging the window.
        /// </summary>
        private System.Drawing.Point mouseOff;
        /// <summary>
        /// True between a left-button press on the title panel and its release; only then does
        /// mouse movement move the form.
        /// </summary>
        private bool leftFlag;
        private LayeredSkin.DirectUI.DuiLabel Change;
        private LayeredSkin.DirectUI.DuiLabel About;
        private LayeredSkin.DirectUI.DuiLabel Updated;
        private LayeredSkin.DirectUI.DuiLabel Setting;
        private LayeredSkin.DirectUI.DuiLabel User;

        /// <summary>
        /// Polls for a known new version; started in CadForm_Load and disposed in
        /// CadForm_FormClosing.
        /// </summary>
        private System.Timers.Timer timer_update = new System.Timers.Timer();
        private bool bStartCAD = false;
        /// <summary>
        /// Set while a job is being fetched or handed to CAD. A message from CAD, a failure path,
        /// or the 50-tick limit in timerRun clears it.
        /// </summary>
        private bool m_bRun = false;
        public CadForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Places the form, wires the menu, shows the user name, loads the DWG list, publishes this
        /// window's handle to shared memory and starts the version timer.
        /// </summary>
        private void CadForm_Load(object sender, EventArgs e)
        {
            // Centres the form on the primary screen. For example, a 1920-pixel-wide screen and a
            // 734-pixel-wide form give Left = (1920 - 734) / 2 = 593.
            this.Left = (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2;
            this.Top = (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2;
            // Height 0 keeps the drop-down menu collapsed until MenuControl is hovered.
            MenuItem.Height = 0;
            // These indexes follow the order of MenuItem.Items in InitializeComponent. Index 4 is
            // the "NewPng" picture that marks a new version.
            Change = (LayeredSkin.DirectUI.DuiLabel)MenuItem.Items[0];
            Updated = (LayeredSkin.DirectUI.DuiLabel)MenuItem.Items[1];
            Setting = (LayeredSkin.DirectUI.DuiLabel)MenuItem.Items[2];
            About = (LayeredSkin.DirectUI.DuiLabel)MenuItem.Items[3];
            // All four menu labels share the same three handlers. The click handler tells them
            // apart by Name.
            Change.MouseEnter += Lbl_MouseEnter;
            About.MouseEnter += Lbl_MouseEnter;
            Change.MouseLeave += Lbl_MouseLeave;
            About.MouseLeave += Lbl_MouseLeave;
            Change.MouseClick += Lbl_MouseClick;
            About.MouseClick += Lbl_MouseClick;
            Updated.MouseClick += Lbl_MouseClick;
            Updated.MouseLeave += Lbl_MouseLeave;
            Updated.MouseEnter += Lbl_MouseEnter;
            Setting.MouseClick += Lbl_MouseClick;
            Setting.MouseLeave += Lbl_MouseLeave;
            Setting.MouseEnter += Lbl_MouseEnter;


            // Index 1 of MenuControl.DUIControls is the "UserName" label. Index 0 is the logo
            // picture.
            User = (LayeredSkin.DirectUI.DuiLabel)MenuControl.DUIControls[1];
            // Names longer than 8 characters are cut to 6 plus an ellipsis. For example, a
            // 10-character name shows its first 6 characters followed by "…".
            if (UserAuth.UserName.Length > 8)
                User.Text = UserAuth.UserName.Substring(0, 6) + "…";           
            else
                User.Text = UserAuth.UserName;

            // Fills the shared DWG file table before any job can need it.
            InitDwgFileList();


            // The block is named "LV_CAD" and is mk bytes (524288, 512 KB). If the block already
            // exists, the struct stored in it is read back first, so fields written by the CAD
            // side, such as hCADWnd, are kept when this form writes its own handle.
            int iRes = sm.Init("LV_CAD", mk);
            // Only a return of 0 leads to reading or writing the block. On any other value the
            // handle is never published, so CAD has no window to post WM_MY_MSG to.
            if (iRes == 0)
            {
                //初始化struct
                if (sm.m_bAlreadyExist)
                {
                    byte[] bts = new byte[mk];
                    sm.Read(ref bts);
                    ft = Comm.genfunc.BytesToObjectWithLength<Comm.CADFileTran>(bts);
                }

                // The CAD side posts WM_MY_MSG to this handle, so it has to be in shared memory
                // before CAD is started.
                ft.hWnd = this.Handle.ToInt32();
                // The whole struct is written back, including the fields read from the existing
                // block.
                byte[] arrObjs = Comm.genfunc.ObjectToBytesWithLength<Comm.CADFileTran>(ft);
                sm.Write(arrObjs);
            }

            // timerRun skips every tick while this id is empty.
            m_sUID = UserAuth.UserId;
            //检查版本更新
            if (!string.IsNullOrEmpty(AppConfig.NewVersion))
            {
                // Items[4] is the hidden "NewPng" marker on the Update entry.
                MenuItem.Items[4].Visible = true;
            }
            // System.Timers raises Elapsed on a pool thread every 10 s to re-check whether a new
            // version is known.
            timer_update.Interval = 10*1000;
            timer_update.Elapsed += Timer_update_Elapsed;
            timer_update.AutoReset = true;
            timer_update.Start();
            
        }

        /// <summary>
        /// Runs on a thread-pool thread. It only ever shows the new-version marker and never hides
        /// it again.
        /// </summary>
        private void Timer_update_Elapsed(object sender,ElapsedEventArgs e)
        {
            if (!string.IsNullOrEmpty(AppConfig.NewVersion))
            {
                MenuItem.Items[4].Visible = true;
            }
        }
        /// <summary>
        /// Dispatches on the label Names set in InitializeComponent: "ChangeUser", "Update",
        /// "Setting" and "AboutForm". Any other name does nothing.
        /// </summary>
        private void Lbl_MouseClick(object sender,LayeredSkin.DirectUI.DuiMouseEventArgs e)
        {
            string name = ((LayeredSkin.DirectUI.DuiLabel)sender).Name;
            switch (name)
            {
                case "ChangeUser":
                    // Clears the stored auth code before this form closes and the login form
                    // opens.
                    UserAuth.AuthCode = string.Empty;
                    // base.Close() is needed because the field named Close (the Close button)
                    // hides the inherited Form.Close method in this class.
                    base.Close();
                    LoginForm loginForm = new LoginForm();
                    loginForm.Location = this.Location;
                    loginForm.Show();
                    break;
                case "Update":
                    // Refreshes version data before the update window is shown.
                    UpdateHelper.CheckVersion();
                    // At most one update window is opened from here; while AppConfig.update is
                    // non-null, clicking again only re-runs the check.
                    if (AppConfig.update == null)
                    {
                        AppConfig.update = new UpdateWindow();
                        AppConfig.update.Show();
                    }

                    break;
                case "Setting":
                    base.Close();
                    SettingForm sGroup = new SettingForm();
                    sGroup.Show();
                    break;
                case "AboutForm":
                    // Same single-instance rule as the update window: a new About window opens
                    // only when AppConfig.about is null.
                    if (AppConfig.about == null)
                    {
                        AppConfig.about = new AboutWindow();
                        AppConfig.about.Location = this.Location;
                        AppConfig.about.Show();
                    }

                    break;

            }
        }

        /// <summary>
        /// Restores the white background that Lbl_MouseEnter replaced.
        /// </summary>
        private void Lbl_MouseLeave(object sender, System.EventArgs e)
        {
            ((LayeredSkin.DirectUI.DuiLabel)sender).BackColor = Color.White;
        }

        /// <summary>
        /// Hover highlight shared by all four menu labels.
        /// </summary>
        private void Lbl_MouseEnter(object sender, System.EventArgs e)
        {
            ((LayeredSkin.DirectUI.DuiLabel)sender).BackColor = ColorTranslator.FromHtml("#c9e5ff");

        }
        /// <summary>
        /// Closes this form and reopens MainForm at the same screen position.
        /// </summary>
        private void BtnBack_Click(object sender, EventArgs e)
        {
            base.Close();
            MainForm sGroup = new MainForm();
           sGroup.Location = this.Location;
            sGroup.Show();
        }

        /// <summary>
        /// Minimizing hides the window and relies on the tray icon to bring it back.
        /// </summary>
        private void BtnMin_Click(object sender, EventArgs e)
        {
            this.Hide();
            IconControl.Visible = true;
        }

        /// <summary>
        /// The close button does not exit the app; like the back button, it returns to MainForm.
        /// </summary>
        private void BtnClose_Click(object sender, System.EventArgs e)
        {
            base.Close();
            MainForm sGroup = new MainForm();
            sGroup.Location = this.Location;
            sGroup.Show();
        }

        /// <summary>
        /// Tray icon click. A real click alternates between hiding and showing the form.
        /// </summary>
        private void IconControl_Click(object sender, System.EventArgs e)
        {
            // A null sender forces the form to show. A real tray click toggles visibility.
            this.Visible = sender == null || !this.Visible;
            if (this.Visible)
            {
                // TopMost plus a Normal state pulls the form in front of other windows and undoes
                // any minimized state.
                this.TopMost = true;
                this.WindowState = System.Windows.Forms.FormWindowState.Normal;
                this.Focus();
            }

        }
        /// <summary>
        /// Starts a drag only for the left button. Other buttons leave leftFlag unchanged.
        /// </summary>
        private void TopPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // The offset is stored negated, so MousePosition plus the offset gives the new
                // top-left corner while dragging.
                mouseOff = new System.Drawing.Point(-e.X, -e.Y); //得到变量的值
                leftFlag = true;                  //点击左键按下时标注为true;
            }
        }

        /// <summary>
        /// Collapses the menu when the pointer leaves the menu's x range, and moves the window
        /// while dragging.
        /// </summary>
        private void TopPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The range 515–636 matches MenuControl (x 515, width 120). Moving the mouse outside
            // it collapses the drop-down menu.
            if (e.X < 515 || e.X > 636)
                MenuItem.Height = 0;
            if (leftFlag)
            {
                // Example: a press at (100, 20) stores (-100, -20), so a screen pointer at (700,
                // 300) places the form at (600, 280).
                var mousePet = System.Windows.Forms.Control.MousePosition;
                mousePet.Offset(mouseOff.X, mouseOff.Y);  //设置移动后的位置
                this.Location = mousePet;
            }
        }

        /// <summary>
        /// Ends the drag. The next move no longer repositions the form.
        /// </summary>
        private void TopPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (leftFlag)
            {
                leftFlag = false;//已经松开的鼠标左键，
            }
        }
        /// <summary>
        /// Opening the menu only on hover means a click on MenuControl alone does not open it.
        /// </summary>
        private void MenuControl_MouseHover(object sender, System.EventArgs e)
        {
            // 181 is the full design height of MenuItem, so hovering opens the whole menu.
            MenuItem.Height = 181;
        }

        /// <summary>
        /// Example: a move at (600, 100) keeps the menu open. A move at (600, 5) or at (400, 100)
        /// collapses it.
        /// </summary>
        private void CadForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            // This keeps the menu open only while the mouse is over the control-plus-menu area (y
            // 9–228), and collapses it otherwise.
            if ((e.X >= 515 && e.X <= 636 && e.Y <= 228) && e.Y >= 9)
            {

            }
            else
                MenuItem.Height = 0;
        }

        /// <summary>
        /// Empties the message log that ShowMsg appends to.
        /// </summary>
        private void Clean_Click(object sender, EventArgs e)
        {
            ListMsg.Text = string.Empty;
        }

        /// <summary>
        /// Checks or asks for the CAD exe path, finds the CAD version from that path, rewrites the
        /// loader script, and then queues StartCAD.
        /// </summary>
        private void Start_Click(object sender, EventArgs e)
        {
            if (bStartCAD)
            {
                //已经启动了
                ListMsg.AppendText(GetCurTime() + "cad已经启动！");
                return;
            }
            // If no path is configured, the user is reminded and asked to pick one. Cancelling the
            // picker aborts the start.
            if (AppConfig.Set == null || string.IsNullOrEmpty(AppConfig.Set.CADEXEPath))
            {
                MsgWindow msgwindow = new MsgWindow(_evvaRen.Models.MsgType.remind, "未配置CAD2012启动路径，请选择CAD2012启动路径！");
                msgwindow.ShowDialog();
                if (!ChoosedCADPath())
                {
                    return;
                }

            }
            // cadPath is a field because StartCAD reads it later on the dispatcher, so it has to
            // be set before BeginInvoke.
            cadPath = AppConfig.Set.CADEXEPath;


            // A configured path that no longer exists triggers one error prompt and one re-pick.
            // Cancelling aborts.
            if (!File.Exists(cadPath))
            {
                MsgWindow msgwindow = new MsgWindow(_evvaRen.Models.MsgType.error, "CAD2012启动路径错误，请重新选择CAD2012启动路径！");
                msgwindow.ShowDialog();
                if (!ChoosedCADPath())
                {
                    return;
                }
                cadPath = AppConfig.Set.CADEXEPath;
            }

            // Default version used when the exe path contains no year between 2007 and 2019.
            string sCADVer = "2012";
            // This takes the first year from 2007 to 2019, in loop order, that appears anywhere in
            // the exe path. For example, "...AutoCAD 2014\\acad.exe" gives "2014". If no year is
            // found, it stays "2012".
            for (int i = 2007; i < 2020; i++)
            {
                if (cadPath.Contains(i.ToString()))
                {
                    sCADVer = i.ToString();
                    break;
                }
            }

            //修改scr 兼容
            List<string> ls = new List<string>();
            // The loader script netloads the add-in built for that version, for example
            // cadout2014.dll. The script is rewritten on each start so it always matches the
            // chosen exe.
            ls.Add("netload \"" + Comm.genfunc.path + "cadout" + sCADVer + ".dll\" ");

            // StartCAD passes this same script path to CAD with /b, so the file name must match in
            // both places.
            Comm.genfunc.WriteTextFile(ls, Comm.genfunc.path + "syrenor.scr");
            // The dispatcher of the UI thread is used, so StartCAD runs after this click handler
            // has returned.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            // The delegate is kept in a field and queued without waiting for it, so the click
            // handler returns first.
            cadHandler = new CADHandler(StartCAD);
            dispatcher.BeginInvoke(cadHandler);
        }

        /// <summary>
        /// Opens a picker limited to .exe files. On OK it stores the choice in
        /// AppConfig.Set.CADEXEPath and returns true; on any other result it returns false and
        /// leaves the setting as it was.
        /// </summary>
        private bool ChoosedCADPath()
        {
            oFileDialog = new OpenFileDialog();
            oFileDialog.Filter = "EXE程序(*.exe)|*.exe";
            oFileDialog.Title = "选择CAD2012主程序";
            if (oFileDialog.ShowDialog() == DialogResult.OK)
            {
                AppConfig.Set.CADEXEPath = oFileDialog.FileName;
                return true;
            }
            return false;
        }

        private CADHandler cadHandler = null;
        private string cadPath = "";



        /// <summary>
        /// Asks CAD to close itself. Closing is not done here. CAD later reports its exit with
        /// message code 2, which swaps the button images back.
        /// </summary>
        private void Close_Click(object sender, EventArgs e)
        {
            //关闭CAD2012
            int iRes = sm.Init("LV_CAD", mk);
            if (iRes == 0)
            {
                //初始化struct
                if (sm.m_bAlreadyExist)
                {
                    byte[] bts = new byte[mk];
                    sm.Read(ref bts);
                    ft = Comm.genfunc.BytesToObjectWithLength<Comm.CADFileTran>(bts);
                }

                // A zero hCADWnd means CAD never registered a window, so only the running flag is
                // reset.
                if (ft.hCADWnd == 0)
                {
                    // Without a CAD window there is nothing to notify, so only the busy flag is
                    // released to let polling continue.
                    m_bRun = false;
                }
                else
                    Comm.WinAPI.PostMessage(ft.hCADWnd, WM_MY_CLOSECAD, 0, 0);
            }

        }

        /// <summary>
        /// Appends one timestamped line: year-month-day with Chinese unit characters, 24-hour time,
        /// then the message and a CRLF. Besides UI handlers, timerRun and TurnToCAD call it from
        /// background threads.
        /// </summary>
        public void ShowMsg(string msg)
        {
            ListMsg.AppendText(DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss ") + msg + "\r\n");
        }

        /// <summary>
        /// Offline mode and an empty user name both count as not logged in.
        /// </summary>
        public  bool isLogin()
        {
            bool b = false;
            //判断是否离线模式
            if (UserAuth.UserName == "离线模式"|| string.IsNullOrEmpty(UserAuth.UserName))
            {
                return false;
            }
            else
            {
                b = true;
            }

            return b;
        }

        /// <summary>
        /// Uses the current culture's full date/time pattern ("F") plus three spaces. Unlike
        /// ShowMsg it adds no line break.
        /// </summary>
        private string GetCurTime()
        {
            return string.Format("{0:F}   ", DateTime.Now);
        }

        /// <summary>
        /// Runs on the UI thread after Start_Click returns. It starts CAD without waiting for it;
        /// CAD reports its startup later with message code 1.
        /// </summary>
        private void StartCAD()
        {
            Process p = new Process();
            p.StartInfo.FileName = cadPath;
            // CAD starts with the "syrenor" profile and no splash screen, and runs the loader
            // script (/b) on startup.
            p.StartInfo.Arguments = " /p syrenor /nologo /b \"" + Comm.genfunc.path + "syrenor.scr\"";
            p.Start();
        }

        /// <summary>
        /// One ShareMemory object, re-initialized by each method before it reads or writes.
        /// </summary>
        private Comm.ShareMemory sm = new Comm.ShareMemory();
        /// <summary>
        /// Local copy of the shared struct. Each method refreshes it from the block (when the block
        /// exists) before changing and writing it.
        /// </summary>
        Comm.CADFileTran ft = new Comm.CADFileTran();
        /// <summary>
        /// Two "x,y" pairs joined by '|'. It is either a fixed pair set by a CabinetLayout job or
        /// the sizes CAD measured in ReturnDwgXY.
        /// </summary>
        string DwgSize = "";
        /// <summary>
        /// The CAD side reports progress with WM_MY_MSG, and WParam carries the code: 0 task
        /// finished, 1 CAD started, 2 CAD exited, 3 drawing dimensions written to shared memory.
        /// All other messages go to the default handling.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MY_MSG:
                    // The code CAD sends is carried in WParam. LParam is ignored.
                    int iWp = m.WParam.ToInt32();
                    switch (iWp)
                    {
                        case 0:
                            // Completion clears the busy flag so the next timer tick can fetch
                            // another job.
                            m_bRun = false;
                            ShowMsg("AutoCAD已完成任务。");
                            break;
                        case 1:

                            ShowMsg("AutoCAD已启动。");
                            // Swaps the images to show Start as inactive and Close as available
                            // while CAD is running.
                            Start.NormalImage = Resources.login_off;
                            Close.NormalImage = Resources.exit_visited;
                            // Polling starts only after CAD reports it is running. The first tick
                            // comes after 2 s and then every 5 s. A restarted CAD reuses the
                            // existing timer instead of creating a second one.
                            if (m_queues_timer == null)
                            {
                                m_queues_timer = new System.Threading.Timer(new System.Threading.TimerCallback(timerRun), this, 2000, 5000);
                            }
                            else
                            {
                                m_queues_timer.Change(2000, 5000);
                            }
                            break;

                        case 2:
                            ShowMsg("AutoCAD已退出。");
                            Start.NormalImage = Resources.login_visited;
                            Close.NormalImage = Resources.exit_off;
                            break;
                        case 3:
                            //正在获取参数
                            Thread TR1 = new Thread(ReturnDwgXY);
                            TR1.IsBackground = true;
                            TR1.Start();
                            break;
                    }
                    break;
                default:
                    base.DefWndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Counts the ticks seen while m_bRun is set. It is reset on the first tick that finds the
        /// flag clear.
        /// </summary>
        private int m_iTimerCount = 0;
        /// <summary>
        /// Created on the first code-1 message, and disposed and set to null in
        /// CadForm_FormClosing.
        /// </summary>
        private System.Threading.Timer m_queues_timer = null;
        /// <summary>
        /// This runs on a thread-pool thread once every 5 s. m_bRun lets only one job be fetched
        /// and handed off at a time.
        /// </summary>
        private void timerRun(object obj)
        {
            // Polling needs a user id, an auth code and a service URL, and it skips the tick if
            // any of them is empty.
            if (this.m_sUID == "")
            {
                return;
            }

            if (this.m_sAuthcode == "")
            {
                return;
            }

            if (this.m_sNet == "")
            {
                return;
            }

            // While a job is marked running, each tick only counts. After 50 ticks, about 250 s at
            // the 5 s period, the flag is released so polling can resume even if no completion
            // ever clears it.
            if (m_bRun)
            {
                m_iTimerCount++;

                if (m_iTimerCount > 50)
                {
                    m_bRun = false;
                }


                return;
            }
            else
            {
                m_iTimerCount = 0;
            }

            // The service URL was captured when the form was built. The requests below read
            // UserAuth.AuthCode and UserId directly, not the m_ fields checked above.
            string url = this.m_sNet;


            // First call: asks the service for the id of the next queued job for this user.
            Models.ServiceData data = new Models.ServiceData();
            data.command = "Queues/GetNextQueueForCADByUID";
            data.Params.Add("authCode", UserAuth.AuthCode);
            data.Params.Add("UID", UserAuth.UserId);
            try
            {
                // The flag is set before the network call so that a tick arriving during a slow
                // request skips instead of fetching a second job.
                m_bRun = true;
                // Only HTTP-style status 200 is treated as success. Any other status releases the
                // flag and waits for the next tick.
                Models.ServiceResult result = ServiceHelper.DoService(url, data);
                if (result.Status == 200)
                {
                    // The response body is a JSON string literal, so it deserializes straight to
                    // the queue id.
                    this.m_sQueueId = JsonConvert.DeserializeObject<string>(result.JSON);
                    // An empty or "0" queue id means nothing is queued for this user.
                    if (this.m_sQueueId != null && this.m_sQueueId != "" && this.m_sQueueId != "0")
                    {
                        // Second call: loads the full queue record for that id.
                        data = new Models.ServiceData();
                        data.command = "Queues/GetQueues";
                        data.Params.Add("authCode", UserAuth.AuthCode);
                        data.Params.Add("queueId", this.m_sQueueId);


                        Models.ServiceResult result1 = ServiceHelper.DoService(url, data);
                        if (result1.Status == 200)
                        {
                            // The record's Content field is the packed job text that TurnToCAD
                            // unpacks.
                            Models.Queues q = JsonConvert.DeserializeObject<Models.Queues>(result1.JSON);

                            // No content, or content shorter than 40 characters, is treated as
                            // having no usable job and is dropped.
                            if (q.Content == null || q.Content.Length < 40)
                            {
                                m_bRun = false;
                                return;
                            }

                            data = new Models.ServiceData();
                            data.command = "Queues/UpdateStatus";
                            data.Params.Add("authCode", UserAuth.AuthCode);
                            data.Params.Add("queueId", this.m_sQueueId);
                            // The job is marked as processing (status 3) before it is handed to
                            // the worker thread.
                            data.Params.Add("status", "3");//任务处理中

                            Models.ServiceResult result2 = ServiceHelper.DoService(url, data);

                            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

                            ShowMsg("接受任务：" + this.m_sQueueId);
                            // The job runs on a background thread, and m_bRun stays set until
                            // TurnToCAD finishes with it.
                            Thread TR = new Thread(RunCADTask);
                            TR.IsBackground = true;
                            Object obj1 = q.Content;
                            TR.Start(obj1);
                        }
                        else
                        {
                            m_bRun = false;
                        }
                    }
                    else
                    {
                        m_bRun = false;
                    }
                }
                else
                {
                    m_bRun = false;
                }
            }
            catch (SystemException)
            {
                m_bRun = false;
            }
        }

        /// <summary>
        /// Thread entry point. It adapts the object argument of ParameterizedThreadStart to the
        /// string TurnToCAD expects.
        /// </summary>
        private void RunCADTask(object obj)
        {
            TurnToCAD(obj as string);
        }
        /// <summary>
        /// cad任务
        /// </summary>
        string m_sContent = "";
        /// <summary>
        /// s is the job content. When w is 0, s is packed text that gets unpacked first; any other
        /// w uses s as is. The result is always written into ft and then into shared memory.
        /// </summary>
        private void TurnToCAD(string s, uint w = 0)
        {
            //dll调用
            int iRes = sm.Init("LV_CAD", mk);
            // If the block cannot be initialized, nothing is sent to CAD and only the flag is
            // cleared at the end.
            if (iRes == 0)
            {
                //初始化struct
                if (sm.m_bAlreadyExist)
                {
                    byte[] bts = new byte[mk];
                    sm.Read(ref bts);
                    ft = Comm.genfunc.BytesToObjectWithLength<Comm.CADFileTran>(bts);
                }

                string content = s;

                if (w == 0)
                {
                    // The optional "{Base64}" prefix is stripped. This check needs the content to
                    // be at least 8 characters long, or Substring throws.
                    if (content.Substring(0, 8) == "{Base64}")
                    {
                        content = content.Substring(8);
                    }

                    // The packed text is unpacked in order: Base64 to bytes, then decompress, then
                    // UTF-8 to text. That text is XML parsed just below.
                    byte[] bt = Convert.FromBase64String(content);
                    // Decompression works on the decoded bytes, so a string that is not valid
                    // Base64 fails before this step.
                    byte[] btjm = Comm.Base64Helper.Decompress(bt);
                    ft.Content = Comm.genfunc.BytesToUtf8(btjm);
                }
                else
                {
                    ft.Content = content;
                }
                m_sContent = ft.Content;
                // Without a CAD window, only the "WriteDWG" mode may go on, because it runs a
                // separate exe instead of posting to CAD.
                if (ft.hCADWnd == 0 && strCADType != "WriteDWG")
                {
                    ShowMsg("未启动CAD，无法运行");
                    m_bRun = false;
                    return;
                }
                // The job XML is parsed once here. Its root element name decides which branch
                // below builds the CAD content.
                var root = XElement.Parse(m_sContent);
                string size1 = "";
                string size2 = "";
                // The XML root element picks the parser. For CabinetLayout, the "type" attribute
                // then picks the wardrobe, cupboard or systemCabinet parser together with its
                // fixed DwgSize pair.
                if (root.Name.LocalName == "CabinetLayout")
                {
                    bool bHas = false;
                    // A missing "type" attribute yields "", which matches none of the known types.
                    string ReturnString = Comm.genfunc.GetNodeAttributeValue(root, "type", "", ref bHas);
                    if (ReturnString == "wardrobe")
                    {
                        pc = new Wardrobe2V2.ParseW2V2();
                        size1 = "wtemplate";
                        size2 = "wframe";
                        DwgSize = "7298,5139|988,4901";
                    }
                    else if (ReturnString == "cupboard")
                    {
                        pc = new Cabinet2.ParseC2();
                        size1 = "ctemplate";
                        size2 = "cframe";
                        DwgSize = "8310,5700|8310,716";
                    }
                    else if (ReturnString == "systemCabinet")
                    {
                        pc = new SystemCabinet2.ParseS2V2();
                        size1 = "stemplate";
                        size2 = "sframe";
                        DwgSize = "7298,5139|988,4901";
                    }
                    else
                    {
                        return;
                    }
                    LastDwgFile = "";

                    if (pc != null)
                    {
                        try
                        {
                            // A parser failure clears the running flag here, so the next tick can
                            // fetch another job.
                            s = pc.ParseToCAD(root.ToString(), m_sNet, m_sAuthcode, DwgSize);
                        }
                        catch (Exception e)
                        {
                            m_bRun = false;
                            ShowMsg("遇到错误，无法继续处理！具体原因为：" + e.Message.ToString());
                            return;
                        }
                    }
                    // For CabinetLayout jobs, the parser output replaces the unpacked XML as the
                    // content sent to CAD.
                    ft.Content = s;

                }
                else if (root.Name.LocalName == "CabinetCADInfo")
                {
                    // Cabinet templates, keyed below as "cframe|ctemplate".
                    size1 = "ctemplate";
                    size2 = "cframe";

                    // The first CabinetCADInfo job for a template pair asks CAD for the real
                    // drawing sizes and returns. ReturnDwgXY finishes that job when message code 3
                    // arrives, using m_iIndex 1. Later jobs with the same pair reuse the cached
                    // DwgSize directly; a CabinetLayout job writes its fixed pair into DwgSize and clears
                    // LastDwgFile, so the next CabinetCADInfo job asks CAD again.
                    if (LastDwgFile != size2 + "|" + size1)
                    {
                        m_iIndex = 1;
                        LastDwgFile = size2 + "|" + size1;
                        // The XML is kept because the parse happens later, on the thread started
                        // for message 3.
                        xe_Content = root.ToString();
                        GetDwgXY();
                        return;
                    }
                    else
                    {
                        // With cached sizes, the job is parsed straight away with ParseC1 and the
                        // current DwgSize.
                        Cabinet1.ParseC1 pc1 = new Cabinet1.ParseC1();
                        s = pc1.ParseToCAD(root.ToString(), DwgSize);
                    }


                    ft.Content = s;
                }
                else if (root.Name.LocalName == "WardrobeGroup")
                {
                    // WardrobeGroup parsing takes no drawing sizes. Root names matching no branch
                    // leave ft.Content as the unpacked XML, and that XML is sent unchanged.
                    Wardrobe1.ParseW1 pw1 = new Wardrobe1.ParseW1();
                    s = pw1.ParseToCAD(root.ToString());

                    ft.Content = s;
                }

                // Serializes the updated struct, including the new Content, for CAD to read.
                byte[] arrObjs = Comm.genfunc.ObjectToBytesWithLength<Comm.CADFileTran>(ft);
                // The new content must be in shared memory before CAD is told to read it.
                sm.Write(arrObjs);
                //发送消息给CAD 转换wmf 
                if (ft.hCADWnd == 0 && strCADType == "WriteDWG")
                {
                    //未运行CAD
                    Process p = new Process();
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.FileName = Comm.genfunc.path + "WriteDWG.exe";
                    p.Start();
                }
                else
                {
                    // WM_TRANSLATE tells the running CAD to pick up the new ft.Content.
                    Comm.WinAPI.PostMessage(ft.hCADWnd, WM_TRANSLATE, 1, 0);
                }

            }
            // Reached on every path through the block, and also when the init failed. The early
            // returns above skip it.
            m_bRun = false;
        }

        /// <summary>
        /// Both template paths go into shared memory, and WM_GETXY then asks CAD to measure them.
        /// CAD answers with message code 3.
        /// </summary>
        private void GetDwgXY()
        {
            int iRes = sm.Init("LV_CAD", mk);
            if (iRes == 0)
            {
                //初始化struct
                if (sm.m_bAlreadyExist)
                {
                    byte[] bts = new byte[mk];
                    sm.Read(ref bts);
                    ft = Comm.genfunc.BytesToObjectWithLength<Comm.CADFileTran>(bts);
                    // arrFile[0] is the frame name and arrFile[1] the template name, from the
                    // "frame|template" key set in TurnToCAD.
                    string[] arrFile = LastDwgFile.Split('|');
                    // The two paths are joined with '|', frame first. For example, LastDwgFile
                    // "cframe|ctemplate" gives
                    // path+"template\\cframe.dwg|"+path+"template\\ctemplate.dwg".
                    ft.FileName = Comm.genfunc.path + "template\\" + arrFile[0] + ".dwg|" + Comm.genfunc.path + "template\\" + arrFile[1] + ".dwg";
                    byte[] arrObjs = Comm.genfunc.ObjectToBytesWithLength<Comm.CADFileTran>(ft);
                    sm.Write(arrObjs);
                    // Without a CAD window, the paths stay written but no request goes out. m_bRun
                    // also stays set across this exchange, because TurnToCAD returned before its
                    // final reset and ReturnDwgXY does not clear it, so it is released only by
                    // message code 0 or the 50-tick limit.
                    if (ft.hCADWnd == 0)
                    {
                        return;
                    }
                    else
                        Comm.WinAPI.PostMessage(ft.hCADWnd, WM_GETXY, 1, 0);
                }

            }
        }

        /// <summary>
        /// This runs after CAD has stored the measured sizes in ft.DwgSize. Those sizes are cached
        /// in DwgSize for later jobs, and the pending xe_Content is parsed with them.
        /// </summary>
        private void ReturnDwgXY()
        {
            int iRes = sm.Init("LV_CAD", mk);
            if (iRes == 0)
            {
                //初始化struct
                if (sm.m_bAlreadyExist)
                {
                    byte[] bts = new byte[mk];
                    sm.Read(ref bts);
                    ft = Comm.genfunc.BytesToObjectWithLength<Comm.CADFileTran>(bts);
                    // Stores the measured sizes in the DwgSize cache, so later jobs with the same
                    // template pair skip the measurement.
                    DwgSize = ft.DwgSize;
                    string s = "";
                    // m_iIndex picks the parser for the pending content: 0 uses the parser kept in
                    // pc, 1 uses ParseC1.
                    switch (m_iIndex)
                    {
                        case 0:
                            if (pc != null)
                            {
                                s = pc.ParseToCAD(xe_Content, m_sNet, m_sAuthcode, DwgSize);
                            }
                            break;
                        case 1:
                            Cabinet1.ParseC1 pc1 = new Cabinet1.ParseC1();
                            s = pc1.ParseToCAD(xe_Content, DwgSize);
                            break;
                    }


                    // The parsed output replaces ft.Content and is sent the same way as in
                    // TurnToCAD.
                    ft.Content = s;
                    byte[] arrObjs = Comm.genfunc.ObjectToBytesWithLength<Comm.CADFileTran>(ft);
                    sm.Write(arrObjs);
                    //发送消息给CAD 转换wmf 
                    if (ft.hCADWnd == 0 && strCADType == "WriteDWG")
                    {
                        //未运行CAD
                        Process p = new Process();
                        p.StartInfo.CreateNoWindow = true;
                        p.StartInfo.FileName = Comm.genfunc.path + "WriteDWG.exe";
                        p.Start();
                    }
                    else
                        Comm.WinAPI.PostMessage(ft.hCADWnd, WM_TRANSLATE, 1, 0);
                }

            }
        }

        /// <summary>
        /// Tells ReturnDwgXY which parser handles the pending xe_Content. TurnToCAD sets it to 1
        /// for CabinetCADInfo jobs.
        /// </summary>
        private int m_iIndex = 0;
        /// <summary>
        /// Parser chosen by the last CabinetLayout job. It is kept so the case-0 path in
        /// ReturnDwgXY can reuse it.
        /// </summary>
        ParseCAD pc = null;
        /// <summary>
        /// Job XML waiting for CAD to report drawing sizes.
        /// </summary>
        string xe_Content = "";




        /// <summary>
        /// "frame|template" key of the pair whose sizes DwgSize holds. An empty value forces a new
        /// measurement.
        /// </summary>
        string LastDwgFile = "";







        /// <summary>
        /// Disposes both timers so no more ticks start after the form goes away. m_queues_timer is
        /// set to null so a later check sees it as gone.
        /// </summary>
        private void CadForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            timer_update.Dispose();
            if (m_queues_timer != null)
            {
                m_queues_timer.Dispose();
                m_queues_timer = null;
            }
        }

        /// <summary>
        /// DWG files under "dwg" are keyed by their lower-cased bare name. When two files share a
        /// name, the first one found is kept.
        /// </summary>
        private void InitDwgFileList()
        {

            //加载template 模板文件
            string templatePath = Comm.genfunc.path + "dwg";
            List<string> ls = new List<string>();
            // Sets the static DwgPath that other code shares, and then scans it.
            Comm.genfunc.DwgPath = templatePath;
            // Clearing first means reloading the form rebuilds the table instead of adding to it.
            Comm.GenParam.DwgFileList.Clear();
            Comm.genfunc.GetFilesToList(Comm.genfunc.DwgPath, ls, "*.dwg");
            foreach (string s in ls)
            {
                // Lower-casing makes the key case-insensitive for lookups that also lower-case
                // their names.
                string name = Comm.genfunc.GetPureFileName(s).ToLower();
                if (!Comm.GenParam.DwgFileList.ContainsKey(name))
                {
                    Comm.GenParam.DwgFileList.Add(name, s);
                }
            }
            ls.Clear();
        }





        /// <summary>
        /// Filled in CadForm_Load. Until then timerRun skips every tick.
        /// </summary>
        private string m_sUID = "";
        /// <summary>
        /// Captured when the form is constructed. Later changes to AppConfig.ServiceUrl or
        /// UserAuth.AuthCode do not reach these two fields.
        /// </summary>
        private string m_sNet = AppConfig.ServiceUrl;
        private string m_sAuthcode = UserAuth.AuthCode;
        /// <summary>
        /// Only the value "WriteDWG" changes behaviour: it lets a job run through WriteDWG.exe when
        /// no CAD window is known.
        /// </summary>
        string strCADType = "";

        /// <summary>
        /// Id of the job last taken from the queue; it is reported in the log and sent with the
        /// status update.
        /// </summary>
        string m_sQueueId = "";

        /// <summary>
        /// Owns the tray icon, so disposing this container also removes the icon.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private LayeredSkin.Controls.LayeredPanel TitlePanel;
        private LayeredSkin.Controls.LayeredButton BtnBack;
        private LayeredSkin.Controls.LayeredBaseControl MenuControl;
        private LayeredSkin.Controls.LayeredButton BtnClose;
        private LayeredSkin.Controls.LayeredButton BtnMini;
        private System.Windows.Forms.NotifyIcon IconControl;
        private LayeredSkin.Controls.LayeredBaseControl layeredBaseControl1;
        private LayeredSkin.Controls.LayeredLabel layeredLabel1;
        private LayeredSkin.Controls.LayeredButton Start;
        private LayeredSkin.Controls.LayeredButton Close;
        private LayeredSkin.Controls.LayeredLabel layeredLabel2;
        private LayeredSkin.Controls.LayeredTextBox ListMsg;
        private LayeredSkin.Controls.LayeredButton Clean;
        private System.Windows.Forms.OpenFileDialog oFileDialog;
        private LayeredSkin.Controls.LayeredListBox MenuItem;

        /// <summary>
        /// Disposes the component container (and with it the tray icon) before the base form
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The order of MenuItem.Items fixes the indexes used in CadForm_Load,
        /// and the label Names are the strings Lbl_MouseClick switches on. MenuControl at x 515,
        /// width 120, and MenuItem's height of 181 give the numbers the mouse handlers test
        /// against.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CadForm));
            LayeredSkin.DirectUI.DuiPictureBox duiPictureBox1 = new LayeredSkin.DirectUI.DuiPictureBox();
            LayeredSkin.DirectUI.DuiLabel duiLabel1 = new LayeredSkin.DirectUI.DuiLabel();
            System.Drawing.StringFormat stringFormat1 = new System.Drawing.StringFormat();
            LayeredSkin.DirectUI.DuiLabel duiLabel2 = new LayeredSkin.DirectUI.DuiLabel();
            System.Drawing.StringFormat stringFormat2 = new System.Drawing.StringFormat();
            LayeredSkin.DirectUI.DuiLabel duiLabel3 = new LayeredSkin.DirectUI.DuiLabel();
            System.Drawing.StringFormat stringFormat3 = new System.Drawing.StringFormat();
            LayeredSkin.DirectUI.DuiLabel duiLabel4 = new LayeredSkin.DirectUI.DuiLabel();
            System.Drawing.StringFormat stringFormat4 = new System.Drawing.StringFormat();
            LayeredSkin.DirectUI.DuiLabel duiLabel5 = new LayeredSkin.DirectUI.DuiLabel();
            System.Drawing.StringFormat stringFormat5 = new System.Drawing.StringFormat();
            LayeredSkin.DirectUI.DuiPictureBox duiPictureBox2 = new LayeredSkin.DirectUI.DuiPictureBox();
            this.TitlePanel = new LayeredSkin.Controls.LayeredPanel();
            this.BtnBack = new LayeredSkin.Controls.LayeredButton();
            this.MenuControl = new LayeredSkin.Controls.LayeredBaseControl();
            this.BtnClose = new LayeredSkin.Controls.LayeredButton();
            this.BtnMini = new LayeredSkin.Controls.LayeredButton();
            this.IconControl = new System.Windows.Forms.NotifyIcon(this.components);
            this.layeredBaseControl1 = new LayeredSkin.Controls.LayeredBaseControl();
            this.layeredLabel1 = new LayeredSkin.Controls.LayeredLabel();
            this.Start = new LayeredSkin.Controls.LayeredButton();
            this.Close = new LayeredSkin.Controls.LayeredButton();
            this.layeredLabel2 = new LayeredSkin.Controls.LayeredLabel();
            this.ListMsg = new LayeredSkin.Controls.LayeredTextBox();
            this.Clean = new LayeredSkin.Controls.LayeredButton();
            this.oFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.MenuItem = new LayeredSkin.Controls.LayeredListBox();
            this.TitlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.BackgroundImage = Resources.title_cad_bg;
            this.TitlePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TitlePanel.Borders.BottomColor = System.Drawing.Color.Empty;
            this.TitlePanel.Borders.BottomWidth = 1;
            this.TitlePanel.Borders.LeftColor = System.Drawing.Color.Empty;
            this.TitlePanel.Borders.LeftWidth = 1;
            this.TitlePanel.Borders.RightColor = System.Drawing.Color.Empty;
            this.TitlePanel.Borders.RightWidth = 1;
            this.TitlePanel.Borders.TopColor = System.Drawing.Color.Empty;
            this.TitlePanel.Borders.TopWidth = 1;
            this.TitlePanel.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("TitlePanel.Canvas")));
            this.TitlePanel.Controls.Add(this.BtnBack);
            this.TitlePanel.Controls.Add(this.MenuControl);
            this.TitlePanel.Controls.Add(this.BtnClose);
            this.TitlePanel.Controls.Add(this.BtnMini);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Location = new System.Drawing.Point(0, 0);
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(734, 47);
            this.TitlePanel.TabIndex = 14;
            this.TitlePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseDown);
            this.TitlePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseMove);
            this.TitlePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TopPanel_MouseUp);
            // 
            // BtnBack
            // 
            this.BtnBack.AdaptImage = true;
            this.BtnBack.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.BtnBack.BaseColor = System.Drawing.Color.Transparent;
            this.BtnBack.Borders.BottomColor = System.Drawing.Color.Empty;
            this.BtnBack.Borders.BottomWidth = 1;
            this.BtnBack.Borders.LeftColor = System.Drawing.Color.Empty;
            this.BtnBack.Borders.LeftWidth = 1;
            this.BtnBack.Borders.RightColor = System.Drawing.Color.Empty;
            this.BtnBack.Borders.RightWidth = 1;
            this.BtnBack.Borders.TopColor = System.Drawing.Color.Empty;
            this.BtnBack.Borders.TopWidth = 1;
            this.BtnBack.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("BtnBack.Canvas")));
            this.BtnBack.ControlState = LayeredSkin.Controls.ControlStates.Normal;
            this.BtnBack.HaloColor = System.Drawing.Color.White;
            this.BtnBack.HaloSize = 5;
            this.BtnBack.HoverImage = Resources.back_hover;
            this.BtnBack.IsPureColor = false;
            this.BtnBack.Location = new System.Drawing.Point(1, 1);
            this.BtnBack.Name = "BtnBack";
            this.BtnBack.NormalImage = Resources.back_visited;
            this.BtnBack.PressedImage = Resources.back_link;
            this.BtnBack.Radius = 10;
            this.BtnBack.ShowBorder = true;
            this.BtnBack.Size = new System.Drawing.Size(47, 47);
            this.BtnBack.TabIndex = 7;
            this.BtnBack.TextLocationOffset = new System.Drawing.Point(0, 0);
            this.BtnBack.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.BtnBack.TextShowMode = LayeredSkin.TextShowModes.Ordinary;
            this.BtnBack.Click += new System.EventHandler(this.BtnBack_Click);
            // 
            // MenuControl
            // 
            this.MenuControl.BackgroundImage = Resources.mylist_bg;
            this.MenuControl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.MenuControl.Borders.BottomColor = System.Drawing.Color.Empty;
            this.MenuControl.Borders.BottomWidth = 1;
            this.MenuControl.Borders.LeftColor = System.Drawing.Color.Empty;
            this.MenuControl.Borders.LeftWidth = 1;
            this.MenuControl.Borders.RightColor = System.Drawing.Color.Empty;
            this.MenuControl.Borders.RightWidth = 1;
            this.MenuControl.Borders.TopColor = System.Drawing.Color.Empty;
            this.MenuControl.Borders.TopWidth = 1;
            this.MenuControl.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("MenuControl.Canvas")));
            duiPictureBox1.AutoPlay = true;
            duiPictureBox1.AutoSize = false;
            duiPictureBox1.BackColor = System.Drawing.Color.Transparent;
            duiPictureBox1.BackgroundImage = Resources.my_min;
            duiPictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            duiPictureBox1.BackgroundRender = null;
            duiPictureBox1.BitmapCache = false;
            duiPictureBox1.BorderPath = null;
            duiPictureBox1.BorderRender = null;
            duiPictureBox1.Borders.BottomColor = System.Drawing.Color.Empty;
            duiPictureBox1.Borders.BottomWidth = 1;
            duiPictureBox1.Borders.LeftColor = System.Drawing.Color.Empty;
            duiPictureBox1.Borders.LeftWidth = 1;
            duiPictureBox1.Borders.RightColor = System.Drawing.Color.Empty;
            duiPictureBox1.Borders.RightWidth = 1;
            duiPictureBox1.Borders.TopColor = System.Drawing.Color.Empty;
            duiPictureBox1.Borders.TopWidth = 1;
            duiPictureBox1.CanFocus = true;
            duiPictureBox1.ClientRectangle = new System.Drawing.Rectangle(10, 2, 35, 35);
            duiPictureBox1.CurrentCursor = System.Windows.Forms.Cursors.Default;
            duiPictureBox1.Cursor = System.Windows.Forms.Cursors.Default;
            duiPictureBox1.Dock = System.Windows.Forms.DockStyle.None;
            duiPictureBox1.Enabled = true;
            duiPictureBox1.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            duiPictureBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            duiPictureBox1.Height = 35;
            duiPictureBox1.Image = null;
            duiPictureBox1.Images = null;
            duiPictureBox1.Interval = 100;
            duiPictureBox1.IsMoveParentPaint = true;
            duiPictureBox1.Left = 10;
            duiPictureBox1.Location = new System.Drawing.Point(10, 2);
            duiPictureBox1.Margin = new System.Windows.Forms.Padding(0);
            duiPictureBox1.MultiImageAnimation = false;
            duiPictureBox1.Name = "MinLogo";
            duiPictureBox1.ParentInvalidate = true;
            duiPictureBox1.ShowBorder = true;
            duiPictureBox1.Size = new System.Drawing.Size(35, 35);
            duiPictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            duiPictureBox1.SuspendInvalidate = false;
            duiPictureBox1.Tag = null;
            duiPictureBox1.Top = 2;
            duiPictureBox1.Visible = true;
            duiPictureBox1.Width = 35;
            duiLabel1.AutoSize = false;
            duiLabel1.BackColor = System.Drawing.Color.Transparent;
            duiLabel1.BackgroundImage = null;
            duiLabel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            duiLabel1.BackgroundRender = null;
            duiLabel1.BitmapCache = false;
            duiLabel1.BorderPath = null;
            duiLabel1.BorderRender = null;
            duiLabel1.Borders.BottomColor = System.Drawing.Color.Empty;
            duiLabel1.Borders.BottomWidth = 1;
            duiLabel1.Borders.LeftColor = System.Drawing.Color.Empty;
            duiLabel1.Borders.LeftWidth = 1;
            duiLabel1.Borders.RightColor = System.Drawing.Color.Empty;
            duiLabel1.Borders.RightWidth = 1;
            duiLabel1.Borders.TopColor = System.Drawing.Color.Empty;
            duiLabel1.Borders.TopWidth = 1;
            duiLabel1.CanFocus = true;
            duiLabel1.ClientRectangle = new System.Drawing.Rectangle(50, 10, 70, 18);
            duiLabel1.CurrentCursor = System.Windows.Forms.Cursors.Default;
            duiLabel1.Cursor = System.Windows.Forms.Cursors.Default;
            duiLabel1.Dock = System.Windows.Forms.DockStyle.None;
            duiLabel1.Enabled = true;
            duiLabel1.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            duiLabel1.ForeColor = System.Drawing.Color.White;
            duiLabel1.Height = 18;
            duiLabel1.IsMoveParentPaint = true;
            duiLabel1.Left = 50;
            duiLabel1.Location = new System.Drawing.Point(50, 10);
            duiLabel1.Margin = new System.Windows.Forms.Padding(0);
            duiLabel1.Name = "UserName";
            duiLabel1.ParentInvalidate = true;
            duiLabel1.ShowBorder = true;
            duiLabel1.Size = new System.Drawing.Size(70, 18);
            stringFormat1.Alignment = System.Drawing.StringAlignment.Near;
            stringFormat1.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            stringFormat1.LineAlignment = System.Drawing.StringAlignment.Near;
            stringFormat1.Trimming = System.Drawing.StringTrimming.Character;
            duiLabel1.StringFormat = stringFormat1;
            duiLabel1.SuspendInvalidate = false;
            duiLabel1.Tag = null;
            duiLabel1.Text = "admin";
            duiLabel1.TextPadding = 0;
            duiLabel1.Top = 10;
            duiLabel1.Visible = true;
            duiLabel1.Width = 70;
            this.MenuControl.DUIControls.AddRange(new LayeredSkin.DirectUI.DuiBaseControl[] {
            duiPictureBox1,
            duiLabel1});
            this.MenuControl.Location = new System.Drawing.Point(515, 9);
            this.MenuControl.Name = "MenuControl";
            this.MenuControl.Size = new System.Drawing.Size(120, 37);
            this.MenuControl.TabIndex = 6;
            this.MenuControl.MouseHover += new System.EventHandler(this.MenuControl_MouseHover);
            // 
            // BtnClose
            // 
            this.BtnClose.AdaptImage = true;
            this.BtnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.BtnClose.BaseColor = System.Drawing.Color.Wheat;
            this.BtnClose.Borders.BottomColor = System.Drawing.Color.Empty;
            this.BtnClose.Borders.BottomWidth = 1;
            this.BtnClose.Borders.LeftColor = System.Drawing.Color.Empty;
            this.BtnClose.Borders.LeftWidth = 1;
            this.BtnClose.Borders.RightColor = System.Drawing.Color.Empty;
            this.BtnClose.Borders.RightWidth = 1;
            this.BtnClose.Borders.TopColor = System.Drawing.Color.Empty;
            this.BtnClose.Borders.TopWidth = 1;
            this.BtnClose.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("BtnClose.Canvas")));
            this.BtnClose.ControlState = LayeredSkin.Controls.ControlStates.Normal;
            this.BtnClose.HaloColor = System.Drawing.Color.White;
            this.BtnClose.HaloSize = 5;
            this.BtnClose.HoverImage = Resources.close_hover;
            this.BtnClose.IsPureColor = false;
            this.BtnClose.Location = new System.Drawing.Point(687, 0);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.NormalImage = Resources.close_link;
            this.BtnClose.PressedImage = Resources.close_visited;
            this.BtnClose.Radius = 10;
            this.BtnClose.ShowBorder = true;
            this.BtnClose.Size = new System.Drawing.Size(47, 47);
            this.BtnClose.TabIndex = 4;
            this.BtnClose.TextLocationOffset = new System.Drawing.Point(0, 0);
            this.BtnClose.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.BtnClose.TextShowMode = LayeredSkin.TextShowModes.Ordinary;
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // BtnMini
            // 
            this.BtnMini.AdaptImage = true;
            this.BtnMini.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.BtnMini.BaseColor = System.Drawing.Color.Wheat;
            this.BtnMini.Borders.BottomColor = System.Drawing.Color.Empty;
            this.BtnMini.Borders.BottomWidth = 1;
            this.BtnMini.Borders.LeftColor = System.Drawing.Color.Empty;
            this.BtnMini.Borders.LeftWidth = 1;
            this.BtnMini.Borders.RightColor = System.Drawing.Color.Empty;
            this.BtnMini.Borders.RightWidth = 1;
            this.BtnMini.Borders.TopColor = System.Drawing.Color.Empty;
            this.BtnMini.Borders.TopWidth = 1;
            this.BtnMini.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("BtnMini.Canvas")));
            this.BtnMini.ControlState = LayeredSkin.Controls.ControlStates.Normal;
            this.BtnMini.HaloColor = System.Drawing.Color.White;
            this.BtnMini.HaloSize = 5;
            this.BtnMini.HoverImage = Resources.min_hover;
            this.BtnMini.IsPureColor = false;
            this.BtnMini.Location = new System.Drawing.Point(643, 0);
            this.BtnMini.Name = "BtnMini";
            this.BtnMini.NormalImage = Resources.min_link;
            this.BtnMini.PressedImage = Resources.min_visited;
            this.BtnMini.Radius = 10;
            this.BtnMini.ShowBorder = true;
            this.BtnMini.Size = new System.Drawing.Size(40, 47);
            this.BtnMini.TabIndex = 3;
            this.BtnMini.TextLocationOffset = new System.Drawing.Point(0, 0);
            this.BtnMini.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.BtnMini.TextShowMode = LayeredSkin.TextShowModes.Ordinary;
            this.BtnMini.Click += new System.EventHandler(this.BtnMin_Click);
            // 
            // IconControl
            // 
            this.IconControl.Icon = ((System.Drawing.Icon)(resources.GetObject("IconControl.Icon")));
            this.IconControl.Text = "辅助工具";
            this.IconControl.Visible = true;
            this.IconControl.Click += new System.EventHandler(this.IconControl_Click);
            // 
            // layeredBaseControl1
            // 
            this.layeredBaseControl1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.layeredBaseControl1.Borders.BottomColor = System.Drawing.Color.Empty;
            this.layeredBaseControl1.Borders.BottomWidth = 1;
            this.layeredBaseControl1.Borders.LeftColor = System.Drawing.Color.Empty;
            this.layeredBaseControl1.Borders.LeftWidth = 1;
            this.layeredBaseControl1.Borders.RightColor = System.Drawing.Color.Empty;
            this.layeredBaseControl1.Borders.RightWidth = 1;
            this.layeredBaseControl1.Borders.TopColor = System.Drawing.Color.FromArgb(209, 209, 209);
            this.layeredBaseControl1.Borders.TopWidth = 1;
            this.layeredBaseControl1.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("layeredBaseControl1.Canvas")));
            this.layeredBaseControl1.Location = new System.Drawing.Point(31, 107);
            this.layeredBaseControl1.Name = "layeredBaseControl1";
            this.layeredBaseControl1.Size = new System.Drawing.Size(677, 2);
            this.layeredBaseControl1.TabIndex = 18;
            this.layeredBaseControl1.Text = "layeredBaseControl1";
            // 
            // layeredLabel1
            // 
            this.layeredLabel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.layeredLabel1.Borders.BottomColor = System.Drawing.Color.Empty;
            this.layeredLabel1.Borders.BottomWidth = 1;
            this.layeredLabel1.Borders.LeftColor = System.Drawing.Color.Empty;
            this.layeredLabel1.Borders.LeftWidth = 1;
            this.layeredLabel1.Borders.RightColor = System.Drawing.Color.Empty;
            this.layeredLabel1.Borders.RightWidth = 1;
            this.layeredLabel1.Borders.TopColor = System.Drawing.Color.Empty;
            this.layeredLabel1.Borders.TopWidth = 1;
            this.layeredLabel1.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("layeredLabel1.Canvas")));
            this.layeredLabel1.Font = new System.Drawing.Font("Microsoft YaHei", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.layeredLabel1.HaloSize = 5;
            this.layeredLabel1.Location = new System.Drawing.Point(31, 81);
            this.layeredLabel1.Name = "layeredLabel1";
            this.layeredLabel1.Size = new System.Drawing.Size(131, 22);
            this.layeredLabel1.TabIndex = 19;
            this.layeredLabel1.Text = "AutoCad 本地服务";
            this.layeredLabel1.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            this.layeredLabel1.TextShowMode = LayeredSkin.TextShowModes.Halo;
            // 
            // Start
            // 
            this.Start.AdaptImage = true;
            this.Start.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Start.BaseColor = System.Drawing.Color.Wheat;
            this.Start.Borders.BottomColor = System.Drawing.Color.Empty;
            this.Start.Borders.BottomWidth = 1;
            this.Start.Borders.LeftColor = System.Drawing.Color.Empty;
            this.Start.Borders.LeftWidth = 1;
            this.Start.Borders.RightColor = System.Drawing.Color.Empty;
            this.Start.Borders.RightWidth = 1;
            this.Start.Borders.TopColor = System.Drawing.Color.Empty;
            this.Start.Borders.TopWidth = 1;
            this.Start.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("Start.Canvas")));
            this.Start.ControlState = LayeredSkin.Controls.ControlStates.Normal;
            this.Start.HaloColor = System.Drawing.Color.White;
            this.Start.HaloSize = 5;
            this.Start.HoverImage = Resources.login_hover;
            this.Start.IsPureColor = false;
            this.Start.Location = new System.Drawing.Point(31, 128);
            this.Start.Name = "Start";
            this.Start.NormalImage = Resources.login_visited;
            this.Start.PressedImage = Resources.login_link;
            this.Start.Radius = 10;
            this.Start.ShowBorder = true;
            this.Start.Size = new System.Drawing.Size(100, 32);
            this.Start.TabIndex = 20;
            this.Start.TextLocationOffset = new System.Drawing.Point(0, 0);
            this.Start.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.Start.TextShowMode = LayeredSkin.TextShowModes.Ordinary;
            this.Start.Click += new System.EventHandler(this.Start_Click);
            // 
            // Close
            // 
            this.Close.AdaptImage = true;
            this.Close.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Close.BaseColor = System.Drawing.Color.Wheat;
            this.Close.Borders.BottomColor = System.Drawing.Color.Empty;
            this.Close.Borders.BottomWidth = 1;
            this.Close.Borders.LeftColor = System.Drawing.Color.Empty;
            this.Close.Borders.LeftWidth = 1;
            this.Close.Borders.RightColor = System.Drawing.Color.Empty;
            this.Close.Borders.RightWidth = 1;
            this.Close.Borders.TopColor = System.Drawing.Color.Empty;
            this.Close.Borders.TopWidth = 1;
            this.Close.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("Close.Canvas")));
            this.Close.ControlState = LayeredSkin.Controls.ControlStates.Normal;
            this.Close.HaloColor = System.Drawing.Color.White;
            this.Close.HaloSize = 5;
            this.Close.HoverImage = Resources.exit_hover;
            this.Close.IsPureColor = false;
            this.Close.Location = new System.Drawing.Point(161, 128);
            this.Close.Name = "Close";
            this.Close.NormalImage = Resources.exit_off;
            this.Close.PressedImage = Resources.exit_link;
            this.Close.Radius = 10;
            this.Close.ShowBorder = true;
            this.Close.Size = new System.Drawing.Size(100, 32);
            this.Close.TabIndex = 21;
            this.Close.TextLocationOffset = new System.Drawing.Point(0, 0);
            this.Close.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.Close.TextShowMode = LayeredSkin.TextShowModes.Ordinary;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // layeredLabel2
            // 
            this.layeredLabel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.layeredLabel2.Borders.BottomColor = System.Drawing.Color.Transparent;
            this.layeredLabel2.Borders.BottomWidth = 1;
            this.layeredLabel2.Borders.LeftColor = System.Drawing.Color.Transparent;
            this.layeredLabel2.Borders.LeftWidth = 1;
            this.layeredLabel2.Borders.RightColor = System.Drawing.Color.Transparent;
            this.layeredLabel2.Borders.RightWidth = 1;
            this.layeredLabel2.Borders.TopColor = System.Drawing.Color.Transparent;
            this.layeredLabel2.Borders.TopWidth = 1;
            this.layeredLabel2.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("layeredLabel2.Canvas")));
            this.layeredLabel2.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.layeredLabel2.HaloColor = System.Drawing.Color.Transparent;
            this.layeredLabel2.HaloSize = 5;
            this.layeredLabel2.Location = new System.Drawing.Point(31, 255);
            this.layeredLabel2.Name = "layeredLabel2";
            this.layeredLabel2.Size = new System.Drawing.Size(54, 19);
            this.layeredLabel2.TabIndex = 22;
            this.layeredLabel2.Text = "提示信息";
            this.layeredLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ListMsg
            // 
            this.ListMsg.BackColor = System.Drawing.Color.White;
            this.ListMsg.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ListMsg.Borders.BottomColor = System.Drawing.Color.Empty;
            this.ListMsg.Borders.BottomWidth = 0;
            this.ListMsg.Borders.LeftColor = System.Drawing.Color.Empty;
            this.ListMsg.Borders.LeftWidth = 0;
            this.ListMsg.Borders.RightColor = System.Drawing.Color.Empty;
            this.ListMsg.Borders.RightWidth = 0;
            this.ListMsg.Borders.TopColor = System.Drawing.Color.FromArgb(209, 209, 209);
            this.ListMsg.Borders.TopWidth = 1;
            this.ListMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ListMsg.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("ListMsg.Canvas")));
            this.ListMsg.Location = new System.Drawing.Point(31, 278);
            this.ListMsg.Multiline = true;
            this.ListMsg.Name = "ListMsg";
            this.ListMsg.ReadOnly = true;
            this.ListMsg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ListMsg.Size = new System.Drawing.Size(677, 204);
            this.ListMsg.TabIndex = 23;
            this.ListMsg.TransparencyKey = System.Drawing.Color.Empty;
            this.ListMsg.WaterFont = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ListMsg.WaterText = "";
            this.ListMsg.WaterTextOffset = new System.Drawing.Point(0, 0);
            // 
            // Clean
            // 
            this.Clean.AdaptImage = true;
            this.Clean.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Clean.BaseColor = System.Drawing.Color.Wheat;
            this.Clean.Borders.BottomColor = System.Drawing.Color.Empty;
            this.Clean.Borders.BottomWidth = 1;
            this.Clean.Borders.LeftColor = System.Drawing.Color.Empty;
            this.Clean.Borders.LeftWidth = 1;
            this.Clean.Borders.RightColor = System.Drawing.Color.Empty;
            this.Clean.Borders.RightWidth = 1;
            this.Clean.Borders.TopColor = System.Drawing.Color.Empty;
            this.Clean.Borders.TopWidth = 1;
            this.Clean.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("Clean.Canvas")));
            this.Clean.ControlState = LayeredSkin.Controls.ControlStates.Normal;
            this.Clean.HaloColor = System.Drawing.Color.White;
            this.Clean.HaloSize = 5;
            this.Clean.HoverImage = Resources.clean_hover;
            this.Clean.IsPureColor = false;
            this.Clean.Location = new System.Drawing.Point(632, 258);
            this.Clean.Name = "Clean";
            this.Clean.NormalImage = Resources.clean_none;
            this.Clean.PressedImage = Resources.clean_click;
            this.Clean.Radius = 10;
            this.Clean.ShowBorder = true;
            this.Clean.Size = new System.Drawing.Size(76, 14);
            this.Clean.TabIndex = 24;
            this.Clean.TextLocationOffset = new System.Drawing.Point(0, 0);
            this.Clean.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.Clean.TextShowMode = LayeredSkin.TextShowModes.Ordinary;
            this.Clean.Click += new System.EventHandler(this.Clean_Click);
            // 
            // oFileDialog
            // 
            this.oFileDialog.FileName = "openFileDialog1";
            // 
            // MenuItem
            // 
            this.MenuItem.AutoFocus = false;
            this.MenuItem.BackColor = System.Drawing.Color.White;
            this.MenuItem.Borders.BottomColor = System.Drawing.Color.FromArgb(209, 209, 209);
            this.MenuItem.Borders.BottomWidth = 1;
            this.MenuItem.Borders.LeftColor = System.Drawing.Color.FromArgb(209, 209, 209);
            this.MenuItem.Borders.LeftWidth = 1;
            this.MenuItem.Borders.RightColor = System.Drawing.Color.FromArgb(209, 209, 209);
            this.MenuItem.Borders.RightWidth = 1;
            this.MenuItem.Borders.TopColor = System.Drawing.Color.FromArgb(209, 209, 209);
            this.MenuItem.Borders.TopWidth = 1;
            this.MenuItem.Canvas = ((System.Drawing.Bitmap)(resources.GetObject("MenuItem.Canvas")));
            this.MenuItem.EnabledMouseWheel = true;
            this.MenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            duiLabel2.AutoSize = false;
            duiLabel2.BackColor = System.Drawing.Color.Transparent;
            duiLabel2.BackgroundImage = null;
            duiLabel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            duiLabel2.BackgroundRender = null;
            duiLabel2.BitmapCache = false;
            duiLabel2.BorderPath = null;
            duiLabel2.BorderRender = null;
            duiLabel2.Borders.BottomColor = System.Drawing.Color.Empty;
            duiLabel2.Borders.BottomWidth = 1;
            duiLabel2.Borders.LeftColor = System.Drawing.Color.Empty;
            duiLabel2.Borders.LeftWidth = 1;
            duiLabel2.Borders.RightColor = System.Drawing.Color.Empty;
            duiLabel2.Borders.RightWidth = 1;
            duiLabel2.Borders.TopColor = System.Drawing.Color.Empty;
            duiLabel2.Borders.TopWidth = 1;
            duiLabel2.CanFocus = true;
            duiLabel2.ClientRectangle = new System.Drawing.Rectangle(10, 0, 100, 40);
            duiLabel2.CurrentCursor = System.Windows.Forms.Cursors.Default;
            duiLabel2.Cursor = System.Windows.Forms.Cursors.Default;
            duiLabel2.Dock = System.Windows.Forms.DockStyle.None;
            duiLabel2.Enabled = true;
            duiLabel2.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            duiLabel2.ForeColor = System.Drawing.SystemColors.ControlText;
            duiLabel2.Height = 40;
            duiLabel2.IsMoveParentPaint = false;
            duiLabel2.Left = 10;
            duiLabel2.Location = new System.Drawing.Point(10, 0);
            duiLabel2.Margin = new System.Windows.Forms.Padding(0);
            duiLabel2.Name = "ChangeUser";
            duiLabel2.ParentInvalidate = true;
            duiLabel2.ShowBorder = true;
            duiLabel2.Size = new System.Drawing.Size(100, 40);
            stringFormat2.Alignment = System.Drawing.StringAlignment.Near;
            stringFormat2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            stringFormat2.LineAlignment = System.Drawing.StringAlignment.Center;
            stringFormat2.Trimming = System.Drawing.StringTrimming.Character;
            duiLabel2.StringFormat = stringFormat2;
            duiLabel2.SuspendInvalidate = false;
            duiLabel2.Tag = null;
            duiLabel2.Text = "切换用户";
            duiLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            duiLabel2.TextPadding = 0;
            duiLabel2.Top = 0;
            duiLabel2.Visible = true;
            duiLabel2.Width = 100;
            duiLabel3.AutoSize = false;
            duiLabel3.BackColor = System.Drawing.Color.Transparent;
            duiLabel3.BackgroundImage = null;
            duiLabel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            duiLabel3.BackgroundRender = null;
            duiLabel3.BitmapCache = false;
            duiLabel3.BorderPath = null;
            duiLabel3.BorderRender = null;
            duiLabel3.Borders.BottomColor = System.Drawing.Color.Empty;
            duiLabel3.Borders.BottomWidth = 1;
            duiLabel3.Borders.LeftColor = System.Drawing.Color.Empty;
            duiLabel3.Borders.LeftWidth = 1;
            duiLabel3.Borders.RightColor = System.Drawing.Color.Empty;
            duiLabel3.Borders.RightWidth = 1;
            duiLabel3.Borders.TopColor = System.Drawing.Color.Empty;
            duiLabel3.Borders.TopWidth = 1;
            duiLabel3.CanFocus = true;
            duiLabel3.ClientRectangle = new System.Drawing.Rectangle(10, 40, 100, 40);
            duiLabel3.CurrentCursor = System.Windows.Forms.Cursors.Default;
            duiLabel3.Cursor = System.Windows.Forms.Cursors.Default;
            duiLabel3.Dock = System.Windows.Forms.DockStyle.None;
            duiLabel3.Enabled = true;
            duiLabel3.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            duiLabel3.ForeColor = System.Drawing.SystemColors.ControlText;
            duiLabel3.Height = 40;
            duiLabel3.IsMoveParentPaint = false;
            duiLabel3.Left = 10;
            duiLabel3.Location = new System.Drawing.Point(10, 40);
            duiLabel3.Margin = new System.Windows.Forms.Padding(0);
            duiLabel3.Name = "Update";
            duiLabel3.ParentInvalidate = true;
            duiLabel3.ShowBorder = true;
            duiLabel3.Size = new System.Drawing.Size(100, 40);
            stringFormat3.Alignment = System.Drawing.StringAlignment.Near;
            stringFormat3.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            stringFormat3.LineAlignment = System.Drawing.StringAlignment.Center;
            stringFormat3.Trimming = System.Drawing.StringTrimming.Character;
            duiLabel3.StringFormat = stringFormat3;
            duiLabel3.SuspendInvalidate = false;
            duiLabel3.Tag = null;
            duiLabel3.Text = "检测更新";
            duiLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            duiLabel3.TextPadding = 0;
            duiLabel3.Top = 40;
            duiLabel3.Visible = true;
            duiLabel3.Width = 100;
            duiLabel4.AutoSize = false;
            duiLabel4.BackColor = System.Drawing.Color.Transparent;
            duiLabel4.BackgroundImage = null;
            duiLabel4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            duiLabel4.BackgroundRender = null;
            duiLabel4.BitmapCache = false;
            duiLabel4.BorderPath = null;
            duiLabel4.BorderRender = null;
            duiLabel4.Borders.BottomColor = System.Drawing.Color.Empty;
            duiLabel4.Borders.BottomWidth = 1;
            duiLabel4.Borders.LeftColor = System.Drawing.Color.Empty;
            duiLabel4.Borders.LeftWidth = 1;
            duiLabel4.Borders.RightColor = System.Drawing.Color.Empty;
            duiLabel4.Borders.RightWidth = 1;
            duiLabel4.Borders.TopColor = System.Drawing.Color.Empty;
            duiLabel4.Borders.TopWidth = 1;
            duiLabel4.CanFocus = true;
            duiLabel4.ClientRectangle = new System.Drawing.Rectangle(10, 80, 100, 40);
            duiLabel4.CurrentCursor = System.Windows.Forms.Cursors.Default;
            duiLabel4.Cursor = System.Windows.Forms.Cursors.Default;
            duiLabel4.Dock = System.Windows.Forms.DockStyle.None;
            duiLabel4.Enabled = true;
            duiLabel4.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            duiLabel4.ForeColor = System.Drawing.SystemColors.ControlText;
            duiLabel4.Height = 40;
            duiLabel4.IsMoveParentPaint = false;
            duiLabel4.Left = 10;
            duiLabel4.Location = new System.Drawing.Point(10, 80);
            duiLabel4.Margin = new System.Windows.Forms.Padding(0);
            duiLabel4.Name = "Setting";
            duiLabel4.ParentInvalidate = true;
            duiLabel4.ShowBorder = true;
            duiLabel4.Size = new System.Drawing.Size(100, 40);
            stringFormat4.Alignment = System.Drawing.StringAlignment.Near;
            stringFormat4.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            stringFormat4.LineAlignment = System.Drawing.StringAlignment.Center;
            stringFormat4.Trimming = System.Drawing.StringTrimming.Character;
            duiLabel4.StringFormat = stringFormat4;
            duiLabel4.SuspendInvalidate = false;
            duiLabel4.Tag = null;
            duiLabel4.Text = "设置";
            duiLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            duiLabel4.TextPadding = 0;
            duiLabel4.Top = 80;
            duiLabel4.Visible = true;
            duiLabel4.Width = 100;
            duiLabel5.AutoSize = false;
            duiLabel5.BackColor = System.Drawing.Color.Transparent;
            duiLabel5.BackgroundImage = null;
            duiLabel5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            duiLabel5.BackgroundRender = null;
            duiLabel5.BitmapCache = false;
            duiLabel5.BorderPath = null;
            duiLabel5.BorderRender = null;
            duiLabel5.Borders.BottomColor = System.Drawing.Color.Empty;
            duiLabel5.Borders.BottomWidth = 1;
            duiLabel5.Borders.LeftColor = System.Drawing.Color.Empty;
            duiLabel5.Borders.LeftWidth = 1;
            duiLabel5.Borders.RightColor = System.Drawing.Color.Empty;
            duiLabel5.Borders.RightWidth = 1;
            duiLabel5.Borders.TopColor = System.Drawing.Color.Empty;
            duiLabel5.Borders.TopWidth = 1;
            duiLabel5.CanFocus = true;
            duiLabel5.ClientRectangle = new System.Drawing.Rectangle(10, 120, 100, 40);
            duiLabel5.CurrentCursor = System.Windows.Forms.Cursors.Default;
            duiLabel5.Cursor = System.Windows.Forms.Cursors.Default;
            duiLabel5.Dock = System.Windows.Forms.DockStyle.None;
            duiLabel5.Enabled = true;
            duiLabel5.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            duiLabel5.ForeColor = System.Drawing.SystemColors.ControlText;
            duiLabel5.Height = 40;
            duiLabel5.IsMoveParentPaint = false;
            duiLabel5.Left = 10;
            duiLabel5.Location = new System.Drawing.Point(10, 120);
            duiLabel5.Margin = new System.Windows.Forms.Padding(0);
            duiLabel5.Name = "AboutForm";
            duiLabel5.ParentInvalidate = true;
            duiLabel5.ShowBorder = true;
            duiLabel5.Size = new System.Drawing.Size(100, 40);
            stringFormat5.Alignment = System.Drawing.StringAlignment.Near;
            stringFormat5.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            stringFormat5.LineAlignment = System.Drawing.StringAlignment.Center;
            stringFormat5.Trimming = System.Drawing.StringTrimming.Character;
            duiLabel5.StringFormat = stringFormat5;
            duiLabel5.SuspendInvalidate = false;
            duiLabel5.Tag = null;
            duiLabel5.Text = "关于....";
            duiLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            duiLabel5.TextPadding = 0;
            duiLabel5.Top = 120;
            duiLabel5.Visible = true;
            duiLabel5.Width = 100;
            duiPictureBox2.AutoPlay = true;
            duiPictureBox2.AutoSize = false;
            duiPictureBox2.BackColor = System.Drawing.Color.Transparent;
            duiPictureBox2.BackgroundImage = null;
            duiPictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            duiPictureBox2.BackgroundRender = null;
            duiPictureBox2.BitmapCache = false;
            duiPictureBox2.BorderPath = null;
            duiPictureBox2.BorderRender = null;
            duiPictureBox2.Borders.BottomColor = System.Drawing.Color.Empty;
            duiPictureBox2.Borders.BottomWidth = 1;
            duiPictureBox2.Borders.LeftColor = System.Drawing.Color.Empty;
            duiPictureBox2.Borders.LeftWidth = 1;
            duiPictureBox2.Borders.RightColor = System.Drawing.Color.Empty;
            duiPictureBox2.Borders.RightWidth = 1;
            duiPictureBox2.Borders.TopColor = System.Drawing.Color.Empty;
            duiPictureBox2.Borders.TopWidth = 1;
            duiPictureBox2.CanFocus = true;
            duiPictureBox2.ClientRectangle = new System.Drawing.Rectangle(65, 55, 20, 20);
            duiPictureBox2.CurrentCursor = System.Windows.Forms.Cursors.Default;
            duiPictureBox2.Cursor = System.Windows.Forms.Cursors.Default;
            duiPictureBox2.Dock = System.Windows.Forms.DockStyle.None;
            duiPictureBox2.Enabled = true;
            duiPictureBox2.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            duiPictureBox2.ForeColor = System.Drawing.SystemColors.ControlText;
            duiPictureBox2.Height = 20;
            duiPictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("duiPictureBox2.Image")));
            duiPictureBox2.Images = new System.Drawing.Image[] {
            ((System.Drawing.Image)(resources.GetObject("duiPictureBox2.Images")))};
            duiPictureBox2.Interval = 100;
            duiPictureBox2.IsMoveParentPaint = false;
            duiPictureBox2.Left = 65;
            duiPictureBox2.Location = new System.Drawing.Point(65, 55);
            duiPictureBox2.Margin = new System.Windows.Forms.Padding(0);
            duiPictureBox2.MultiImageAnimation = false;
            duiPictureBox2.Name = "NewPng";
            duiPictureBox2.ParentInvalidate = true;
            duiPictureBox2.ShowBorder = true;
            duiPictureBox2.Size = new System.Drawing.Size(20, 20);
            duiPictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            duiPictureBox2.SuspendInvalidate = false;
            duiPictureBox2.Tag = null;
            duiPictureBox2.Top = 55;
            duiPictureBox2.Visible = false;
            duiPictureBox2.Width = 20;
            this.MenuItem.Items.AddRange(new LayeredSkin.DirectUI.DuiBaseControl[] {
            duiLabel2,
            duiLabel3,
            duiLabel4,
            duiLabel5,
            duiPictureBox2});
            this.MenuItem.ItemSize = new System.Drawing.Size(100, 100);
            this.MenuItem.ListTop = 0;
            this.MenuItem.Location = new System.Drawing.Point(515, 47);
            this.MenuItem.Name = "MenuItem";
            this.MenuItem.Orientation = LayeredSkin.Controls.ListOrientation.Vertical;
            this.MenuItem.RollSize = 20;
            this.MenuItem.ScrollBarBackColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
            this.MenuItem.ScrollBarColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
            this.MenuItem.ScrollBarHoverColor = System.Drawing.Color.FromArgb(150, 0, 0, 0);
            this.MenuItem.ScrollBarWidth = 10;
            this.MenuItem.ShowScrollBar = true;
            this.MenuItem.Size = new System.Drawing.Size(120, 181);
            this.MenuItem.SmoothScroll = false;
            this.MenuItem.TabIndex = 25;
            this.MenuItem.Ulmul = false;
            this.MenuItem.Value = 0D;
            // 
            // CadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = Resources.bg_720_480;
            this.ClientSize = new System.Drawing.Size(734, 494);
            this.Controls.Add(this.MenuItem);
            this.Controls.Add(this.Clean);
            this.Controls.Add(this.ListMsg);
            this.Controls.Add(this.layeredLabel2);
            this.Controls.Add(this.Close);
            this.Controls.Add(this.Start);
            this.Controls.Add(this.layeredLabel1);
            this.Controls.Add(this.layeredBaseControl1);
            this.Controls.Add(this.TitlePanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CadForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CadForm_FormClosing);
            this.Load += new System.EventHandler(this.CadForm_Load);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CadForm_MouseMove);
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
