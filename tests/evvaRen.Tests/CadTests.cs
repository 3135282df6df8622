using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using _evvaRen;
using LayeredSkin.Controls;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>A CAD job end to end: server queue, CadForm, the parser, shared memory and window messages, the CAD stand-in.</summary>
    public class CadTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own server, and Dispose
        /// stops it afterwards.
        /// </summary>
        private readonly StandInServer server = new StandInServer();

        public void Dispose()
        {
            server.Dispose();
        }

        private void Queue(string user, string file)
        {
            // The script adds the job to this server's data directory. WaitForExit makes calls in
            // a row reach the queue in the order they are made.
            ProcessStartInfo psi = new ProcessStartInfo("/usr/bin/python3", "\"" + Path.Combine(TestSupport.Root, "stubs", "server", "server.py")
                + "\" --data \"" + server.DataDir + "\" queue add --user " + user + " \"" + file + "\"");
            psi.UseShellExecute = false;
            Process.Start(psi).WaitForExit();
        }

        /// <summary>Logs in as shop, opens the CAD window, starts the CAD stand-in and queues the jobs in order;
        /// gives the drawings the stand-in saved, oldest first, once there is one a job.</summary>
        private List<string> RunJobs(out string log, params string[] jobs)
        {
            string cadDir = Path.Combine(TestSupport.Root, "stubs", "cad", "bin", "Debug", "net48");
            string drawings = Path.Combine(cadDir, "drawings");
            Directory.CreateDirectory(drawings);
            // Files already in the folder from earlier runs are remembered here so that only
            // drawings from this run are counted.
            HashSet<string> before = new HashSet<string>(Directory.GetFiles(drawings));
            string url = AppConfig.ServiceUrl;
            AppConfig.ServiceUrl = server.Url("service.axd");
            List<string> saved = new List<string>();
            string text = null;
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
                    // Single throws unless the login opened exactly one MainForm, which fails the
                    // test at that point.
                    ProgramTests.Click(TestSupport.Field<Control>(Application.OpenForms.OfType<MainForm>().Single(), "BtnCad"));
                    CadForm form = Application.OpenForms.OfType<CadForm>().Single();
                    ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(cadDir, "Cad.exe") + "\"");
                    psi.UseShellExecute = false;
                    psi.WorkingDirectory = cadDir;
                    cad = Process.Start(psi);
                    foreach (string job in jobs)
                        Queue("shop", job);
                    // The window's messages (CAD's WM_MY_MSG codes) are handled while waiting for the drawings.
                    for (DateTime end = DateTime.Now.AddSeconds(60); saved.Count < jobs.Length && DateTime.Now < end; System.Threading.Thread.Sleep(50))
                    {
                        Application.DoEvents();
                        saved = Directory.GetFiles(drawings).Where(f => !before.Contains(f)).OrderBy(f => f).ToList();
                    }
                    // The log is taken before CloseAll shuts the windows.
                    text = TestSupport.Field<LayeredTextBox>(form, "ListMsg").Text;
                    TestSupport.CloseAll();
                });
            }
            finally
            {
                AppConfig.ServiceUrl = url;
                if (cad != null && !cad.HasExited)
                    cad.Kill();
            }
            log = text;
            System.Threading.Thread.Sleep(500);
            return saved;
        }

        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        [Fact]
        public void QueuedWardrobeJobIsDrawnByTheCadStandIn()
        {
            string log;
            List<string> saved = RunJobs(out log, Data("wardrobe.xml"));
            Assert.Contains("AutoCAD已启动。", log);
            Assert.Contains("接受任务：", log);
            Assert.Single(saved);
            string expected = new Wardrobe2V2.ParseW2V2().ParseToCAD(File.ReadAllText(Data("wardrobe.xml")), server.Url("service.axd"), UserAuth.AuthCode, "7298,5139|988,4901");
            Assert.StartsWith("<CADOutput>", expected);
            Assert.Equal(expected, File.ReadAllText(saved[0]));
        }

        [Fact]
        public void CabinetCadInfoJobAfterALayoutJobIsDrawnInTheMeasuredSize()
        {
            string log;
            // A layout job runs between two cabinet-info jobs. Only the first and third drawings
            // are checked, so the test shows the middle job does not change the sizes the later
            // cabinet job is drawn in.
            List<string> saved = RunJobs(out log, Data("cabinetcadinfo.xml"), Data("systemcabinet.xml"), Data("cabinetcadinfo.xml"));
            Assert.Equal(3, saved.Count);
            // The CAD stand-in measures the templates as its config says (cframe, ctemplate).
            string measured = new Cabinet1.ParseC1().ParseToCAD(File.ReadAllText(Data("cabinetcadinfo.xml")), "8310,5700|8310,716");
            Assert.Equal(measured, File.ReadAllText(saved[0]));
            Assert.Equal(measured, File.ReadAllText(saved[2]));
        }

        [Fact]
        public void PollingDropsAJobWithNoContentAndStopsWhenTheWindowCloses()
        {
            // The service offers job 7 with no content; the window is told CAD has started (WM_MY_MSG 1).
            List<string> commands = new List<string>();
            string url;
            HttpListener http = TestSupport.Serve(request =>
            {
                // Only the text before the first '&' of the form body is kept as the command name.
                string command = new StreamReader(request.InputStream).ReadToEnd().Split('&')[0];
                lock (commands) commands.Add(command);
                // GetNextQueueForCADByUID answers job "7", GetQueues returns that job with null
                // Content, and any other command gets "true". The JSON is escaped into the
                // envelope's string field, so "7" is sent as \"7\".
                string json = command.EndsWith("GetNextQueueForCADByUID") ? "\"7\"" : command.EndsWith("GetQueues") ? "{\"QueueId\":\"7\",\"Content\":null}" : "true";
                return System.Text.Encoding.UTF8.GetBytes("{\"Status\":200,\"JSON\":\"" + json.Replace("\"", "\\\"") + "\"}");
            }, out url);
            // The four statics are saved in this order and restored by index in finally.
            string[] saved = { AppConfig.ServiceUrl, UserAuth.UserId, UserAuth.UserName, UserAuth.AuthCode };
            try
            {
                AppConfig.ServiceUrl = url + "service.axd";
                UserAuth.UserId = "10002";
                UserAuth.UserName = "shop";
                UserAuth.AuthCode = "code";
                int count = 0;
                TestSupport.Sta(() =>
                {
                    CadForm form = new CadForm();
                    form.Show();
                    // Message 1173 with wParam 1 goes straight to WndProc as the "CAD started"
                    // notice named above, so no CAD process is needed.
                    TestSupport.Raise(form, "WndProc", Message.Create(form.Handle, 1173, (IntPtr)1, IntPtr.Zero));
                    TestSupport.Pump(() => { lock (commands) return commands.Any(c => c.EndsWith("GetQueues")); }, 15);
                    form.Close();
                    // The count is taken right after the close. After the 6-second wait it must be
                    // unchanged, which shows polling stopped. No UpdateStatus call shows the empty
                    // job was dropped without a status change.
                    lock (commands) count = commands.Count;
                });
                System.Threading.Thread.Sleep(6000);
                lock (commands)
                {
                    Assert.DoesNotContain(commands, c => c.EndsWith("UpdateStatus"));
                    Assert.Equal(count, commands.Count);
                }
            }
            finally
            {
                http.Stop();
                AppConfig.ServiceUrl = saved[0];
                UserAuth.UserId = saved[1];
                UserAuth.UserName = saved[2];
                UserAuth.AuthCode = saved[3];
            }
        }
    }
}
