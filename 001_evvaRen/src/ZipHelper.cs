using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace _evvaRen
{
    /// <summary>
    /// zip解压（插件安装）
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// 解压到目录：建立子目录，覆盖已有文件
        /// </summary>
        /// <param name="zipFile">zip文件</param>
        /// <param name="targetDir">目标目录（结尾可带\）</param>
        /// <returns>zip不存在时为false</returns>
        public bool DeCompressionZip(string zipFile, string targetDir)
        {
            if (!File.Exists(zipFile))
                return false;
            new FastZip().ExtractZip(zipFile, targetDir, FastZip.Overwrite.Always, null, null, null, true);
            return true;
        }
    }
}
