/*
 * Imports actual counted quantities for the detail lines of one stock count, matched by line
 * number. The import calls CreaetColumnValid first; its validators then run per row. VaildLineNo
 * loads the count once from the row's parent id and records each line number, and VaildQty checks
 * that the quantity is a number of at least zero. Validation failures are appended to the row's
 * message column instead of being returned as false. ProcessBusinessDataHandle stops if any row
 * carries a message; otherwise it updates the matching details and saves the count in one call.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Resources;
using CYVIVO.Inventory;

namespace CYVIVO.WMS.INV.Count.ImportHandles
{
    /// <summary>
    /// Transient lifetime gives each resolution its own instance, so the cached bill and line
    /// dictionary hold state for that instance only.
    /// </summary>
    [Service(FallbackType = typeof(ImportSCDetailHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportSCDetailHandle : IBusinessImport
    {
        /// <summary>
        /// Set by the first row that VaildLineNo sees; later rows reuse it whatever parent id they
        /// carry.
        /// </summary>
        private StockCount bill;

        /// <summary>
        /// 已验证的行
        /// </summary>
        private Dictionary<string, StockCountDetail> dicBillDtl;

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        public IBusinessImport CreaetColumnValid()
        {
           
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // The quantity column is registered as Text; VaildQty does the numeric check itself
            // through BaseTypeValid.ValidFloat.
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Text, true, VaildLineNo, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.Text, true, VaildQty, true));
            return this;           
        }

        public void Dispose()
        {
            if (dicBillDtl != null)
            {
                dicBillDtl.Clear();
                dicBillDtl = null;
            }
        }
        /// <summary>
        /// ColIndex maps a header to its position here, so row values are read by this order.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "行号", "数量",
        };

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // All or nothing: one row with any message blocks the whole import.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;
            var mainData = drs.Select(g => new
            {
                LineNo = g.Field<string>(ColIndex("行号")),
                Qty =  g.Field<string>(ColIndex("数量")),
                DetailInfo = g
            });
            foreach (var mainDataItem in mainData)
            {
                 // Only rows without messages reach here, so every line number was found on the
                 // bill during validation.
                 var listItem = bill.StockCountDetailList.FirstOrDefault(p => p.LineNo == mainDataItem.LineNo);
                 listItem.ActualCountQty = Convert.ToDecimal(mainDataItem.Qty);
                 // Example: system Qty 10 and imported "8" give ActualCountQty 8 and DiffCountQty
                 // -2.
                 listItem.DiffCountQty = listItem.ActualCountQty - listItem.Qty;
                 listItem.CountById = AppRuntime.IdentityId;
                 listItem.CountDate = AppRuntime.Service.Resolve<ToolController>().GetCurrentTime();
            }
            // The bill is saved once, after every row has been applied.
            AppRuntime.Service.Resolve<StockCountController>().SaveStockCount(bill);
        }

        /// <summary>
        /// 验证行号
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dicBillDtl == null)
            {
                dicBillDtl = new Dictionary<string, StockCountDetail>();
            }
           
            double tempParentId = 0;
            string strPId = dr[ImportDataHandle.ParentId].ToString().Trim();
            // A parent id that fails to parse leaves 0.
            double.TryParse(strPId, out tempParentId);

            if (bill == null)
            {
                bill = tempParentId.GetById<StockCount>();
            }

            string lineNo = obj.ToString();
            if (!dicBillDtl.ContainsKey(lineNo))
            {
                var model = bill.StockCountDetailList.FirstOrDefault(p => p.LineNo == lineNo);

                if (model == null)
                {
                    messageTip = "不存在于系统;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else if (model.State == CountState.Close)
                {
                    messageTip = "处于关闭状态;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                // The entry is added even when the line is missing or closed, so a later row with
                // the same line number is reported as a duplicate.
                dicBillDtl.Add(lineNo, model);
            }
            else
            {
                messageTip = "行号存在重复;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // Always true; failures are reported only through the message column.
            return true;
        }
        /// <summary>
        /// 验证数量
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildQty(object obj, out string messageTip, DataRow dr)
        {
            bool valildResult= BaseTypeValid.ValidFloat(obj, out messageTip, dr);
            if(valildResult)
            {
                // Reached only after ValidFloat succeeds. A value such as "-1" appends an error,
                // but the method still returns the ValidFloat result.
                var qty = decimal.Parse(obj.ToString());
                if (qty < 0)
                {
                    messageTip = "必须大于等于0".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            return valildResult;
        }

        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 添加错误信息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends rather than replaces, so messages from several validators build up on one
            // row.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
    }
}
