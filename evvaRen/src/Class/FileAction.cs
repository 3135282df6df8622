/*
 * File helpers: a lock test that tries to open a file exclusively, and a recursive file listing.
 */
using System.Collections.Generic;
using System.IO;

namespace _evvaRen.Class
{
    /// <summary>
    /// 文件检查
    /// </summary>
    public static class FileAction
    {
        /// <summary>
        /// 文件被其他程序打开（无法独占打开）时为true
        /// </summary>
        public static bool IsFileInUse(string fullName)
        {
            try
            {
                // FileShare.None fails with IOException while another handle is open; a missing
                // file throws FileNotFoundException, also an IOException, so it too reports true.
                using (new FileStream(fullName, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// 目录及其子目录下的全部文件
        /// </summary>
        public static List<FileInfo> ListFiles(DirectoryInfo dir)
        {
            return new List<FileInfo>(dir.GetFiles("*", SearchOption.AllDirectories));
        }
    }
}
