using System.Configuration;

namespace _evvaRen
{
    /// <summary>
    /// Values read from App.config at start, and the state the windows share.
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// 用户设置，保存在Setting.bin
        /// </summary>
        public static Models.AppSetting Set;

        /// <summary>
        /// 打开中的关于窗口，关闭时置空
        /// </summary>
        public static AboutWindow about;

        /// <summary>
        /// 打开中的检测更新窗口，关闭时置空
        /// </summary>
        public static UpdateWindow update;

        /// <summary>
        /// 新版本号，非空时显示新版本标记
        /// </summary>
        public static string NewVersion = "";

        public static string ServiceUrl = ConfigurationManager.AppSettings["ServiceUrl"] ?? "";

        /// <summary>
        /// 3dMax插件(scripts.zip)下载地址
        /// </summary>
        public static string MaxPlug_Path = ConfigurationManager.AppSettings["MaxPlug_Path"] ?? "";

        /// <summary>
        /// AutoCAD 2014插件(paveplugs.zip)下载地址
        /// </summary>
        public static string PavePlug_Path = ConfigurationManager.AppSettings["PavePlug_Path"] ?? "";
    }
}
