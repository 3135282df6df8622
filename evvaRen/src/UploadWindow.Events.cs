/*
 * Handles the upload window's buttons, menu, tray icon and message list, validates and shrinks
 * images in a folder, zips the folder and sends it to FTP, and builds spreadsheet listings of
 * model or texture folders. An upload runs in stages: CheckAuth enforces size limits and calls
 * CompressImage, which uses GetValue to snap each image side to a power of two. UpLoadFile then
 * zips the folder and starts an FtpSocket transfer, and ProcessTimer_Tick turns FtpSocket's static
 * UploadSize and Filesize counters into progress. After a successful transfer, UploadSuccess
 * registers the zip with the service, may call ReduceCount, stores in_FILEPATH and starts tim, and
 * Tim_Elapsed polls the queue and result tables until a result row appears. The uploading flag is
 * shared between the upload path and the back and close buttons, and every message goes through
 * ShowMsg into ListBox1 and the main form's remind list.
 */
using _evvaRen.Class;
using _evvaRen.Models;
using _evvaRen.Properties;
using ICSharpCode.SharpZipLib.Zip;
using LayeredSkin.Controls;
using LayeredSkin.DirectUI;
using LayeredSkin.Forms;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace _evvaRen
{
    /// <summary>
    /// 上传窗口
    /// </summary>
    public partial class UploadWindow : LayeredForm
    {
        #region 按钮控件单击事件
        //停止按钮事件
        private void BtnStop_Click(object sender, EventArgs e)
        {
            //打开开始按钮
            BtnStart.Enabled = true;
            // The button image is swapped together with Enabled so the look matches the state;
            // UpLoadFile restores the same pair of values when an upload ends.
            BtnStart.NormalImage = Resources.update_visited;
            //关闭停止按钮
            BtnStop.Enabled = false;
            BtnStop.NormalImage = Resources.stop_off;
            // Stopping the progress timer and clearing uploading lets BtnBack_Click and
            // BtnClose_Click leave the window again.
            ProcessTimer.Enabled = false;
            uploading = false;
            thread.Abort();
        }     

        /// <summary>
        /// 鼠标悬停
        /// </summary>
        private void MenuControl_MouseHover(object sender, EventArgs e)
        {            
            // Setting the height to 181 pixels opens the drop-down menu, and MainForm_MouseMove
            // sets it back to 0 to collapse it.
            MenuItem.Height = 181;
        }

        //鼠标离开
        private void MainForm_MouseMove(object sender, MouseEventArgs e)
        {
            // The menu collapses when the pointer is outside x 515 to 636 with y up to 228, or
            // when it is above y 9. For example, a point at (600, 100) keeps it open, while (700,
            // 100) or (600, 5) closes it.
            if (!(e.X >= 515 && e.X <= 636 && e.Y <= 228) || e.Y < 9)
                MenuItem.Height = 0;
        }

        //返回上一级
        private void BtnBack_Click(object sender, EventArgs e)
        {            
            // Leaving is refused while uploading is set, and the warning is also logged.
            // BtnStop_Click clears the flag, and so does the end of UpLoadFile.
            if (uploading)
            {
                ShowMsgWindow(MsgType.warning, "文件上传中，请勿返回");
                return;
            }
            // This window closes first, then a new MainForm opens at the same screen position, so
            // the user returns to the main form in place.
            base.Close();
            MainForm form = new MainForm();
            form.Location = Location;
            form.Show();
        }        

        /// <summary>
        /// 最小化
        /// </summary>
        private void BtnMin_Click(object sender, EventArgs e)
        {                        
            // Hiding the form keeps it alive instead of minimising it. The tray icon is made
            // visible, and IconControl_Click shows the window again.
            this.Hide();                    
            IconControl.Visible = true;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void BtnClose_Click(object sender, EventArgs e)
        {            
            // Uses the same upload guard and the same return path as BtnBack_Click, so closing
            // leads back to a new MainForm rather than ending the program.
            if (uploading)
            {
                ShowMsgWindow(MsgType.warning, "文件上传中，请勿关闭");
                return;
            }
            base.Close();
            MainForm form = new MainForm();
            form.Location = Location;
            form.Show();
        }
        #endregion

        #region 公共事件
        /// <summary>
        /// 鼠标悬停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseControl_MouseHover(object sender, EventArgs e)
        {
            // Several controls share this handler. The as cast expects sender to be a
            // LayeredBaseControl, and all four borders take the hex hover colour.
            // BaseControl_MouseLeave restores the resting colour.
            LayeredBaseControl control = sender as LayeredBaseControl;
            control.Borders.TopColor = ColorTranslator.FromHtml("#1890ff");
            control.Borders.BottomColor = ColorTranslator.FromHtml("#1890ff");
            control.Borders.LeftColor = ColorTranslator.FromHtml("#1890ff");
            control.Borders.RightColor = ColorTranslator.FromHtml("#1890ff");
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseControl_MouseLeave(object sender, EventArgs e)
        {
            // This is the counterpart of BaseControl_MouseHover: all four borders go back to the
            // resting grey hex colour.
            LayeredBaseControl control = sender as LayeredBaseControl;
            control.Borders.TopColor = ColorTranslator.FromHtml("#d1d1d1");
            control.Borders.BottomColor = ColorTranslator.FromHtml("#d1d1d1");
            control.Borders.LeftColor = ColorTranslator.FromHtml("#d1d1d1");
            control.Borders.RightColor = ColorTranslator.FromHtml("#d1d1d1");
        }

        /// <summary>
        /// 系统托盘控件双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconControl_Click(object sender, EventArgs e)
        {
            // Reverses the Hide in BtnMin_Click. The tray icon stays visible afterwards.
            this.Show();
        }

        /// <summary>
        /// 在提醒列表中显示消息（指定颜色字体）
        /// </summary>
        /// <param name="msg">提示消息</param>
        public void ShowColorMsg(string msg, Color? color = null)
        {
            // Each message becomes a new DuiLabel row. The label's default fore colour is replaced
            // only when a colour is passed.
            DuiLabel lbl = new DuiLabel();
            if (color != null)
                lbl.ForeColor = (Color)color;


            // Rows are 15 pixels tall and are stacked by the current item count, so the third
            // message (count 2 before the add) sits at y 30.
            lbl.ClientRectangle = new Rectangle(0, ListBox1.Items.Count * 15, ListBox1.Width, 15);
            lbl.Text = msg;
            lbl.Margin = new Padding(0, 0, 0, 0);
            ListBox1.Items.Add(lbl);
            ListBox1.Value = ListBox1.Items.Count;

            // An empty message still takes a row in ListBox1 but is not passed on to
            // SetMainFormRemindListBox.
            if (!string.IsNullOrEmpty(msg))
            {
                SetMainFormRemindListBox();
            }
        }

        /// <summary>
        /// 在提醒列表中显示消息（灰色字体）
        /// </summary>
        /// <param name="msg">提示消息</param>
        public void ShowMsg(string msg)
        {
            DuiLabel lbl = new DuiLabel();
            lbl.ClientRectangle = new Rectangle(0, ListBox1.Items.Count * 15, ListBox1.Width, 15);
            // Unlike ShowColorMsg, each row here starts with the current local date and time and
            // keeps the label's default colour.
            lbl.Text = DateTime.Now + "   " + msg;
            lbl.Margin = new Padding(0, 0, 0, 0);
            ListBox1.Items.Add(lbl);
            ListBox1.Value = ListBox1.Items.Count;

            if (!string.IsNullOrEmpty(msg))
            {
                SetMainFormRemindListBox();
            }
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        public void ShowMsgWindow(MsgType type, string msg)
        {
            // MsgForm is replaced on every call and shown modelessly, so this method does not
            // close earlier popups. The same text is also written to the message list.
            MsgForm = new MsgWindow(type, msg);
            MsgForm.Show();            
            //提醒列表增加消息
            ShowMsg(msg);
        }
        #endregion

        #region 窗口加载
        private void ProcessTimer_Tick(object sender, EventArgs e)
        {            
            // The check on Filesize > 0 prevents a division by zero before FtpSocket reports a
            // size. Both counters are static on FtpSocket, and UpLoadFile zeroes them before each
            // transfer.
            if (FtpSocket.Filesize > 0)
            {
                // The ratio is computed in decimal and rounded to two places, so 512 of 2048 bytes
                // sends 0.25 to SetProgressBar; the bar works on a 0 to 1 fraction.
                decimal value = (decimal)FtpSocket.UploadSize / (decimal)FtpSocket.Filesize;
                SetProgressBar((double)Math.Round(value, 2));
                // Once every byte has been counted, both counters and the bar go back to zero and
                // the timer stops polling.
                if (FtpSocket.UploadSize == FtpSocket.Filesize)
                {
                    FtpSocket.UploadSize = 0;
                    FtpSocket.Filesize = 0;
                    SetProgressBar(0);
                    ProcessTimer.Enabled = false;
                }
            }
        }

        /// <summary>
        /// 添加文件夹限制
        /// </summary>
        /// <param name="path">文件夹路径</param>
        public bool CheckAuth(string path)
        {            
            // A path that does not exist fails at once. The accounts listed in the next condition
            // skip every check and get true.
            if (Directory.Exists(path))
            {
                //单文件限制
                //超级管理员帐号跳过校验
                if (UserAuth.UserName != "vipuser01" && UserAuth.UserName != "vipuser02" && UserAuth.UserName != "vipuser03" && UserAuth.UserName != "vipuser04" && UserAuth.UserName != "vipuser05" && UserAuth.UserName != "vipuser06")
                {
                    // For all other accounts, images anywhere under the folder are checked first,
                    // and then each direct subfolder is measured against the folder limit.
                    DirectoryInfo folder = new DirectoryInfo(path);
                    var imgfiles = DirectoryAction.SearchFile(path, SearchOption.AllDirectories, new string[] { "*.jpg", "*.png", "*.bmp" });
                    foreach (FileInfo fi in imgfiles)
                    {
                        // Any jpg, png or bmp over 1048576 bytes (1 MiB) stops validation with a
                        // message. The message depends on whether the image's folder matches
                        // AppConfig.MainImgDirName, compared without regard to case.
                        if (fi.Length > 1048576)
                        {
                            //图片大于1M
                            if (fi.Directory.Name.ToLower() == AppConfig.MainImgDirName.ToLower())
                            {
                                ShowMsg("主图" + fi.Name + "大于150K...");
                                return false;
                            }
                            else
                            {
                                ShowMsg(fi.Name + "大于150K...");
                                return false;
                            }
                        }
                        else
                        {
                            // Images within the limit are converted and resized in place during
                            // validation. The user's files therefore change even if a later check
                            // returns false.
                            CompressImage(fi.FullName);
                        }
                    }

                    // Only the direct subfolders are measured here, and each one includes its
                    // nested files of the listed types. Files lying directly in path are not part
                    // of these totals.
                    DirectoryInfo[] fileList = folder.GetDirectories();
                    foreach (DirectoryInfo filepath in fileList)
                    {
                        long size = DirectoryAction.GetToDireFileSizeCount(filepath.FullName, SearchOption.AllDirectories, new string[] { "*.3VJ", "*.jpg", "*.xml", "*.png", "*.bmp" });
                        // The size is a byte count. One named account may have up to 2 MiB per
                        // subfolder and every other account up to 1 MiB, so a 1.5 MiB subfolder
                        // passes only for that account.
                        switch (UserAuth.UserName)                        
                        {                              
                            case "largequota01":
                                if (size > 2097152)
                                {
                                    ShowMsg("你的的文件夹[" + filepath.FullName + "]大小大于2M...");
                                    return false;
                                }
                                break;
                            default:
                                if (size > 1048576)
                                {
                                    ShowMsg("你的的文件夹[" + filepath.FullName + "]大小大于1M...");
                                    return false;
                                }
                                break;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加文件夹限制
        /// </summary>
        /// <param name="path"></param>
        /// <param name="uploadType"></param>
        /// <returns></returns>
        public bool CheckAuth(string path, UploadTypeEnum uploadType)
        {
            // The upload type decides which checks run. Model gets the image checks and the folder
            // checks, Map gets only the image checks, and any other type passes once the folder
            // exists.
            if (Directory.Exists(path))
            {
                if (uploadType == UploadTypeEnum.Model)
                {
                    //单文件限制
                    //超级管理员帐号跳过校验
                    if (UserAuth.UserName != "vipuser01" && UserAuth.UserName != "vipuser02" && UserAuth.UserName != "vipuser03" && UserAuth.UserName != "vipuser04" && UserAuth.UserName != "vipuser05" && UserAuth.UserName != "vipuser06")
                    {
                        // Uses the same account bypass and image rule as the one-argument
                        // CheckAuth. The folder scan also counts svj and a3d files, and the limits
                        // are ten times higher.
                        DirectoryInfo folder = new DirectoryInfo(path);
                        var imgfiles = DirectoryAction.SearchFile(path, SearchOption.AllDirectories, new string[] { "*.jpg", "*.png", "*.bmp" });
                        foreach (FileInfo fi in imgfiles)
                        {
                            if (fi.Length > 1048576)
                            {
                                //图片大于1M
                                if (fi.Directory.Name.ToLower() == AppConfig.MainImgDirName.ToLower())
                                {
                                    ShowMsg("主图" + fi.Name + "大于1M...");
                                    return false;
                                }
                                else
                                {
                                    ShowMsg(fi.Name + "大于1M...");
                                    return false;
                                }
                            }
                            else
                            {
                                CompressImage(fi.FullName);
                            }
                        }

                        DirectoryInfo[] fileList = folder.GetDirectories();
                        foreach (DirectoryInfo filepath in fileList)
                        {
                            long size = DirectoryAction.GetToDireFileSizeCount(filepath.FullName, SearchOption.AllDirectories, new string[] { "*.3VJ", "*.jpg", "*.xml", "*.png", "*.bmp", "*.svj", "*.a3d" });
                            switch (UserAuth.UserName)
                            {
                                // The same named account gets 20 MiB per subfolder and every other
                                // account 10 MiB. A 15 MiB model folder therefore passes only for
                                // that account.
                                case "largequota01":
                                    if (size > 20971520)
                                    {
                                        ShowMsg("你的的文件夹[" + filepath.FullName + "]大小大于20M...");
                                        return false;
                                    }
                                    break;
                                default:
                                    if (size > 10485760)
                                    {
                                        ShowMsg("你的的文件夹[" + filepath.FullName + "]大小大于10M...");
                                        return false;
                                    }
                                    break;
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    // Map uploads check and compress images for every account: there is no bypass
                    // list and no folder total.
                    if (uploadType == UploadTypeEnum.Map)
                    {
                        DirectoryInfo folder = new DirectoryInfo(path);
                        var imgfiles = DirectoryAction.SearchFile(path, SearchOption.AllDirectories, new string[] { "*.jpg", "*.png", "*.bmp" });
                        foreach (FileInfo fi in imgfiles)
                        {
                            if (fi.Length > 1048576)
                            {
                                //图片大于1M
                                if (fi.Directory.Name.ToLower() == AppConfig.MainImgDirName.ToLower())
                                {
                                    ShowMsg("主图" + fi.Name + "大于1M...");
                                    return false;
                                }
                                else
                                {
                                    ShowMsg(fi.Name + "大于1M...");
                                    return false;
                                }
                            }
                            else
                            {
                                CompressImage(fi.FullName);
                            }
                        }
                    }
                    // Reached for Map and for any type other than Model, so only Model and Map
                    // folders are inspected.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="source">源路径</param>        
        /// <returns></returns>
        private string CompressImage(string source)
        {
            // The result is a status string built up from the steps below. Most failures are
            // caught and added to it rather than thrown, and CheckAuth does not read it.
            string message = string.Empty;
            if (string.IsNullOrEmpty(source))
            {
                return message;
            }

            if (File.Exists(source))
            {
                FileInfo fileinfo = new FileInfo(source);
                // A PNG or BMP is first re-saved as a JPEG next to the original under the same
                // base name, so a\b.png also gets a\b.jpg.
                if (fileinfo.Extension.ToLower() == ".png" || fileinfo.Extension.ToLower() == ".bmp")
                {
                    Bitmap bm = new Bitmap(source);
                    //jpg后缀
                    string jpgpath = source.Substring(0, source.LastIndexOf('.')) + ".jpg";
                    bm.Save(jpgpath, ImageFormat.Jpeg);
                    bm.Dispose();
                    // The original is deleted only once the JPEG exists. If the delete throws, the
                    // JPEG is removed, the original stays, and source still points to it.
                    if (File.Exists(jpgpath))
                    {
                        //删除原本的
                        if (File.Exists(source))
                        {
                            try
                            {
                                File.Delete(source);
                                source = jpgpath;
                            }
                            catch (Exception ex)
                            {
                                File.Delete(jpgpath);
                                message += "图片转换失败！";
                            }
                        }
                    }
                }

                // FileInfo is built again because source may now name the new JPEG. Only .jpg
                // files continue to the resizing step.
                fileinfo = new FileInfo(source);
                if (fileinfo.Extension.ToLower() == ".jpg")
                {
                    // The bitmap is disposed right after its size is read, so the file is not held
                    // open when it is later reopened and replaced.
                    Bitmap bm = new Bitmap(source);
                    //获取原图片大小
                    int width = bm.Width;
                    int height = bm.Height;
                    bm.Dispose();

                    // Each side is snapped to a power of two by GetValue. When both sides already
                    // match, as with 512×256, the file is left untouched.
                    int width_new = this.GetValue(width);
                    int height_new = this.GetValue(height);
                    if (width_new != width || height_new != height)
                    {
                        try
                        {
                            bm = new Bitmap(source);
                            // The resized copy is written beside the original first, so photo.jpg
                            // is written as photo_temp.jpg.
                            string temppath = source.Substring(0, source.LastIndexOf('.')) + "_temp.jpg";
                            ImageFormat m_format = bm.RawFormat;


                            // The whole image is stretched to the new size, so the aspect ratio
                            // can change: 800×300 becomes 1024×256.
                            Bitmap newPic = new Bitmap(width_new, height_new);
                            Graphics g = Graphics.FromImage(newPic);
                            g.CompositingQuality = CompositingQuality.Default;
                            g.SmoothingMode = SmoothingMode.Default;
                            g.InterpolationMode = InterpolationMode.Default;
                            // SourceCopy writes the source pixels straight onto the blank bitmap
                            // instead of blending them with it.
                            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                            g.DrawImage(bm, 0, 0, width_new, height_new); //在指定位置并按指定大小绘制原图片的指定部分
                            g.Dispose();

                            /// 以下代码为保存图片时，设置压缩质量
                            EncoderParameters parms = new EncoderParameters();
                            // The JPEG quality comes from AppConfig.quality and fills the single
                            // parameter slot allocated above.
                            long[] m_arrQuality = new long[] { AppConfig.quality }; //压缩百分比
                            EncoderParameter parm = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, m_arrQuality);
                            parms.Param[0] = parm;
                            try
                            {
                                // The installed JPEG encoder is used with that quality when one is
                                // found. Otherwise the image is saved in the source's raw format
                                // with default settings.
                                ImageCodecInfo jgpEncoder = GetEncoderInfo("image/jpeg");
                                if (jgpEncoder != null)
                                {
                                    newPic.Save(temppath, jgpEncoder, parms);
                                }
                                else
                                {
                                    newPic.Save(temppath, m_format);
                                }
                            }
                            catch (Exception ex)
                            {
                                message += "压缩图片失败！";
                            }
                            finally
                            {
                                // Both bitmaps are released here, before the file swap below,
                                // which needs the source file unlocked.
                                bm.Dispose();
                                newPic.Dispose();
                            }

                            // The original is replaced only when the temp file was written: it is
                            // deleted, and the temp file is renamed to its name. If either step
                            // throws, the error is added to the message.
                            if (File.Exists(temppath))
                            {
                                //删除原本的
                                if (File.Exists(source))
                                {
                                    try
                                    {
                                        File.Delete(source);
                                        //将新创建的压缩图复制到原本位置，并改名
                                        File.Move(temppath, source);
                                    }
                                    catch (Exception ex)
                                    {
                                        message += "压缩图片替换失败！";
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            message += "压缩失败！";
                        }
                    }
                    else
                    {
                        // Reached when snapping leaves both sides unchanged.
                        message += "跳过压缩！";
                    }
                }
                else
                {
                    // Any extension other than .jpg ends up here after the conversion step, .jpeg
                    // included.
                    message += "非图片跳过压缩！";
                }
            }
            else
            {
                message += "图片不存在跳过压缩！";
            }
            return message;
        }

        /// <summary>
        /// 获取正确的2次幂数字
        /// </summary>
        /// <param name="value">输入的数值</param>
        /// <returns>正确的2次幂数字</returns>
        public int GetValue(int value)
        {
            // Maps a size to a nearby power of two from 16 to 1024. Values above 1024 become 1024,
            // and every other value takes the closer of the two powers around it, with ties going
            // to the larger one.
            if (value > 1024)
            {
                value = 1024;
            }
            else if (value > 512)
            {
                // For example, 600 is 424 away from 1024 and 88 away from 512, so it becomes 512.
                // 768 is 256 from each and becomes 1024, and 800 becomes 1024.
                if (Math.Abs(value - 1024) > Math.Abs(value - 512))
                {
                    value = 512;
                }
                else
                {
                    value = 1024;
                }
            }
            else if (value > 256)
            {
                // For example, 300 is 212 away from 512 and 44 away from 256, so it becomes 256.
                if (Math.Abs(value - 512) > Math.Abs(value - 256))
                {
                    value = 256;
                }
                else
                {
                    value = 512;
                }
            }
            else if (value > 128)
            {
                if (Math.Abs(value - 256) > Math.Abs(value - 128))
                {
                    value = 128;
                }
                else
                {
                    value = 256;
                }
            }
            else if (value > 64)
            {
                if (Math.Abs(value - 128) > Math.Abs(value - 64))
                {
                    value = 64;
                }
                else
                {
                    value = 128;
                }
            }
            else if (value > 32)
            {
                if (Math.Abs(value - 64) > Math.Abs(value - 32))
                {
                    value = 32;
                }
                else
                {
                    value = 64;
                }
            }
            else
            {
                // Every value at or below 32, including 0 and negative numbers, lands on 16 or 32:
                // 10 becomes 16 and 24 becomes 32.
                if (Math.Abs(value - 32) > Math.Abs(value - 16))
                {
                    value = 16;
                }
                else
                {
                    value = 32;
                }
            }
            return value;
        }

        /// <summary> 
        /// 获取指定mimeType的类型 
        /// </summary> 
        /// <param name="mimeType">mimeType</param> 
        /// <returns>指定mimeType的类型</returns> 
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            // A linear scan over the installed GDI+ encoders returns the first exact MIME match.
            // If none matches it returns null, and CompressImage handles that case.
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        private void Tim_Elapsed(object source, System.Timers.ElapsedEventArgs e)
        {
            // The timer is switched off on entry so a slow service call cannot overlap the next
            // tick. It is switched back on at the end unless a result was found.
            tim.Enabled = false;
            
            try
            {
                //请求的Action
                ServiceData _params = new ServiceData();
                // First asks whether the zip is still queued, filtering on the in_FILEPATH set by
                // UploadSuccess. Single quotes in the path are doubled before the path goes into
                // the where text.
                _params.command = "UploadFileQueue/GetUploadFileQueueAllList";

                //post的参数
                _params.Params["authCode"] = UserAuth.AuthCode;
                _params.Params["where"] = " and FILEPATH='" + (in_FILEPATH ?? string.Empty).Replace("'", "''") + "'";
                _params.Params["orderBy"] = "";
                ServiceResult json = ServiceHelper.DoService(AppConfig.ServiceUrl, _params);
                if (json.Status != 200)
                    return;

                var jsonarr = JsonConvert.DeserializeObject<JsonList<UploadFileQueue>>(json.JSON);
                // An empty queue for that path means processing has moved on. The same filter is
                // then run against the result table, newest first by QUEID4.
                if (jsonarr.TotalResults == 0)
                {
                    _params.command = "UploadFileQueResult/GetUploadFileQueResultAllList";
                    _params.Params["orderBy"] = "QUEID4 DESC";
                    json = ServiceHelper.DoService(AppConfig.ServiceUrl, _params, ShowMsg);
                    if (json.Status != 200)
                        return;

                    var jsonarr2 = JsonConvert.DeserializeObject<JsonList<UploadFileQueResult>>(json.JSON);
                    // After the descending sort, the first row holds the newest result. A
                    // non-empty QUERESULT is shown as the error file text, and polling stops.
                    if (jsonarr2.TotalResults > 0)
                    {
                        List<UploadFileQueResult> _list = jsonarr2.ReturnList;
                        ShowMsg("服务器解压完成！");                

                        //返回错文件
                        string errorfile = _list[0].QUERESULT;
                        if(!string.IsNullOrEmpty(errorfile))
                            ShowMsg(errorfile);
                        
                        tim.Stop();
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached when the file is still queued, when no result row exists yet, or when an
            // exception was caught above; polling then resumes.
            tim.Enabled = true;
        }

        //上传文件
        private void UpLoadFile(object obj)
        {
            // obj must give the folder path through ToString.
            string path = obj.ToString();
            ShowMsg("准备开始上传......");
            // The zip is written next to the folder as its name plus .zip, so D:\work\A becomes
            // D:\work\A.zip. The remote file goes under ALL/ and the user name.
            DirectoryInfo folder = new DirectoryInfo(path);

            //压缩包所在位置
            string exportpath = folder.Parent.FullName + "\\" + folder.Name + ".zip";
            //文件大小
            long FILESIZE = 0;

            //上传压缩包名
            string zipname = folder.Name + "_" + FILESIZE + "@" + UserAuth.UserName + ".zip";
            //新增FTP上传目录
            string NowTime = "ALL/" + UserAuth.UserName;
            // A missing folder or a zip error is only logged, and the steps below still run.
            if (Directory.Exists(path))
            {
                ShowMsg("压缩文件夹......");
                try
                {
                    // FILESIZE is read from the zip that was just written and goes into the queue
                    // record.
                    ziphelper.CompressionZip(path, exportpath);
                    FileInfo fileinfo = new FileInfo(exportpath);
                    FILESIZE = fileinfo.Length;
                }
                catch (Exception ex)
                {
                    ShowMsg("压缩过程出错：" + ex.Message);
                }
            }

            ShowMsg("上传压缩包......");

            //添加缓存数据
            UploadFileQueue item = new UploadFileQueue();
            // This queue record is serialized into para. UploadSuccess sends it to the service
            // only after the FTP transfer succeeds.
            item.AUTHCODE = UserAuth.AuthCode;
            item.AUTHOR = UserAuth.UserName;
            item.CREATEDATE = DateTime.Now;
            //文件名
            item.FILENAME = folder.Name;
            item.FILEPATH = NowTime + "/" + zipname;
            item.FILESIZE = FILESIZE;
            item.QUETYPE = 3;

            ServiceData para = new ServiceData();
            // FilePath carries the remote path to UploadSuccess, which stores it in in_FILEPATH
            // for Tim_Elapsed to filter on.
            para.FilePath = NowTime + "/" + zipname;
            para.command = "UploadFileQueue/CreateUploadFileQueueNew";
            para.Params.Add("authCode", UserAuth.AuthCode);
            para.Params.Add("jsonUploadFileQueue", JsonConvert.SerializeObject(item));
            // The static counters are zeroed before the new transfer so that ProcessTimer_Tick
            // does not read the previous file's progress.
            FtpSocket.Filesize = 0;
            FtpSocket.UploadSize = 0;
            // The socket gets the remote folder, the remote file name and the local zip path, and
            // it reports its messages through ShowMsg.
            FtpSocket ftpSocket = new FtpSocket(AppConfig.FtpUser, AppConfig.FtpPwd, NowTime, zipname, exportpath, this.ShowMsg);
            
            //开启进度条
            ProcessTimer.Enabled = true;
            ProcessTimer.Interval = 2;
            // ProcessTimer_Tick takes plain EventArgs, so parameter contravariance lets it serve
            // as the handler for this Elapsed event.
            ProcessTimer.Elapsed += new ElapsedEventHandler(ProcessTimer_Tick);
            ProcessTimer.Start();

            //设置成功后的方法
            ftpSocket.SetSuccessFunction(UploadSuccess, para);

            // Start is given the server list from AppConfig. UploadSuccess, registered just above
            // with para, continues the flow after a successful transfer.
            ftpSocket.Start(AppConfig.FTPServers);

            // The buttons and the uploading flag are restored once Start returns.
            BtnStart.Enabled = true;
            BtnStart.NormalImage = Resources.update_visited;

            BtnStop.Enabled = false;
            BtnStop.NormalImage = Resources.stop_off;
            uploading = false;
        }

        //上传成功后
        private void UploadSuccess(ServiceData Params)
        {
            // On a 200 status, the method logs the message, starts a background deduction for shop
            // users, stores in_FILEPATH and starts tim to poll the processing result.
            try
            {
                //续传登记并自动解压
                ServiceResult json = ServiceHelper.DoService(AppConfig.ServiceUrl, Params, ShowMsg);
                if (json.Status != 200)
                {
                    ShowMsg("服务器接口异常，请稍后再试！");
                }
                else
                {
                    ShowMsg("服务器正在解压......");
                    // ReduceCount runs in a separate task, so starting tim below does not wait for
                    // the business service.
                    Task.Factory.StartNew(() =>
                    {
                        if (GlobalVariable.UserType == UserTypeEnum.Shop)
                            ReduceCount();                        
                    });
                    // in_FILEPATH must be set before tim starts because Tim_Elapsed builds its
                    // where filter from it.
                    in_FILEPATH = Params.FilePath;
                    tim.Start();
                }
            }
            catch (Exception)
            {
                ShowMsg("服务器接口异常，请稍后再试！");
            }
        }


        private void ReduceCount()
        {
            // Asks the business service to deduct Count uses from the department, as "Model" for
            // model uploads and "Chartle" for any other upload type.
            var parameters = new ServiceData { command = "api/services/bcs/assetsCost/reduceAssetsCost" };

            parameters.Params.Add("AssetsType", GlobalVariable.UploadType.Type == UploadTypeEnum.Model ? "Model" : "Chartle");
            parameters.Params.Add("DeptId", GlobalVariable.GlobalTicket.DeptId);
            parameters.Params.Add("Value", GlobalVariable.UploadType.Count);

            var json = ServiceHelper.BusinessService<Tuple<bool, string>>(AppConfig.BusinessServiceUrl, parameters, ShowMsg);
            // The local surplus for the uploaded type drops by Count, so 10 remaining with a Count
            // of 3 shows 7. The new value is logged in red.
            if (GlobalVariable.UploadType.Type == UploadTypeEnum.Model)
            {
                GlobalVariable.UploadType.ModelSurplus -= GlobalVariable.UploadType.Count;
                ShowColorMsg(string.Format("当前用户剩余模型上传次数:{0}", GlobalVariable.UploadType.ModelSurplus), Color.Red);
            }
            else
            {
                GlobalVariable.UploadType.ChartletSurplus -= GlobalVariable.UploadType.Count;

                ShowColorMsg(string.Format("当前用户剩余贴图上传次数:{0}", GlobalVariable.UploadType.ChartletSurplus), Color.Red);
            }

            // lblMX shows the model surplus and lblTT the texture surplus, and both are refreshed
            // whichever type changed.
            lblMX.Text = GlobalVariable.UploadType.ModelSurplus.ToString();
            lblTT.Text = GlobalVariable.UploadType.ChartletSurplus.ToString();
        }

        //设置进度条
        private void SetProgressBar(double value)
        {
            // Receives the 0 to 1 fraction computed in ProcessTimer_Tick, or 0 when the bar is
            // reset.
            ProgressBar1.Value = value;
        }
        #endregion

        #region 获取文件夹
        private void layeredButton2_Click(object sender, EventArgs e)
        {
            // Fills TxtSource, which is the input folder for every mode of BtnExcel_Click.
            FolderBrowserDialog folder = new FolderBrowserDialog
            {
                RootFolder = Environment.SpecialFolder.Desktop,
                Description = "请选择文件夹"
            };
            if (folder.ShowDialog() == DialogResult.OK)
            {
                TxtSource.Text = folder.SelectedPath;
            }
        }

        private void layeredButton3_Click(object sender, EventArgs e)
        {
            // Fills TxtTarget, which only the texture modes of BtnExcel_Click read.
            FolderBrowserDialog folder = new FolderBrowserDialog
            {
                RootFolder = Environment.SpecialFolder.Desktop,
                Description = "请选择文件夹"
            };
            if (folder.ShowDialog() == DialogResult.OK)
            {
                TxtTarget.Text = folder.SelectedPath;
            }
        }
        #endregion

        /// <summary>
        /// Builds a spreadsheet through CteateExcle from the source folder, in a layout chosen by
        /// LblModel.Text. The button is disabled for the whole run, and finally enables it again
        /// even after an early return.
        /// </summary>
        private void BtnExcel_Click(object sender, EventArgs e)
        {
            try
            {
                BtnExcel.Enabled = false;
                string source = TxtSource.Text;
                string target = TxtTarget.Text;
                if (string.IsNullOrEmpty(source))
                {
                    ShowMsgWindow(MsgType.remind, "请先选择路径...");
                    return;
                }

                if (string.IsNullOrEmpty(LblModel.Text))
                {
                    ShowMsgWindow(MsgType.remind, "请选择生成类型...");
                    return;
                }

                List<ExcleModel> excleModel = new List<ExcleModel>();
                List<string> files = new List<string>();
                string tempName;
                // Text that matches no case falls into default and does nothing, with no message
                // shown.
                switch (LblModel.Text)
                {
                    default:
                        break;
                    case "模型":
                    case "成品模型":
                    case "定制模型":
                        // Each direct subfolder becomes one row named after it. A file such as
                        // 1200X600X750.size inside it is split on 'X' to give length 1200, width
                        // 600 and height 750.
                        DirectoryInfo folder = new DirectoryInfo(source);
                        DirectoryInfo[] fileList = folder.GetDirectories();
                        foreach (var filepath in fileList)
                        {
                            ExcleModel item = new ExcleModel();
                            item.Name = filepath.Name;
                            var size = filepath.GetFiles("*.size");
                            if (size.Length != 0)
                            {
                                string groupcode = size[0].Name.Substring(0, size[0].Name.LastIndexOf('.'));
                                var size2 = groupcode.Split('X');
                                item.Length = size2[0];
                                item.Width = size2[1];
                                item.Height = size2[2];
                            }

                            excleModel.Add(item);
                        }

                        // The spreadsheet is written into the source folder itself.
                        if (excleModel.Count == 0)
                        {
                            ShowMsgWindow(MsgType.error, "该目录下无子目录，生成失败!");
                            return;
                        }
                        CteateExcle(excleModel, source, LblModel.Text);
                        ShowMsgWindow(MsgType.confirm, "转换成功。");
                        break;
                    case "贴图":
                    case "成品贴图":
                    case "定制贴图":
                        if (string.IsNullOrEmpty(target))
                        {
                            ShowMsgWindow(MsgType.remind, "请先选择生成路径...");
                            return;
                        }

                        // Output goes into an SVJ folder. If the target's name is not svj in any
                        // case, a SVJ subfolder is created under it and used instead.
                        DirectoryInfo folder1 = new DirectoryInfo(target);
                        if (folder1.Name.ToLower() != "svj")
                        {
                            target += "\\SVJ";
                            Directory.CreateDirectory(target);
                        }
                        // Collects jpg files and then png files from source and all of its nested
                        // folders.
                        string[] filesList = Directory.GetFiles(source, "*.jpg", SearchOption.AllDirectories);
                        string[] filesList2 = Directory.GetFiles(source, "*.png", SearchOption.AllDirectories);

                        files.AddRange(filesList);
                        files.AddRange(filesList2);
                        if (files.Count == 0)
                        {
                            ShowMsgWindow(MsgType.warning, "目标目录没有贴图。");
                            return;
                        }

                        foreach (var filepath in files)
                        {
                            FileInfo file = new FileInfo(filepath);
                            // Names without a dot are skipped. Each image is copied into a folder
                            // named after its base name, so wood.jpg goes to SVJ\wood\wood.jpg,
                            // and the copy is skipped when the source and destination paths are
                            // the same.
                            if (file.Name.IndexOf(".") == -1) continue;
                            tempName = target + "\\" + file.Name.Remove(file.Name.LastIndexOf("."));
                            if (!Directory.Exists(tempName)) Directory.CreateDirectory(tempName);
                            tempName = tempName + "\\" + file.Name;
                            
                            if (filepath == tempName) continue;
                            File.Copy(filepath, tempName, true);

                            ExcleModel item = new ExcleModel();

                            // The size is read from the original file. Height goes into Length and
                            // Width into Width.
                            using (Stream stream = File.OpenRead(filepath))
                            {
                                Image img = Image.FromStream(stream);

                                item.Name = file.Name.IndexOf(".") != -1 ? file.Name.Remove(file.Name.LastIndexOf(".")) : file.Name;
                                item.Width = img.Width.ToString();
                                item.Length = img.Height.ToString();

                                excleModel.Add(item);
                                img.Dispose();//释放资源
                            }
                        }
                        CteateExcle(excleModel, target, LblModel.Text);
                        ShowMsgWindow(MsgType.confirm, "转换成功。");
                        break;
                    case "XML":
                        // XML mode: if the source is not named exactly SVJ (case-sensitive here),
                        // every file directly in it is moved into a new SVJ subfolder, which then
                        // becomes the source.
                        DirectoryInfo folder2 = new DirectoryInfo(source);
                        //单独的文件全部放入SVJ目录
                        if (folder2.Name != "SVJ")
                        {
                            source = folder2.FullName + "\\SVJ";
                            Directory.CreateDirectory(source);

                            FileInfo[] files2 = folder2.GetFiles("*.*");
                            for (int i = 0; i < files2.Length; i++)
                            {
                                files2[i].MoveTo(source + "\\" + files2[i].Name);
                            }
                        }

                        string[] filesList3 = Directory.GetFiles(source, "*.jpg", SearchOption.AllDirectories);
                        string[] filesList4 = Directory.GetFiles(source, "*.png", SearchOption.AllDirectories);
                        files.AddRange(filesList3.ToList());
                        files.AddRange(filesList4.ToList());

                        // Each image becomes a row. Xml is filled in when a .xml or .XML file with
                        // the same base name sits directly in source, so tile.png pairs with
                        // tile.xml; images in nested folders are still checked against source.
                        foreach (var filepath in files)
                        {
                            FileInfo file = new FileInfo(filepath);
                            ExcleModel item = new ExcleModel() { Name = file.Name.Remove(file.Name.LastIndexOf(".")) };
                            if (File.Exists(source + "\\" + file.Name.Remove(file.Name.LastIndexOf(".")) + ".xml") ||
                                File.Exists(source + "\\" + file.Name.Remove(file.Name.LastIndexOf(".")) + ".XML"))
                            {
                                item.Xml = file.Name.Remove(file.Name.LastIndexOf(".")) + ".xml";
                            }
                            excleModel.Add(item);
                        }

                        CteateExcle(excleModel, source, LblModel.Text);
                        ShowMsgWindow(MsgType.confirm, "转换成功。");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is shown as an error popup containing its
                // message.
                ShowMsgWindow(MsgType.error, "错误:" + ex.Message);
            }
            finally
            {
                BtnExcel.Enabled = true;
            }
        }
    }
}
