/*
 * Turns scanned serial labels into confirmed, picked and shipped assignment lines on a shipping
 * order, records the scanned serials against the order, and posts the stock deduction.
 * CreateShippingOrderAssignData groups label data into one assignment per distinct item, lot,
 * location, LPN, storer, project and task, matched to posted on-hand stock. It then creates
 * confirmation tasks and finishes them automatically. Each assignment becomes a stock transaction
 * through DeliverInvTransactionBySolderPaste, and the transactions are deducted in one batch.
 * CreateShippingOrderSnData reads the assignments already on the order, so it needs them to exist
 * first. The remaining public checks throw ValidationException to block cancellation, duplicate
 * serials, or picks that exceed lot-count limits in turnover rules.
 */
using CYVIVO.Domain;
using CYVIVO.WMS.Shipment.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core.Enums;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Commom;
namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// Builds assignments only when serials were scanned, but always creates and finishes
        /// confirm tasks and posts inventory for every detail on the order. snDict values supply
        /// the stock keys and quantities. lotDict maps lot numbers to lots, and soDtlDict maps an
        /// item id to its shipping order detail.
        /// </summary>
        private void CreateShippingOrderAssignData(ShippingOrder so, SOParameData data, List<LotLpnOnhand> onhands, Dictionary<string, LabelSnLocationData> snDict, Dictionary<double, ShippingOrderDetail> soDtlDict, Dictionary<string, Lot> lotDict)
        {
            EntityList<ShippingOrder> soList;
            List<TaskCollectData> taskDataList;
            if (data.RIDList.Count > 0)
            {
                // Labels that share all eight key fields merge into one group, and their
                // quantities are summed. For example, two labels of 5 and 3 for the same item, lot
                // and location become one entry with Qty 8.
                var confirmData = snDict
                    .GroupBy(p => new
                    {
                        ItemId = p.Value.ItemId,
                        Lot = p.Value.Lot,
                        ItemExtPropName = p.Value.ItemExtPropName,
                        StorageLocationId = p.Value.StorageLocationId,
                        Lpn = p.Value.Lpn,
                        StorerCode = p.Value.StorerCode,
                        ProjectNo = p.Value.ProjectNo,
                        TaskNo = p.Value.TaskNo
                    })
                    .Select(p => new
                    {
                        ItemId = p.Key.ItemId,
                        Lot = p.Key.Lot,
                        ItemExtPropName = p.Key.ItemExtPropName,
                        StorageLocationId = p.Key.StorageLocationId,
                        Lpn = p.Key.Lpn,
                        Qty = p.Sum(q => q.Value.Qty),
                        datas = p.ToList(),
                        StorerCode = p.Key.StorerCode,
                        ProjectNo = p.Key.ProjectNo,
                        TaskNo = p.Key.TaskNo
                    })
                    .Distinct()
                    .ToList();
                // Each group becomes one fully processed assignment that is confirmed, picked and
                // shipped at once. Picking and shipping quantities equal the grouped quantity, and
                // the target location equals the source.
                confirmData.ForEach(p =>
                {
                    var shippingOrderAssign = new ShippingOrderAssign();
                    shippingOrderAssign.GenerateId();
                    // The next number is the highest numeric part after the first character of
                    // existing assign ids. With D1 and D3 present the new id is D4, and an empty
                    // list gives D1. The list grows inside this loop, so later groups keep
                    // counting up. A non-numeric tail makes int.Parse throw.
                    var index = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                    shippingOrderAssign.AssignId = $"D{(index + 1)}".Trim();
                    shippingOrderAssign.AssignDate = DateTime.Now;
                    shippingOrderAssign.AssignerId = AppRuntime.IdentityId;
                    shippingOrderAssign.AssignQty = p.Qty;
                    shippingOrderAssign.IsConfirm = true;
                    shippingOrderAssign.IsManual = true;
                    shippingOrderAssign.IsPicking = true;
                    shippingOrderAssign.ItemId = p.ItemId;
                    // A lot number with no entry in lotDict throws KeyNotFoundException.
                    shippingOrderAssign.LotId = lotDict[p.Lot].Id;
                    shippingOrderAssign.SourceStorageLocationId = p.StorageLocationId.Value;
                    // Empty LPN, storer, project and task values become "*", so they match on-hand
                    // rows that store "*" for no value.
                    shippingOrderAssign.Lpn = p.Lpn.IsNullOrEmpty() ? "*" : p.Lpn;
                    var storerCode = p.StorerCode.IsNullOrEmpty() ? "*" : p.StorerCode;
                    var projectNo = p.ProjectNo.IsNullOrEmpty() ? "*" : p.ProjectNo;
                    var taskNo = p.TaskNo.IsNullOrEmpty() ? "*" : p.TaskNo;
                    // Only POSTED stock in the order's shipping warehouse that matches every key
                    // field qualifies. The first match is used even if several exist.
                    var onhand = onhands.FirstOrDefault(q => q.ItemId == shippingOrderAssign.ItemId && q.WarehouseId == so.ShippingWareHouseId && q.StorageLocationId == shippingOrderAssign.SourceStorageLocationId && q.Lpn == shippingOrderAssign.Lpn && q.LotId == shippingOrderAssign.LotId
                     && q.StorerCode == storerCode && q.ProjectNo == projectNo && q.TaskNo == taskNo && q.State == OnhandState.POSTED);
                    if (onhand == null) throw new ValidationException("没有可用的库存!");
                    shippingOrderAssign.LotLpnOnhandId = onhand.Id;
                    shippingOrderAssign.PickerId = AppRuntime.IdentityId;
                    shippingOrderAssign.PickingDate = DateTime.Now;
                    shippingOrderAssign.PickingLotId = shippingOrderAssign.LotId;
                    shippingOrderAssign.PickingLotLpnOnhandId = onhand.Id;
                    shippingOrderAssign.PickingLpn = shippingOrderAssign.Lpn;
                    shippingOrderAssign.PickingStorageLocationId = shippingOrderAssign.SourceStorageLocationId;
                    shippingOrderAssign.PickingQty = p.Qty;
                    shippingOrderAssign.ShippingQty = p.Qty;
                    shippingOrderAssign.ShipperId = AppRuntime.IdentityId;
                    shippingOrderAssign.ShippingDate = DateTime.Now;
                    shippingOrderAssign.TargetLpn = "*";
                    shippingOrderAssign.TargetStorageLocationId = shippingOrderAssign.SourceStorageLocationId;
                    // soDtlDict is keyed by item id, so each item resolves to one detail. A
                    // missing item throws.
                    shippingOrderAssign.ShippingOrderDetailId = soDtlDict[shippingOrderAssign.ItemId].Id;
                    shippingOrderAssign.ShippingOrderId = so.Id;
                    shippingOrderAssign.ItemExtPropName = soDtlDict[shippingOrderAssign.ItemId].ItemExtPropName;
                    shippingOrderAssign.ItemExtProp = soDtlDict[shippingOrderAssign.ItemId].ItemExtProp;
                    shippingOrderAssign.FEvtatroZczh1 = soDtlDict[shippingOrderAssign.ItemId].Item?.FEvtatroZczh1;
                    shippingOrderAssign.FEvtatroYxqx = soDtlDict[shippingOrderAssign.ItemId].Item?.FEvtatroYxqx;
                    shippingOrderAssign.LotAtt08 = onhand.LotAtt08;
                    // The detail takes its ERP warehouse from the matched stock location. If one
                    // item spans several locations, the last group processed sets it.
                    soDtlDict[shippingOrderAssign.ItemId].SourceErpWarehouseId = onhand.StorageLocation.ErpWarehouseId;
                    so.ShippingOrderAssignList.Add(shippingOrderAssign);
                    // The assignment and the updated detail are saved one group at a time.
                    RepositoryFactory.Save(shippingOrderAssign);
                    RepositoryFactory.Save(soDtlDict[shippingOrderAssign.ItemId]);
                });
            }
            // The order is wrapped in a list because CreateConfirmTask and the loop below work on
            // collections of orders.
            soList = new EntityList<ShippingOrder>() { so };

            //自动创建确认任务
            var picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Tasks cover every detail on the order, not only those that received assignments
            // here.
            var shippingOrderDetailIdList = so.ShippingOrderDetailList.Select(p => p.Id).ToList();
            taskDataList = CreateConfirmTask(soList, shippingOrderDetailIdList, picker);
            //自动完成任务
            AppRuntime.Service.Resolve<TaskController>().CreateAutoFinishTask(taskDataList);


            // isUpdateFlag is set only for SO-type orders, from DeliverOverOnhandData. For other
            // order types it keeps its current value, which is false unless an earlier SO detail
            // set it. That value selects the special transaction mark.
            bool isUpdateFlag = false;
            List<InvCollectData> invCollectDataList = new List<InvCollectData>();
            // Each assignment of each detail produces one InvCollectData, and all of them are
            // deducted together afterwards.
            soList.ForEach(p => p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)).ForEach(q =>
            {
                if (p.OrderType == OrderType.SO)
                    isUpdateFlag = DeliverOverOnhandData(p, q, true);
                p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id).ForEach(a =>
                {
                    invCollectDataList.Add(DeliverInvTransactionBySolderPaste(p, q, a, picker, isUpdateFlag));
                });
            }));
            AppRuntime.Service.Resolve<ShippmentTransactionController>().DeductInvTransaction(invCollectDataList);
        }

        #region 生成库存交易
        /// <summary>焊膏出货</summary>
        public virtual InvCollectData DeliverInvTransactionBySolderPaste(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail
            , ShippingOrderAssign shippingOrderAssign, string employeeNo, bool isUpdateFlag)
        {
            //按行批次发货变更库存
            var stockTran = new StockTrans();
            // The stock move starts at the assignment's target location and LPN. In the assign
            // path above these equal the source location and "*".
            stockTran.FromLocationId = shippingOrderAssign.TargetStorageLocationId.Value;
            stockTran.FromLpn = shippingOrderAssign.TargetLpn;
            // PickingLotLpnOnhand is dereferenced without a null check here, so the assignment
            // must have its picked on-hand loaded.
            stockTran.FromOnhandState = shippingOrderAssign.PickingLotLpnOnhand.State;
            stockTran.Qty = shippingOrderAssign.PickingQty.Value;
            var invTran = new InvTransactionData();
            invTran.BillNo = shippingOrder.No;
            invTran.BillId = shippingOrder.Id;
            invTran.BillDetailNo = shippingOrderDetail.LineNo;
            invTran.BillDetailId = shippingOrderDetail.Id;
            invTran.EmployeeNo = employeeNo;
            invTran.Remark = shippingOrderAssign.Remark;
            invTran.SourceBillId = shippingOrder.SourceKey;
            invTran.SourceBillDtlId = shippingOrderDetail.SourceKey;
            invTran.OrderType = shippingOrder.OrderType;
            invTran.TransactionType = TransactionType.ShipShipmentOrder;
            invTran.TransactionId = shippingOrder.TransactionId;
            invTran.SupplierId = shippingOrder.SupplierId;
            invTran.CustomerId = shippingOrder.CustomerId;
            invTran.EnterpriseId = shippingOrder.EnterpriseId;
            invTran.StorerCode = shippingOrderAssign.PickingLotLpnOnhand.StorerCode;
            invTran.ProjectNo = shippingOrderAssign.PickingLotLpnOnhand?.ProjectNo;
            invTran.TaskNo = shippingOrderAssign.PickingLotLpnOnhand?.TaskNo;
            invTran.OrderNo = shippingOrderDetail.OrderNo;
            // The mark defaults to Generic and is refined below by the over flag and the
            // merged-work-order flag.
            invTran.SpecialTransMark = SpecialTransMark.Generic;
            //账务绑定的处理
            if (isUpdateFlag)
            {
                // When the over flag is set, merged work order orders get OverMergeWo and others
                // get Over.
                if (shippingOrder.IsMergeWo)
                {
                    invTran.SpecialTransMark = SpecialTransMark.OverMergeWo;
                }
                else
                {
                    invTran.SpecialTransMark = SpecialTransMark.Over;
                }
            }
            else
            {
                // Without the over flag, only merged work order orders change, to WorkOrder. All
                // others stay Generic.
                if (shippingOrder.IsMergeWo)
                    invTran.SpecialTransMark = SpecialTransMark.WorkOrder;
            }
            // The lot passed on is the picked lot, and the item-extension settings come from the
            // detail, not the assignment.
            var invData = new InvCollectData
            {
                item = shippingOrderAssign.Item,
                lot = shippingOrderAssign.PickingLot,
                stockTrans = stockTran,
                baseTransactionData = invTran,
                ItemExtProp = shippingOrderDetail.ItemExtProp,
                ItemExtPropName = shippingOrderDetail.ItemExtPropName,
                IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp
            };
            return invData;
        }
        #endregion


        /// <summary>
        /// Records each scanned serial as a ShippingOrderSn row and marks the labels as SHIPPING.
        /// Nothing happens when no serials were scanned.
        /// </summary>
        private void CreateShippingOrderSnData(ShippingOrder so, SOParameData data, Dictionary<double, ShippingOrderDetail> soDtlDict, Dictionary<string, LabelBaseDataExt> labelDict)
        {

            if (data.RIDList.Count > 0)
            {
                var shippingOrderSns = new EntityList<ShippingOrderSn>();
                // Line numbers run 1, 2, 3… in RIDList order and are stored as strings.
                var lineNo = 0;
                data.RIDList.ForEach(p =>
                {
                    lineNo++;
                    var shippingOrderSn = new ShippingOrderSn();
                    shippingOrderSn.GenerateId();
                    shippingOrderSn.LineNo = lineNo.ToString();
                    shippingOrderSn.ItemId = labelDict[p].ItemId.Value;
                    // Takes the first assignment on the item's detail. If an item has several
                    // assignments, every serial of that item points to the first one.
                    var soAssign = so.ShippingOrderAssignList.FirstOrDefault(q => q.ShippingOrderDetailId == soDtlDict[shippingOrderSn.ItemId].Id);
                    shippingOrderSn.AssignId = soAssign.AssignId;
                    shippingOrderSn.Qty = labelDict[p].Qty;
                    shippingOrderSn.SN = p;
                    shippingOrderSn.SourceType = SourceType.HD;
                    shippingOrderSn.ShippingOrderDetailId = soDtlDict[shippingOrderSn.ItemId].Id;
                    shippingOrderSn.ShippingOrderId = so.Id;
                    shippingOrderSns.Add(shippingOrderSn);
                });
                // All serial rows are saved in one call before the label states are changed.
                RepositoryFactory.Save(shippingOrderSns);
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(data.RIDList, SNState.SHIPPING, null);
            }
        }
        /// <summary>
        /// 检查需方是否需要取消
        /// </summary>
        /// <param name="shippingOrders"></param>
        /// <param name="handleMsg">事务消息 消息可送前端界面</param>
        public virtual void CheckSoIsReqCancel(EntityList<ShippingOrder> shippingOrders,string handleMsg)
        {
            // Any order flagged IsReqCancel blocks the operation. handleMsg names the operation in
            // the message.
            if (shippingOrders.Any(p => p.IsReqCancel))
            {
                throw new ValidationException(StringExtension.L10nFormat("需求取消标记为True，需求已取消时,不可进行{0}操作", handleMsg));
            }
        }
        /// <summary>
        /// 验证是否可以取消
        /// </summary>
        /// <param name="soDtlIds"></param>
        public virtual void CheckIsCanCancel(List<double> soDtlIds)
        {
            // The database count covers only the given detail ids. One DontCancel detail is enough
            // to reject the request.
            var dontCanCelCount = this.Query<ShippingOrderDetail>().Where(p => soDtlIds.Contains(p.Id) && p.DontCancel).Count();
            if (dontCanCelCount > 0)

                throw new ValidationException("发运单明细标记不能取消发货".L10N());
        }
        public virtual void CheckIsExistShippingOrderSn(double soId, string sn)
        {
            // The same serial may appear on different orders, but only once per order.
            if (this.Query<ShippingOrderSn>().Where(p => p.ShippingOrderId == soId && p.SN == sn).Count() > 0)
                throw new ValidationException(StringExtension.L10nFormat("发运订单序列号已经存在[{0}],不允许重复", sn));
        }
        public virtual void CheckMesRequireState(List<string> sns)
        {

        }
        /// <summary>
        /// Checks the lots picked for each detail against the lot-count limits of the detail's
        /// turnover rule. Details with no matching rule are skipped.
        /// </summary>
        public virtual void CheckPickingLotCount(List<ShippingOrderDetail> soDtlList, List<ShippingOrderAssign> assigns)
        {
            var turnOverRuleIdList = soDtlList.Select(p => p.TurnOverRuleId).Distinct().ToList();
            // Rules are keyed by Id. ToDictionary throws if the rule lookup returns the same Id
            // twice.
            var turnOverRules = AppRuntime.Service.Resolve<RuleController>().GetTurnOverRules(turnOverRuleIdList).ToDictionary(p => p.Id);
            // Lots are fetched once for all assignments and then filtered per detail.
            var pickLotIdList = assigns.Where(p => p.PickingLotId.HasValue).Select(p => p.PickingLotId.Value).Distinct().ToList();
            var lotList = AppRuntime.Service.Resolve<LotController>().GetLots(pickLotIdList);
            foreach (var soDtl in soDtlList)
            {
                TurnOverRule rule;
                turnOverRules.TryGetValue(soDtl.TurnOverRuleId, out rule);
                if (rule == null) continue;
                // Only the distinct picked lots of this detail are counted. Two assignments from
                // the same lot count as one lot.
                var assignPickLotList = assigns.Where(q => q.ShippingOrderDetailId == soDtl.Id && q.PickingLotId.HasValue).Select(q => q.PickingLotId).Distinct().ToList();
                var pickLots = lotList.Where(q => assignPickLotList.Contains(q.Id)).ToList();
                foreach (var item in rule.DetailList)
                {
                    // A null condition on a rule line matches anything. A non-null one must equal
                    // the detail's value, and DepartmentId is compared with the detail's
                    // EnterpriseId.
                    if (item.OrderType != null && item.OrderType != soDtl.OrderType)
                        continue;
                    if (item.TransactionId != null && item.TransactionId != soDtl.TransactionId)
                        continue;
                    if (item.CustomerId != null && item.CustomerId != soDtl.CustomerId)
                        continue;
                    if (item.DepartmentId != null && item.DepartmentId != soDtl.EnterpriseId)
                        continue;

                    // Every matching rule line is validated, not only the first.
                    ValidPickingLotCount(item, pickLots);
                }
            }
        }
        /// <summary>
        /// Validates each of the five sort slots independently. A slot applies only when its field
        /// is LotCount0 or MaxLotCount and its upper limit is set, so several slots can each
        /// trigger a check on the same lot list.
        /// </summary>
        private void ValidPickingLotCount(TurnOverRuleDetail dtl, List<Lot> pickLotList)
        {
            if (dtl.SortField1 != null && (dtl.SortField1 == SortField.LotCount0 || dtl.SortField1 == SortField.MaxLotCount) && dtl.LotCountUpperLimit1 != null)
            {
                ValidateTurnOverRuleLotCount(dtl.SortField1.Value, dtl.LotCountUpperLimit1.Value, pickLotList);
            }
            if (dtl.SortField2 != null && (dtl.SortField2 == SortField.LotCount0 || dtl.SortField2 == SortField.MaxLotCount) && dtl.LotCountUpperLimit2 != null)
            {
                ValidateTurnOverRuleLotCount(dtl.SortField2.Value, dtl.LotCountUpperLimit2.Value, pickLotList);
            }
            if (dtl.SortField3 != null && (dtl.SortField3 == SortField.LotCount0 || dtl.SortField3 == SortField.MaxLotCount) && dtl.LotCountUpperLimit3 != null)
            {
                ValidateTurnOverRuleLotCount(dtl.SortField3.Value, dtl.LotCountUpperLimit3.Value, pickLotList);
            }
            if (dtl.SortField4 != null && (dtl.SortField4 == SortField.LotCount0 || dtl.SortField4 == SortField.MaxLotCount) && dtl.LotCountUpperLimit4 != null)
            {
                ValidateTurnOverRuleLotCount(dtl.SortField4.Value, dtl.LotCountUpperLimit4.Value, pickLotList);
            }
            if (dtl.SortField5 != null && (dtl.SortField5 == SortField.LotCount0 || dtl.SortField5 == SortField.MaxLotCount) && dtl.LotCountUpperLimit5 != null)
            {
                ValidateTurnOverRuleLotCount(dtl.SortField5.Value, dtl.LotCountUpperLimit5.Value, pickLotList);
            }
        }
    }
}
