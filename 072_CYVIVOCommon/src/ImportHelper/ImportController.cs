/*
 * Runs an import by passing a spreadsheet DataTable through a business-specific IBusinessImport,
 * which supplies column names and per-column validators. ProcessImportData gets that handler from
 * the service container. ProcessBusinessData then adds a message column and a row-index column,
 * trims the configured columns and lets an IBusinessImportExt pre-process the table. It then
 * removes rows that fail validation and passes the rest to the handler. The full table is returned
 * to the caller, with messages written on the rejected rows.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Logging;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.Common.ImportHelper
{
    public class ImportController:DomainController
    {
        /// <summary>
        /// 处理导入数据
        /// </summary>
        /// <param name="importTable">导入的数据</param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual DataTable ProcessImportData(DataTable importTable, Type type)
        {
            try
            {
                // The handler is looked up by type. A resolved service that isn't an
                // IBusinessImport becomes null, and the exception this causes is caught below and
                // wrapped like any other failure.
                var businessImport = AppRuntime.Service.Resolve(type) as IBusinessImport;
                // CreaetColumnValid returns the instance to use from here on, so its result
                // replaces the resolved one.
                businessImport = businessImport.CreaetColumnValid();
                return ProcessBusinessData(importTable, businessImport);
            }
            catch (Exception ex)
            {
                // Every failure is logged and rethrown as a PlatformException, with the original
                // exception kept as the inner exception.
                LogManager.Logger.Debug(ex);
                throw new PlatformException("处理导入数据失败", ex);
            }
        }

        /// <summary>
        /// 将导入数据根据导入类型分类
        /// </summary>
        /// <param name="importTable"></param>
        /// <param name="businessImport"></param>
        /// <returns></returns>
        private DataTable ProcessBusinessData(DataTable importTable, IBusinessImport businessImport)
        {
            // Both helper columns are added after the sheet's columns, so positional indexes taken
            // from ColumnNameList still point at the original data.
            importTable.Columns.Add(ImportDataHandle.MessageColumnName);
            importTable.AsEnumerable().ForEach(row =>
            {
                row[ImportDataHandle.MessageColumnName] = string.Empty;
            }

            );
            importTable.Columns.Add(ImportDataHandle.RowIndex, typeof(int));
            importTable.AsEnumerable().ForEach(row =>
            {
                // Stores the row's zero-based position in the table, in reading order; the first
                // data row gets 0.
                row[ImportDataHandle.RowIndex] = importTable.Rows.IndexOf(row);
            }
            );

            //数据格式验证
            Trim(importTable, businessImport);

            // Trimming runs before pre-processing and validation, so both see the trimmed values.
            if (businessImport is IBusinessImportExt)
            {
                var tmpIBusinessImportExt = (IBusinessImportExt)businessImport;
                tmpIBusinessImportExt.PreBusinessDataHandle(importTable);
            }
            // Only rows that pass every validator reach ProcessBusinessDataHandle; rejected rows
            // stay in the returned table with their messages.
            var validQueryTable = ValidDataFormat(importTable, businessImport);

            businessImport.ProcessBusinessDataHandle(validQueryTable);
            return importTable;
        }

        /// <summary>
        /// 数据格式验证,去除不满足数据格式的数据并返回满足的数据
        /// </summary>
        private DataRow[] ValidDataFormat(DataTable importTable, IBusinessImport businessImport)
        {
            // The filter writes messages as a side effect, and ToArray forces it to run over every
            // row before the method returns.
            return importTable.AsEnumerable().Where(r =>
            {
                var tip = string.Empty;
                foreach (var colValid in businessImport.ColumnValidList)
                {
                    var tmptip = string.Empty;
                    // Validators are keyed by column name, and the value is read at that name's
                    // position in ColumnNameList, so the list's order must match the table's
                    // column order.
                    int columnIdx = businessImport.ColumnNameList.IndexOf(colValid.Key);
                    if (!colValid.Value.OnValidation(r[columnIdx], out tmptip, r))
                    {
                        string excelColumnName = businessImport.ColumnNameList[columnIdx];
                        // All failures in a row are joined with ";", each starting with its column
                        // name: if columns A and B fail, the message is "A" + tipA + ";" + "B" +
                        // tipB.
                        tip = string.IsNullOrEmpty(tip) ? excelColumnName + tmptip : tip + ";" + excelColumnName + tmptip;
                    }
                }
                //则剔除不满足格式要求的数据
                if (!string.IsNullOrEmpty(tip))
                {
                    r[ImportDataHandle.MessageColumnName] = tip.Trim(',');
                    return false;
                }
                return true;
            }
                ).ToArray();
        }

        /// <summary>
        /// 当配置为Trim时，去除空格
        /// </summary>
        /// <param name="importTable"></param>
        /// <param name="businessImport"></param>
        private void Trim(DataTable importTable, IBusinessImport businessImport)
        {
            // Only validators flagged IsTrim count here; their columns are trimmed in place on
            // every row.
            var trimColList = businessImport.ColumnValidList.Where(p => p.Value.IsTrim).ToList();
            importTable.AsEnumerable().ForEach(dr =>
            {
                foreach (var col in trimColList)
                {
                    var idx = businessImport.ColumnNameList.IndexOf(col.Key);
                    // A configured column missing from ColumnNameList throws, but only when the
                    // table has rows, because the check runs inside the per-row loop.
                    if (idx == -1)
                    {
                        throw new Exception("ColumnNameList中无法找到字段[{0}]".L10nFormat(col.Key));
                    }
                    // ToString turns DBNull into an empty string, so empty cells in trimmed
                    // columns become empty strings.
                    dr[idx] = dr[idx].ToString().Trim();
                }
            });
        }
    }
}
