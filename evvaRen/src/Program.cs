using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using _evvaRen.Models;

namespace _evvaRen
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            LoadSetting();
            if (AppConfig.Set.AutoCheckVision)
            {
                // 后台检测，服务不通时不拖慢启动；各窗口定时读取AppConfig.NewVersion
                System.Threading.Tasks.Task.Run(() => UpdateHelper.CheckVersion());
            }
            new LoginForm().Show();
            // The windows navigate by Close() then new X().Show(), so the loop is not bound to
            // one form: it ends only on Application.Exit (the hub's close button).
            Application.Run();
        }

        /// <summary>
        /// 读取SettingForm保存的Setting.bin，没有时新建
        /// </summary>
        public static void LoadSetting()
        {
            string file = Application.StartupPath + "\\Setting.bin";
            try
            {
                if (File.Exists(file))
                {
                    using (FileStream fs = new FileStream(file, FileMode.Open))
                    {
                        AppConfig.Set = (AppSetting)new BinaryFormatter().Deserialize(fs);
                    }
                }
            }
            catch
            {
                AppConfig.Set = null;
            }
            if (AppConfig.Set == null)
            {
                AppConfig.Set = new AppSetting();
            }
        }
    }
}
