using System;

namespace _evvaRen.Models
{
    /// <summary>
    /// 用户设置，由SettingForm以BinaryFormatter写入Setting.bin
    /// </summary>
    [Serializable]
    public class AppSetting
    {
        /// <summary>
        /// 启动时自动检测更新
        /// </summary>
        public bool AutoCheckVision { get; set; } = true;

        /// <summary>
        /// AutoCAD启动程序路径
        /// </summary>
        public string CADEXEPath { get; set; } = "";
    }
}
