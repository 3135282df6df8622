/*
 * Reads one worksheet into a DataTable of strings. The extension picks the workbook type, and the
 * first row fixes both the column count and the column names. Each later row is copied cell by
 * cell through a column map that leaves out unnamed or repeated header columns.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace _evvaRen.Class
{
    /// <summary>
    /// Excel读取（NPOI：.xls用HSSF，.xlsx用XSSF）
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// 读取工作表为DataTable；首行为列名时，列名为空的列不读。全空的行跳过。
        /// 文件打不开或没有该工作表时返回null
        /// </summary>
        public static DataTable ExcelToDataTable(string fileName, string sheetName, bool isFirstRowColumn)
        {
            try
            {
                IWorkbook workbook;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // Only .xlsx, in any case, uses XSSF; every other name, .xls included, is
                    // opened as HSSF.
                    if (fileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
                        workbook = new XSSFWorkbook(fs);
                    else
                        workbook = new HSSFWorkbook(fs);
                }
                ISheet sheet = workbook.GetSheet(sheetName);
                if (sheet == null)
                    return null;

                DataTable data = new DataTable();
                IRow first = sheet.GetRow(sheet.FirstRowNum);
                if (first == null)
                    return data;
                // LastCellNum is one past the last cell index and can be negative on a row without
                // cells, hence the Math.Max below.
                int cellCount = first.LastCellNum;
                // 列序号 -> DataTable中的列，-1为不读
                int[] column = new int[Math.Max(0, (int)cellCount)];
                for (int i = 0; i < cellCount; i++)
                {
                    column[i] = -1;
                    string name = isFirstRowColumn ? CellText(first.GetCell(i)) : "Column" + (i + 1);
                    if (!string.IsNullOrEmpty(name) && !data.Columns.Contains(name))
                    {
                        column[i] = data.Columns.Count;
                        data.Columns.Add(name);
                    }
                }

                int startRow = isFirstRowColumn ? sheet.FirstRowNum + 1 : sheet.FirstRowNum;
                for (int r = startRow; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null)
                        continue;
                    DataRow dataRow = data.NewRow();
                    bool empty = true;
                    // Cells to the right of the first row's width are never read.
                    for (int i = 0; i < cellCount; i++)
                    {
                        string text = CellText(row.GetCell(i));
                        if (column[i] >= 0 && text != "")
                        {
                            dataRow[column[i]] = text;
                            empty = false;
                        }
                    }
                    // Rows whose mapped cells are all blank are dropped, so table row numbers do
                    // not match sheet row numbers.
                    if (!empty)
                        data.Rows.Add(dataRow);
                }
                return data;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string CellText(ICell cell)
        {
            return cell == null ? "" : cell.ToString().Trim();
        }
    }
}
