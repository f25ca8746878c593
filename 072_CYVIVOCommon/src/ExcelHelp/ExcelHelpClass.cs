/*
 * Wraps NPOI to build or open .xls and .xlsx workbooks, create sheets, write rows of string cells
 * and merged title cells, read sheets and rows back, and turn a cell into a plain .NET value. The
 * class holds no fields, so its methods share no state and can be called in any order. A typical
 * export calls GenerateWorkBook, then GenerateSheets, then SetRowTite and SetRow. A typical import
 * calls OpenWorkBook, then GetSheets or GetSheet, then GetSheetIRows, then GetValueTypeForXLSX for
 * each cell.
 */
using System;
using System.Collections.Generic;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.Util;
using NPOI.XSSF.UserModel;
using System.IO;

namespace CYVIVO.Common.ExcelHelp
{
    /// <summary>
    /// 导出到Excel服务类
    /// </summary>
    public class ExcelHelpClass
    {
        /// <summary>
        /// A single shared instance. Since the class keeps no state, sharing it across callers is
        /// harmless.
        /// </summary>
        public static ExcelHelpClass Instance { get; } = new ExcelHelpClass();
        /// <summary>
        /// 产生Workbook对象
        /// 后缀：xls、xlsx
        /// </summary>
        public IWorkbook GenerateWorkBook(string suffix = "xlsx")
        {
            IWorkbook wk = null;
            // The match is exact and case-sensitive, so only "xls" gives an HSSF workbook. "XLS",
            // ".xls" or any other text falls through to XSSF (xlsx).
            switch (suffix)
            {
                case "xlsx":
                    wk = new XSSFWorkbook();
                    break;
                case "xls":
                    wk = new HSSFWorkbook();
                    break;
                default:
                    wk = new XSSFWorkbook();
                    break;
            }
            return wk;
        }
        /// <summary>
        /// 产生Sheets
        /// 后缀：xls、xlsx
        /// </summary>
        public ISheet GenerateSheets(String sheetName, string suffix = "xlsx")
        {
            // Each call makes a new workbook that is not returned. Two calls therefore give sheets
            // in two different workbooks, and a caller that needs to save must reach the workbook
            // through the sheet.
            IWorkbook wk = GenerateWorkBook(suffix);
            return GenerateSheets(wk, sheetName);
        }
        /// <summary>
        /// 产生Sheets
        /// </summary>
        public ISheet GenerateSheets(IWorkbook workbook, String sheetName)
        {
            return workbook.CreateSheet(sheetName);
        }
        /// <summary>
        /// 设置某一行的值：可以一次性设置多个格子的值
        /// </summary>
        public void SetRow(IRow row, Int32 cellNum, ICellStyle cellStyle, params string[] param)
        {
            // Writes cells 0 to cellNum-1 from param in order. param needs at least cellNum
            // entries or indexing throws, and extra entries are ignored. For example, cellNum 2
            // with {"a","b","c"} writes only "a" and "b". A null style leaves the cells unstyled.
            for (int i = 0; i < cellNum; i++)
            {
                ICell cell = row.CreateCell(i);
                cell.SetCellValue(param[i]);
                if (cellStyle != null)
                {
                    cell.CellStyle = cellStyle;
                }
            }
        }

        /// <summary>
        /// 设置某一行的值：可以一次性设置多个格子的值
        /// </summary>
        public void SetRow(IRow row, Int32 cellNum, ICellStyle cellStyle, List<string> param)
        {
            // The list version behaves the same way. A list shorter than cellNum throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < cellNum; i++)
            {
                ICell cell = row.CreateCell(i);
                cell.SetCellValue(param[i]);
                if (cellStyle != null)
                {
                    cell.CellStyle = cellStyle;
                }
            }
        }

        /// <summary>
        /// 设置Sheet的一行，用参数表决，可以一次性设置多列
        /// </summary>

        public void SetRow(ISheet sheet, Int32 rowNum, Int32 cellNum, ICellStyle cellStyle, params string[] param)
        {
            // Creates a row at the zero-based rowNum and then fills it through the row overload.
            IRow row = sheet.CreateRow(rowNum);
            this.SetRow(row, cellNum, cellStyle, param);
        }

