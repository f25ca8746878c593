/*
 * Sends shipping orders to the ERP and writes the ERP's bill numbers back into the WMS. Each order
 * gets an ERP batch id, and then its upload method is chosen by order type and source type. The
 * push parameters carry per-entry row counts taken from the order's details and assigns. Audit
 * uploads are logged under the batch id. Bill numbers and keys are written back to orders or
 * assigns inside a WMS transaction.
 */
using Microsoft.Extensions.Configuration;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.LogEvent;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出货单上传实现
    /// </summary>
    public partial class ShippingOrderUploadController : DomainController
    {
        #region 出货单上传
        /// <summary>
        /// Uploads each order separately, each with its own batch id. values must really be a
        /// List&lt;ShippingOrder&gt;: the as cast gives null for any other list, and the foreach
        /// then throws.
        /// </summary>
        public virtual void ShippingSaveInvTransactionsToInf<T>(List<T> values, OrderType orderType, int cloudType, SourceType? sourceType = null)
        {
            List<ShippingOrder> shippingOrders = values as List<ShippingOrder>;
            foreach (var shippOrder in shippingOrders)
            {
                // The order is wrapped in a one-item list, so each ERP upload covers just this
                // order and its batch id.
                List<ShippingOrder> shippingOrders1 = new List<ShippingOrder>() { shippOrder };
                // The batch id is fetched by order No and passed down to the upload methods and
                // their logs.
                double? erpBatchId = AppRuntime.Service.Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(shippOrder.No);
                ShippingOrderUploadErp(shippingOrders1, orderType, cloudType, sourceType, erpBatchId);
            }
        }
        #endregion
        #region 出货单上传
        /// <summary>
        /// 发运单上传ERP（反馈单据确认）：按发运单整单上传，同发运单上传ERP接口
        /// </summary>
        public virtual void ShippingOrderUploadErp(List<ShippingOrder> shippingOrders)
        {
            // A null or empty list returns early, before the shipment service is resolved.
            if (shippingOrders == null || shippingOrders.Count == 0) return;
            // Duplicate order ids are removed before the hand-off, and an empty list of doubles is
            // passed as the second argument.
            AppRuntime.Service.Resolve<CYVIVO.WMS.Shipment.Interfaces.ShipmentController>().ShippingOrderUploadErp(shippingOrders.Select(p => p.Id).Distinct().ToList(), new List<double>());
        }

        /// <summary>
        /// Picks an upload path from orderType. An order type that has no case uploads nothing.
        /// </summary>
        public virtual void ShippingOrderUploadErp<T>(List<T> values, OrderType orderType, int cloudType, SourceType? sourceType = null, double? ErpBatchId = null)
        {
            switch (orderType)
            {
                case OrderType.SupplierReturn:
                    var soOrders = values as List<ShippingOrder>;
                    // Supplier returns are split by each order's own SourceType: Erp orders go to
                    // one list and PC or PDA orders to the other. Orders from any other source
                    // fall into neither list. Both upload calls run even when a list is empty.
                    var soRQPM = soOrders.Where(s => s.SourceType == SourceType.Erp).ToList();
                    var soOtherOut = soOrders.Where(s => s.SourceType == SourceType.PC || s.SourceType == SourceType.PDA).ToList();
                    UploadSupplierReturn(cloudType, soRQPM, ErpBatchId);
                    UploadOtherSupplierReturn(cloudType, soOtherOut, ErpBatchId);
                    break;
                case OrderType.WorkFeed:
                    var workFeedorders = values as List<ShippingOrder>;
                    // Work feeds are split into WebService orders and all others. Each upload runs
                    // only when its list has orders.
                    var swWorkFeedorders = workFeedorders.Where(p => p.SourceType == SourceType.WebService).ToList();
                    var ohWorkFeedorders = workFeedorders.Where(p => p.SourceType != SourceType.WebService).ToList();
                    if (ohWorkFeedorders.Count() > 0) UploadOutWorkFeed(cloudType, ohWorkFeedorders, ErpBatchId);
                    if (swWorkFeedorders.Count() > 0) UploadOutWorkFeedSO(cloudType, swWorkFeedorders, ErpBatchId);
                    break;
                case OrderType.OtherOut:
                    var sooOrders = values as List<ShippingOrder>;
                    // For other-out orders, the sourceType argument decides the path, not each
                    // order's SourceType. A null value or any source other than PC, PDA or
                    // Interface uploads nothing.
                    if (SourceType.PC == sourceType || SourceType.PDA == sourceType)
                    {
                        UploadPcOtherOut(cloudType, sooOrders, ErpBatchId);
                    }
                    else if (SourceType.Interface == sourceType)
                    {
                        UploadInterfaceOtherOut(cloudType, sooOrders, ErpBatchId);
                    }
                    break;
                case OrderType.ProductionIssue:
                    var sobills = values as List<ShippingOrder>;
                    // Every source except Interface, null included, takes the UploadWorkFeedSO
                    // path.
                    if (sourceType != SourceType.Interface)
                        UploadWorkFeedSO(cloudType, sobills, ErpBatchId);
                    else
                        UploadWorkFeedExt(cloudType, sobills, ErpBatchId);
                    break;
                case OrderType.AllocationOut:
                    var sawerpallocations = values as List<ShippingOrder>;
                    // PC allocations upload order by order through CreateDirectUploadErp.
                    if (SourceType.PC == sourceType)
                    {
                        foreach (var order in sawerpallocations)
                        {
                            CreateDirectUploadErp(order, ErpBatchId);
                        }
                    }
                    else if (SourceType.Interface == sourceType)
                    {
                        // Only delivered orders whose transaction is named "直接调拨单" are audited as
                        // direct allocations.
                        var directAlls = sawerpallocations.Where(s => s.OrderState == ShippingOrderState.Delivery).Where(s => s.Transaction.Name == "直接调拨单").ToList();
                        foreach (var item in directAlls)
                        {
                            AuditDirectAllocate(item, ErpBatchId);
                        }

                        // Orders named "调拨申请单" are uploaded whatever their state. An order
                        // matching neither name is skipped.
                        var applyAlls = sawerpallocations.Where(s => s.Transaction.Name == "调拨申请单").ToList();
                        foreach (var shippingOrder in applyAlls)
                        {
                            SOTransferApplyUploadErp(shippingOrder, (int)UploadType.BillAudit, ErpBatchId);
                        }
                    }
                    break;
                case OrderType.OtherDispatch:
                    var sawerpotherDispatchs = values as List<ShippingOrder>;
                    // Other dispatches always go through UploadInterfaceSaleOut, whatever the
                    // source.
                    UploadInterfaceSaleOut(cloudType, sawerpotherDispatchs, ErpBatchId);
                    break;
            }
        }
        #endregion

        #region 构建出库上传参数详情

        /// <summary>
        /// 构建出库上传参数详情
        /// </summary>
        /// <param name="toId">ERP系统事务类型（框架填ISC+事务类型）</param>
        /// <param name="dtlDic">出库单来源字典（键值为源单ERP单据类型，枚举为ERP数据转换时的单据行表）</param>
        /// <param name="assignDic">出库单分配明细字典（按明细Id分组）</param>
        /// <param name="RuleId">当前职能添加参数（可以为空字符串）</param>
        /// <returns></returns>
        public virtual PushParam CreateDetailPushParam(string toId, Dictionary<string, List<ShippingOrderDetail>> dtlDic, Dictionary<double, List<ShippingOrderAssign>> assignDic, string RuleId = "")
        {
            // EntryIds is the dictionary's keys joined with commas. The two flags are sent as the
            // strings "false" and "true".
            var pltParam = new PushParam(toId);
            pltParam.EntryIds = string.Join(",", dtlDic.Select(TempN => TempN.Key));
            pltParam.IsEnableDefaultRule = "false";
            pltParam.IsDraftWhenSaveFail = "true";
            // RuleId is set only when the caller supplies a non-empty value.
            if (!string.IsNullOrEmpty(RuleId))
                pltParam.RuleId = RuleId;
            var ValuePairs = new Dictionary<string, string>();
            var assignList = new List<ShippingOrderAssign>();
            var assigns = new List<ShippingOrderAssign>();
            foreach (var item in dtlDic)
            {
                // assignList is reused, so it is cleared for each key. TryGetValue overwrites
                // assigns on every lookup.
                assignList.Clear();
                foreach (var dtl in item.Value)
                {
                    if (assignDic.TryGetValue(dtl.Id, out assigns))
                    {
                        assignList.AddRange(assigns);
                    }
                }
                // Each key is mapped to its total assign count minus one. Example: a key with two
                // details holding 3 and 2 assigns gives "4". A key whose details have no assigns
                // gives "-1".
                ValuePairs.Add(item.Key, (assignList.Count - 1).ToString());
            }
            pltParam.CustomParams = ValuePairs;
            return pltParam;
        }

        /// <summary>
        /// 构建上传参数（适配出库单行是按储位、批次明来创建的情形，例如标准的WorkFeed事务）
        /// </summary>
        /// <param name="toId"></param>
        /// <param name="dtlDic"></param>
        /// <param name="RuleId"></param>
        /// <returns></returns>
        public virtual PushParam AssignCreateDetailPushParam(string toId, Dictionary<string, List<ShippingOrderAssign>> dtlDic, string RuleId = "")
        {
            var pltParam = new PushParam(toId);
            pltParam.EntryIds = string.Join(",", dtlDic.Select(TempN => TempN.Key));
            pltParam.IsEnableDefaultRule = "false";
            pltParam.IsDraftWhenSaveFail = "true";
            if (!string.IsNullOrEmpty(RuleId))
                pltParam.RuleId = RuleId;
            var ValuePairs = new Dictionary<string, string>();
            foreach (var item in dtlDic)
            {
                // Each key is mapped to its assign row count minus one. Example: 3 rows give "2",
                // and an empty list gives "-1".
                ValuePairs.Add(item.Key, (item.Value.Count() - 1).ToString());
            }
            pltParam.CustomParams = ValuePairs;
            return pltParam;
        }
        #endregion

        #region ERP单据审核(下推)
        private ErpUpLoadResult SoUploadErpAudit(string logName, string fromId, string no, double billId, string detailIds, AuditParam auditParam, double? ErpBatchId)
        {
            // The log records the order number, bill id, detail ids and batch id for this upload.
            UploadLog uploadLog = new UploadLog(logName, fromId, no, billId, detailIds, ErpBatchId);
            // Sends the audit request with the fixed operation code 2 and returns the ERP result
            // unchanged.
            return AppRuntime.Service.Resolve<IErpUpload>().ErpUpload<AuditParam>(fromId, 2, uploadLog, auditParam);
        }
        #endregion

        #region 更新出库单ErpNo和ErpKey
        /// <summary>
        /// 如果出库无数量更新出库单
        /// </summary>
        /// <param name="so"></param>
        public virtual void SetShippingEmptyOrderErpNo(ShippingOrder so)
        {
            // Clears both ERP fields to empty strings for this order only, inside a WMS
            // transaction.
            using (var Tx = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                DB.Update<ShippingOrder>()
                    .Set(s => s.ErpNo, string.Empty)
                    .Set(s => s.ErpKey, string.Empty)
                    .Where(s => s.Id == so.Id).Execute();
                // The update is completed here, inside the using block.
                Tx.Complete();
            }
        }
        /// <summary>
        /// 更新出库单ErpNo和ErpKey
        /// </summary>
        /// <param name="so"></param>
        /// <param name="erpId"></param>
        /// <param name="tableName"></param>
        public virtual void SetShippingOrderErpNo(ShippingOrder so, string erpId, string tableName)
        {
            // Looks up the ERP bill by table name and ERP id. Nothing is written unless the lookup
            // succeeds.
            var erpResData = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes<ErpNoParam>(tableName, erpId, new ErpNoParam());
            if (erpResData.IsSuccess)
            {
                var erpNoList = erpResData.Result as List<ErpNoParam>;
                using (var Tx = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    // An empty result changes nothing, but the transaction is still completed.
                    // When the result has rows, only the first one supplies FBillNo as ErpNo and
                    // FID as ErpKey.
                    if (erpNoList.Count > 0)
                    {
                        DB.Update<ShippingOrder>()
                            .Set(s => s.ErpNo, erpNoList.First().FBillNo)
                            .Set(s => s.ErpKey, erpNoList.First().FID)
                            .Where(s => s.Id == so.Id).Execute();
                    }
                    Tx.Complete();
                }
            }
        }
        /// <summary>
        /// 更新出库单分配明细ErpNo和ErpKey
        /// </summary>
        /// <param name="assigns"></param>
        /// <param name="erpId"></param>
        /// <param name="tableName"></param>
        public virtual void SetShippingOrderAssignErpNo(List<ShippingOrderAssign> assigns, string erpId, string tableName)
        {
            var erpResData = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes<ErpNoParam>(tableName, erpId, new ErpNoParam());
            if (erpResData.IsSuccess)
            {
                var erpNoList = erpResData.Result as List<ErpNoParam>;
                using (var Tx = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    if (erpNoList.Count > 0)
                    {
                        // Every listed assign gets the same bill number and key, taken from the
                        // first ERP row. ids is a lazy sequence of the assign ids, used inside the
                        // Where filter.
                        var ids = assigns.Select(p => p.Id);
                        DB.Update<ShippingOrderAssign>()
                            .Set(s => s.ErpBillNo, erpNoList.First().FBillNo)
                            .Set(s => s.ErpBillKey, erpNoList.First().FID)
                            .Where(s => ids.Contains(s.Id)).Execute();
                    }
                    // The transaction is completed whether or not any rows were updated.
                    Tx.Complete();
                }
            }
        }
        #endregion
    }
}
