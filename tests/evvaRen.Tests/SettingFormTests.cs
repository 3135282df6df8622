using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using _evvaRen;
using _evvaRen.Models;
using ICSharpCode.SharpZipLib.Zip;
using LayeredSkin.Controls;
using LayeredSkin.DirectUI;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>
    /// The settings window (SettingForm), driven through its controls on an STA thread under Xvfb:
    /// clicks and keys go through the LayeredSkin stand-in's mouse/keyboard routing, and a timer
    /// answers the modal dialogs (file dialog, colour picker, message windows) as a user would.
    /// </summary>
    public class SettingFormTests : IDisposable
    {
        private static readonly string Dir = Path.GetDirectoryName(typeof(Comm.genfunc).Assembly.Location);

        /// <summary>What the dialog timer answers, and the messages it saw</summary>
        private string filePath;
        private Color pickColor;
        private string messages = "";
        private System.Windows.Forms.Timer answer;

        /// <summary>path.config beside the assemblies, put back after each test</summary>
        private readonly string config = File.ReadAllText(Path.Combine(Dir, "path.config"));
        private readonly System.Collections.Generic.List<string> folders = new System.Collections.Generic.List<string>();

        public void Dispose()
        {
            File.WriteAllText(Path.Combine(Dir, "path.config"), config);
            File.Delete(Path.Combine(Application.StartupPath, "Setting.bin"));
            foreach (string d in folders)
                Directory.Delete(d, true);
        }

        [Fact]
        public void SettingsWrittenOnClosingAreReadBackByANewWindow()
        {
            string work = TestSupport.NewFolder(folders);
            string acad = Path.Combine(work, "acad.exe");
            File.WriteAllText(acad, "");
            OnSta(() =>
            {
                AppConfig.Set = new AppSetting();
                SettingForm form = Open();
                // Three pages from the left navigation
                LayeredListBox nav = TestSupport.Field<LayeredListBox>(form, "layeredListBox1");
                Assert.Equal(new[] { true, false, false }, Pages(form));
                Click(nav, Center(nav, nav.Items[2]));
                Assert.Equal(new[] { false, true, false }, Pages(form));
                Click(nav, Center(nav, nav.Items[3]));
                Assert.Equal(new[] { false, false, true }, Pages(form));
                Click(nav, Center(nav, nav.Items[1]));

                // 基本设置: CAD exe through the file dialog, auto-update off
                filePath = acad;
                Click(TestSupport.Field<Control>(form, "layeredButton2"), new Point(10, 10));
                Click(TestSupport.Field<LayeredBaseControl>(form, "layeredBaseControl2"), new Point(10, 10));
                // CAD工具设置: a font size typed, the colour picked, the remark position chosen
                LayeredListBox cad = TestSupport.Field<LayeredListBox>(form, "lbCADSet");
                DuiTextBox size = TestSupport.Field<DuiTextBox>(form, "NoFontSize");
                Type(cad, size, "\b\b\b\b45");
                pickColor = Color.FromArgb(12, 34, 56);
                Click(cad, Center(cad, TestSupport.Field<DuiButton>(form, "btnNoFontColor")));
                DuiComboBox remark = TestSupport.Field<DuiComboBox>(form, "RemarkPos");
                Click(cad, Center(cad, remark));
                Click(remark.InnerListBox, Center(remark.InnerListBox, remark.Items[3]));
                Assert.Equal("右下", remark.Text);
                form.Close();
                Assert.Equal("", messages);

                // Setting.bin as the program reads it at start, path.config as the window reads it
                AppConfig.Set = null;
                typeof(SettingForm).Assembly.GetType("_evvaRen.Program").GetMethod("LoadSetting").Invoke(null, null);
                form = Open();
                Assert.Equal(acad, TestSupport.Field<DuiTextBox>(form, "TxtSource").Text);
                Assert.False(TestSupport.Field<DuiCheckBox>(form, "Check").Checked);
                Assert.Equal("45", TestSupport.Field<DuiTextBox>(form, "NoFontSize").Text);
                Assert.Equal("12,34,56", TestSupport.Field<string>(form, "NoFontColor"));
                Assert.Equal(Color.FromArgb(12, 34, 56), TestSupport.Field<DuiButton>(form, "btnNoFontColor").BackColor);
                Assert.Equal(3, TestSupport.Field<DuiComboBox>(form, "RemarkPos").SelectedIndex);
                Assert.Equal("右下", TestSupport.Field<DuiComboBox>(form, "RemarkPos").Text);
                form.Close();
            });
        }

        [Fact]
        public void NonDigitKeyInNumberBoxIsRefused()
        {
            OnSta(() =>
            {
                SettingForm form = Open();
                LayeredListBox cad = TestSupport.Field<LayeredListBox>(form, "lbCADSet");
                DuiTextBox box = TestSupport.Field<DuiTextBox>(form, "DashedScale");
                Type(cad, box, "\b\b\b\b12");
                Assert.Equal("12", box.Text);
                Assert.Equal("", messages);
                Type(cad, box, "x");
                TestSupport.Pump(() => messages != "", 20);
                Assert.Equal("输入内容必须为数字;", messages);
                // the box is cleared and the refused key is not typed into it
                Assert.Equal("", box.Text);
                // Empty box: nothing to clear, no message
                messages = "";
                Type(cad, box, "y");
                Assert.Equal("", messages);
                Assert.Equal("", box.Text);
                // a number again, so that closing can save
                Type(cad, box, "\b7");
                form.Close();
            });
        }

        [Fact]
        public void PluginDownloads()
        {
            string cadDir = TestSupport.NewFolder(folders);
            File.WriteAllText(Path.Combine(cadDir, "acad.exe"), "");
            File.WriteAllText(Path.Combine(cadDir, "acad.lsp"), "(princ)\r\n");
            string src = TestSupport.NewFolder(folders);
            File.WriteAllText(Path.Combine(src, "RegionConvert.dll"), "dll");
            Directory.CreateDirectory(Path.Combine(src, "fas"));
            File.WriteAllText(Path.Combine(src, "fas", "20170728my.fas"), "fas");
            string zip = Path.Combine(TestSupport.NewFolder(folders), "pave.zip");
            new FastZip().CreateZip(zip, src, true, null);
            string url;
            byte[] archive = File.ReadAllBytes(zip);
            HttpListener http = TestSupport.Serve(r => archive, out url);
            try
            {
                OnSta(() =>
                {
                    SettingForm form = Open();
                    LayeredListBox nav = TestSupport.Field<LayeredListBox>(form, "layeredListBox1");
                    Click(nav, Center(nav, nav.Items[3]));
                    LayeredListBox plug = TestSupport.Field<LayeredListBox>(form, "lbPlug");
                    // 更新插件 runs both download items: the registry has no 3ds Max under Mono; AutoCAD 2014's
                    // folder is chosen through acad.exe, then download, unzip, acad.lsp
                    AppConfig.PavePlug_Path = url + "plugins/pave.zip";
                    filePath = Path.Combine(cadDir, "acad.exe");
                    Click(plug, Center(plug, plug.Items[4]));
                    TestSupport.Pump(() => messages.Contains("安装成功.;") && plug.Items[1].Visible && plug.Items[6].Visible && !MainForm.DownLoading, 20);
                    Assert.Contains("检测到[3dMax]程序尚未安装,请先安装后再下载.;", messages);
                    form.Close();
                });
            }
            finally
            {
                http.Stop();
            }
            Assert.Equal("dll", File.ReadAllText(Path.Combine(cadDir, "RegionConvert.dll")));
            Assert.Equal("fas", File.ReadAllText(Path.Combine(cadDir, "fas", "20170728my.fas")));
            Assert.False(File.Exists(Path.Combine(cadDir, "paveplugs.zip")));
            Assert.Equal("(princ)\r\n(defun S::STARTUP();\r\n(command \"_netload\" \"RegionConvert.dll\")\r\n)\r\n(load \"20170728my.fas\")\r\n(load \"20171012ipp.fas\")\r\n",
                File.ReadAllText(Path.Combine(cadDir, "acad.lsp")));
        }

        /// <summary>
        /// Runs body on an STA thread, then disposes the forms it left (closed dialogs stay in
        /// OpenForms hidden, and a form of an ended thread would take MsgWindow's calls)
        /// </summary>
        private void OnSta(Action body)
        {
            TestSupport.Sta(() =>
            {
                try
                {
                    body();
                }
                finally
                {
                    if (answer != null)
                        answer.Dispose();
                    foreach (Form f in new System.Collections.Generic.List<Form>(System.Linq.Enumerable.OfType<Form>(Application.OpenForms)))
                    {
                        if (!f.InvokeRequired)
                            f.Dispose();
                    }
                }
            });
        }

        /// <summary>Shows a new settings window; a timer answers the dialogs it opens</summary>
        private SettingForm Open()
        {
            UserAuth.UserName = "tester";
            SettingForm form = new SettingForm();
            form.Show();
            if (answer == null)
            {
                answer = new System.Windows.Forms.Timer { Interval = 50 };
                answer.Tick += Answer;
                answer.Start();
            }
            Application.DoEvents();
            return form;
        }

        private void Answer(object sender, EventArgs e)
        {
            // a message over the file dialog is answered first, as the dialog waits for it
            foreach (Form f in System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.OfType<Form>(Application.OpenForms), f => !(f is MsgWindow)))
            {
                if (!f.Visible || f.InvokeRequired)
                    continue;
                if (f is MsgWindow)
                {
                    messages += TestSupport.Field<Control>(f, "LblMsg").Text + ";";
                    f.Close();
                    return;
                }
                if (f.GetType().Name == "DialogForm")
                {
                    object owner = TestSupport.Field<object>(f, "owner");
                    if (owner is ColorDialog)
                    {
                        // Mono's colour dialog (FrmColorSelector): set the colour and press OK
                        ((ColorDialog)owner).Color = pickColor;
                        TestSupport.Field<Button>(owner, "okButton").PerformClick();
                        return;
                    }
                    // Mono's file dialog: type the file name and press Open
                    TestSupport.Field<ComboBox>(owner, "fileNameComboBox").Text = filePath;
                    TestSupport.Field<Button>(owner, "openSaveButton").PerformClick();
                    return;
                }
            }
        }

        private static bool[] Pages(SettingForm form)
        {
            return new[] { TestSupport.Field<Control>(form, "lbSet").Visible, TestSupport.Field<Control>(form, "lbCADSet").Visible, TestSupport.Field<Control>(form, "lbPlug").Visible };
        }

        /// <summary>A left click at p, as the mouse sends it to the control</summary>
        private static void Click(Control host, Point p)
        {
            ProgramTests.ClickAt(host, p.X, p.Y);
            TestSupport.Raise(host, "OnClick", EventArgs.Empty);
            Application.DoEvents();
        }

        /// <summary>Clicks the text box, then types keys into it</summary>
        private static void Type(LayeredListBox host, DuiTextBox box, string keys)
        {
            Click(host, Center(host, box));
            foreach (char c in keys)
                TestSupport.Raise(host, "OnKeyPress", new KeyPressEventArgs(c));
            Application.DoEvents();
        }

        /// <summary>Centre of an item of the list, or of an element inside an item, as the list lays them out</summary>
        private static Point Center(LayeredListBox list, DuiBaseControl target)
        {
            int y = -list.ListTop;
            foreach (DuiBaseControl item in list.Items)
            {
                if (!item.Visible)
                    continue;
                y += item.Margin.Top;
                int x = item.Left + item.Margin.Left;
                if (item == target)
                    return new Point(x + item.Width / 2, y + item.Height / 2);
                foreach (DuiBaseControl c in item.Controls)
                {
                    if (c == target)
                        return new Point(x + c.Left + c.Width / 2, y + c.Top + c.Height / 2);
                }
                y += item.Height + item.Margin.Bottom;
            }
            throw new ArgumentException("not in the list", "target");
        }

    }
}