        /// <summary>
        /// 设置Sheet的一行，用参数表决，可以一次性设置多列
        /// </summary>
        public void SetRowTite(ISheet sheet, Int32 rowNum, Int32 cellNum, string titeName, CellRangeAddress cellRange, ICellStyle cellStyle)
        {
            // The title text goes into one cell at (rowNum, cellNum), and the merge range is given
            // separately. Excel shows a merged area's top-left value, so that cell should be the
            // range's top-left corner.
            ICell cell = sheet.CreateRow(rowNum).CreateCell(cellNum);
            cell.SetCellValue(titeName);
            // Only a range of two or more cells is merged. For example, rows 0-0 and columns 0-3
            // merge four cells, while rows 2-2 and columns 1-1 add no merged region.
            if (cellRange.FirstRow != cellRange.LastRow ||
                cellRange.FirstColumn != cellRange.LastColumn)
            {
                sheet.AddMergedRegion(cellRange);
            }

            // The style is set on the title cell alone, not on the other cells of the merged area.
            if (cellStyle != null)
            {
                cell.CellStyle = cellStyle;
            }
        }


        /// <summary>
        /// 打开excel文档
        /// 后缀类型：xls、xlsx
        /// </summary>
        public IWorkbook OpenWorkBook(Stream stream, string suffix = "xlsx")
        {
            IWorkbook wk = null;
            // Uses the same suffix rule as GenerateWorkBook. The stream is read inside the
            // constructor, so a suffix that does not match the content fails here.
            switch (suffix)
            {
                case "xlsx":
                    wk = new XSSFWorkbook(stream);
                    break;
                case "xls":
                    wk = new HSSFWorkbook(stream);
                    break;
                default:
                    wk = new XSSFWorkbook(stream);
                    break;
            }
            return wk;
        }

        /// <summary>
        /// 得到某个Workbook下的所有Sheet
        /// </summary>
        public List<ISheet> GetSheets(IWorkbook workbook)
        {
            List<ISheet> result = new List<ISheet>();
            // Collects sheets by index from 0 to NumberOfSheets-1, which keeps the workbook's
            // order.
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                result.Add(workbook.GetSheetAt(i));
            }
            return result;
        }

        public ISheet GetSheet(IWorkbook workbook, int index)
        {
            return workbook.GetSheetAt(index);
        }



        /// <summary>
        /// 得到一起sheet下的所有行
        /// </summary>
        public List<IRow> GetSheetIRows(ISheet sheet)
        {
            List<IRow> irows = new List<IRow>();
            // LastRowNum is the zero-based index of the last row, so the bound is inclusive.
            // GetRow gives null for rows never created, so the list can hold null entries between
            // real rows.
            for (int i = 0; i <= sheet.LastRowNum; i++)
            {
                irows.Add(sheet.GetRow(i));
            }
            return irows;
        }

        /// <summary>
        /// 得到一起sheet下的所有行
        /// </summary>
        public List<IRow> GetSheetIRows(ISheet sheet, Int32 startNum, Int32 endNum)
        {
            List<IRow> irows = new List<IRow>();
            // Both bounds are inclusive, so startNum 2 and endNum 5 give four entries, any of
            // which may be null.
            for (int i = startNum; i <= endNum; i++)
            {
                irows.Add(sheet.GetRow(i));
            }
            return irows;
        }

        /// <summary>
        /// 得到指定行
        /// </summary>
        public IRow GetSheetIRow(ISheet sheet, int index)
        {
            return sheet.GetRow(index);
        }

        /// <summary>
        /// Returns null for a missing or blank cell, bool for a boolean, DateTime for a numeric
        /// cell with a date format, double for other numbers, string for text, and the error code
        /// for an error cell.
        /// </summary>
        public object GetValueTypeForXLSX(ICell cell)
        {
            if (cell == null)
            {
                return null;
            }
            switch (cell.CellType)
            {
                case CellType.Blank:
                    return null;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                case CellType.Numeric:
                    // The cast to object lets the conditional mix DateTime and double. Dates are
                    // told apart only by the cell's number format.
                    return DateUtil.IsCellDateFormatted(cell) ? cell.DateCellValue : (object)cell.NumericCellValue;
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Error:
                    return cell.ErrorCellValue;
                case CellType.Formula:
                    // A formula returns its cached result: a double when it is numeric, a bool or
                    // error code when it is boolean or an error, otherwise the string value.
                    return cell.CachedFormulaResultType == CellType.Numeric ? (object)cell.NumericCellValue
                        : cell.CachedFormulaResultType == CellType.Boolean ? (object)cell.BooleanCellValue
                        : cell.CachedFormulaResultType == CellType.Error ? (object)cell.ErrorCellValue
                        : (object)cell.StringCellValue;
                case CellType.Unknown:
                default:
                    // Any other type returns the formula text with a leading "=".
                    return "=" + cell.CellFormula;
            }
        }
    }
}
