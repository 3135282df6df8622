/*
 * Checks an uploaded sheet, given as a DataTable or read from the "Sheet1" sheet of a workbook,
 * against the folder tree under a root path. InspectExcel stores the table and root in static
 * fields that the private checks share, then picks the factory or shop checks from
 * GlobalVariable.UserType. For each row, those checks test cell formats and, depending on
 * GlobalVariable.UploadType, look up the matching folders and files through InspectMap or
 * InspectModel. Every finding is added as a message to one list, and an empty list means nothing
 * was reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;

namespace _evvaRen.Class
{
    public class InspectHelper
    {
        /// <summary>
        /// Set by each InspectExcel call and read by the private checks, so they always work on the
        /// table and root of the latest call.
        /// </summary>
        public static DataTable ExcelDt = null;

        private static string RootPath = string.Empty;
        /// <summary>
        /// 检查上传目录中的excel是否正确
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<string> InspectExcel(DataTable dt, string rootPath)
        {
            List<string> OutputList = new List<string>();
            ExcelDt = dt;
            RootPath = rootPath;
            if (ExcelDt == null)
            {
                OutputList.Add("excel表格内容不能为空,请检查后再上传。");
                return OutputList;
            }
            // A UserType other than Factory or Shop matches neither branch, so an empty list is
            // returned.
            if (GlobalVariable.UserType == UserTypeEnum.Factory)
            {
                OutputList = InspectFactory();
            }
            else if (GlobalVariable.UserType == UserTypeEnum.Shop)
            {
                OutputList = InspectShop();
            }
            return OutputList;
        }

        public static List<string> InspectExcel(string path, string rootPath)
        {
            // Passes true to ExcelHelper.ExcelToDataTable; if it returns null, the caller gets the
            // single empty-table message.
            return InspectExcel(ExcelHelper.ExcelToDataTable(path, "Sheet1", true), rootPath);
        }
        /// <summary>
        /// 检查工厂端Excel
        /// </summary>
        /// <returns></returns>
        private static List<string> InspectFactory()
        {
            List<string> OutputList = new List<string>();

            // The sheet needs at least one of the two folder-name columns plus the 标志 column. A
            // failure here returns only that one message, before any row is read.
            if (!ExcelDt.Columns.Contains("所在文件夹") && !ExcelDt.Columns.Contains("素材名称"))
            {
                OutputList.Add("excel格式不正确,既不包含[所在文件夹]也不包含[素材名称]列,请检查后再上传。");
                return OutputList;
            }
            if (!ExcelDt.Columns.Contains("标志"))
            {
                OutputList.Add("excel格式不正确,不包含[标志]列,请检查后再上传。");
                return OutputList;
            }

            // i runs from 2 to Rows.Count + 1 and row i - 2 is read, so DataTable row 0 is
            // reported as row 2 in messages; an empty table gives no row messages.
            for (int i = 2; i <= ExcelDt.Rows.Count + 1; i++)
            {
                //取得行数据
                var row = ExcelDt.Rows[i - 2];

                //每行中的文件夹名称（必填项）
                string dirName = string.Empty;
                string tags = string.Empty;
                // 所在文件夹 is preferred; 素材名称 is used only when that column is absent or its cell is
                // empty.
                if (ExcelDt.Columns.Contains("所在文件夹"))
                    dirName = row["所在文件夹"].ToString();
                if (string.IsNullOrEmpty(dirName) && ExcelDt.Columns.Contains("素材名称"))
                    dirName = row["素材名称"].ToString();

                // A row whose folder cell holds the literal hint text 必填项 is skipped entirely,
                // before the empty check.
                if (dirName == "必填项")
                    continue;

                if (string.IsNullOrEmpty(dirName))
                {
                    OutputList.Add(string.Format("第[{0}]行,[产品名称]或者[素材名称]的值为空。", i));
                    continue;
                }

                //tags (必填项)
                if (ExcelDt.Columns.Contains("标志"))
                    tags = row["标志"].ToString();
                // An empty tag is reported but the row's other checks still run, unlike an empty
                // folder name, which skips the rest of the row.
                if (string.IsNullOrEmpty(tags))
                {
                    OutputList.Add(string.Format("excel第{0}行,[标志]内容为空。", i));
                }

                double num = 0;

                // The size cells are optional: an absent column or empty cell passes, and any text
                // present must parse as a double, so "12.5" passes and "12cm" is reported.
                if (ExcelDt.Columns.Contains("长") && !string.IsNullOrEmpty(row["长"].ToString()))
                {   
                        if (!double.TryParse(row["长"].ToString(), out num))
                        {
                            OutputList.Add(string.Format("第[{0}]行,[长]的值不正确。", i));
                        }           
                }
                if (ExcelDt.Columns.Contains("宽") && !string.IsNullOrEmpty(row["宽"].ToString()))
                {
                    if (!double.TryParse(row["宽"].ToString(), out num))
                    {
                        OutputList.Add(string.Format("第[{0}]行,[宽]的值不正确。", i));
                    }
                }
                if (ExcelDt.Columns.Contains("高") && !string.IsNullOrEmpty(row["高"].ToString()))
                {
                    if (!double.TryParse(row["高"].ToString(), out num))
                    {
                        OutputList.Add(string.Format("第[{0}]行,[高]的值不正确。", i));
                    }
                }

                int intTemp = 0;
                // Same rule for the category ID, but parsed as int, so "3" passes and "3.0" is
                // reported.
                if (ExcelDt.Columns.Contains("所属分类ID") && !string.IsNullOrEmpty(row["所属分类ID"].ToString()))
                {
                    if (!int.TryParse(row["所属分类ID"].ToString(), out intTemp))
                    {
                        OutputList.Add(string.Format("第[{0}]行,[所属分类ID]内容格式不正确。", i));
                    }
                }

                //如果文件夹名称不为空,则验证那三个文件是否齐全。
                if (!string.IsNullOrEmpty(dirName) && !ExcelDt.Columns.Contains("XML文件"))
                {
                    //验证方式按类型区分.
                    if (GlobalVariable.UploadType.Type == UploadTypeEnum.Map)
                    {
                        // Reached only when the sheet has no XML文件 column; with that column, no
                        // folder lookup runs for any row.
                        InspectMap(dirName, ref OutputList);
                    }
                    else
                    {
                        InspectModel(dirName, ref OutputList);
                    }
                }                
            }
            return OutputList;
        }
        /// <summary>
        /// 检查商家端Excel
        /// </summary>
        /// <returns></returns>
        private static List<string> InspectShop()
        {
            List<string> OutputList = new List<string>();

            if (OutputList.Count > 0)
                return OutputList;
            for (int i = 2; i <= ExcelDt.Rows.Count + 1; i++)
            {
                //取得行数据
                var row = ExcelDt.Rows[i - 2];

                //每行中的文件夹名称（必填项）
                string dirName = string.Empty;
                if (ExcelDt.Columns.Contains("文件夹名称"))
                    dirName = row["文件夹名称"].ToString();

                // Here an empty folder cell is reported before the hint-text check, and a sheet
                // without the 文件夹名称 column reports every row as empty.
                if (string.IsNullOrEmpty(dirName))
                {
                    OutputList.Add(string.Format("第[{0}]行,[文件夹名称]的值为空。", i));
                    continue;
                }
                if(dirName== "必填项")
                    continue;

                #region 验证数据是否正确

                double num = 0;

                if (ExcelDt.Columns.Contains("长") && !string.IsNullOrEmpty(row["长"].ToString()))
                {   
                        if (!double.TryParse(row["长"].ToString(), out num))
                        {
                            OutputList.Add(string.Format("第[{0}]行,[长]的值不正确。", i));
                        }           
                }
                if (ExcelDt.Columns.Contains("宽") && !string.IsNullOrEmpty(row["宽"].ToString()))
                {
                    if (!double.TryParse(row["宽"].ToString(), out num))
                    {
                        OutputList.Add(string.Format("第[{0}]行,[宽]的值不正确。", i));
                    }
                }
                if (ExcelDt.Columns.Contains("高") && !string.IsNullOrEmpty(row["高"].ToString()))
                {
                    if (!double.TryParse(row["高"].ToString(), out num))
                    {
                        OutputList.Add(string.Format("第[{0}]行,[高]的值不正确。", i));
                    }
                }
                #endregion

                //如果文件夹名称不为空,则验证那三个文件是否齐全。
                if (!string.IsNullOrEmpty(dirName))
                {
                    //验证方式按类型区分.
                    if (GlobalVariable.UploadType.Type == UploadTypeEnum.Map)
                    {
                        // Required columns come from AppConfig.ShopRequiredColumns and are checked
                        // inside the row loop, so a missing column is reported once for each row
                        // that gets here. Map uploads exempt 素材类别 and 放置规则; model uploads exempt
                        // only 素材类别.
                        foreach (string column in AppConfig.ShopRequiredColumns)
                        {
                            if (column == "素材类别" || column == "放置规则")
                            {
                                continue;
                            }
                            if (!ExcelDt.Columns.Contains(column))
                            {
                                OutputList.Add("excel表格缺少必须的列【" + column + "】，请检查表格。");
                            }
                        }
                        InspectMap(dirName, ref OutputList);
                    }
                    else
                    {
                        foreach (string column in AppConfig.ShopRequiredColumns)
                        {
                            if (column == "素材类别")
                            {
                                continue;
                            }
                            if (!ExcelDt.Columns.Contains(column))
                            {
                                OutputList.Add("excel表格缺少必须的列【" + column + "】，请检查表格。");
                            }
                        }
                        InspectModel(dirName, ref OutputList);
                    }
                }                
            }
            return OutputList;
        }
        /// <summary>
        /// 检查贴图上传文件夹
        /// </summary>
        /// <param name="DirectoryName"></param>
        /// <param name="OutputList"></param>
        private static void InspectMap(string DirectoryName,ref List<string> OutputList)
        {
            
            //验证（一）  SVJ是否存在
                string SVJDirPath = RootPath + "\\" + DirectoryAction._svjFolderName + "\\" + DirectoryName;
                if (!Directory.Exists(SVJDirPath))
                {
                    OutputList.Add("SVJ文件夹中缺少文件夹【" + DirectoryName + "】，请检查上传目录！");
                }
        }
        /// <summary>
        /// 检查模型上传文件夹
        /// </summary>
        /// <param name="DirectoryName"></param>
        /// <param name="OutputList"></param>
        private static void InspectModel(string DirectoryName, ref List<string> OutputList)
        {
            //验证（一）  SVJ、RENDER是否存在
            string SVJDirPath = RootPath + "\\" + DirectoryAction._svjFolderName + "\\" + DirectoryName;
            string RenderDirPath = RootPath + "\\" + DirectoryAction._renderFolderName + "\\" + DirectoryName;
            // The folder checks are exclusive: if the SVJ folder is missing the render folder
            // isn't checked, and the file checks run only when both exist.
            if (!Directory.Exists(SVJDirPath))
            {
                OutputList.Add("SVJ文件夹中缺少文件夹【" + DirectoryName + "】，请检查上传目录！");
            }
            else if (!Directory.Exists(RenderDirPath))
            {
                OutputList.Add("3AR文件夹中缺少文件夹【" + DirectoryName + "】，请检查上传目录！");
            }
            else
            {
                //验证（二）  .3vj、.size是否在SVJ目录下，.3vj和.size是否唯一。
                DirectoryInfo direc = new DirectoryInfo(SVJDirPath);
                // If the SVJ folder holds any .3vj file, exactly one .3vj and exactly one .size
                // must be at its top level, and each .3vj name is scanned for listed characters.
                string INFO = string.Empty;

                //SVJ、.3vj、.size的验证~~~
                if (direc.GetFiles("*.3vj").Length > 0)//有模型文件
                {
                    //.3vj验证
                    INFO = SearchFile(direc, "3vj");
                    if(!string.IsNullOrEmpty(INFO))
                    {
                        OutputList.Add(INFO);
                    }

                    //.size验证
                    INFO = SearchFile(direc, "size");
                    if (!string.IsNullOrEmpty(INFO))
                    {
                        OutputList.Add(INFO);
                    }

                    #region 文件名验证
                    FileInfo[] sysFiles = direc.GetFiles("*.3vj");
                    for(int x=0;x< sysFiles.Length;x++)
                    {
                        string err = "";
                        // err is non-empty whenever CheckFileName returns false, so every failing
                        // name produces a message.
                        if (!CheckFileName(sysFiles[x].Name, out err))
                        {
                            if (!string.IsNullOrEmpty(err))
                            {
                                OutputList.Add(string.Format("文件{0}的名称包含以下特殊字符{1}",sysFiles[x].Name,err));
                            }
                        }
                    }
                    #endregion
                }
                else//没有模型文件
                {
                    //DIR验证
                    INFO = SearchFile(direc, DirectoryAction._svjFolderName);
                    // Without a .3vj file, the search just above requires exactly one file whose
                    // extension equals the SVJ folder name, and the next one requires exactly one
                    // .size.
                    if (!string.IsNullOrEmpty(INFO))
                    {
                        OutputList.Add(INFO);
                    }
                    INFO = string.Empty;
                    //.size验证
                    INFO = SearchFile(direc, "size");
                    if (!string.IsNullOrEmpty(INFO))
                    {
                        OutputList.Add(INFO);
                    }
                }

                //Render、.3ar的验证~~~
                direc = new DirectoryInfo(RenderDirPath);

                // The render folder must hold exactly one file whose extension equals the render
                // folder name, and those files' names get the same character check.
                INFO = string.Empty;
                //Render验证
                INFO = SearchFile(direc, DirectoryAction._renderFolderName);
                if (!string.IsNullOrEmpty(INFO))
                {
                    OutputList.Add(INFO);
                }
                #region 文件名验证
                FileInfo[] renFiles = direc.GetFiles("*." + DirectoryAction._renderFolderName);
                for (int x = 0; x < renFiles.Length; x++)
                {
                    string err = "";
                    if (!CheckFileName(renFiles[x].Name, out err))
                    {
                        if (!string.IsNullOrEmpty(err))
                        {
                            OutputList.Add(string.Format("文件{0}的名称包含以下特殊字符{1}", renFiles[x].Name, err));
                        }
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// 搜索目录下的文件，如果缺少指定文件或者文件个数大于1的则返回具体提示 - 存在1个的时候返回空字符串
        /// </summary>
        /// <returns></returns>
        private static string SearchFile(DirectoryInfo dir,string extendName,SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            // Only the top directory is searched by default. Exactly one match returns an empty
            // string; zero or several matches return a message naming the full directory path,
            // e.g. two .size files give the "several" message.
            FileInfo[] svjFile = dir.GetFiles("*." + extendName, searchOption);
            string INFO = string.Empty;
            if (svjFile.Length == 0)
            {
                INFO = string.Format("目录[{0}]下不存在.{1}格式文件,请检查后再上传。", dir.FullName, extendName);
            }
            if (svjFile.Length > 1)
            {
                INFO = string.Format("目录[{0}]下存在多个.{1}格式文件,请检查后再上传。", dir.FullName, extendName);
            }
            return INFO;
        }
        /// <summary>
        /// 模型和贴图文件的命名，严禁包含&,@,#,｜,/等符号
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static bool CheckFileName(string input,out string err)
        {
            bool result = true;
            List<string> special = AppConfig.operationalCharacter;
            err = "";
            // Each listed substring found anywhere in the name is appended to err with a leading
            // space. If the list held "&" and "#", "a&b#.3vj" would return false with err " & #";
            // a name with no match returns true and an empty err.
            foreach (string search in special)
            {
                if (input.IndexOf(search) > -1)
                {
                    result = false;
                    err = err + " " + search;
                }
            }
            return result;
        }
    }
}
