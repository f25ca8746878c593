/*
 * Imports a BOM from a sheet already loaded into a DataTable, following an import solution.
 * ImportProcess strips blank rows, then CheckImportFile checks the table against the solution's
 * detail mappings and fills empty cells with defaults. Only after that does it hand the table to
 * ElecProductBomController.ProcessImportData. Because the check writes into the table, processing
 * sees the defaulted values. The outcome is a user-facing message string, and after a successful
 * run the parsed rows are kept in DrDetail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Elec.Core.Common;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Elec.Items.ProductBoms
{
    public class ProductBomDataHandle
    {
        /// <summary>
        /// ImportProcess
        /// </summary>
        /// <param name="importTable"></param>
        /// <param name="solution"></param>
        /// <param name="importInfo"></param>
        /// <returns></returns>
        public string ImportProcess(DataTable importTable, ProductBomImportSolution solution, ProductBomImportInfo importInfo)
        {
            Logging.LogManager.Logger.Error("============================== ImportProcess 开始============================");
            // Stays empty if the file passes the check but the controller returns null, so callers
            // get an empty string in that case.
            string strMsg = string.Empty;
            try
            {
                var type = typeof(ProductBomDetail);
                //清除空白行
                ExcelConvert.RemoveEmptyData(importTable, solution.BeginRow - 1);
                //检查导入文件是否合格
                var isFileValid = CheckImportFile(importTable, solution, type, ref strMsg);
                if (isFileValid)
                {
                    Logging.LogManager.Logger.Error("============================== flag begin============================");
                    var proveller = AppRuntime.Service.Resolve<ElecProductBomController>();
                    // ret.StrMsg carries the controller's error. Success is an empty message with
                    // a non-null DataList; that case replaces the message with a completion text
                    // and stores the rows.
                    var ret = proveller.ProcessImportData(importTable, solution, importInfo);
                    if (ret != null)
                    {
                        strMsg = ret.StrMsg;
                        if (string.IsNullOrEmpty(ret.StrMsg) && ret.DataList != null)
                        {
                            DrDetail = ret.DataList;
                            strMsg = "文件导入完成！";
                        }
                    }
                    Logging.LogManager.Logger.Error("============================== flag end============================");
                }
            }
            catch (Exception e)
            {
                // Any exception, including one thrown during the check, becomes the returned
                // message instead of propagating to the caller.
                strMsg = "错误异常:" + e.Message;
                Logging.LogManager.Logger.Error("============================== ImportProcess 异常", e);
            }

            return strMsg;
        }

        /// <summary>
        /// CheckImportFile
        /// </summary>
        /// <param name="importTable"></param>
        /// <param name="solution"></param>
        /// <param name="type"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        private bool CheckImportFile(DataTable importTable, ProductBomImportSolution solution, Type type, ref string strMsg)
        {
            bool isValid = true;
            // Each early exit sets strMsg to the reason and returns false. The checks run in
            // order, so only the first failure is reported.
            if (importTable == null || importTable.Rows.Count == 0)
            {
                strMsg = "导入的文件内容为空，请检查".L10N();
                return false;
            }
            if (solution == null)
            {
                strMsg = "方案不存在，请检查！".L10N();
                return false;
            }
            if (solution.DetailList == null || !solution.DetailList.Any())
            {
                strMsg = "方案明细不存在，请检查！".L10N();
                return false;
            }

            //获取最大列数
            var maxCol = -1;
            var maxRow = -1;

            foreach (var item in solution.DetailList)
            {
                // The maxCol + 1 comparison below treats this index as zero-based, so a highest
                // index of 4 requires at least five table columns.
                var index = ExcelConvert.ToIndex(item.ExcelColumn);
                maxCol = Math.Max(maxCol, index);
                // Details without ExcelRow leave maxRow unchanged. If none has one, maxRow stays
                // -1 and the row-count check cannot fail.
                maxRow = Math.Max(maxRow, !(item.ExcelRow.HasValue) ? maxRow : item.ExcelRow.Value);
            }
            //如果设定的excel列数大于导入的文件的列数则报错
            if (importTable.Columns.Count < (maxCol + 1))
            {
                strMsg = "导入文件的列数不能比【方案设置】中的列数少，请检查！".L10N();
                return false;
            }
            //如果设定的excel行数大于导入的文件的行数则报错
            if (importTable.Rows.Count < maxRow)
            {
                strMsg = "导入文件的列数不能比【方案设置】中的行数少，请检查！".L10N();
                return false;
            }

            // The item-code mapping is required no matter which other details the solution has.
            var propertyCode = solution.DetailList.FirstOrDefault(w => w.PropertyName == ProductBomDetail.ItemCodeProperty.Name);

            if (propertyCode == null)
            {
                strMsg = "导入【方案设置】不存在【物料编码】列，请检查！".L10N();
                return false;
            }

            foreach (var item in solution.DetailList)
            {
                // Type checking and default filling are skipped for material attributes, the main
                // material code and the Gssp property.
                if (item.IsProperty == false && item.PropertyName != "MainMaterialCode" && item.PropertyName != ProductBomDetailExtension.GsspProperty.Name)
                {
                    // The target type comes from the ProductBomDetail property of the same name. A
                    // name with no such property yields null here, and the resulting
                    // NullReferenceException is caught by ImportProcess.
                    var ptype = type.GetProperty(item.PropertyName).PropertyType;

                    int index = ExcelConvert.ToIndex(item.ExcelColumn);
                    var rowIndex = 0;

                    if (item.ExcelRow.HasValue)
                    {
                        // ExcelRow is one-based, so a mapping at row 3 reads table row index 2 as
                        // a single fixed cell, not a column of data.
                        rowIndex = item.ExcelRow.Value - 1;

                        // A DBNull cell is overwritten with the detail's Default before
                        // validation, so the default itself must convert to the target type.
                        if (Convert.IsDBNull(importTable.Rows[rowIndex][index])) importTable.Rows[rowIndex][index] = item.Default;
                        isValid = ExcelConvert.ValidDataTable(ptype, rowIndex, index, importTable.Rows[rowIndex][index], ref strMsg);

                        if (!isValid) return false;
                    }
                    else
                    {
                        // Without ExcelRow, every row from BeginRow onward is checked. For
                        // example, BeginRow 2 starts at index 1 and skips the first row.
                        rowIndex = solution.BeginRow - 1;

                        for (int i = rowIndex; i < importTable.Rows.Count; i++)
                        {
                            if (Convert.IsDBNull(importTable.Rows[i][index])) importTable.Rows[i][index] = item.Default;
                            isValid = ExcelConvert.ValidDataTable(ptype, i, index, importTable.Rows[i][index], ref strMsg);

                            // Stops at the first bad cell, leaving strMsg as ValidDataTable set it
                            // through its ref parameter.
                            if (!isValid) return false;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// DrDetail
        /// </summary>
        public List<ProductBomDetailViewModel> DrDetail { get; private set; } = null;

    }
}
