/*
 * Reads and writes Excel workbooks through NPOI for the one file path given to the constructor.
 * Each instance method opens its own FileStream, builds a workbook from it, works on it and closes
 * both before returning, so no workbook or stream is kept between calls and they can be made in
 * any order. ExcelToDataTable and DataTableToExcel move a sheet into or out of a DataTable, with
 * every value held as text. ExcelSheetNames lists the sheets, and the static ReadSheetValues
 * returns string and numeric cells from a 1-based range of any file.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace CYVIVO.SPC.InputDatas
{
    /// <summary>
    /// NPOI 操作Excel文件，实现导入、导出功能
    /// </summary>
    public class ExcelHelper : IDisposable
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        private string fileName { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fileName">要操作的目标文件</param>
        public ExcelHelper(string fileName)
        {
            this.fileName = fileName;
        }
        /// <summary>
        /// 返回excel sheet页名称
        /// </summary>
        /// <returns></returns>
        public string[] ExcelSheetNames()
        {
            List<string> sheetNames = new List<string>();
            // FileShare.ReadWrite lets the file open even while another handle has it open for
            // reading or writing.
            using (FileStream file = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // WorkbookFactory.Create reads the stream itself to choose between the .xls and
                // .xlsx formats.
                IWorkbook book = NPOI.SS.UserModel.WorkbookFactory.Create(file);
                if (book != null)
                {
                    for (int i = 0; i < book.NumberOfSheets; i++)
                    {
                        sheetNames.Add(book.GetSheetName(i));
                    }
                }

                book?.Close();
                file.Close();
            }
            return sheetNames.ToArray();
        }
        #region DataTable导出到Excel

        /// <summary>
        /// 将DataTable数据导入到excel中
        /// </summary>
        /// <param name="data">要导入的数据</param>
        /// <param name="sheetName">要导入的excel的sheet的名称</param>
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param>
        /// <returns>导入数据行数(包含列名那一行)</returns>
        public int DataTableToExcel(System.Data.DataTable data, string sheetName, bool isColumnWritten)
        {
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;

            // OpenOrCreate creates a missing file, and a missing or empty file then has length 0.
            using (FileStream file = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // A new, empty file gets an HSSF workbook when the extension is ".xls" in any
                // letter case and an XSSF workbook otherwise. An existing file is loaded, so its
                // other sheets are written back with the new one.
                IWorkbook book = file.Length == 0
                    ? (Path.GetExtension(fileName).Equals(".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook())
                    : WorkbookFactory.Create(file);
                if (book != null)
                {
                    sheet = book.CreateSheet(sheetName);  //创建一个名称为sheetName的表
                }
                if (book == null || sheet == null)
                {
                    // Nothing has been written yet, so the file on disk is unchanged when -1 is
                    // returned.
                    return -1;
                }

                if (isColumnWritten == true) //写入DataTable的列名
                {
                    // count is the sheet row index last written and also the total returned; the
                    // header fills row 0.
                    count = 1;
                    IRow row = sheet.CreateRow(0);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        row.CreateCell(j).SetCellValue(data.Columns[j].ColumnName);
                    }
                }
                else
                {
                    // count is incremented before each CreateRow, so without a header the data
                    // still starts at sheet row 1. Three rows give sheet rows 1..3 and a return of
                    // 3; with a header the same rows give a return of 4.
                    count = 0;
                }

                for (i = 0; i < data.Rows.Count; ++i)
                {
                    count++;
                    IRow row = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        // Every value is written as a text cell through ToString, so a DBNull
                        // becomes an empty string.
                        row.CreateCell(j).SetCellValue(data.Rows[i][j].ToString());
                    }
                }
                // Reading left the position at the end, and truncating to zero also moves it back
                // to the start. The whole workbook is then rewritten from the first byte, with no
                // old bytes left behind.
                file.SetLength(0);
                book.Write(file);
                book.Close();
                file.Close();
            }
            return count;
        }
        #endregion

        #region 从Excel导出到DataTable

        /// <summary>
        /// 将excel中的数据导出到DataTable中
        /// </summary>
        /// <param name="sheetName">excel工作薄sheet的名称</param>
        /// <param name="isFirstRowColumn">第一行是否是DataTable的列名</param>
        /// <returns>返回的DataTable</returns>
        public System.Data.DataTable ExcelToDataTable(string sheetName, bool isFirstRowColumn)
        {
            ISheet sheet = null;
            System.Data.DataTable data = new System.Data.DataTable();
            int startRow = 0;

            using (FileStream file = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                IWorkbook book = WorkbookFactory.Create(file);
                // When the name is empty or not found, the first sheet is used instead.
                if (!string.IsNullOrEmpty(sheetName)) sheet = book.GetSheet(sheetName);
                if (sheet == null) sheet = book.GetSheetAt(0);

                if (sheet == null) return data;
                IRow firstRow = sheet.GetRow(sheet.FirstRowNum);
                if (null != firstRow)
                {
                    // Data rows start at the sheet's first used row, which is not always row 0.
                    startRow = sheet?.FirstRowNum ?? 0;

                    if (isFirstRowColumn)
                    {
                        // LastCellNum is one past the last cell index, so the header's width sets
                        // the number of columns.
                        for (int i = 0; i < firstRow.LastCellNum; ++i)
                        {
                            ICell cell = firstRow.GetCell(i);
                            // An empty header cell gets a default column name, which keeps later
                            // cells at their positions. Two header cells with the same text make
                            // Columns.Add throw, because DataTable column names must be unique.
                            if (cell == null) { data.Columns.Add(); continue; }
                            // The header text is taken from the cell's text form, whatever its type.
                            string cellValue = cell.ToString();
                            if (cellValue == null) { data.Columns.Add(); continue; }
                            DataColumn column = new DataColumn(cellValue) { Caption = cellValue };
                            data.Columns.Add(column);
                        }
                        // Skips the header row so it is not read again as data.
                        startRow++;
                    }
                    else
                    {
                        // Without a header, the first row is data and only its width is used to
                        // make default-named columns.
                        for (int i = 0; i < firstRow.LastCellNum; ++i) data.Columns.Add();
                    }
                }

                // LastRowNum is an inclusive index, hence the <= in the loop.
                int length = sheet.LastRowNum;
                for (int i = startRow; i <= length; ++i)
                {
                    IRow row = sheet.GetRow(i);
                    // Missing rows are skipped rather than added as blank rows.
                    if (row == null) continue;

                    DataRow dataRow = data.NewRow();
                    // Cells are read from the row's own first cell up to the header row's width,
                    // and cells past that width are dropped. Each value goes into the column with
                    // the same index as the cell.
                    for (int j = row.FirstCellNum; j < firstRow?.LastCellNum; ++j)
                    {
                        if (row.GetCell(j) == null)
                        {
                            continue;
                        }
                        ICell cell = row.GetCell(j);
                        if (cell.CellType == CellType.Formula)
                        {
                            // A formula cell is stored as its evaluated result, not as its formula
                            // text.
                            IFormulaEvaluator eva = WorkbookFactory.CreateFormulaEvaluator(sheet.Workbook);
                            CellValue c = eva.Evaluate(cell);
                            switch (c.CellType)
                            {
                                case CellType.Boolean:
                                    dataRow[j] = c.BooleanValue.ToString();
                                    break;

                                case CellType.Numeric:
                                    dataRow[j] = c.NumberValue.ToString();
                                    break;

                                case CellType.String:
                                    dataRow[j] = c.StringValue;
                                    break;
                                // Other result types fall back to the cell's own text form.
                                default:
                                    dataRow[j] = cell.ToString();
                                    break;
                            }
                        }
                        else if (cell.CellType == CellType.Numeric && DateUtil.IsCellDateFormatted(cell))
                        {
                            // Date-formatted numbers become DateTime text in the current culture;
                            // other numbers take the cell's text form below.
                            dataRow[j] = cell.DateCellValue.ToString();
                        }
                        else
                        {
                            dataRow[j] = cell.ToString();
                        }
                    }
                    data.Rows.Add(dataRow);
                }
                book.Close();
                file.Close();
            }
            return data;
        }
        #endregion

        /// <summary>
        /// Row and column starts are 1-based, while the optional ends are exclusive 0-based
        /// indexes, which is the same as inclusive 1-based numbers. For example, startRowNum 2 and
        /// endRowNum 5 give i = 1..4, which are sheet rows 2 to 5. A null end means through the
        /// last row, or through each row's last cell.
        /// </summary>
        public static System.Collections.Generic.IList<string> ReadSheetValues(string fileName, string sheetName, int startRowNum, int startColNum, int? endRowNum, int? endColNum)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            using (System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                IWorkbook workbook = WorkbookFactory.Create(fileStream);
                if (workbook != null)
                {
                    // Unlike ExcelToDataTable there is no fallback, so an unknown sheet name gives
                    // an empty list.
                    ISheet sheet = workbook.GetSheet(sheetName);
                    if (sheet != null)
                    {
                        for (int i = startRowNum - 1; i < (endRowNum ?? (sheet.LastRowNum + 1)); i++)
                        {
                            IRow row = sheet.GetRow(i);
                            if (row == null) continue;
                            // Cells are looked up by column number; missing cells are skipped.
                            for (int j = startColNum - 1; j < (endColNum ?? row.LastCellNum); j++)
                            {
                                ICell cell = row.GetCell(j);
                                if (cell == null) continue;
                                // Only string and numeric cells are added, and formula, boolean
                                // and blank cells are skipped. List positions therefore do not map
                                // to fixed cells, and a date cell yields its raw serial number.
                                if (cell.CellType == CellType.String)
                                    list.Add(cell.StringCellValue);
                                if (cell.CellType == CellType.Numeric)
                                    list.Add(cell.NumericCellValue.ToString());
                            }
                        }
                    }
                }
                workbook?.Close();
                fileStream.Close();
            }
            return list;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// There is nothing to release here, because every method closes its own stream and
        /// workbook.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
