/*
 * Finds files in upload folders and reorganises the SVJ folder before upload. SearchFile gathers
 * files for several patterns without repeats and feeds both the byte total and GroupLooseFiles.
 * GroupLooseFiles moves each loose top-level file in SVJ into a subfolder named after it. The
 * Reset methods return the root on success, or null when a needed folder is missing or a move
 * fails.
 */
using System.Collections.Generic;
using System.IO;

namespace _evvaRen.Class
{
    /// <summary>
    /// 上传目录的查找与整理
    /// </summary>
    public static class DirectoryAction
    {
        /// <summary>
        /// 模型/贴图文件夹名（也是模型文件的扩展名）
        /// </summary>
        public const string _svjFolderName = "SVJ";

        /// <summary>
        /// 渲染文件夹名（也是渲染文件的扩展名）
        /// </summary>
        public const string _renderFolderName = "3AR";

        /// <summary>
        /// 按多个通配符查找文件，同一文件只列一次
        /// </summary>
        public static List<FileInfo> SearchFile(string dir, SearchOption option, string[] patterns)
        {
            List<FileInfo> list = new List<FileInfo>();
            HashSet<string> seen = new HashSet<string>();
            DirectoryInfo folder = new DirectoryInfo(dir);
            foreach (string pattern in patterns)
            {
                foreach (FileInfo file in folder.GetFiles(pattern, option))
                {
                    // Keying on the full path drops a file matched by two patterns, such as *.*
                    // and *.jpg.
                    if (seen.Add(file.FullName))
                        list.Add(file);
                }
            }
            return list;
        }

        /// <summary>
        /// 匹配文件的总字节数
        /// </summary>
        public static long GetToDireFileSizeCount(string dir, SearchOption option, string[] patterns)
        {
            long size = 0;
            foreach (FileInfo file in SearchFile(dir, option, patterns))
                size += file.Length;
            return size;
        }

        /// <summary>
        /// 模型目录：SVJ与3AR文件夹都在时按原样上传，否则返回null
        /// </summary>
        public static DirectoryInfo ResetModelDirectoryStruct(string root)
        {
            // Only checks that both folders exist; nothing under the model root is moved.
            if (!Directory.Exists(Path.Combine(root, _svjFolderName)) || !Directory.Exists(Path.Combine(root, _renderFolderName)))
                return null;
            return new DirectoryInfo(root);
        }

        /// <summary>
        /// 贴图目录：SVJ下散放的图片各自移入同名文件夹（SVJ\名称\图片）
        /// </summary>
        public static DirectoryInfo ResetMapsDirectoryStruct(string root)
        {
            return GroupLooseFiles(root, new string[] { "*.jpg", "*.png", "*.bmp" });
        }

        /// <summary>
        /// XML目录：SVJ下散放的图片和同名xml一起移入同名文件夹
        /// </summary>
        public static DirectoryInfo ResetXMLDirectoryStruct(string root)
        {
            return GroupLooseFiles(root, new string[] { "*.jpg", "*.png", "*.bmp", "*.xml" });
        }

        private static DirectoryInfo GroupLooseFiles(string root, string[] patterns)
        {
            string svj = Path.Combine(root, _svjFolderName);
            if (!Directory.Exists(svj))
                return null;
            try
            {
                // GetFiles returns a finished array, so moving files does not disturb the search;
                // SVJ\oak.jpg and SVJ\oak.xml both end up in SVJ\oak\.
                foreach (FileInfo file in SearchFile(svj, SearchOption.TopDirectoryOnly, patterns))
                {
                    string dir = Path.Combine(svj, Path.GetFileNameWithoutExtension(file.Name));
                    Directory.CreateDirectory(dir);
                    // If the target already exists MoveTo throws IOException and the method
                    // returns null, while files moved before stay in their new folders; other
                    // exception types are not caught.
                    file.MoveTo(Path.Combine(dir, file.Name));
                }
            }
            catch (IOException)
            {
                return null;
            }
            return new DirectoryInfo(root);
        }
    }
}
