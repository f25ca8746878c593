/*
 * Writes and reads Excel import files with NPOI. GetColumns decides which properties take part,
 * and both the template headers and the import's header matching use the same localized header
 * text. Import maps header cells to properties, turns each non-blank data row into a new entity
 * through Convert, and gathers the rows into batches for the caller's save callback. Per-row
 * errors and save errors are collected rather than thrown, and are reported together at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CYVIVO.Common.Import;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.Utils;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace CYVIVO.Excel
{
    /// <summary>
    /// Excel 导入（NPOI）：导入模板的列为实体在导入视图组中的属性（标题为属性标签）；导入时按标题把每行读成一个新实体，
    /// 值转为属性的类型（枚举按标签或名称），读出的行按批交给保存方法，最后把各行的错误交给完成方法
    /// </summary>
    public static class Importer
    {
        /// <summary>每批保存的行数</summary>
        public static int BatchSize { get; set; } = 100;

        /// <summary>导入视图组中可导入的属性（有托管属性、不只读）</summary>
        public static IList<EntityPropertyViewMeta> GetColumns(Type entityType, string viewGroup)
        {
            var meta = UIModel.Views.Create(entityType, viewGroup, ViewPlatform.WPF);
            // A column needs a managed property, because Import sets values through SetProperty.
            // It is dropped if either the view or the property itself is read-only.
            return meta.EntityProperties.Where(p => p.ManagedProperty != null && !p.IsReadonly && !p.ManagedProperty.IsReadOnly).ToList();
        }

        /// <summary>把导入模板（只有标题行）写到 <paramref name="fileName"/>（.xls 为旧格式）</summary>
        public static void SaveTemplate(Type entityType, string viewGroup, string fileName)
        {
            var workbook = CreateWorkbook(fileName);
            var sheet = workbook.CreateSheet(entityType.Name);
            var header = sheet.CreateRow(0);
            var columns = GetColumns(entityType, viewGroup);
            for (int i = 0; i < columns.Count; i++)
            {
                // Template headers use the same HeaderOf that Import matches against, so a saved
                // template reads back without renaming columns.
                header.CreateCell(i).SetCellValue(HeaderOf(columns[i]));
                // NPOI measures column width in 1/256 of a character, so 20 * 256 makes each
                // column about 20 characters wide.
                sheet.SetColumnWidth(i, 20 * 256);
            }
            // File.Create overwrites any existing file at that path.
            using (var stream = File.Create(fileName)) workbook.Write(stream);
        }

        /// <summary>
        /// 导入 <paramref name="fileName"/> 的第一个工作表：每行读成一个新实体，交给 <paramref name="onRowDataRead"/>，
        /// 按批交给 <paramref name="onSave"/>；读与保存的错误（按行）最后交给 <paramref name="onComplete"/>（没有错误时为空串）
        /// </summary>
        public static void Import(Type entityType, string viewGroup, string fileName, Action<RowData, CacheData> onRowDataRead, Action<IList<RowData>> onSave, Action<string> onComplete)
        {
            IWorkbook workbook;
            // WorkbookFactory picks the format from the file's content, so both .xls and .xlsx can
            // be read whatever the extension.
            using (var stream = File.OpenRead(fileName)) workbook = WorkbookFactory.Create(stream);
            var sheet = workbook.GetSheetAt(0);
            var columns = GetColumns(entityType, viewGroup);
            // The header is the first physical row. On an empty sheet it is null, the map stays
            // empty and no data is read.
            var headerRow = sheet.GetRow(sheet.FirstRowNum);
            var map = new Dictionary<int, EntityPropertyViewMeta>();
            if (headerRow != null)
                foreach (var cell in headerRow.Cells)
                {
                    var title = cell.ToString().Trim();
                    // A title matches the localized header, the raw property name or the raw
                    // label. Example: a column labelled "Name" matches a header cell reading
                    // "Name" even when its localized form differs. Header cells that match nothing
                    // are ignored.
                    var column = columns.FirstOrDefault(c => HeaderOf(c) == title || c.Name == title || c.Label == title);
                    if (column != null) map[cell.ColumnIndex] = column;
                }

            var errors = new List<string>();
            var cache = new CacheData();
            var batch = new List<RowData>();
            // Data starts on the row after the header.
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                var row = sheet.GetRow(r);
                // A row counts as blank when every mapped cell is empty. With an empty map, All is
                // true for every row, so every row is skipped and onComplete gets an empty string.
                if (row == null || map.Keys.All(i => string.IsNullOrWhiteSpace(row.GetCell(i)?.ToString()))) continue;
                try
                {
                    // The true argument allows a non-public parameterless constructor.
                    var entity = (Entity)Activator.CreateInstance(entityType, true);
                    foreach (var pair in map)
                    {
                        var cell = row.GetCell(pair.Key);
                        // Blank cells leave the property at whatever value the new entity already
                        // has.
                        if (cell == null || string.IsNullOrWhiteSpace(cell.ToString())) continue;
                        var property = pair.Value.ManagedProperty;
                        try
                        {
                            entity.SetProperty(property, Convert(cell, property.PropertyType, cache));
                        }
                        catch (Exception ex)
                        {
                            // The error is tagged with the column header and rethrown to the outer
                            // catch, so one bad cell discards the whole row.
                            throw new InvalidOperationException("[{0}] {1}".FormatArgs(HeaderOf(pair.Value), ex.GetBaseException().Message));
                        }
                    }
                    var data = new RowData { RowIndex = r, Entity = entity };
                    // The callback gets the same CacheData for every row of this import, so enum
                    // lookups are shared across rows.
                    onRowDataRead?.Invoke(data, cache);
                    batch.Add(data);
                }
                catch (Exception ex)
                {
                    // r is NPOI's zero-based index, so the message shows the row number Excel
                    // displays. Example: the first data row under a header at index 0 is r = 1 and
                    // is reported as 第[2]行.
                    errors.Add($"第[{r + 1}]行:{ex.GetBaseException().Message}");
                }
                // Example: with 250 good rows and BatchSize 100, saves happen at 100 and 200 rows
                // here, and the last 50 are saved after the loop.
                if (batch.Count >= BatchSize) Save(batch, onSave, errors);
            }
            Save(batch, onSave, errors);
            // Errors are joined with CRLF. When there are none the string is empty.
            onComplete?.Invoke(string.Join("\r\n", errors));
        }

        private static void Save(List<RowData> batch, Action<IList<RowData>> onSave, List<string> errors)
        {
            // An empty batch is skipped, so onSave never receives an empty list.
            if (batch.Count == 0) return;
            try
            {
                // A copy is passed because the batch is cleared right after, even when onSave
                // fails.
                onSave(batch.ToList());
            }
            catch (Exception ex)
            {
                // A save error has no row number, and the failed rows are not retried.
                errors.Add(ex.GetBaseException().Message);
            }
            batch.Clear();
        }

        private static string HeaderOf(EntityPropertyViewMeta column) => (column.Label ?? column.Name).L10N();

        /// <summary>
        /// Only a .xls extension, in any letter case, gives the old binary format. Every other name
        /// gets the XML format.
        /// </summary>
        private static IWorkbook CreateWorkbook(string fileName)
            => string.Equals(Path.GetExtension(fileName), ".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();

        /// <summary>单元格的值转为属性的类型</summary>
        private static object Convert(ICell cell, Type type, CacheData cache)
        {
            // Nullable targets are converted as their underlying type. Example: int? becomes int.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            var text = cell.ToString().Trim();
            // For a number that is not formatted as a date, the raw double is formatted in the
            // invariant culture instead of using the cell's text.
            if (target == typeof(string)) return cell.CellType == CellType.Numeric && !DateUtil.IsCellDateFormatted(cell) ? cell.NumericCellValue.ToString(CultureInfo.InvariantCulture) : text;
            if (target.IsEnum)
            {
                // Enum lookups are cached per enum type and text. A failed lookup throws before
                // anything is stored, so it is tried again on the next row.
                if (!cache.EnumData.TryGetValue(target, out var values)) cache.EnumData[target] = values = new Dictionary<string, Enum>();
                if (!values.TryGetValue(text, out var value))
                    values[text] = value = (Enum)(EnumViewModel.LabelToEnum(text, target) ?? throw new InvalidOperationException("“{0}”不是有效的{1}".FormatArgs(text, target.Name)));
                return value;
            }
            // A numeric cell is read as an Excel date value. Any other cell is parsed from its
            // text with DateTime.Parse.
            if (target == typeof(DateTime)) return cell.CellType == CellType.Numeric ? cell.DateCellValue : DateTime.Parse(text);
            // A boolean cell gives its value directly. For text, "是" means true and anything else
            // goes through bool.Parse.
            if (target == typeof(bool)) return cell.CellType == CellType.Boolean ? cell.BooleanCellValue : text == "是" || bool.Parse(text);
            // Numeric cells convert from double. Example: 3.0 becomes int 3.
            if (cell.CellType == CellType.Numeric) return System.Convert.ChangeType(cell.NumericCellValue, target, CultureInfo.InvariantCulture);
            // Any other type is converted from the trimmed text with the invariant culture.
            // Example: "1.5" becomes decimal 1.5.
            return System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }
}
