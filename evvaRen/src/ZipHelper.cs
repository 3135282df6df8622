/*
 * Extracts and creates zip archives with SharpZipLib's FastZip, using a new instance per call.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace _evvaRen
{
    /// <summary>
    /// zip压缩/解压（插件安装、上传打包）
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
            // The null confirm delegate and null filters extract every entry without prompting,
            // and the final true restores the entries' timestamps.
            new FastZip().ExtractZip(zipFile, targetDir, FastZip.Overwrite.Always, null, null, null, true);
            return true;
        }

        /// <summary>
        /// 把目录的内容（含子目录，不含目录本身）压缩为zip，文件名用UTF-8
        /// </summary>
        /// <param name="sourceDir">要压缩的目录</param>
        /// <param name="zipFile">zip文件（已有则覆盖）</param>
        public void CompressionZip(string sourceDir, string zipFile)
        {
            // Recurse is true and the file filter is null, so every file under sourceDir is added,
            // and UseUnicode marks entry names as UTF-8.
            new FastZip { UseUnicode = true }.CreateZip(zipFile, sourceDir, true, null);
        }
    }
}
