using System;
using System.Collections.Generic;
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

        /// <summary>
        /// 业务接口（上传次数）地址
        /// </summary>
        public static string BusinessServiceUrl = ConfigurationManager.AppSettings["BusinessServiceUrl"] ?? "";

        /// <summary>
        /// FTP服务器（host:port），依次尝试
        /// </summary>
        public static List<string> FTPServers = List("FTPServers", "");

        public static string FtpUser = ConfigurationManager.AppSettings["FtpUser"] ?? "";

        public static string FtpPwd = ConfigurationManager.AppSettings["FtpPwd"] ?? "";

        /// <summary>
        /// 允许上传的文件扩展名（小写，带点）
        /// </summary>
        public static List<string> ContainExtensionNmae = List("ContainExtensionNmae", ".3ar,.a3d,.3vj,.svj,.size,.jpg,.png,.bmp,.xml,.xls,.xlsx");

        /// <summary>
        /// 模型文件名中不允许的符号
        /// </summary>
        public static List<string> operationalCharacter = List("operationalCharacter", "&,@,#,｜,/");

        /// <summary>
        /// 商家端表格必须有的列
        /// </summary>
        public static List<string> ShopRequiredColumns = List("ShopRequiredColumns", "文件夹名称,素材名称,素材类别,放置规则,长,宽");

        /// <summary>
        /// 图片压缩质量（百分比）
        /// </summary>
        public static long quality = long.Parse(ConfigurationManager.AppSettings["quality"] ?? "90");

        /// <summary>
        /// 主图文件夹名
        /// </summary>
        public static string MainImgDirName = ConfigurationManager.AppSettings["MainImgDirName"] ?? "主图";

        /// <summary>
        /// 上传模型前整理目录结构
        /// </summary>
        public static bool ResetDirectoryStruct = bool.Parse(ConfigurationManager.AppSettings["ResetDirectoryStruct"] ?? "false");

        /// <summary>
        /// 逗号分隔的设置项
        /// </summary>
        private static List<string> List(string key, string defaultValue)
        {
            return new List<string>((ConfigurationManager.AppSettings[key] ?? defaultValue).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
