/*
 * Records a service version in AppConfig.NewVersion when it is newer than the running program.
 */
using System;
using System.Windows.Forms;

namespace _evvaRen
{
    public static class UpdateHelper
    {
        /// <summary>
        /// 向服务查询工具的最新版本；比本程序新时记入AppConfig.NewVersion，否则清空
        /// </summary>
        public static void CheckVersion()
        {
            try
            {
                string newest = ApiHelper.GetToolVersion();
                // With "1.2.0" against "1.1.5", "1.2.0" is stored; an equal or older version
                // stores "".
                AppConfig.NewVersion = new Version(newest) > new Version(Application.ProductVersion) ? newest : "";
            }
            catch (Exception)
            {
                // 服务不可用时保留已知的版本信息
            }
        }
    }
}
