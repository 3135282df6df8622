/*
 * Fills an .xls template, picked by upload type and user type, with one row per ExcleModel and
 * saves the result under a chosen folder. It also copies reminder labels between this window's
 * list box and the main form's, and disposes the form's components. CteateExcle opens the template
 * by a relative file name, writes rows from index 2 onward, and creates any missing row by copying
 * row 2. It then stretches each existing data validation so it covers the rows it wrote. The
 * workbook is serialized to memory before the bytes go to a file of the same name in the target
 * folder.
 */
#region 命名空间
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LayeredSkin.Controls;
using LayeredSkin.DirectUI;
using LayeredSkin.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using _evvaRen.Class;

#endregion
namespace _evvaRen
{
    public partial class UploadWindow : LayeredForm
    {
        #region Methods（方法）
        /// <summary>
        /// Writes one template row per entry in list, reusing each item's Name, sizes or Xml, and
        /// saves the workbook as path + "\" + template name. Which type keys fill any cells depends
        /// on GlobalVariable.UserType.
        /// </summary>
        private void CteateExcle(List<ExcleModel> list, string path, string type)
        {
            string origrinalExcleName = string.Empty;
            // Maps the type key to a template file name. The name is relative, so it is resolved
            // against the working directory, and it is reused as the output file name.
            switch (type)
            {
                case "成品模型":
                    origrinalExcleName = "成品模型.xls";
                    break;
                case "定制模型":
                    origrinalExcleName = "定制模型.xls";
                    break;
                case "模型":
                    origrinalExcleName = "模型上传表格.xls";
                    break;
                case "成品贴图":
                    origrinalExcleName = "成品贴图.xls";
                    break;
                case "定制贴图":
                    origrinalExcleName = "定制贴图.xls";
                    break;
                case "贴图":
                    origrinalExcleName = "贴图上传表格.xls";
                    break;
                case "XML":
                    origrinalExcleName = "XML.xls";
                    break;
            }
            // Factory users fill the five templates handled in the inner switch below. Other users
            // fill the "模型" or "贴图" layout in the else branch.
            if (GlobalVariable.UserType == UserTypeEnum.Factory)
            {
                using (var fileStream = new FileStream(origrinalExcleName, FileMode.Open, FileAccess.Read))
                {
                    var wk = new HSSFWorkbook(fileStream);   //把xls文件读入workbook变量，HSSFWorkbook就是代表整个xls文档
                    var sheet = wk.GetSheetAt(0);  //取出第一个工作表（sheet1)
                    // Rows 0 and 1 are left untouched, and data starts at the third row.
                    var startRow = 2;
                    // The validations are captured before any rows are added so that their ranges
                    // can be extended once the final row count is known.
                    var validations = sheet.GetDataValidations();//找到原来的数据验证
                    foreach (var item in list)
                    {
                        // Reuses a row the template already has. Otherwise row 2 is copied, so the
                        // new row has the same cells as the template row and GetCell finds the
                        // columns written below.
                        var rows = sheet.GetRow(startRow) ?? sheet.CopyRow(2, startRow); //取startRow行，没有则复制第二行
                        switch (type)
                        {
                            case "成品模型":
                                rows.GetCell(0).SetCellValue("模型库");
                                rows.GetCell(1).SetCellValue(item.Name);
                                rows.GetCell(2).SetCellValue(item.Name);
                                rows.GetCell(3).SetCellValue(item.Name);
                                rows.GetCell(4).SetCellValue(item.Name);
                                // The combined size joins the three dimensions with "X". For
                                // example, Length 1200, Width 600 and Height 800 give
                                // "1200X600X800", and each value is also stored in its own column
                                // (18–20).
                                rows.GetCell(17).SetCellValue(item.Length + "X" + item.Width + "X" + item.Height);
                                rows.GetCell(18).SetCellValue(item.Length);
                                rows.GetCell(19).SetCellValue(item.Width);
                                rows.GetCell(20).SetCellValue(item.Height);
                                break;
                            case "定制模型":
                                rows.GetCell(0).SetCellValue("2.0衣柜");
                                rows.GetCell(1).SetCellValue(item.Name);
                                rows.GetCell(2).SetCellValue(item.Name);
                                rows.GetCell(3).SetCellValue(item.Name);
                                rows.GetCell(4).SetCellValue(item.Name);
                                // The custom layout keeps the same size data as the finished
                                // layout, but shifted to columns 6–9.
                                rows.GetCell(6).SetCellValue(item.Length + "X" + item.Width + "X" + item.Height);
                                rows.GetCell(7).SetCellValue(item.Length);
                                rows.GetCell(8).SetCellValue(item.Width);
                                rows.GetCell(9).SetCellValue(item.Height);
                                break;
                            case "成品贴图":
                                rows.GetCell(0).SetCellValue("贴图库");
                                rows.GetCell(1).SetCellValue(item.Name);
                                rows.GetCell(2).SetCellValue(item.Name);
                                rows.GetCell(3).SetCellValue(item.Name);
                                rows.GetCell(4).SetCellValue(item.Name);
                                // Textures have no height, so the size string starts with 0 and
                                // puts width before length. For example, Width 300 and Length 600
                                // give "0X300X600".
                                rows.GetCell(17).SetCellValue("0X" + item.Width + "X" + item.Length);
                                rows.GetCell(18).SetCellValue(item.Width);
                                rows.GetCell(19).SetCellValue(item.Length);
                                rows.GetCell(22).SetCellValue("铺贴类");
                                break;
                            case "定制贴图":
                                rows.GetCell(0).SetCellValue("2.0衣柜");
                                rows.GetCell(1).SetCellValue(item.Name);
                                rows.GetCell(2).SetCellValue(item.Name);
                                rows.GetCell(3).SetCellValue(item.Name);
                                rows.GetCell(4).SetCellValue(item.Name);
                                rows.GetCell(6).SetCellValue("0X" + item.Width + "X" + item.Length);
                                rows.GetCell(7).SetCellValue(item.Width);
                                rows.GetCell(8).SetCellValue(item.Length);
                                rows.GetCell(9).SetCellValue("铺贴类");
                                break;
                            case "XML":
                                rows.GetCell(0).SetCellValue("2.0衣柜");
                                rows.GetCell(1).SetCellValue(item.Name);
                                rows.GetCell(2).SetCellValue(item.Name);
                                // The XML layout stores the item's Xml in column 3 instead of size
                                // data.
                                rows.GetCell(3).SetCellValue(item.Xml);
                                break;
                        }
                        // After the loop, startRow is one past the last written row. For example,
                        // three items fill rows 2, 3 and 4 and leave startRow at 5.
                        startRow++;
                    }
                    foreach (var item in validations)
                    {
                        HSSFDataValidation dataValidation = (HSSFDataValidation)item;
                        // Only the last range of each validation is moved, and its LastRow is set
                        // to startRow, so the drop-down rules reach the newly written rows.
                        dataValidation.Regions.CellRangeAddresses.Last().LastRow = startRow;
                    }
                    // The workbook is written to a MemoryStream first, and its bytes are then
                    // copied into the output file.
                    var ms = new MemoryStream(); //先把wk写入MemoryStream
                    wk.Write(ms);
                    // FileMode.Create replaces any file of the same name already in the target
                    // folder.
                    var fs = new FileStream(path + "\\" + origrinalExcleName, FileMode.Create, FileAccess.Write);
                    var bs = ms.ToArray();
                    fs.Write(bs, 0, bs.Length); //把MemoryStream写入文件
                    fs.Flush();
                    fs.Close();
                    ms.Close();//这里可以收到Excle文件了
                }
            }
            else
            {
                // Same read, fill, stretch and save sequence as the factory branch, but with the
                // simpler layout: names in columns 1–3 and sizes in columns 7–9.
                using (var fileStream = new FileStream(origrinalExcleName, FileMode.Open, FileAccess.Read))
                {
                    var wk = new HSSFWorkbook(fileStream);   //把xls文件读入workbook变量，HSSFWorkbook就是代表整个xls文档
                    var sheet = wk.GetSheetAt(0);  //取出第一个工作表（sheet1)
                    var startRow = 2;
                    List<IDataValidation> validations = sheet.GetDataValidations();//找到原来的数据验证
                    foreach (var item in list)
                    {
                        var rows = sheet.GetRow(startRow) ?? sheet.CopyRow(2, startRow); //取startRow行，没有则复制第二行
                        switch (type)
                        {
                            case "模型":
                                rows.GetCell(0).SetCellValue("模型库");
                                rows.GetCell(1).SetCellValue(item.Name);
                                rows.GetCell(2).SetCellValue(item.Name);
                                rows.GetCell(3).SetCellValue(item.Name);
                                rows.GetCell(7).SetCellValue(item.Length);
                                rows.GetCell(8).SetCellValue(item.Width);
                                rows.GetCell(9).SetCellValue(item.Height);
                                break;
                            case "贴图":
                                rows.GetCell(0).SetCellValue("贴图库");
                                rows.GetCell(1).SetCellValue(item.Name);
                                rows.GetCell(2).SetCellValue(item.Name);
                                rows.GetCell(3).SetCellValue(item.Name);
                                // Unlike the factory texture layout, this one writes length before
                                // width and has no combined size string.
                                rows.GetCell(7).SetCellValue(item.Length);
                                rows.GetCell(8).SetCellValue(item.Width);
                                rows.GetCell(9).SetCellValue("铺贴类");
                                break;
                        }
                        startRow++;
                    }
                    // Extends each validation's last range to startRow, as in the factory branch.
                    foreach (var item in validations)
                    {
                        HSSFDataValidation dataValidation = (HSSFDataValidation)item;
                        dataValidation.Regions.CellRangeAddresses.Last().LastRow = startRow;
                    }
                    var ms = new MemoryStream(); //先把wk写入MemoryStream
                    wk.Write(ms);
                    var fs = new FileStream(path + "\\" + origrinalExcleName, FileMode.Create, FileAccess.Write);
                    var bs = ms.ToArray();
                    fs.Write(bs, 0, bs.Length); //把MemoryStream写入文件
                    fs.Flush();
                    fs.Close();
                    ms.Close();//这里可以收到Excle文件了
                }
            }
        }
        /// <summary>
        /// Adds the main form's reminder labels to this window's list box. The same DuiLabel
        /// objects are added, and ListBox1 is not cleared first, so calling this twice lists each
        /// label twice.
        /// </summary>
        private void LoadListBoxFromMainForm()
        {
            foreach (DuiLabel item in MainForm.RemindListBox.Items)
            {
                ListBox1.Items.Add(item);
            }
        }
        /// <summary>
        /// Copies this window's labels back into the main form's reminder list. It appends without
        /// clearing, so items already there stay alongside the added ones.
        /// </summary>
        private void SetMainFormRemindListBox()
        {
            foreach (DuiLabel item in ListBox1.Items)
            {
                MainForm.RemindListBox.Items.Add(item);
            }
        }
        /// <summary>
        /// Disposes the designer's component container, when there is one, before the base form
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
