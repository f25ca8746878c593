/*
 * Runs an import of an Excel file or a DataTable for a business type that implements
 * IBusinessImport. The file path is checked, the file is read into a table by ExcelHelper, and the
 * table is checked for type, emptiness and column count. Blank rows are dropped, the
 * ProcessImportDataPre hook runs, and ImportController.ProcessImportData processes the rows. The
 * result is split into DrSuccess and DrFailed by the message column and passed to the callback.
 * Both entry points return a status message instead of throwing, and exceptions become message
 * text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using CYVIVO.Domain;

namespace CYVIVO.Common.ImportHelper
{
    public class ImportDataHandle
    {
        /// <summary>
        /// A row counts as failed when this column holds non-empty text. The table returned by
        /// ProcessImportData must have this column, or the row split throws.
        /// </summary>
        public static readonly string MessageColumnName = "_MessageTip";
        public static readonly string RowIndex = "_Index";
        public static readonly string ParentId = "_ParentId";
        /// <summary>
        /// These are set only when a table passes every check. Rejected calls do not clear them, so
        /// they keep the rows of the last successful run.
        /// </summary>
        public DataRow[] DrSuccess { get; private set; }
        public DataRow[] DrFailed { get; private set; }
        /// <summary>
        /// The extension is compared case-insensitively, so "a.XLSX" passes while "a.csv" or a name
        /// with no extension fails.
        /// </summary>
        private static bool IsExcelFile(string filePath)
        {
            string ExtName = Path.GetExtension(filePath);
            if (string.Compare(ExtName, ".xlsx", true) == 0 || string.Compare(ExtName, ".xls", true) == 0)
            {
                return true;
            }
            return false;
        }

        public string ImportProcess(string filePath, Type type, ImportCompleted callImportCompleted)
        {
            string strMsg = string.Empty;
            try
            {
                // On each early rejection the callback still gets two empty arrays, so callers can
                // react the same way as for an empty result.
                Action InvokeCompleted = () => { callImportCompleted?.Invoke(new DataRow[0], new DataRow[0]); return; };
                if (!File.Exists(filePath))
                {
                    strMsg = string.Format(("导入的文件【{0}】不存在，请检查路径").L10N(), filePath);
                    InvokeCompleted();
                    return strMsg;
                }

                if (!IsExcelFile(filePath))
                {
                    strMsg = string.Format(("导入的文件【{0}】格式不正确，请导入Excel文件").L10N(), filePath);
                    InvokeCompleted();
                    return strMsg;
                }

                ExcelHelper eh = new ExcelHelper(filePath);
                DataTable importTable = eh.ExcelToDataTable(string.Empty, true);
                // The path is passed on so that messages from the table overload can name the
                // file.
                strMsg = ImportProcess(importTable, type, callImportCompleted, filePath);
            }
            catch (Exception ex)
            {
                // When an exception occurs here, the callback is not invoked and only the message
                // reports the failure.
                strMsg = "错误异常:" + ex.Message;
            }
            return strMsg;
        }

        public string ImportProcess(DataTable importTable, Type type, ImportCompleted callImportCompleted, string fileName = "")
        {
            CYVIVO.Logging.LogManager.Logger.Error("============================== ImportProcess 开始============================");
            string strMsg = string.Empty;
            // For example, fileName "a.xlsx" puts "【a.xlsx】" into the messages, while an empty
            // name adds nothing.
            string filePathMsg = fileName.IsNullOrEmpty() ? string.Empty : "【{0}】".FormatArgs(fileName);
            try
            {
                // When the check fails, strMsg already holds the reason and is returned unchanged.
                if (CheckImportFile(importTable, type, callImportCompleted, filePathMsg, ref strMsg))
                {
                    CYVIVO.Logging.LogManager.Logger.Error("============================== flag begin============================");
                    // Blank rows are removed before pre-processing and the controller run, so they
                    // are never reported as failed rows.
                    RemoveEmptyData(importTable);
                    importTable = ProcessImportDataPre(importTable, type);
                    importTable = AppRuntime.Service.Resolve<ImportController>().ProcessImportData(importTable, type);
                    // A DBNull message converts to "", so a row with no message counts as a
                    // success.
                    DrFailed = importTable.AsEnumerable().Where(r => !string.IsNullOrEmpty(r[ImportDataHandle.MessageColumnName].ToString())).ToArray();
                    DrSuccess = importTable.AsEnumerable().Where(r => string.IsNullOrEmpty(r[ImportDataHandle.MessageColumnName].ToString())).ToArray();

                    if (callImportCompleted != null)
                    {
                        callImportCompleted.Invoke(DrSuccess, DrFailed);
                    }
                    strMsg = string.Format("文件{0}导入完成！", filePathMsg);
                    CYVIVO.Logging.LogManager.Logger.Error("============================== flag end============================");
                }
            }
            catch (Exception ex)
            {

                // When an inner exception exists, its message replaces the outer one.
                strMsg = "错误异常:" + ex.Message;
                if (ex.InnerException != null)
                    strMsg = "错误异常:" + ex.InnerException?.Message;

                CYVIVO.Logging.LogManager.Logger.Error("============================== ImportProcess 异常", ex);
            }

            return strMsg;
        }

        public virtual DataTable ProcessImportDataPre(DataTable importTable, Type type)
        {
            return importTable;
        }

        /// <summary>
        /// Only the column count is compared; header names and order are not. For example, five
        /// columns against a five-entry list pass even if the headers differ. Subclasses can
        /// override this for a stricter check.
        /// </summary>
        protected virtual bool ValidColumnNames(DataTable dt, List<string> columnList)
        {
            var isValid = true;
            if (dt.Columns.Count != columnList.Count)
            {
                isValid = false;
                return isValid;
            }
            return isValid;
        }

        private void RemoveEmptyData(DataTable dt)
        {

            // A row counts as blank when every cell is null, DBNull (which converts to "") or
            // whitespace only. The first non-blank cell stops the scan.
            DataRow[] drs = dt.AsEnumerable().Where(p =>
            {
                var flag = true;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (p[dc] != null && !string.IsNullOrEmpty(p[dc].ToString().Trim()))
                    {
                        flag = false;
                    }

                    if (!flag) { break; }
                }
                return flag;
            }).ToArray();

            // The rows are collected first and removed afterwards, so the table is not changed
            // while it is being enumerated.
            for (int i = 0; i < drs.Length; i++)
            {
                dt.Rows.Remove(drs[i]);
            }
        }

        private bool CheckImportFile(DataTable importTable, Type type, ImportCompleted callImportCompleted, string filePathMsg, ref string strMsg)
        {
            var flag = true;
            // When the type check fails, the callback is not invoked, unlike the other two
            // rejections.
            if (!typeof(IBusinessImport).IsAssignableFrom(type))
            {
                strMsg = "请检查传入的业务导入对象类型，必须继承IBusinessImport";
                flag = false;
            }

            Action InvokeCompleted = () => { callImportCompleted?.Invoke(new DataRow[0], new DataRow[0]); return; };
            if (flag && importTable != null && importTable.Rows.Count == 0)
            {
                strMsg = string.Format(("导入的文件{0}内容为空").L10N(), filePathMsg);
                InvokeCompleted();
                flag = false;
            }

            if (flag)
            {
                // An instance of the import type is resolved from the service container only to
                // read its expected ColumnNameList.
                var ibi = AppRuntime.Service.Resolve(type) as IBusinessImport;
                if (!ValidColumnNames(importTable, ibi.ColumnNameList))
                {
                    strMsg = string.Format(("导入的文件{0}列头不符合要求").L10N(), filePathMsg);
                    InvokeCompleted();
                    flag = false;
                }
            }

            return flag;
        }
    }
}
