/*
 * Holds process-wide tables that map a material code to the path of its JPG picture, DWG drawing
 * or im7 file, plus a table of loaded images. The lookup methods lower-case the code before
 * searching, so entries must be stored under lower-case keys. A key added as "AB12" is never
 * found, while "ab12" is found for either "AB12" or "ab12". The tables are static, shared by every
 * caller and not synchronized.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Comm
{
    /// <summary>
    /// 所用公共字典参数
    /// </summary>
    public static class GenParam
    {
        /// <summary>
        /// 使用materialcode作为key存储jpg文件，只存储一遍，用于物料的产品图片
        /// </summary>
        public static Dictionary<string, string> JpgFileList = new Dictionary<string, string>();

        /// <summary>
        /// 使用materialcode作为key存储dwg文件，只存储一遍，用于物料的图纸
        /// </summary>
        public static Dictionary<string, string> DwgFileList = new Dictionary<string, string>();

        /// <summary>
        /// 使用materialcode作为key存储im7文件，只存储一遍，用于物料的图纸
        /// </summary>
        public static Dictionary<string, string> ImgFileList = new Dictionary<string, string>();

        /// <summary>
        /// 使用materialcode作为key存储image，只存储一遍，用于物料的产品图片
        /// </summary>
        public static Dictionary<string, Image> JpgImageList = new Dictionary<string, Image>();

        /// <summary>
        ///  读取产品图片
        /// </summary>
        /// <param name="sCode">物料代码</param>
        public static Image LoadJPGFromCode(string sCode)
        {
            // Returns null when the code has no JPG entry; otherwise it passes the stored path to
            // genfunc.GetImageFromFile. A null sCode throws from ToLower here and in every lookup
            // below.
            if (JpgFileList.ContainsKey(sCode.ToLower()))
                return Comm.genfunc.GetImageFromFile(JpgFileList[sCode.ToLower()]);
            else
                return null;
        }
        /// <summary>
        /// 根据物料代码读取jpg文件名
        /// </summary>
        /// <param name="sCode">物料代码</param>
        public static string GetJPGFromCode(string sCode)
        {
            // A missing code gives string.Empty rather than null, and the DWG and im7 lookups
            // below do the same.
            if (JpgFileList.ContainsKey(sCode.ToLower()))
                return JpgFileList[sCode.ToLower()];
            else
                return string.Empty;

        }
        /// <summary>
        /// 根据物料代码读取dwg文件名
        /// </summary>
        /// <param name="sCode">物料代码</param>
        public static string GetDwgFromCode(string sCode)
        {
            if (DwgFileList.ContainsKey(sCode.ToLower()))
                return DwgFileList[sCode.ToLower()];
            else
                return string.Empty;
        }
        /// <summary>
        /// 根据物料代码读取img文件名
        /// </summary>
        /// <param name="sCode">物料代码</param>
        public static string GetImgFromCode(string sCode)
        {
            if (ImgFileList.ContainsKey(sCode.ToLower()))
                return ImgFileList[sCode.ToLower()];
            else
                return string.Empty;
        }
    }



}
