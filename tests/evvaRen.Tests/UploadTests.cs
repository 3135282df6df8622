using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using _evvaRen;
using _evvaRen.Class;
using _evvaRen.Models;
using LayeredSkin.Controls;
using LayeredSkin.DirectUI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>
    /// The upload window (UploadWindow) and its helpers: the Excel and file checks, the quota rule,
    /// the zip, the FTP upload to the server stand-in, a whole upload, and the Excel generator.
    /// Sample model folder: data/upload/model (SVJ\chair, 3AR\chair and a shop sheet).
    /// </summary>
    public class UploadTests : IDisposable
    {
        /// <summary>
        /// The sample data is copied beside the test binaries and read from there.
        /// </summary>
        private static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "upload");

        /// <summary>
        /// Folders from NewFolder; Dispose deletes them recursively after each test.
        /// </summary>
        private readonly List<string> folders = new List<string>();
        private readonly string serviceUrl = AppConfig.ServiceUrl;
        private readonly string businessUrl = AppConfig.BusinessServiceUrl;
        private readonly List<string> ftpServers = AppConfig.FTPServers;

        /// <summary>
        /// xUnit creates one instance per test and calls this after each, so every test starts from
        /// the saved settings.
        /// </summary>
        public void Dispose()
        {
            AppConfig.ServiceUrl = serviceUrl;
            AppConfig.BusinessServiceUrl = businessUrl;
            AppConfig.FTPServers = ftpServers;
            foreach (string dir in folders)
                Directory.Delete(dir, true);
        }

        [Fact]
        public void InspectExcelRefusesAMissingColumnOrModelFileAndPassesAGoodFolder()
        {
            // The Excel check reads these static settings, so they are set before every call.
            GlobalVariable.UserType = UserTypeEnum.Shop;
            GlobalVariable.UploadType.Type = UploadTypeEnum.Model;
            string root = CopyModel();
            string sheet = Path.Combine(root, "模型上传表格.xls");

            Assert.Empty(InspectHelper.InspectExcel(sheet, root));
            // the hint row (必填项) and one model: the upload counts rows - 1
            Assert.Equal(2, InspectHelper.ExcelDt.Rows.Count);

            Assert.Equal(new[] { "excel表格缺少必须的列【放置规则】，请检查表格。" },
                InspectHelper.InspectExcel(Path.Combine(Data, "missing.xls"), root));

            // With the model file gone, the same sheet must yield exactly one error naming the
            // folder.
            File.Delete(Path.Combine(root, "3AR", "chair", "chair.3AR"));
            string error = Assert.Single(InspectHelper.InspectExcel(sheet, root));
            Assert.StartsWith("目录[", error);
            Assert.EndsWith("下不存在.3AR格式文件,请检查后再上传。", error);
        }

        [Fact]
        public void QuotaCheckPassesAtTheEdgeAndFailsOneOver()
        {
            // The edge: a Count of 5 against 5 remaining passes, and 6 against 5 fails.
            UploadModel quota = new UploadModel { Type = UploadTypeEnum.Model, ModelSurplus = 5, ChartletSurplus = 0, Count = 5 };
            Assert.True(quota.Check());
            quota.Count = 6;
            Assert.False(quota.Check());
            // textures are counted against the texture quota
            quota.Type = UploadTypeEnum.Map;
            // Count stays 6, and the model quota of 5 no longer matters: 6 textures against 6
            // remaining passes.
            quota.ChartletSurplus = 6;
            Assert.True(quota.Check());
        }

        [Fact]
        public void CheckFileRefusesAnExtensionOutsideTheWhitelist()
        {
            string root = CopyModel();
            string exe = Path.Combine(root, "SVJ", "chair", "run.exe");
            File.WriteAllText(exe, "");
            TestSupport.Sta(() =>
            {
                using (UploadWindow window = new UploadWindow())
                {
                    // CheckFile is private and is reached by reflection. It takes the root folder
                    // and returns the list of errors.
                    MethodInfo check = typeof(UploadWindow).GetMethod("CheckFile", BindingFlags.Instance | BindingFlags.NonPublic);
                    string error = Assert.Single((List<string>)check.Invoke(window, new object[] { root }));
                    Assert.StartsWith("存在不安全文件：", error);
                    Assert.EndsWith("run.exe", error);
                    // Removing the file must clear the only error, so the rest of the sample
                    // passes.
                    File.Delete(exe);
                    Assert.Empty((List<string>)check.Invoke(window, new object[] { root }));
                }
            });
        }

        [Fact]
        public void FtpSocketLogsARefusedLoginAndCallsNoSuccess()
        {
            using (StandInServer server = new StandInServer())
            {
                string local = Path.Combine(TestSupport.NewFolder(folders), "chair.zip");
                // The content does not matter: the login fails before any data is sent.
                File.WriteAllBytes(local, new byte[1000]);
                List<string> log = new List<string>();
                ServiceData called = null;
                FtpSocket ftp = new FtpSocket("upload", "wrong", "ALL/shop", "chair_0@shop.zip", local, log.Add);
                ftp.SetSuccessFunction(d => called = d, new ServiceData());
                ftp.Start(new List<string> { "127.0.0.1:" + server.FtpPort });
                Assert.Null(called);
                Assert.Contains(log, l => l.Contains("530"));
                // The last log line is the user-facing failure text, written after the server's
                // replies.
                Assert.Equal("文件上传失败，请稍后再试！", log.Last());
            }
        }

        [Fact]
        public void ShopUploadIsCheckedZippedSentUnpackedAndCounted()
        {
            using (StandInServer server = new StandInServer())
            {
                string root = CopyModel();
                string name = Path.GetFileName(root);
                AppConfig.ServiceUrl = server.Url("service.axd");
                AppConfig.BusinessServiceUrl = server.Url("");
                AppConfig.FTPServers = new List<string> { "127.0.0.1:" + server.FtpPort };
                // The window reads the quota when it opens, so the ticket must exist before it is
                // shown.
                Login("shop", "shop123");
                TestSupport.Sta(() =>
                {
                    UploadWindow window = new UploadWindow();
                    try
                    {
                        window.Show();
                        // The quota arrives asynchronously; pump messages until it shows, within
                        // the given limit.
                        TestSupport.Pump(() => Field<DuiLabel>(window, "lblMX").Text == "10", 10);
                        Field<DuiTextBox>(window, "TxtPath").Text = root;
                        TestSupport.Raise(Field<LayeredButton>(window, "BtnStart"), "OnClick", EventArgs.Empty);
                        // The server's unpack message is the last step, so waiting for it covers
                        // the check, the zip and the send.
                        TestSupport.Pump(() => Messages(window).Any(m => m.EndsWith("服务器解压完成！")), 40);
                        Assert.Contains(Messages(window), m => m == "当前用户剩余模型上传次数:9");
                        Assert.Equal("9", Field<DuiLabel>(window, "lblMX").Text);
                        Assert.True(Field<LayeredButton>(window, "BtnStart").Enabled);
                    }
                    finally
                    {
                        TestSupport.CloseAll();
                    }
                });
                // The unpack folder is the copied folder's name plus "_0@shop", under ALL/shop,
                // like the remote name in the FTP test.
                string unpacked = Path.Combine(server.DataDir, "state", "unpack", "ALL", "shop", name + "_0@shop");
                Assert.True(File.Exists(Path.Combine(unpacked, "SVJ", "chair", "chair.3vj")));
                Assert.True(File.Exists(Path.Combine(unpacked, "3AR", "chair", "chair.3AR")));
                // the server's count went down by the one row uploaded
                ServiceData query = new ServiceData { command = "api/services/bcs/assetscost/getAssetsCost" };
                query.Params.Add("DeptId", "2001");
                Assert.Equal(9, ServiceHelper.BusinessService<Assets>(AppConfig.BusinessServiceUrl, query, null).result.ModelSurplus);
            }
        }

        [Fact]
        public void ExcelGeneratorWritesASheetForAModelFolder()
        {
            string source = TestSupport.NewFolder(folders);
            Directory.CreateDirectory(Path.Combine(source, "sofa"));
            File.WriteAllText(Path.Combine(source, "sofa", "2000X900X800.size"), "");
            Directory.CreateDirectory(Path.Combine(source, "desk"));
            File.WriteAllText(Path.Combine(source, "desk", "1200X600X750.size"), "");
            GlobalVariable.UserType = UserTypeEnum.Shop;
            // the templates ship beside the program and are opened from the working folder
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            TestSupport.Sta(() =>
            {
                UploadWindow window = new UploadWindow();
                try
                {
                    window.Show();
                    Application.DoEvents();
                    // Index 0 picks the model sheet, which the label must confirm.
                    Field<DuiComboBox>(window, "ComboModel").SelectedIndex = 0;
                    Assert.Equal("模型", Field<DuiLabel>(window, "LblModel").Text);
                    Field<DuiTextBox>(window, "TxtSource").Text = source;
                    TestSupport.Raise(Field<LayeredButton>(window, "BtnExcel"), "OnClick", EventArgs.Empty);
                    Assert.Contains(Messages(window), m => m.EndsWith("转换成功。"));
                }
                finally
                {
                    TestSupport.CloseAll();
                }
            });
            DataTable sheet = ExcelHelper.ExcelToDataTable(Path.Combine(source, "模型上传表格.xls"), "Sheet1", true);
            // Skip(1) drops the hint row. The rows are sorted because folder order is not fixed.
            List<string> rows = sheet.Rows.Cast<DataRow>().Skip(1)
                .Select(r => r["文件夹名称"] + " " + r["长"] + "X" + r["宽"] + "X" + r["高"]).OrderBy(s => s).ToList();
            Assert.Equal("必填项", sheet.Rows[0]["文件夹名称"]);
            Assert.Equal(new List<string> { "desk 1200X600X750", "sofa 2000X900X800" }, rows);
        }

        /// <summary>Logs in on the stand-in as LoginForm does and sets the user's role</summary>
        private static void Login(string user, string password)
        {
            ServiceData login = new ServiceData { command = "User/Login" };
            login.Params.Add("userName", user);
            login.Params.Add("password", password);
            ServiceResult reply = ServiceHelper.DoService(AppConfig.ServiceUrl, login);
            Assert.Equal(200, (int)reply.Status);
            JObject ticket = JObject.Parse(reply.JSON);
            UserAuth.UserId = (string)ticket["UserId"];
            UserAuth.UserName = (string)ticket["UserName"];
            UserAuth.AuthCode = (string)ticket["AuthCode"];
            GlobalVariable.GlobalTicket = new ApiTicket { AuthCode = UserAuth.AuthCode, DeptId = (string)ticket["DeptId"] };
            // Derives the role from the ticket just set, as the login window does.
            GlobalVariable.SetIsFactory();
        }

        private static List<string> Messages(UploadWindow window)
        {
            return Field<LayeredListBox>(window, "ListBox1").Items.Cast<DuiLabel>().Select(l => l.Text).ToList();
        }

        private static T Field<T>(object owner, string name)
        {
            return TestSupport.Field<T>(owner, name);
        }

        /// <summary>A fresh copy of the sample model folder (the checks and the upload change it)</summary>
        private string CopyModel()
        {
            // The upload name comes from this folder's name.
            string root = Path.Combine(TestSupport.NewFolder(folders), "chairs");
            foreach (string file in Tree(Path.Combine(Data, "model")))
            {
                string to = Path.Combine(root, file);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(Path.Combine(Data, "model", file), to);
            }
            return root;
        }

        /// <summary>
        /// Yields paths relative to dir: "…\model\SVJ\chair\chair.3vj" becomes
        /// "SVJ\chair\chair.3vj", and the +1 drops the separator. Ordinal sort keeps the order
        /// fixed.
        /// </summary>
        private static List<string> Tree(string dir)
        {
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(dir.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToList();
        }
    }
}
