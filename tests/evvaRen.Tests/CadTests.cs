using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _evvaRen;
using LayeredSkin.Controls;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>A CAD job end to end: server queue, CadForm, the parser, shared memory and window messages, the CAD stand-in.</summary>
    public class CadTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();

        public void Dispose()
        {
            server.Dispose();
        }

        private void Queue(string user, string file)
        {
            ProcessStartInfo psi = new ProcessStartInfo("/usr/bin/python3", "\"" + Path.Combine(TestSupport.Root, "stubs", "server", "server.py")
                + "\" --data \"" + server.DataDir + "\" queue add --user " + user + " \"" + file + "\"");
            psi.UseShellExecute = false;
            Process.Start(psi).WaitForExit();
        }

        [Fact]
        public void QueuedWardrobeJobIsDrawnByTheCadStandIn()
        {
            string cadDir = Path.Combine(TestSupport.Root, "stubs", "cad", "bin", "Debug", "net48");
            string drawings = Path.Combine(cadDir, "drawings");
            Directory.CreateDirectory(drawings);
            HashSet<string> before = new HashSet<string>(Directory.GetFiles(drawings));
            string job = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "wardrobe.xml");
            AppConfig.ServiceUrl = server.Url("service.axd");
            string saved = null, log = null;
            Process cad = null;
            try
            {
                TestSupport.Sta(() =>
                {
                    LoginForm login = new LoginForm();
                    login.Show();
                    TestSupport.Field<TextBox>(login, "TxtUser").Text = "shop";
                    TestSupport.Field<TextBox>(login, "TxtPwd").Text = "shop123";
                    ProgramTests.Click(TestSupport.Field<Control>(login, "BtnLogin"));
                    ProgramTests.Click(TestSupport.Field<Control>(Application.OpenForms.OfType<MainForm>().Single(), "BtnCad"));
                    CadForm form = Application.OpenForms.OfType<CadForm>().Single();
                    ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(cadDir, "Cad.exe") + "\"");
                    psi.UseShellExecute = false;
                    psi.WorkingDirectory = cadDir;
                    cad = Process.Start(psi);
                    Queue("shop", job);
                    // The window's messages (CAD's WM_MY_MSG codes) are handled while waiting for the drawing.
                    for (DateTime end = DateTime.Now.AddSeconds(60); saved == null && DateTime.Now < end; System.Threading.Thread.Sleep(50))
                    {
                        Application.DoEvents();
                        saved = Directory.GetFiles(drawings).FirstOrDefault(f => !before.Contains(f));
                    }
                    log = TestSupport.Field<LayeredTextBox>(form, "ListMsg").Text;
                    ProgramTests.CloseAll();
                });
            }
            finally
            {
                if (cad != null && !cad.HasExited)
                    cad.Kill();
            }
            Assert.Contains("AutoCAD已启动。", log);
            Assert.Contains("接受任务：", log);
            Assert.NotNull(saved);
            System.Threading.Thread.Sleep(500);
            string expected = new Wardrobe2V2.ParseW2V2().ParseToCAD(File.ReadAllText(job), AppConfig.ServiceUrl, UserAuth.AuthCode, "7298,5139|988,4901");
            Assert.StartsWith("<CADOutput>", expected);
            Assert.Equal(expected, File.ReadAllText(saved));
        }
    }
}
