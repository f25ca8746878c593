/*
 * Imports scrap detail rows (item code, optional lot, scrap quantity, cost center) into detail
 * lines of one cost-center shipping order. CreaetColumnValid attaches a validator to each column.
 * The three validators look up codes, cache every found entity in the three dictionaries and write
 * any problem into the row's message column. ProcessBusinessDataHandle reads those caches to build
 * and save the lines, so validation must fill them before processing runs. Saving happens in one
 * transaction that first deletes the order's existing detail lines. Dispose empties the caches.
 */
using CYVIVO;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 导入草坪报废明细项处理类。
    /// </summary>
    [Service(ServiceLifeStyle = ServiceLifeStyle.Transient, FallbackType = typeof(ImportLawnScrapDetailHandle))]
    public class ImportLawnScrapDetailHandle : IBusinessImport
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        private Dictionary<string, Item> dicItem;
        /// <summary>
        /// Cost centers keyed by code. Only codes that were found are stored. Filled by
        /// VaildCostCenter and read when building each detail line.
        /// </summary>
        private Dictionary<string, CostCenter> dicCostCenter;
        /// <summary>
        /// Lots keyed by lot code. Empty codes and codes that were not found are never added.
        /// </summary>
        private Dictionary<string, Lot> dicLot;


        /// <summary>
        /// 列名列表。
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> {
            "物料编码",
            "物料批次号",
            "报废数",
            "成本中心"
        };
        /// <summary>
        /// 字段规则。
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建.
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Each rule is keyed by its position in ColumnNameList, so reordering that list moves
            // rules to other columns. The lot column is the only one whose second argument is
            // false, which matches the processing step that accepts an empty lot.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true, VaildItem, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, false, VaildLot, true));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.Decimal, true, true));
            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(ImportDataType.String, true, VaildCostCenter, true));
            // Returning the handler itself lets a caller build the rules and use the instance in
            // one expression.
            return this;
        }

        /// <summary>
        /// 主要是清空内存。
        /// </summary>
        public void Dispose()
        {
            // Each dictionary is set to null as well as cleared. Every validator recreates its
            // dictionary when it finds null, so the instance can validate again after Dispose.
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
            if (dicCostCenter != null)
            {
                dicCostCenter.Clear();
                dicCostCenter = null;
            }
            if (dicLot != null)
            {
                dicLot.Clear();
                dicLot = null;
            }
        }

        #region VaildItem
        /// <summary>
        /// 物料效验
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            // Created on first use rather than in a constructor, so a call after Dispose still
            // works.
            if (dicItem == null) dicItem = new Dictionary<string, Item>();
            messageTip = string.Empty;
            string itemcode = obj.ToString();
            if (!itemcode.IsNullOrEmpty())
            {
                // Each distinct code is looked up once. A repeated code that was already found
                // skips the service call and adds no message. A code that was not found is looked
                // up and reported again on each row that uses it.
                if (!dicItem.ContainsKey(itemcode))
                {
                    Item item = AppRuntime.Service.Resolve<ItemController>().GetItem(itemcode);
                    if (item != null)
                    {
                        dicItem.Add(itemcode, item);
                    }
                    else
                    {
                        // The error goes into the row's message column; that column is what
                        // ProcessBusinessDataHandle checks before saving anything.
                        messageTip = "物料编码:[{0}]不存在物料表中,请维护物料基础资料!".L10nFormat(itemcode);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            else
            {
                messageTip = "物料编码不能为空!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // Returns true in every branch. Whether a row passed shows only through messageTip and
            // the row's message column.
            return true;
        }
        #endregion
        #region VaildLot
        /// <summary>
        /// 批次效验
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool VaildLot(object obj, out string messageTip, DataRow dr)
        {
            if (dicLot == null) dicLot = new Dictionary<string, Lot>();
            messageTip = string.Empty;
            string lotcode = obj.ToString();
            // An empty lot code produces no message, because the lot is optional. Processing then
            // leaves AppointLotId unset.
            if (!lotcode.IsNullOrEmpty())
            {
                if (!dicLot.ContainsKey(lotcode))
                {
                    Lot lot = AppRuntime.Service.Resolve<LotController>().GetLot(lotcode);
                    if (lot != null)
                    {
                        dicLot.Add(lotcode, lot);
                    }
                    else
                    {
                        messageTip = "批次:[{0}]不存在表中!".L10nFormat(lotcode);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            return true;
        }
        #endregion
        #region VaildCostCenter
        /// <summary>
        /// 成本中心效验
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool VaildCostCenter(object obj, out string messageTip, DataRow dr)
        {
            // Same lazy-cache pattern as the item validator, so Dispose can null the dictionary
            // safely.
            if (dicCostCenter == null) dicCostCenter = new Dictionary<string, CostCenter>();
            messageTip = string.Empty;
            string costcentercode = obj.ToString();
            if (!costcentercode.IsNullOrEmpty())
            {
                if (!dicCostCenter.ContainsKey(costcentercode))
                {
                    CostCenter costcenter = AppRuntime.Service.Resolve<CostCenterController>().GetCostCenter(costcentercode);
                    if (costcenter != null)
                    {
                        dicCostCenter.Add(costcentercode, costcenter);
                    }
                    else
                    {
                        messageTip = "成本中心:[{0}]不存在表中,请维护成本中心资料!".L10nFormat(costcentercode);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            else
            {
                // Unlike the lot, an empty cost center is an error, because every saved line needs
                // a CostCenterId.
                messageTip = "成本中心不能为空!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }
        #endregion

        #region 中间业务处理
        /// <summary>
        /// 中间业务处理
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // With no rows, nothing is deleted or saved.
            if (drs.Length == 0)
            {
                return;
            }
            //检查是否错误数据。
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
            {
                // If any row carries a validation message, the whole batch is abandoned before the
                // transaction starts. The order's existing details stay untouched.
                return;
            }
            //明细
            var childInfo = drs.Select(g => new
            {
                ItemCode = g.Field<string>(ColIndex("物料编码")),//物料编码
                LotCode = g.Field<string>(ColIndex("物料批次号")),//物料批次号
                ScrapQty = g.Field<string>(ColIndex("报废数")),//报废数量
                CostCenter = g.Field<string>(ColIndex("成本中心")),//成本中心
            });


            // The parent order id comes only from the first row, so all rows are written to that
            // order. If the value does not parse, costCenterSOId stays 0.
            var parentId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double costCenterSOId = 0;
            double.TryParse(parentId, out costCenterSOId);


            var shippingOrderController = AppRuntime.Service.Resolve<ShippingOrderController>();
            var itemPackageController = AppRuntime.Service.Resolve<PackageController>();
            // The item ids come from the validation cache, not from the rows being processed.
            var itemIds = dicItem.Select(p => p.Value.Id).Distinct().ToList();
            EntityList<ItemPackageRule> itemPackageRules = itemPackageController.GetDefaultItemPackageRuleByItemId(itemIds);
            EntityList<ItemPackageRuleDetail> details = itemPackageController.GetMasterUnitItemPackageRuleDetails(itemPackageRules.Select(q => q.Id).Distinct().ToList());

            var ruleController = AppRuntime.Service.Resolve<RuleController>();
            // Both rules are fetched by a fixed name, and their Id is read for every line.
            var AssignRule = ruleController.GetAssignRule("默认标准规则");
            var TurnOverRule = ruleController.GetTurnOverRule("默认标准规则");
            try
            {
                // The delete and every save share this transaction. They are committed only when
                // Complete is reached.
                using (SingleTransactionScope sps = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    //删除已保存明细
                    shippingOrderController.DeleteCostCenterSoDetailByCostCenterSoId(costCenterSOId);
                    // index numbers only the lines that were saved, while rowIndex tracks the
                    // position in drs so errors reach the right source row. For example, with
                    // three rows where the second fails, the saved lines get LineNo "1" and "2",
                    // and the error goes to drs[1].
                    var index = 1;
                    var rowIndex = -1;
                    foreach (var item in childInfo)
                    {
                        rowIndex++;
                        // This lookup sits outside the inner try. A missing key would go to the
                        // outer catch and stop the whole import without Complete.
                        var itemInfo = dicItem[item.ItemCode];
                        try
                        {
                            #region
                            CostCenterSODetail costCenterSODetail = new CostCenterSODetail();
                            costCenterSODetail.GenerateId();
                            costCenterSODetail.ShippingOrderId = costCenterSOId;
                            costCenterSODetail.LineNo = index.ToString();
                            costCenterSODetail.OrderState = ShippingOrderState.New;
                            costCenterSODetail.CostCenterId = dicCostCenter[item.CostCenter].Id;
                            costCenterSODetail.ItemId = dicItem[item.ItemCode].Id;
                            if (item.LotCode.IsNotEmpty())//允许批次为空
                            {
                                costCenterSODetail.AppointLotId = dicLot[item.LotCode].Id;
                            }
                            // The scrap quantity is read as a string and converted here. Its
                            // column rule declares it Decimal.
                            costCenterSODetail.ExpectQty = Convert.ToDecimal(item.ScrapQty);
                            costCenterSODetail.AssignRuleId = AssignRule.Id;
                            costCenterSODetail.TurnOverRuleId = TurnOverRule.Id;
                            // Zero or a negative value, for example "0", is rejected before
                            // saving. The inner catch reports it on that row, and index is not
                            // advanced.
                            if (costCenterSODetail.ExpectQty <= 0)
                            {
                                throw new ValidationException("数量不能小于0".L10N());
                            }
                            RepositoryFactory.Save(costCenterSODetail);
                            index++;
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            // The message is taken from the exception itself when connected
                            // directly. Otherwise the inner exception's message is used when one
                            // exists.
                            var msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);
                            AppendErrorMsg(drs[rowIndex], ImportDataHandle.MessageColumnName, msg);
                            // A failed row is skipped and the loop continues. The remaining rows
                            // are still saved and the transaction is still completed, so a partly
                            // successful import is committed.
                            continue;

                        }
                    }
                    sps.Complete();
                }

            }
            catch (Exception ex)
            {
                // Failures outside the per-row catch (rule lookup, deletion, cache misses, commit)
                // are rethrown as ValidationException carrying only the original message. Complete
                // has not run in that case.
                throw new ValidationException(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// The column's position in ColumnNameList is used as the DataRow field index, so the
        /// table's columns must be in that same order. A name not in the list gives -1.
        /// </summary>
        int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }
        /// <summary>
        /// 附加错误信息。
        /// </summary>
        /// <param name="row">错误行。</param>
        /// <param name="errorMsg">错误信息。</param>
        void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // The new message is appended with no separator. A row with existing text "A" that
            // receives "B" ends up with "AB".
            row[columnName] += errorMsg;
        }
    }
}
