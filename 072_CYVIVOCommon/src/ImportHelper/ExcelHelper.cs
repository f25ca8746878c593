/*
 * Reads and writes spreadsheets with NPOI, in both the binary .xls and the .xlsx format. An
 * instance only stores a file path: each instance method opens that file, passes the stream to a
 * static counterpart and closes it again, so nothing stays open between calls. The static writers
 * build a workbook in memory with CreateWorkbook, fill sheets through CreateWorkSheet and
 * DataTableToWorkSheet, and return bytes from WorkbookToByte. Master–detail data can be written
 * flattened into one sheet or split across two sheets. Every cell written holds its value's string
 * form, and the readers turn cells back into strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.Formula.Eval;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Data;

namespace CYVIVO.Common.ImportHelper
{
    public class ExcelHelper : IDisposable
    {
        /// <summary>
        /// Path used by every instance method; only the constructor sets it.
        /// </summary>
        private string fileName = null; //文件名
        public ExcelHelper(string fileName)
        {
            this.fileName = fileName;
        }

        public string[] ExcelSheetNames()
        {
            string[] sheetNames;
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                sheetNames = ExcelSheetNames(fs);
                fs.Close();
            }
            return sheetNames;
        }
        /// <summary>
        /// 获取Excel中的Sheet的名称
        /// </summary>
        public static string[] ExcelSheetNames(Stream stream)
        {
            List<string> workSheetList = new List<string>();
            // WorkbookFactory.Create looks at the stream's content and builds the matching
            // workbook type, so either format is accepted whatever the file extension.
            IWorkbook workbook = WorkbookFactory.Create(stream);
            if (workbook != null)
            {
                // Names are collected in sheet order, starting with index 0.
                for (int i = 0; i < workbook.NumberOfSheets; i++)
                {
                    workSheetList.Add(workbook.GetSheetName(i));
                }
            }
            workbook.Close();
            return workSheetList.ToArray();
        }

        /// <summary>
        /// Writes the table to the instance's file as one sheet and returns the next free row
        /// index, which equals the number of rows written: a header plus 3 data rows returns 4,
        /// while 3 data rows without a header returns 3. Returns -1 if no workbook or sheet could
        /// be created.
        /// </summary>
        public int DataTableToExcel(DataTable data, string sheetName, bool isColumnWritten, ExcelType excelType = ExcelType.XLSX)
        {
            int rowNum = 0;
            int colNum = 0;
            int rowIndex = 0;
            ISheet sheet = null;
            IWorkbook workbook = CreateWorkbook(excelType);
            // Create truncates an existing file, so no trailing bytes of an older workbook remain.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }
                if (workbook == null || sheet == null)
                {
                    return -1;
                }

                if (isColumnWritten == true) //写入DataTable的列名  
                {
                    // When column names are written, data rows start at row 1 below the header;
                    // otherwise they start at row 0.
                    rowIndex = 1;

                    IRow row = sheet.CreateRow(0);
                    for (colNum = 0; colNum < data.Columns.Count; colNum++)
                    {
                        row.CreateCell(colNum).SetCellValue(data.Columns[colNum].ColumnName);
                    }
                }
                for (rowNum = 0; rowNum < data.Rows.Count; rowNum++)
                {
                    IRow dataRow = sheet.CreateRow(rowIndex);
                    for (colNum = 0; colNum < data.Columns.Count; colNum++)
                    {
                        // Every value is stored as text via ToString, so numbers and dates become
                        // string cells and DBNull becomes an empty string.
                        dataRow.CreateCell(colNum).SetCellValue(data.Rows[rowNum][colNum].ToString());
                    }

                    rowIndex++;
                }

                // The workbook is written to the file only here, after all rows have been built.
                workbook.Write(fs);
                workbook.Close();
                fs.Close();
            }
            return rowIndex;
        }

        /// <summary>
        /// In-memory version: writes a header row plus one row per DataRow and returns the
        /// serialized workbook bytes without touching any file.
        /// </summary>
        public static byte[] DataTableToExcel(ExcelType excelType, DataTable data, string sheetName)
        {
            IWorkbook workbook = CreateWorkbook(excelType);
            DataTableToWorkSheet(workbook, data, sheetName);
            return WorkbookToByte(workbook);
        }
        /// <summary>
        /// Row 0 holds the column names and DataRow i goes on sheet row i + 1; the headerRow
        /// variable is reused for each data row.
        /// </summary>
        private static void DataTableToWorkSheet(IWorkbook workbook, DataTable data, string sheetName)
        {
            ISheet sheet = CreateWorkSheet(workbook, sheetName);

            IRow headerRow = sheet.CreateRow(0);
            // handling header.
            for (int k = 0; k < data.Columns.Count; k++)
            {
                headerRow.CreateCell(k).SetCellValue(data.Columns[k].ColumnName);
            }

            // handling value.
            for (int i = 0; i < data.Rows.Count; i++)
            {
                headerRow = sheet.CreateRow(i + 1);

                for (int j = 0; j < data.Columns.Count; j++)
                {
                    headerRow.CreateCell(j).SetCellValue(data.Rows[i][j].ToString());
                }
            }
        }
        private static byte[] WorkbookToByte(IWorkbook workbook)
        {
            byte[] buffer = new byte[0];
            using (MemoryStream ms = new MemoryStream())
            {
                // Writing into a MemoryStream and copying it with ToArray gives the complete file
                // contents as bytes.
                workbook.Write(ms);
                buffer = ms.ToArray();
            }
            return buffer;
        }

        /// <summary>
        /// Flattens master–detail data into one sheet: each output row holds a master's values
        /// followed by the values of one of its detail rows. For example, a master with 3 columns
        /// and 2 detail rows of 2 columns gives two rows of 5 cells, with master values in cells
        /// 0–2 and detail values in cells 3–4. A master with no detail rows produces no row, and
        /// null or empty input returns an empty byte array.
        /// </summary>
        public static byte[] MasterSlaveDataToMultipleColumnExcel(ExcelType excelType, Dictionary<DataRow, DataRow[]> data, string sheetName)
        {
            if (data == null || data.Count == 0)
            {
                return new byte[0];
            }

            IWorkbook workbook = CreateWorkbook(excelType);
            ISheet sheet = CreateWorkSheet(workbook, sheetName);

            var first = data.First();
            var masterColumns = first.Key.Table.Columns.Cast<DataColumn>().Select(p => p.ColumnName).ToList();
            // Master column names come from the first entry and detail column names from the first
            // entry with detail rows; all masters and details must match those layouts.
            var firstSlaves = data.Values.FirstOrDefault(p => p.Length > 0);
            var slaveColumns = firstSlaves == null ? new List<string>() : firstSlaves.First().Table.Columns.Cast<DataColumn>().Select(p => p.ColumnName).ToList();
            // Master and detail names are listed in full, so the header matches the values written
            // by position below, even when names are shared.
            var excelColumns = masterColumns.Concat(slaveColumns).ToList();

            IRow headerRow = sheet.CreateRow(0);
            // handling header.
            for (int k = 0; k < excelColumns.Count; k++)
            {
                headerRow.CreateCell(k).SetCellValue(excelColumns[k]);
            }
            int rowIndex = 1;
            // Output rows follow the dictionary's enumeration order.
            foreach (var item in data)
            {
                for (int i = 0; i < item.Value.Count(); i++)
                {
                    headerRow = sheet.CreateRow(rowIndex);

                    //写主数据
                    for (int j = 0; j < masterColumns.Count; j++)
                    {
                        headerRow.CreateCell(j).SetCellValue(item.Key[j].ToString());
                    }
                    for (int j = 0; j < slaveColumns.Count; j++)
                    {
                        headerRow.CreateCell(j + masterColumns.Count).SetCellValue(item.Value[i][j].ToString());
                    }
                    rowIndex++;
                }
            }
            return WorkbookToByte(workbook);
        }

        /// <summary>
        /// Writes the masters to one sheet and all detail rows, joined in dictionary order, to a
        /// second sheet. No column is added to tie a detail row to its master, so any such link
        /// must already be one of the columns.
        /// </summary>
        public static byte[] MasterSlaveDataToMultipleSheetExcel(ExcelType excelType, Dictionary<DataRow, DataRow[]> data, string masterSheetName, string slaveSheetName)
        {
            if (data == null || data.Count == 0)
            {
                return new byte[0];
            }

            IWorkbook workbook = CreateWorkbook(excelType);
            DataTable sheetDataTable = DataTableHelper.DataRowsToDataTable(data.AsEnumerable().Select(p => p.Key).ToArray());
            DataTableToWorkSheet(workbook, sheetDataTable, masterSheetName);

            // If no master has detail rows, this gives a table with no columns, and the detail
            // sheet gets only an empty header row.
            DataTable slaveDataTable = DataTableHelper.DataRowsToDataTable(data.AsEnumerable().SelectMany(p => p.Value).ToArray());
            DataTableToWorkSheet(workbook, slaveDataTable, slaveSheetName);

            return WorkbookToByte(workbook);
        }
        /// <summary>
        /// XLS gives an HSSF (.xls) workbook; XLSX and any other value give an XSSF (.xlsx)
        /// workbook.
        /// </summary>
        private static IWorkbook CreateWorkbook(ExcelType excelType)
        {
            IWorkbook workbook = null;
            switch (excelType)
            {
                case ExcelType.XLS:
                    workbook = new HSSFWorkbook();
                    break;
                case ExcelType.XLSX:
                    workbook = new XSSFWorkbook();
                    break;
                default:
                    workbook = new XSSFWorkbook();
                    break;
            }
            return workbook;
        }

        private static ISheet CreateWorkSheet(IWorkbook workbook, string sheetName)
        {
            // Without a name, NPOI assigns its own default sheet name.
            if (!sheetName.IsNullOrEmpty())
            {
                return workbook.CreateSheet(sheetName);
            }
            else
            {
                return workbook.CreateSheet();
            }
        }

        /// <summary>
        /// 将Excel内容转换成DataTable
        /// </summary>
        /// <param name="sheetName">表名</param>
        /// <param name="isFirstRowColumn"></param>
        /// <returns></returns>
        public DataTable ExcelToDataTable(string sheetName, bool isFirstRowColumn)
        {
            DataTable data = null;
            // Opens the instance's file for reading and passes the stream to the stream overload.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                data = ExcelToDataTable(fs, sheetName, isFirstRowColumn);
                fs.Close();
            }
            return data;
        }
        /// <summary>
        /// 将Excel内容转换成DataTable
        /// </summary>
        /// <param name="sheetName">表名</param>
        /// <param name="isFirstRowColumn"></param>
        /// <returns></returns>
        public static DataTable ExcelToDataTable(Stream stream, string sheetName, bool isFirstRowColumn)
        {
            //定义要返回的datatable对象
            ISheet sheet = null;
            DataTable data = new DataTable();
            int rowIndex = 0;

            IWorkbook workbook = WorkbookFactory.Create(stream);

            //读取第一个sheet，当然也可以循环读取每个sheet  
            if (!string.IsNullOrEmpty(sheetName))
            {
                // An empty or unknown sheet name falls back to the first sheet instead of failing.
                sheet = workbook.GetSheet(sheetName);
            }

            if (sheet == null)
            {
                sheet = workbook.GetSheetAt(0);
            }
            if (sheet == null) return data;

            // The first stored row is read; it also bounds the column count for every data row.
            IRow row = sheet.GetRow(sheet.FirstRowNum);    //读取当前行数据  
            rowIndex = sheet.FirstRowNum;

            if (isFirstRowColumn == true) //第一行为列名行或第一行数据
            {
                // Header cells become column names. A missing cell gets a default name from
                // Columns.Add(), and two cells with the same text make Add throw
                // DuplicateNameException.
                for (int j = 0; j < row.LastCellNum; j++)
                {
                    ICell cell = row.GetCell(j);
                    if (cell != null)
                    {
                        // The header text is taken from the cell's text form, whatever its type.
                        string cellValue = cell.ToString();
                        if (cellValue != null)
                        {
                            DataColumn column = new DataColumn(cellValue);
                            data.Columns.Add(column);
                        }
                        else data.Columns.Add();
                    }
                    else data.Columns.Add();
                }
                // Skips the header row so reading starts on the next row number.
                rowIndex++;
            }
            else
            {
                // Without a header, the first row is data as well, and its cell count alone
                // decides how many default-named columns exist.
                for (int j = 0; j < row.LastCellNum; j++) data.Columns.Add();
            }
            // LastRowNum is inclusive, and rows missing from the sheet are skipped, so the table
            // can hold fewer rows than the sheet's span.
            for (int rowNum = rowIndex; rowNum <= sheet.LastRowNum; rowNum++)
            {
                IRow dataRow = sheet.GetRow(rowNum);
                if (dataRow != null)
                {
                    DataRow dr = data.NewRow();

                    // Columns run up to the header row's last cell, so extra cells to the right
                    // are ignored.
                    for (int i = dataRow.FirstCellNum; i < row.LastCellNum; i++)
                    {
                        // Missing cells leave the column as DBNull: with 4 header cells, a row
                        // that has cells only in columns 1 and 3 gets values there and DBNull in
                        // columns 0 and 2.
                        if (dataRow.GetCell(i) != null)
                        {
                            //判断cell是否为公式格式
                            if (dataRow.GetCell(i).CellType == CellType.Formula)
                            {
                                // A new evaluator is created for each formula cell, and the
                                // computed result is stored rather than the formula text.
                                var cellValueObj = WorkbookFactory.CreateFormulaEvaluator(sheet.Workbook).Evaluate(dataRow.GetCell(i));
                                switch (cellValueObj.CellType)
                                {
                                    case CellType.Boolean:
                                        dr[i] = cellValueObj.BooleanValue.ToString();
                                        break;
                                    case CellType.Numeric:
                                        //公式中包含格式化的日期（如 =T(2014年1月1日)）
                                        if (DateUtil.IsCellDateFormatted(dataRow.GetCell(i)))
                                        {
                                            // Date-formatted numbers are stored as the DateTime's
                                            // current-culture string instead of the raw serial
                                            // number.
                                            dr[i] = dataRow.GetCell(i).DateCellValue.ToString();
                                        }
                                        else
                                        {
                                            dr[i] = cellValueObj.NumberValue.ToString();
                                        }
                                        break;
                                    case CellType.String:
                                        dr[i] = cellValueObj.StringValue.ToString();
                                        break;
                                    default:
                                        // Other result types fall back to the cell's own text
                                        // form.
                                        dr[i] = dataRow.GetCell(i).ToString();
                                        break;
                                }

                            }
                            else
                            {
                                // Cells without a formula are stored as their ToString text.
                                dr[i] = dataRow.GetCell(i).ToString();
                            }
                        }
                    }
                    data.Rows.Add(dr);
                }
            }
            workbook.Close();
            return data;
        }

        /// <summary>
        /// 读取Excel表中的数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="sheetName">表名</param>
        /// <param name="startRowNum">开始行数(第一行为1)</param>
        /// <param name="startColNum">开始列数(最左侧列为1)</param>
        /// <param name="endRowNum">结束行数,为空则为最后一行</param>
        /// <param name="endColNum">结束列数,为空则为最后一列</param>
        public static IList<string> ReadSheetValues(string fileName, string sheetName, int startRowNum, int startColNum, int? endRowNum, int? endColNum)
        {
            IList<string> datas = new List<string>();
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                //WorkbookFactory.Create兼容2003和2007
                IWorkbook workbook = WorkbookFactory.Create(fs);
                if (workbook != null)
                {
                    // An unknown sheet name gives an empty list; unlike ExcelToDataTable, there is
                    // no fallback to the first sheet.
                    ISheet sheet = workbook.GetSheet(sheetName);
                    if (sheet != null)
                    {
                        // Start numbers are 1-based and turned into 0-based indexes here. The end
                        // bound is compared with the 0-based index, so it works as an inclusive
                        // 1-based end: startRowNum 2 with endRowNum 5 reads 0-based rows 1–4,
                        // which are the sheet's rows 2–5. Without endRowNum, reading runs through
                        // LastRowNum.
                        for (int rowNum = startRowNum - 1; rowNum < (endRowNum ?? (sheet.LastRowNum + 1)); rowNum++)
                        {
                            IRow dataRow = sheet.GetRow(rowNum);
                            if (dataRow == null) continue;
                            // Cells are looked up by column number; missing cells are skipped.
                            for (int j = startColNum - 1; j < (endColNum == null ? dataRow.LastCellNum : endColNum); j++)
                            {
                                ICell cell = dataRow.GetCell(j);
                                if (cell == null) continue;
                                //如果为无格式文本时
                                if (cell.CellType == CellType.String) datas.Add(cell.StringCellValue);
                                // Only string and numeric cells are collected; boolean, formula,
                                // blank and error cells are skipped. Values are appended in
                                // row-major order without positions, so a skipped cell shifts
                                // every value after it.
                                if (cell.CellType == CellType.Numeric) datas.Add(cell.NumericCellValue.ToString());
                            }
                        }
                    }
                }
                workbook.Close();
                fs.Close();
            }
            return datas;
        }

        /// <summary>
        /// Only suppresses finalization; the class keeps no stream or workbook open between calls,
        /// so there is nothing else to release.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
