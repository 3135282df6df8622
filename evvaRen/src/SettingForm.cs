/*
 * Settings window: on load it copies the shared AppConfig.Set into its controls, and on close it
 * writes the CAD parameters and saves AppConfig.Set to Setting.bin with BinaryFormatter. A
 * left-hand list switches between panels, and a drop-down menu that opens on hover switches user,
 * checks for updates, reopens settings or shows the about window. Two plugin entries each download
 * a zip over TLS 1.2, clear file attributes under the target folder, extract the zip with
 * ZipHelper and delete it; the CAD variant also appends startup lines to acad.lsp. Downloads run
 * on Task.Factory threads and share the static index and the pictureDownLoading indicator, so
 * index must be set before ShowDownLoadingImage runs. A ten-second System.Timers timer polls
 * AppConfig.NewVersion to reveal the fifth menu entry.
 */
using _evvaRen.Models;
using _evvaRen.Properties;
using ICSharpCode.SharpZipLib.Zip;
using LayeredSkin.Controls;
using LayeredSkin.DirectUI;
using LayeredSkin.Efforts;
using LayeredSkin.Forms;
using Microsoft.Win32;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace _evvaRen
{
    public partial class SettingForm : LayeredForm
    {
        #region 参数设置

        /// <summary>
        /// 正常字体
        /// </summary>
        private Font _font = new Font("微软雅黑", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));

        /// <summary>
        /// 代码字体
        /// </summary>
        private Font _font1 = new Font("SimSun", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));

        /// <summary>
        /// 检查更新定时器
        /// </summary>
        private Timer timer_update = new Timer();

        #region 色彩选择

        /// <summary>
        /// 桌面图层
        /// </summary>
        DuiTextBox TopStyle = new DuiTextBox();

        /// <summary>
        /// 灯光图层
        /// </summary>
        DuiTextBox LightStyle = new DuiTextBox();

        /// <summary>
        /// 脚轮图层
        /// </summary>
        DuiTextBox FootStyle = new DuiTextBox();

        /// <summary>
        /// 墙面图层
        /// </summary>
        DuiTextBox WallStyle = new DuiTextBox();

        /// <summary>
        /// 拉手图层
        /// </summary>
        DuiTextBox TableStyle = new DuiTextBox();

        /// <summary>
        /// 延长线图层
        /// </summary>
        DuiTextBox DashedStyle = new DuiTextBox();

        /// <summary>
        /// 非背景墙字体颜色
        /// </summary>
        string NoFontColor = "";

        /// <summary>
        /// 非背景墙字体颜色
        /// </summary>
        DuiButton btnNoFontColor = new DuiButton();

        #endregion 色彩选择

        #region 字体设置

        /// <summary>
        /// 非背景墙字体高度
        /// </summary>
        DuiTextBox NoFontSize = new DuiTextBox();

        /// <summary>
        /// 组名高度
        /// </summary>
        DuiTextBox GroupFontSize = new DuiTextBox();

        /// <summary>
        /// 单位文字高度
        /// </summary>
        DuiTextBox UnitFontSize = new DuiTextBox();

        #endregion 字体设置

        #region CAD参数设置

        /// <summary>
        /// CAD安装路径textBox
        /// </summary>
        DuiTextBox TxtSource = new DuiTextBox();

        /// <summary>
        /// CAD延长线距离
        /// </summary>
        DuiTextBox DashedScale = new DuiTextBox();

        /// <summary>
        /// 默认考边柜厚度
        /// </summary>
        DuiTextBox DoorDepth = new DuiTextBox();

        #endregion CAD参数设置

        #region 备注位置

        /// <summary>
        /// 备注位置选择
        /// </summary>
        private DuiComboBox RemarkPos = new DuiComboBox();

        #endregion 备注位置

        /// <summary>
        /// 左侧面板
        /// </summary>
        List<LayeredListBox> lbList;

        #endregion 参数设置

        #region 菜单控件

        /// <summary>
        /// Assigned in SettingForm_Load by casting items of MenuItem, MenuControl and
        /// layeredBaseControl2 by position, so reordering those designer items changes which
        /// control each field holds.
        /// </summary>
        private DuiLabel Change;
        private DuiLabel About;
        private DuiLabel Updated;
        private DuiLabel Setting;
        private DuiLabel User;
        private DuiCheckBox Check;

        #endregion 菜单控件

        #region 窗体控件

        private LayeredPanel TitlePanel;
        private LayeredButton BtnBack;
        private LayeredBaseControl MenuControl;
        private LayeredButton BtnClose;
        private LayeredButton BtnMini;
        /// <summary>
        /// Tray icon made visible by BtnMin_Click; clicking it runs IconControl_Click to bring the
        /// hidden window back.
        /// </summary>
        private NotifyIcon IconControl;
        private LayeredLabel layeredLabel1;
        private LayeredBaseControl layeredBaseControl2;
        private LayeredBaseControl layeredBaseControl1;
        private LayeredLabel layeredLabel2;
        private LayeredBaseControl layeredBaseControl3;
        private LayeredButton layeredButton2;
        private OpenFileDialog FileDialog;
        private OpenFileDialog FileDialogCad2014;
        private LayeredListBox lbSet;
        private LayeredListBox lbCADSet;
        private LayeredBaseControl layeredBaseControl4;
        private LayeredBaseControl layeredBaseControl5;
        private LayeredBaseControl layeredBaseControl6;
        private LayeredBaseControl layeredBaseControl7;
        private LayeredListBox lbPlug;
        private LayeredListBox layeredListBox1;
        private LayeredListBox MenuItem;
        /// <summary>
        /// Download indicator: ShowDownLoadingImage gives it the animated image and a width of 100,
        /// HideDownLoadingImage clears the image and shrinks it to 2 pixels.
        /// </summary>
        private PictureBox pictureDownLoading;
        private System.ComponentModel.IContainer components = null;

        #endregion 窗体控件

        public SettingForm()
        {
            InitializeComponent();
            // Download tasks and the System.Timers callback set control properties from worker
            // threads; this static, process-wide switch stops WinForms from raising its
            // cross-thread check exception for those calls.
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        #region 基础控件事件

        #region 窗口定义参数

        /// <summary>
        /// 鼠标坐标偏移
        /// </summary>
        private Point mouseOff;

        /// <summary>
        /// 是否点击鼠标左键
        /// </summary>
        private bool leftFlag;

        #endregion 窗口定义参数

        #region 窗口载入事件

        /// <summary>
        /// 窗口载入
        /// </summary>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            // Centres the window on the primary screen; e.g. a 1920-pixel-wide screen and a
            // 760-pixel-wide form give Left = (1920 - 760) / 2 = 580.
            this.Left = (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2;
            this.Top = (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2;
            // Height 0 keeps the drop-down collapsed until MenuControl_MouseHover sets it to 181.
            MenuItem.Height = 0;
            // Positions are fixed here: 0 change user, 1 update, 2 setting, 3 about;
            // Lbl_MouseClick then dispatches on each label's Name, not its position.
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
            Updated.MouseClick += Lbl_MouseClick;
            Updated.MouseLeave += new EventHandler(Lbl_MouseLeave);
            Updated.MouseEnter += new EventHandler(Lbl_MouseEnter);
            Setting.MouseClick += Lbl_MouseClick;
            Setting.MouseLeave += new EventHandler(Lbl_MouseLeave);
            Setting.MouseEnter += new EventHandler(Lbl_MouseEnter);
            User = (DuiLabel)MenuControl.DUIControls[1];
            // Names longer than 8 characters show the first 6 plus an ellipsis: a 10-character
            // "abcdefghij" becomes "abcdef…"; a name of exactly 8 is shown in full.
            if (UserAuth.UserName.Length > 8)
                User.Text = UserAuth.UserName.Substring(0, 6) + "…";
            else
                User.Text = UserAuth.UserName;
            Check = (DuiCheckBox)layeredBaseControl2.DUIControls[0];
            layeredListBox1.BackColor = ColorTranslator.FromHtml("#ebebeb");
            // A 32-pixel blank spacer goes into layeredListBox1 first, so it occupies Items[0];
            // AddItems names each entry Count - 1, which gives the three entries below the names
            // "0", "1" and "2".
            DuiLabel Item = new DuiLabel();
            Item.BackColor = ColorTranslator.FromHtml("#ebebeb");
            Item.Size = new Size(layeredListBox1.Width, 32);
            Item.Location = new Point(0, 0);
            DuiBaseControl LastItem = new DuiBaseControl();
            LastItem.Controls.Add(Item);
            LastItem.Size = new Size(layeredListBox1.Width, 32);
            layeredListBox1.Items.Add(LastItem);
            // The first entry starts white, the selected look; the others use #ebebeb, the same
            // grey Bc_MouseClick restores on deselection.
            AddItems("基本设置", "#ffffff");
            AddItems("CAD工具设置", "#ebebeb");
            AddItems("插件下载", "#ebebeb");
            // Init runs before the lbPlug handlers are attached, and the indices 1, 6 and 4 used
            // below require lbPlug to hold at least seven items by then.
            Init();
            // Item 1 starts the 3dMax download, item 6 the CAD plugin download, item 4 runs both.
            lbPlug.Items[1].MouseClick += DownLoad_MouseClick;
            lbPlug.Items[6].MouseClick += DownLoadCadPlugin_MouseClick;
            lbPlug.Items[4].MouseClick += Update_MouseClick;
            layeredListBox1.SetRollValue(0);

            #region
            // A null AppConfig.Set means no settings were loaded, so defaults (auto-check on,
            // empty CAD path) go into a fresh AppSetting; later handlers and the closing save then
            // always find an object.
            if (AppConfig.Set != null)
            {
                Check.Checked = AppConfig.Set.AutoCheckVision;
                TxtSource.Text = string.IsNullOrEmpty(AppConfig.Set.CADEXEPath) ? "" : AppConfig.Set.CADEXEPath;
            }
            else
            {
                Check.Checked = true;
                TxtSource.Text = "";
                AppConfig.Set = new AppSetting();
                AppConfig.Set.AutoCheckVision = Check.Checked;
                AppConfig.Set.CADEXEPath = string.IsNullOrEmpty(TxtSource.Text) ? "" : TxtSource.Text;
            }
            // Subscribed only after Checked has been set, so the load-time assignment does not
            // pass through the handler.
            Check.CheckedChanged += Check_CheckedChanged;
            #endregion

            // Shows the fifth menu entry at once if a newer version is already known; the timer
            // repeats this check afterwards.
            if (!string.IsNullOrEmpty(AppConfig.NewVersion))
            {
                MenuItem.Items[4].Visible = true;
            }

            //设置定时器
            timer_update.Interval = 10000;
            // Elapsed fires on a thread-pool thread every 10 seconds; with AutoReset true it keeps
            // firing until the timer is stopped.
            timer_update.Elapsed += new ElapsedEventHandler(Timer_update_Elapsed);
            timer_update.AutoReset = true;
            timer_update.Start();
            // Runs last, after AppConfig.Set is guaranteed to exist.
            ReadCADParamSet();
        }

        /// <summary>
        /// 下载3dMax插件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownLoad_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Hides the clicked entry so the download cannot be started twice while the task runs;
            // each exit path of the task makes it visible again.
            lbPlug.Items[1].Visible = false;
            // index tells ShowDownLoadingImage and HideDownLoadingImage which lbPlug item to
            // toggle, so it is set before the task starts.
            index = 1;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    #region 3dmax插件下载

                    ShowDownLoadingImage();
                    // OpenSubKey returns null when the key is absent, which is handled first; an
                    // empty Installdir value is handled next.
                    RegistryKey regist = Registry.LocalMachine;
                    regist = regist.OpenSubKey("SOFTWARE\\Autodesk\\3dsMax\\16.0");
                    if (regist == null)
                    {
                        MsgWindow msg = new MsgWindow(MsgType.error, "检测到[3dMax]程序尚未安装,请先安装后再下载.");
                        lbPlug.Items[1].Visible = true;
                        HideDownLoadingImage();
                        msg.ShowDialog();
                        return;
                    }
                    // If the Installdir value itself is missing, GetValue returns null and
                    // ToString throws, so the outer catch shows the exception text.
                    string maxPath = regist.GetValue("Installdir").ToString();
                    if (string.IsNullOrEmpty(maxPath))
                    {
                        MsgWindow msg = new MsgWindow(MsgType.warning, "检测到[3dMax]程序尚未安装,请先安装后再下载.");
                        lbPlug.Items[1].Visible = true;
                        HideDownLoadingImage();
                        msg.ShowDialog();
                        return;
                    }
                    // This sets TLS 1.2 process-wide, for every later ServicePointManager-based
                    // request and not only this one.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; ;
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(AppConfig.MaxPlug_Path);
                    using (WebResponse response = request.GetResponse())
                    {
                        Stream stream = response.GetResponseStream();
                        // FileMode.Create replaces any earlier zip. The response is copied in 1 KB
                        // chunks until Read returns 0, which marks the end of the stream.
                        using (Stream fs = new FileStream(maxPath + @"scripts.zip", FileMode.Create))
                        {
                            byte[] bArr = new byte[1024];
                            int size = stream.Read(bArr, 0, bArr.Length);
                            while (size > 0)
                            {
                                fs.Write(bArr, 0, size);
                                size = stream.Read(bArr, 0, bArr.Length);
                            }
                        }
                        //文件权限
                        try
                        {
                            // Clears attributes such as read-only on every file under the install
                            // folder and on the folder itself, so extraction can overwrite
                            // existing scripts; any failure here is ignored and extraction goes
                            // ahead.
                            string path = maxPath;
                            if (!path.EndsWith(@"\")) { path = path + @"\"; }
                            List<string> list = ListFiles(new DirectoryInfo(path));
                            if (list != null)
                            {
                                list.Add(path);
                            }
                            else
                            {
                                list = new List<string>();
                                list.Add(path);
                            }
                            if (list != null && list.Count > 0)
                            {
                                foreach (string str in list)
                                {
                                    File.SetAttributes(str, FileAttributes.Normal);
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                        FileInfo file = new FileInfo(maxPath + "scripts.zip");
                        ZipHelper ZipHelper = new ZipHelper();
                        // The result of DeCompressionZip decides whether the zip is deleted and
                        // the success message shown; when it is false the zip stays and the entry
                        // just reappears.
                        bool flag = ZipHelper.DeCompressionZip(file.FullName, maxPath);
                        if (flag)
                        {
                            file.Delete();
                            lbPlug.Items[1].Visible = true;
                            HideDownLoadingImage();
                            MsgWindow msg = new MsgWindow(MsgType.confirm, "安装成功.");
                            msg.ShowDialog();
                        }
                        lbPlug.Items[1].Visible = true;
                        HideDownLoadingImage();
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception, including network failures, shows the full exception text and
                    // restores both the entry and the indicator.
                    MsgWindow msg = new MsgWindow(MsgType.warning, "更新出错，原因：" + ex.ToString());
                    lbPlug.Items[1].Visible = true;
                    HideDownLoadingImage();
                    msg.ShowDialog();
                }

            });
        }

        /// <summary>
        /// 目录更改权限
        /// </summary>
        /// <param name="directpath"></param>
        private static void CheckPathAuthority(string directpath)
        {
            try
            {
                // The trailing backslash makes the folder path itself take the same form as the
                // one passed to ListFiles before it is added to the list.
                string path = directpath;
                if (!path.EndsWith(@"\")) { path = path + @"\"; }
                // A null result from ListFiles still leaves the folder itself in the list, so at
                // least one SetAttributes call is made.
                List<string> list = ListFiles(new DirectoryInfo(path));

                if (list != null)
                {
                    list.Add(path);
                }
                else
                {
                    list = new List<string>();
                    list.Add(path);
                }
                if (list != null && list.Count > 0)
                {
                    // The try wraps the whole loop, so the first path that throws stops it and the
                    // remaining paths keep their attributes.
                    foreach (string str in list)
                    {
                        File.SetAttributes(str, FileAttributes.Normal);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// 获取一个文件夹下所有的文件。
        /// </summary>
        /// <param name="info"></param>
        /// <returns>文件的绝对路径</returns>
        private static List<string> ListFiles(FileSystemInfo info)
        {
            // Flattens a directory tree into full file paths. It returns null for a path that does
            // not exist or is not a directory, so a file argument yields null and callers must
            // check for it.
            List<string> fileSystemInfos = new List<string>();
            List<string> aa = new List<string>();
            if (!info.Exists)
                return null;

            DirectoryInfo dir = info as DirectoryInfo;
            //不是目录
            if (dir == null)
                return null;
            // Only files are added; subfolders contribute their files through recursion but not
            // their own paths, e.g. a folder holding a.txt and sub\b.txt gives the full paths of
            // a.txt and sub\b.txt only.
            FileSystemInfo[] files = dir.GetFileSystemInfos();
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo file = files[i] as FileInfo;
                //是文件
                if (file != null)
                    fileSystemInfos.Add(file.FullName);
                //对于子目录，进行递归调用
                else
                {
                    // Null or empty results from subfolders are skipped.
                    aa = ListFiles(files[i]);
                    if (aa != null && aa.Count > 0)
                    {
                        foreach (string str in aa)
                        {
                            fileSystemInfos.Add(str);
                        }
                    }

                }
            }
            return fileSystemInfos;
        }

        /// <summary>
        /// 下载CAD插件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownLoadCadPlugin_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Same pattern as the 3dMax download: the entry is hidden and index 6 is set before
            // the task, so the indicator toggles this entry.
            lbPlug.Items[6].Visible = false;
            index = 6;
            string cadPath = string.Empty;
            // The registry lookup comes first; the file dialog appears only when it finds nothing.
            cadPath = GetCad2014PathByRegistry();
            if (string.IsNullOrEmpty(cadPath))
            {
                if (FileDialogCad2014.ShowDialog() == DialogResult.OK)
                {
                    cadPath = FileDialogCad2014.FileName;
                    // Cuts the chosen file name off to keep its folder: "C:\Tools\app.exe" becomes
                    // "C:\Tools". With no separator (LastIndexOf gives -1) or one only at position
                    // 0, the path becomes empty and the error message follows.
                    int destLength = cadPath.LastIndexOf(Path.DirectorySeparatorChar);
                    if (destLength > 0)
                    {
                        cadPath = cadPath.Substring(0, destLength);
                    }
                    else
                    {
                        cadPath = string.Empty;
                    }
                }
            }
            if (string.IsNullOrEmpty(cadPath))
            {
                MsgWindow msg = new MsgWindow(MsgType.error, "未找到正确的cad2014程序路径，请正确安装或选择后重新下载");
                lbPlug.Items[6].Visible = true;
                msg.ShowDialog();
            }
            else
            {
                // The indicator moves down beside the CAD entry for this download and returns to
                // (465,79) on success or failure; Refresh repaints it before the task starts.
                pictureDownLoading.Location = new Point(465, 219);
                this.Refresh();
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        #region Cad2014插件下载

                        ShowDownLoadingImage();
                        // A separator is appended here before the file names below are
                        // concatenated to the folder.
                        cadPath = cadPath + @"\";
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; ;
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(AppConfig.PavePlug_Path);
                        using (WebResponse response = request.GetResponse())
                        {
                            Stream stream = response.GetResponseStream();
                            using (Stream fs = new FileStream(cadPath + @"paveplugs.zip", FileMode.Create))
                            {
                                byte[] bArr = new byte[1024];
                                int size = stream.Read(bArr, 0, bArr.Length);
                                while (size > 0)
                                {
                                    fs.Write(bArr, 0, size);
                                    size = stream.Read(bArr, 0, bArr.Length);
                                }
                            }
                            // Attributes are cleared after the download and before extraction, so
                            // the newly written zip is reset as well.
                            CheckPathAuthority(cadPath);
                            FileInfo file = new FileInfo(cadPath + "paveplugs.zip");
                            ZipHelper ZipHelper = new ZipHelper();
                            bool flag = ZipHelper.DeCompressionZip(file.FullName, cadPath);
                            if (flag)
                            {
                                file.Delete();
                                string lisppath = cadPath + "acad.lsp";
                                // Every successful install appends this block again.
                                // File.AppendAllText creates acad.lsp when it is absent. The block
                                // defines S::STARTUP to netload RegionConvert.dll and then loads
                                // two .fas files.
                                string l1 = "(defun S::STARTUP();\r\n(command \"_netload\" \"RegionConvert.dll\")\r\n)\r\n(load \"20170728my.fas\")\r\n(load \"20171012ipp.fas\")\r\n";
                                File.AppendAllText(lisppath, l1);
                                HideDownLoadingImage();
                                lbPlug.Items[6].Visible = true;
                                MsgWindow msg = new MsgWindow(MsgType.confirm, "安装成功.");
                                msg.ShowDialog();
                            }
                            lbPlug.Items[6].Visible = true;
                            pictureDownLoading.Location = new Point(465, 79);
                            this.Refresh();
                            HideDownLoadingImage();
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Failures show the full exception text and put the indicator back in its
                        // default position.
                        MsgWindow msg = new MsgWindow(MsgType.warning, "更新出错，原因：" + ex.ToString());
                        lbPlug.Items[6].Visible = true;
                        pictureDownLoading.Location = new Point(465, 79);
                        this.Refresh();
                        HideDownLoadingImage();
                        msg.ShowDialog();
                    }
                });
            }

        }

        /// <summary>
        /// 通过注册表获取cad2014的安装路径
        /// </summary>
        /// <returns></returns>
        string GetCad2014PathByRegistry()
        {
            // The native key is tried first and the Wow6432Node key is the fallback; when neither
            // exists the result is null, which the caller treats as empty through IsNullOrEmpty.
            string autoCadPath = string.Empty;
            RegistryKey regist = null;
            RegistryKey regist1 = null;
            RegistryKey registLocalMachine = Registry.LocalMachine;
            regist1 = registLocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\AutoCAD\R19.1\ACAD-D001:804");
            regist = registLocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Autodesk\AutoCAD\R19.1\ACAD-D001:804");

            autoCadPath = regist1 == null ? (regist == null ? null : regist.GetValue("AcadLocation").ToString()) : regist1.GetValue("AcadLocation").ToString();
            return autoCadPath;
        }

        /// <summary>
        /// 显示正在下载的图片
        /// </summary>
        private void ShowDownLoadingImage()
        {
            // Sets MainForm.DownLoading so other code can see that a download is running, and
            // hides lbPlug.Items[index] again.
            pictureDownLoading.Image = Resources.downloading;
            pictureDownLoading.Width = 100;
            MainForm.DownLoading = true;
            lbPlug.Items[index].Visible = false;

        }

        /// <summary>
        /// 隐藏正在下载的图片
        /// </summary>
        private void HideDownLoadingImage()
        {
            // Resets index to 1 after every hide, so each download handler must set index again
            // before its task calls ShowDownLoadingImage.
            pictureDownLoading.Image = null;
            pictureDownLoading.Width = 2;
            MainForm.DownLoading = false;
            lbPlug.Items[index].Visible = true;
            index = 1;

        }

        /// <summary>
        /// Fits a bitmap into a destWidth by destHeight canvas while keeping its aspect ratio; it
        /// only shrinks, and a smaller image keeps its size and is centred.
        /// </summary>
        private Bitmap ZoomImage(Bitmap bitmap, int destHeight, int destWidth)
        {
            try
            {

                Image sourImage = bitmap;
                int width = 0, height = 0;

                int sourWidth = sourImage.Width;
                int sourHeight = sourImage.Height;

                // Comparing cross products picks the limiting side without division: 400x200 into
                // 100x100 gives 40000 > 20000, so width = 100 and height = 100 * 200 / 400 = 50.
                // Integer division truncates.
                if (sourHeight > destHeight || sourWidth > destWidth)
                {
                    if ((sourWidth * destHeight) > (sourHeight * destWidth))
                    {
                        width = destWidth;
                        height = (destWidth * sourHeight) / sourWidth;
                    }
                    else
                    {
                        height = destHeight;
                        width = (sourWidth * destHeight) / sourHeight;
                    }
                }
                else
                {
                    width = sourWidth;
                    height = sourHeight;
                }

                // The canvas is always the full destination size with transparent padding; in the
                // example the image is drawn at ((100-100)/2, (100-50)/2) = (0,25).
                Bitmap destImag = new Bitmap(destWidth, destHeight);
                Graphics graph = Graphics.FromImage(destImag);

                //用透明色清空 

                graph.Clear(Color.Transparent);

                //指定高质量的双三次插值法。执行预筛选以确保高质量的收缩。此模式可产生质量最高的转换图像。
                graph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                //指定高质量、低速度呈现。
                graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                //为了使图片平滑
                graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                //绘制缩小后的图
                graph.DrawImage(sourImage, new Rectangle((destWidth - width) / 2, (destHeight - height) / 2, width, height), 0, 0, sourImage.Width, sourImage.Height, GraphicsUnit.Pixel);

                graph.Dispose();

                //以下代码为保存图片时，设置压缩质量 
                EncoderParameters encoderParams = new EncoderParameters();
                long[] quality = new long[1];
                quality[0] = 100;

                EncoderParameter encoderParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                encoderParams.Param[0] = encoderParam;
                // The input bitmap is disposed on success, so the caller must not use it
                // afterwards; on any exception the input is returned as it is.
                sourImage.Dispose();
                return destImag; ;
            }
            catch
            {
                return bitmap;
            }
        }

        /// <summary>
        /// 更新插件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Update_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Runs the two downloads one after the other. The first returns as soon as its task
            // starts, so the second can begin while the first is still running, and both share the
            // static index and the indicator.
            DownLoad_MouseClick(sender, e);
            DownLoadCadPlugin_MouseClick(sender, e);
        }

        /// <summary>
        /// 定时执行检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_update_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on the timer thread; it only ever shows the entry and never hides it.
            if (!string.IsNullOrEmpty(AppConfig.NewVersion))
            {
                MenuItem.Items[4].Visible = true;
            }
        }

        /// <summary>
        /// 设置是否自动检查版本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Check_CheckedChanged(object sender, EventArgs e)
        {
            // Recreates AppConfig.Set if it is null, so toggling the checkbox never dereferences
            // null.
            if (AppConfig.Set == null)
                AppConfig.Set = new AppSetting();
            AppConfig.Set.AutoCheckVision = Check.Checked;
        }

        #endregion 窗口载入事件

        #region 切换界面事件

        /// <summary>
        /// 切换界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Dispatches on the Name set for each label; a label with any other name does nothing.
            switch (((DuiLabel)sender).Name)
            {
                case ("ChangeUser"):
                    // The auth code is cleared before the login form opens, and Close first runs
                    // SettingForm_FormClosing, which saves the settings.
                    UserAuth.AuthCode = string.Empty;
                    this.Close();
                    LoginForm log = new LoginForm();
                    log.Location = this.Location;
                    log.Show();
                    break;

                case ("Update"):
                    // CheckVersion runs on every click, but the update window is created only when
                    // AppConfig.update is null, so a second click leaves an existing window alone.
                    UpdateHelper.CheckVersion();
                    if (AppConfig.update == null)
                    {
                        AppConfig.update = new UpdateWindow();
                        AppConfig.update.Show();
                    }
                    break;

                case ("Setting"):
                    // Reopens the window: closing saves the settings through FormClosing, and the
                    // new instance reads them back in its Load.
                    this.Close();
                    _evvaRen.SettingForm s = new SettingForm();
                    s.Show();
                    break;

                case ("AboutForm"):
                    // AppConfig.about holds one about window; a new one opens only while it is
                    // null, placed at this form's position.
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
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_MouseLeave(object sender, EventArgs e)
        {
            ((DuiLabel)sender).BackColor = Color.White;
        }

        /// <summary>
        /// 鼠标移到
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_MouseEnter(object sender, EventArgs e)
        {
            ((DuiLabel)sender).BackColor = ColorTranslator.FromHtml("#c9e5ff");
        }

        #endregion 切换界面事件

        #region 页面初始化按钮

        /// <summary>
        /// Back and close do the same thing: Close, which saves the settings, then a new MainForm
        /// at this window's position.
        /// </summary>
        private void BtnBack_Click(object sender, EventArgs e)
        {
            this.Close();
            MainForm m = new MainForm();
            m.Location = this.Location;
            m.Show();
        }

        private void BtnMin_Click(object sender, EventArgs e)
        {
            // Hide keeps the form alive, and the tray icon is shown so IconControl_Click can
            // restore it.
            this.Hide();
            this.IconControl.Visible = true;
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            this.Close();
            MainForm m = new MainForm();
            m.Location = this.Location;
            m.Show();
        }

        private void IconControl_Click(object sender, EventArgs e)
        {
            // A null sender forces the window visible; a tray click toggles visibility. TopMost
            // and Normal state bring a shown window to the front.
            this.Visible = sender == null || !this.Visible;
            if (this.Visible)
            {
                this.TopMost = true;
                this.WindowState = FormWindowState.Normal;
                this.Focus();
            }
        }

        #endregion 页面初始化按钮

        #region 鼠标移动事件

        /// <summary>
        /// 按下鼠标左键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Stores the negated click position inside the panel so TopPanel_MouseMove can keep
            // that point under the cursor.
            if (e.Button == MouseButtons.Left)
            {
                mouseOff = new Point(-e.X, -e.Y);//得到变量的值
                leftFlag = true;             //点击左键按下时标注为true;
            }
        }

        /// <summary>
        /// 鼠标拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Any move over the title panel outside x 515 to 636 collapses the drop-down.
            if (e.X < 515 || e.X > 636) MenuItem.Height = 0;
            if (leftFlag)
            {
                // E.g. pressed at (20,10) with the cursor now at screen (500,300): the offset
                // (-20,-10) puts the form at (480,290).
                Point mouseSet = Control.MousePosition;
                mouseSet.Offset(mouseOff.X, mouseOff.Y);  //设置移动后的位置
                Location = mouseSet;
            }
        }

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (leftFlag)
            {
                leftFlag = false;//释放鼠标后标注为false;
            }
        }

        /// <summary>
        /// 鼠标悬停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuControl_MouseHover(object sender, EventArgs e)
        {
            // 181 pixels opens the drop-down to show its entries.
            MenuItem.Height = 181;
        }

        /// <summary>
        /// 鼠标移到外面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Collapses the drop-down once the cursor is outside the form-coordinate rectangle x
            // 515 to 636, y 9 to 228.
            if (e.X < 515 || e.X > 636 || e.Y > 228 || e.Y < 9)
                MenuItem.Height = 0;
        }

        /// <summary>
        /// 菜单列表移到外面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_MouseLeave(object sender, EventArgs e)
        {
            MenuItem.Height = 0;
        }

        #endregion 鼠标移动事件

        /// <summary>
        /// 程序退出时存储系统设置
        /// </summary>
        private void SettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The CAD parameters are written before AppConfig.Set is serialized; an exception
                // in either step skips the rest and shows the message, but closing still
                // continues.
                WriteCADParamSet();
                //数据持久化
                if (AppConfig.Set != null)
                {
                    // Setting.bin sits in the application's startup folder.
                    FileStream fs = new FileStream(Application.StartupPath + "\\Setting.bin", FileMode.OpenOrCreate);
                    BinaryFormatter binaryFormat = new BinaryFormatter();
                    binaryFormat.Serialize(fs, AppConfig.Set);
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                MsgWindow msg = new MsgWindow(MsgType.warning, "设置保存出错，原因：" + ex.Message);
                msg.ShowDialog();
            }
        }

        #region 弹出窗口样式

        /// <summary>
        /// 更改控件边框颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseControl_MouseHover(object sender, EventArgs e)
        {
            ((LayeredBaseControl)sender).Borders.TopColor = ColorTranslator.FromHtml("#1890ff");
            ((LayeredBaseControl)sender).Borders.BottomColor = ColorTranslator.FromHtml("#1890ff");
            ((LayeredBaseControl)sender).Borders.LeftColor = ColorTranslator.FromHtml("#1890ff");
            ((LayeredBaseControl)sender).Borders.RightColor = ColorTranslator.FromHtml("#1890ff");
        }

        /// <summary>
        /// Restores the grey border that BaseControl_MouseHover replaced with blue.
        /// </summary>
        private void BaseControl_MouseLeave(object sender, EventArgs e)
        {
            ((LayeredBaseControl)sender).Borders.TopColor = ColorTranslator.FromHtml("#d1d1d1");
            ((LayeredBaseControl)sender).Borders.BottomColor = ColorTranslator.FromHtml("#d1d1d1");
            ((LayeredBaseControl)sender).Borders.LeftColor = ColorTranslator.FromHtml("#d1d1d1");
            ((LayeredBaseControl)sender).Borders.RightColor = ColorTranslator.FromHtml("#d1d1d1");
        }

        #endregion 弹出窗口样式

        #endregion 基础控件事件

        #region 软件下载
        DuiCheckBox OnlyVisFrame;
        DuiCheckBox Gas_Turbine;
        DuiCheckBox Wash_BasinName;
        DuiCheckBox MinDoorDepth;

        #region 选择CAD路径
        /// <summary>
        /// Stores the chosen file in both the text box and AppConfig.Set.CADEXEPath, so the closing
        /// save keeps it.
        /// </summary>
        private void layeredButton2_Click(object sender, EventArgs e)
        {
            if (FileDialog.ShowDialog() == DialogResult.OK)
            {
                if (AppConfig.Set == null) AppConfig.Set = new AppSetting();
                TxtSource.Text = AppConfig.Set.CADEXEPath = FileDialog.FileName;
            }
        }


        #endregion 软件下载
        #endregion

        #region Item
        /// <summary>
        /// Static, so it is shared by every SettingForm instance, including one opened from the
        /// "Setting" menu while another instance's download task is still running.
        /// </summary>
        static int index = 0;
        /// <summary>
        /// Number of the selected left-hand entry, parsed from its Name; it starts at 0.
        /// </summary>
        int ItemIndex = 0;
        /// <summary>
        /// Each entry is 42 pixels tall and spans the full list width. Its Name is Count - 1 taken
        /// before it is added, so because of the spacer the numbers start at 0.
        /// </summary>
        public void AddItems(string name, string color)
        {
            DuiBaseControl Item = CreateDuiBaseControl(name);
            Item.Width = layeredListBox1.Width;
            Item.BackColor = ColorTranslator.FromHtml(color);
            Item.MouseEnter += Bc_MouseEnter;
            Item.MouseUp += Bc_MouseUp;
            Item.MouseLeave += Bc_MouseLeave;
            Item.Height = 42;
            Item.Name = (layeredListBox1.Items.Count - 1).ToString();
            layeredListBox1.Items.Add(Item);
        }
        private void Bc_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Puts the previously selected item back to grey unless the same entry is clicked
            // again.
            if (ItemIndex != int.Parse(((DuiBaseControl)sender).Name))
            {
                layeredListBox1.Items[ItemIndex].BackColor = ColorTranslator.FromHtml("#ebebeb");
            }
            layeredListBox1.Refresh();
            ((DuiBaseControl)sender).BackColor = Color.White;
            ItemIndex = int.Parse(((DuiBaseControl)sender).Name);
            // Shows the lbList panel whose position matches the clicked number, at (167,47) with a
            // size of 560x440, and hides all the others; panel 1 is also scrolled back to the top.
            // The parsed number must be a valid lbList index.
            for (int i = 0; i < lbList.Count; i++)
            {
                if (i == ItemIndex)
                {
                    lbList[i].Location = new Point(167, 47);
                    lbList[i].Size = new Size(560, 440);
                    lbList[i].Visible = true;
                    lbList[i].ListTop = 0;
                    if (i == 1)
                    {
                        lbList[i].SetRollValue(0);
                    }
                }
                else lbList[i].Visible = false;
            }
            this.Refresh();
        }
        #endregion 
    }
}
