// Stand-in for AutoCAD with its cadout add-in: the other side of CadForm (evvaRen/src/CadForm.cs),
// talking through the shared memory "LV_CAD" (Comm.CADFileTran) and window messages.
// At start it writes its window handle as hCADWnd and posts WM_TurnToDoc code 1 to hWnd; on
// WM_TurnToCAD it saves ft.Content as a drawing file (code 0); on WM_GetToCADSize it writes ft.DwgSize
// from its settings, having no DWG reader (code 3); on WM_QuitToCAD it exits (code 2).
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using Comm;

namespace Cad
{
    public class CadWindow : Form
    {
        /// <summary>
        /// LV_CAD 的大小，与 CadForm 相同
        /// </summary>
        private const int mk = 524288;
        private ShareMemory sm = new ShareMemory();
        private TextBox ListMsg = new TextBox();
        private string m_sOutDir = Path.Combine(Application.StartupPath, ConfigurationManager.AppSettings["OutputFolder"]);

        public CadWindow()
        {
            Text = "AutoCAD (stand-in)";
            Width = 560;
            Height = 320;
            ListMsg.Multiline = true;
            ListMsg.ReadOnly = true;
            ListMsg.ScrollBars = ScrollBars.Vertical;
            ListMsg.Dock = DockStyle.Fill;
            Controls.Add(ListMsg);
        }

        [STAThread]
        public static void Main()
        {
            Application.Run(new CadWindow());
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (sm.Init("LV_CAD", mk) != 0)
            {
                ShowMsg("LV_CAD cannot be opened");
                return;
            }
            // Started before the program, the block is new and empty.
            CADFileTran ft = sm.m_bAlreadyExist ? ReadTran() : new CADFileTran();
            ft.hCADWnd = Handle.ToInt32();
            WriteTran(ft);
            ShowMsg("started, window " + ft.hCADWnd + ", drawings go to " + m_sOutDir);
            Report(ft, 1);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case genfunc.WM_TurnToCAD:
                    {
                        CADFileTran ft = ReadTran();
                        Directory.CreateDirectory(m_sOutDir);
                        string file = Path.Combine(m_sOutDir, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".xml");
                        File.WriteAllText(file, ft.Content);
                        ShowMsg("drawing saved: " + file);
                        Report(ft, 0);
                    }
                    break;
                case genfunc.WM_GetToCADSize:
                    {
                        // FileName is "frame.dwg|template.dwg" with full paths; each size comes from the
                        // setting named after the drawing.
                        CADFileTran ft = ReadTran();
                        string[] files = ft.FileName.Split('|');
                        for (int i = 0; i < files.Length; i++)
                        {
                            string name = files[i].Substring(files[i].LastIndexOfAny(new[] { '\\', '/' }) + 1);
                            files[i] = ConfigurationManager.AppSettings[Path.GetFileNameWithoutExtension(name)];
                        }
                        ft.DwgSize = string.Join("|", files);
                        WriteTran(ft);
                        ShowMsg("sizes of " + ft.FileName + ": " + ft.DwgSize);
                        Report(ft, 3);
                    }
                    break;
                case genfunc.WM_QuitToCAD:
                    Close();
                    break;
            }
            base.WndProc(ref m);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The program sees from hCADWnd 0 that CAD is no longer running.
            CADFileTran ft = ReadTran();
            ft.hCADWnd = 0;
            WriteTran(ft);
            Report(ft, 2);
            sm.Close();
            base.OnFormClosed(e);
        }

        private CADFileTran ReadTran()
        {
            byte[] bts = new byte[mk];
            sm.Read(ref bts);
            return genfunc.BytesToObjectWithLength<CADFileTran>(bts);
        }

        private void WriteTran(CADFileTran ft)
        {
            sm.Write(genfunc.ObjectToBytesWithLength<CADFileTran>(ft));
        }

        /// <summary>
        /// WM_TurnToDoc to the program's window, wParam = code
        /// </summary>
        private void Report(CADFileTran ft, int code)
        {
            if (ft.hWnd == 0)
            {
                ShowMsg("no program window in LV_CAD for code " + code);
                return;
            }
            WinAPI.PostMessage(ft.hWnd, genfunc.WM_TurnToDoc, code, 0);
            ShowMsg("code " + code + " posted to window " + ft.hWnd);
        }

        private void ShowMsg(string msg)
        {
            ListMsg.AppendText(DateTime.Now.ToString("HH:mm:ss ") + msg + "\r\n");
        }
    }
}
