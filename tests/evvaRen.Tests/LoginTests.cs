using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using _evvaRen;
using _evvaRen.Class;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>Online login, the role from the ticket and the update check, against the server stand-in.</summary>
    public class LoginTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();
        private readonly string serviceUrl = AppConfig.ServiceUrl;
        private readonly string web3DWebSite = Config.Web3DWebSite;

        public void Dispose()
        {
            AppConfig.ServiceUrl = serviceUrl;
            Config.Web3DWebSite = web3DWebSite;
            server.Dispose();
        }

        /// <summary>
        /// The result lists the message-window texts in the order seen, then "hub" or "login". For
        /// example, a refused password gives {"用户名或密码错误", "login"}.
        /// </summary>
        private List<string> LogIn(string user, string password)
        {
            List<string> shown = null;
            TestSupport.Sta(() =>
            {
                LoginForm login = new LoginForm();
                login.Show();
                TestSupport.Field<TextBox>(login, "TxtUser").Text = user;
                TestSupport.Field<TextBox>(login, "TxtPwd").Text = password;
                shown = ProgramTests.ClickAnswering(TestSupport.Field<Control>(login, "BtnLogin"));
                // "hub" needs both the login form disposed and a MainForm open. A window that only
                // closed, or a hub opened beside a live login form, counts as "login".
                shown.Add(login.IsDisposed && Application.OpenForms.OfType<MainForm>().Any() ? "hub" : "login");
                TestSupport.CloseAll();
            });
            return shown;
        }

        [Fact]
        public void LoginFillsTheUserAndTheRole()
        {
            AppConfig.ServiceUrl = server.Url("service.axd");
            Assert.Equal(new[] { "hub" }, LogIn("factory", "factory123"));
            Assert.Equal("factory", UserAuth.UserName);
            Assert.Equal("10001", UserAuth.UserId);
            Assert.Equal(UserAuth.AuthCode, GlobalVariable.GlobalTicket.AuthCode);
            Assert.Equal("1001", GlobalVariable.GlobalTicket.DeptId);
            Assert.Equal(UserTypeEnum.Factory, GlobalVariable.UserType);
        }

        [Fact]
        public void RefusedOrUnreachableLoginStaysInTheWindow()
        {
            // Cleared first so the last assertion shows that neither failed attempt filled in the
            // user name.
            UserAuth.UserName = "";
            AppConfig.ServiceUrl = server.Url("service.axd");
            Assert.Equal(new[] { "用户名或密码错误", "login" }, LogIn("factory", "wrong"));
            // Nothing is expected to answer on port 1 of the loopback address, so this exercises
            // the connection-failure message rather than a refusal from the server.
            AppConfig.ServiceUrl = "http://127.0.0.1:1/service.axd";
            List<string> shown = LogIn("factory", "factory123");
            Assert.StartsWith("服务器连接失败", shown[0]);
            Assert.Equal("login", shown[1]);
            Assert.Equal("", UserAuth.UserName);
        }

        private static string Ticket(string text)
        {
            // DES with the same bytes as key and IV over the UTF-8 text, Base64-encoded. This is
            // the form the role tests need SetIsFactory to accept.
            byte[] key = Encoding.ASCII.GetBytes("EvR2026!");
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor(key, key).TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        [Fact]
        public void RoleIsTheEighthFieldOfTheTicketElseShop()
        {
            // Fields are split by "^-^". Here "Factory" is the eighth field, so the role is
            // Factory. In the next code it is only the seventh, with no eighth field, so the role
            // falls back to Shop.
            GlobalVariable.GlobalTicket = new ApiTicket { AuthCode = Ticket("1^-^a^-^2^-^3^-^4^-^5^-^evvaRen^-^Factory") };
            GlobalVariable.SetIsFactory();
            Assert.Equal(UserTypeEnum.Factory, GlobalVariable.UserType);
            GlobalVariable.GlobalTicket = new ApiTicket { AuthCode = Ticket("1^-^a^-^2^-^3^-^4^-^5^-^Factory") };
            GlobalVariable.SetIsFactory();
            Assert.Equal(UserTypeEnum.Shop, GlobalVariable.UserType);
        }

        [Fact]
        public void UpdateCheckMarksOnlyANewerVersion()
        {
            Config.Web3DWebSite = server.Url("web3d.axd");
            server.Setting("\"SVJToolVersion\": \"1.0.0.0\"", "\"SVJToolVersion\": \"1.2.0.0\"");
            UpdateHelper.CheckVersion();
            Assert.Equal("1.2.0.0", AppConfig.NewVersion);
            server.Setting("\"SVJToolVersion\": \"1.2.0.0\"", "\"SVJToolVersion\": \"1.0.0.0\"");
            UpdateHelper.CheckVersion();
            Assert.Equal("", AppConfig.NewVersion);
        }
    }
}
