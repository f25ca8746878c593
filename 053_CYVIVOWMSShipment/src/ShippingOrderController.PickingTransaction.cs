/*
 * Handles the picking side of shipping orders: moving label serial numbers between locations and
 * LPNs, completing picking tasks, building inventory collection data for picking and reverse
 * picking, and reverse-picking at order, detail or assign level. PickingInvTransaction and
 * ReleaseAllotInvCollectData only build and return InvCollectData and post nothing themselves.
 * Each of the three reverse-pick entry points opens a "WMS" transaction scope, runs an update on
 * the targeted rows, and loads the owning orders. It then validates and hands the orders plus
 * collected detail and assign ids to the three-argument UnPickingShippingOrder overload before
 * completing the scope.
 */
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.PO;
using CYVIVO.Warehouses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory;
using CYVIVO.Logging;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Data;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        #region 更新标签SN库位和LPN
        /// <summary>
        /// type 0 入拣货库位 1 回大仓库
        /// itemStocDataDic 包含物品集合
        /// </summary>
        /// <param name="soSns"></param>
        /// <param name="assignList"></param>
        /// <param name="type"></param>
        public virtual void UpdateSoPackingLabelSns(EntityList<ShippingOrderSn> soSns, List<ShippingOrderAssign> assignList, int type, Dictionary<double, ItemStockData> itemStocDataDic = null)
        {
            // storageLocationId and lpn are captured by the per-assign lambda below, and each
            // assign with type 0 or 1 overwrites them just before its label update.
            double? storageLocationId;
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemExtCtl = AppRuntime.Service.Resolve<ItemExtController>();
            storageLocationId = null;
            string lpn = string.Empty;
            // The item labels loaded below are limited to serial numbers whose shipping order
            // ships from a warehouse in this category.
            var linesideWhs = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCategoryName(null, null, "线边仓");
            var linesideWhIds = linesideWhs.Select(p => p.Id).ToList();
            // Serial numbers from other warehouses are not looked up, so their RemainQty is never
            // adjusted below, though their location and LPN still are.
            var sns = soSns.Where(p => linesideWhIds.Contains(p.ShippingOrder.ShippingWareHouseId)).Select(p => p.SN).ToList();
            //总线库
            var itemLabels = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabelDatas(sns);
            // Distinct item ids mean stock data is fetched once per item when the caller has not
            // supplied the dictionary.
            var itemIds = assignList.Select(p => p.ItemId).Distinct().ToList();
            if (itemStocDataDic == null)
            {
                // ToDictionary throws if the returned stock data contains the same ItemId twice.
                itemStocDataDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            }
            assignList.ForEach(p =>
            {
                ItemStockData itemStockData;
                // itemStockData stays null when the item has no entry in the dictionary.
                itemStocDataDic.TryGetValue(p.ItemId, out itemStockData);
                // Only assigns whose item passes CheckIsLocation get their serial numbers moved or
                // their label quantities changed.
                if (itemExtCtl.CheckIsLocation(itemStockData))
                {
                    // Serial rows are matched to the assign by AssignId, so an assign with no
                    // serial rows sends an empty list to the update.
                    var soSnsList = soSns.Where(s => s.AssignId == p.AssignId).ToList();
                    var snArr = soSnsList.Select(s => s.SN).ToList();
                    if (type == 0)
                    {
                        // Type 0 points the labels at the assign's target location and target LPN.
                        storageLocationId = p.TargetStorageLocationId;
                        lpn = p.TargetLpn;
                        //入拣货区的标签短拣少拣部分数量在总线库扣除掉
                        foreach (var soSn in soSnsList)
                        {
                            // Labels found in the line-side set have their remaining quantity
                            // cleared, and serial numbers not in that set are skipped.
                            var itemlLabel = itemLabels.FirstOrDefault(x => x.Label == soSn.SN);
                            if (itemlLabel != null)
                                itemlLabel.RemainQty = 0;
                        }
                    }
                    else if (type == 1)
                    {
                        // Type 1 points the labels back at the assign's source location and its
                        // original LPN.
                        storageLocationId = p.SourceStorageLocationId;
                        lpn = p.Lpn;
                        foreach (var soSn in soSnsList)
                        {
                            var itemlLabel = itemLabels.FirstOrDefault(x => x.Label == soSn.SN);
                            // The serial row's quantity is added back. For example, RemainQty 2
                            // with a row Qty of 5 becomes 7.
                            if (itemlLabel != null)
                                itemlLabel.RemainQty += soSn.Qty;
                        }
                    }
                    // One update call per location-managed assign, covering all of that assign's
                    // serial numbers at once.
                    labelSnService.UpdatePackingLabelSns(snArr, null, storageLocationId, lpn, true);
                }
            });
            // All item label quantity changes are saved together after every assign has been
            // processed.
            RepositoryFactory.Save(itemLabels);
        }
        #endregion

        #region 发运单完成拣货
        /// <summary>
        /// Builds one TaskFinishData per selected assign across all given orders and finishes them
        /// in a single FinishTask call.
        /// </summary>
        public virtual void FinishPickingTask(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderAssignIdList, List<double> empList)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            List<TaskFinishData> taskFinishDataList = new List<TaskFinishData>();
            foreach (var shippingOrder in shippingOrderList)
            {
                // 分配明细分组遍历：完成分拣任务,source，
                shippingOrder.ShippingOrderAssignList.Where(p => shippingOrderAssignIdList.Contains(p.Id)).ForEach(p =>
                {
                    // The .Value reads throw InvalidOperationException when picking location,
                    // target location, picking quantity or picking lot is null, so the selected
                    // assigns must already carry picking results.
                    var stockerTransactionModel = new StockTrans
                    {
                        FromLocationId = p.PickingStorageLocationId.Value,
                        FromLpn = p.PickingLpn,
                        ToLocationId = p.TargetStorageLocationId.Value,
                        ToLpn = p.TargetLpn,
                        Qty = p.PickingQty.Value
                    };
                    //Source
                    taskFinishDataList.Add(new TaskFinishData()
                    {
                        OrderType = shippingOrder.OrderType,
                        EmployeeIdList = empList,
                        BillDtlId = p.ShippingOrderDetailId,
                        TaskSourceId = p.Id,
                        LotId = p.PickingLotId.Value,
                        StockTrans = stockerTransactionModel
                    });
                });
            }
            // FinishTask is skipped when no assign id matched any order.
            if (taskFinishDataList.Count > 0)
                taskController.FinishTask(taskFinishDataList);
        }
        #endregion

        #region 发运单拣货库存事务处理
        /// <summary>
        /// 拣货库存
        /// </summary>
        /// <param name="shippingOrderDetail">发运单详情</param>
        /// <param name="shippingOrderAssign">发运单详情分配</param>
        /// <param name="isFromAllottedQty">是否来自分配量:用户能手动输入拣货批次，还能将已拣货扫描至少拣:默认true</param>
        /// <param name="qty">当前拣货事物的数量</param>
        /// <param name="isOverPick">是否超拣</param>
        public virtual InvCollectData PickingInvTransaction(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, ShippingOrderAssign shippingOrderAssign, string employeeNo, bool isFromAllottedQty = true, decimal qty = 0, bool isOverPick = false)
        {
            // A local copy is kept because the flag is forced to false when the picked stock
            // differs from the allotted stock.
            var _isFromAllottedQty = isFromAllottedQty;
            var invOnhandService = AppRuntime.Service.Resolve<InvOnhandController>();
            // Any difference in location, LPN, lot or onhand record between the allotted source
            // and the actual picking stock means the user picked from other stock than was
            // allotted.
            if (!(shippingOrderAssign.SourceStorageLocationId == shippingOrderAssign.PickingStorageLocationId && shippingOrderAssign.Lpn == shippingOrderAssign.PickingLpn
                && shippingOrderAssign.LotId == shippingOrderAssign.PickingLotId && shippingOrderAssign.LotLpnOnhandId == shippingOrderAssign.PickingLotLpnOnhandId))
            {
                //分配的拣货批次和明细的批次不同，迁移库存
                _isFromAllottedQty = false;
                // The optional parameters describe the originally allotted onhand, and AllotOnhand
                // is called with the negated AssignQty to release that allotment. For example,
                // AssignQty 10 is passed as -10 against the source location and lot.
                var optional = new InvOptionalParam();
                optional.Lpn = shippingOrderAssign.Lpn;
                optional.ProjectNo = shippingOrderAssign.ProjectNo;
                optional.TaskNo = shippingOrderAssign.LotLpnOnhand.TaskNo;
                optional.StorerCode = shippingOrder.ShipperCode;
                optional.State = shippingOrderAssign.LotLpnOnhand.State;
                optional.ItemExtProp = shippingOrderAssign.ItemExtProp;
                optional.ItemExtPropName = shippingOrderAssign.ItemExtPropName;
                optional.IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp;
                //分配库存
                invOnhandService
                    .AllotOnhand(shippingOrderAssign.SourceStorageLocation, shippingOrderAssign.Item, shippingOrderAssign.Lot, shippingOrderAssign.AssignQty * -1, optional);

            }

            // A qty of zero means the full PickingQty is moved, and .Value throws if PickingQty is
            // null.
            if (qty == decimal.Zero)
            {
                qty = shippingOrderAssign.PickingQty.Value;
            }
            //转移库存
            var stockerTransactionModel = new StockTrans
            {
                FromLocationId = shippingOrderAssign.PickingStorageLocationId.Value,
                FromLpn = shippingOrderAssign.PickingLpn,
                FromOnhandState = shippingOrderAssign.PickingLotLpnOnhandId == null ? shippingOrderAssign.LotLpnOnhand.State : shippingOrderAssign.PickingLotLpnOnhand.State,
                ToLocationId = shippingOrderAssign.TargetStorageLocationId.Value,
                ToLpn = shippingOrderAssign.TargetLpn,
                ToOnhandState = shippingOrderAssign.PickingLotLpnOnhandId == null ? shippingOrderAssign.LotLpnOnhand.State : shippingOrderAssign.PickingLotLpnOnhand.State,
                Qty = qty
            };
            // The stock move above keeps the same onhand state on both sides, taken from the
            // picking onhand or from the allotted onhand when no picking onhand id is set.
            // Over-picks are recorded as OverPicking and all others as Picking. Project and task
            // numbers are null when there is no picking onhand.
            var invTransactionData = new InvTransactionData
            {
                StorerCode = shippingOrder.ShipperCode,
                BillNo = shippingOrder.No,
                BillId = shippingOrder.Id,
                BillDetailNo = shippingOrderDetail.LineNo,
                BillDetailId = shippingOrderDetail.Id,
                EmployeeNo = employeeNo,
                Remark = shippingOrderAssign.Remark,
                SourceBillId = shippingOrder.SourceKey,
                SourceBillDtlId = shippingOrderDetail.SourceKey,
                OrderType = shippingOrder.OrderType,
                TransactionType = isOverPick ? TransactionType.OverPicking : TransactionType.Picking,
                TransactionId = shippingOrder.TransactionId,
                SupplierId = shippingOrder.SupplierId,
                CustomerId = shippingOrder.CustomerId,
                EnterpriseId = shippingOrder.EnterpriseId,
                ProjectNo = shippingOrderAssign.PickingLotLpnOnhand?.ProjectNo,
                TaskNo = shippingOrderAssign.PickingLotLpnOnhand?.TaskNo
            };
            // Only ShipOrder carries purchase quantity and unit, and ConvertFigre is 0 when the
            // detail has no purchase order detail.
            if (shippingOrder.OrderType == OrderType.ShipOrder)
            {
                invTransactionData.PurchaseQty = shippingOrderDetail.PurchasePickingQty;//出货单的采购数量
                invTransactionData.PurchaseUnit = shippingOrderDetail.PurchaseUnit;//采购单位
                invTransactionData.ConvertFigre = shippingOrderDetail.PurchaseOrderDetailId != null ? shippingOrderDetail.ConvertFigre : 0;//转化因子
            }
            // The lot is the picking lot, not the allotted lot. isFromAllottedQty is false after
            // the re-allotment above, and isToAllottedQty is always set to true.
            var collctData = new InvCollectData
            {
                item = shippingOrderAssign.Item,
                lot = shippingOrderAssign.PickingLot,
                stockTrans = stockerTransactionModel,
                baseTransactionData = invTransactionData,
                isFromAllottedQty = _isFromAllottedQty,
                isToAllottedQty = true,
                isValidateState = AppRuntime.Service.Resolve<ShippingOrderService>().IsValidateState(shippingOrder),
                ItemExtProp = shippingOrderAssign.ItemExtProp,
                //校验工单指定料号的属性
                ItemExtPropName = shippingOrderAssign.ItemExtPropName,
                IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp,
            };

            //平台下发的出货单，通过外围调用拣货，不验证物料属性
            var isIgnoreItemProp = false;
            // Orders of the LeShangShipOrder and LeShangWithdrawalOrder types skip item property
            // validation.
            if (shippingOrder.OrderType == OrderType.LeShangShipOrder || shippingOrder.OrderType == OrderType.LeShangWithdrawalOrder)
                isIgnoreItemProp = true;

            // This keeps the IsValidateState result set above, except that isValidateState
            // is always false for the two LeShang order types.
            collctData.isValidateState = collctData.isValidateState && !isIgnoreItemProp;
            // The caller receives the data without any inventory having been posted here.
            collctData.BusinessType = BusinessType.Ship;

            return collctData;
        }
        #endregion

        #region 发运单拣货、短拣事物处理
        //反拣事物处理
        public virtual InvCollectData ReleaseAllotInvCollectData(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, ShippingOrderAssign assign, string employeeNo)
        {
            // Builds reverse-pick data that releases the allotment in place: source and
            // destination are both the assign's source location and LPN, with the same onhand
            // state. The quantity is the negated AssignQty, so AssignQty 8 gives Qty -8.
            InvCollectData ret = new InvCollectData();
            StockTrans stockTrans = new StockTrans
            {
                FromLpn = assign.Lpn,
                FromLocationId = assign.SourceStorageLocationId,
                FromOnhandState = assign.LotLpnOnhand.State,
                ToLpn = assign.Lpn,
                ToLocationId = assign.SourceStorageLocationId,
                ToOnhandState = assign.LotLpnOnhand.State,
                Qty = -assign.AssignQty
            };
            stockTrans.Qty = -assign.AssignQty;

            // Storer code, task number and project number are sent as empty strings.
            BaseTransactionData invTransactionData = new BaseTransactionData
            {
                StorerCode = string.Empty,
                BillNo = shippingOrder.No,
                BillId = shippingOrder.Id,
                BillDetailNo = shippingOrderDetail.LineNo,
                BillDetailId = shippingOrderDetail.Id,
                TaskNo = string.Empty,
                ProjectNo = string.Empty,
                OrderType = shippingOrder.OrderType,

                TransactionId = shippingOrder.TransactionId,
                TransactionType = TransactionType.PickingClear,
                EmployeeNo = employeeNo,
                SupplierId = shippingOrder.SupplierId,
                CustomerId = shippingOrder.CustomerId,
                EnterpriseId = shippingOrder.EnterpriseId
            };
            // Same purchase data rule as picking: only ShipOrder sets it, and ConvertFigre is 0
            // without a purchase order detail.
            if (shippingOrder.OrderType == OrderType.ShipOrder)
            {
                invTransactionData.PurchaseQty = shippingOrderDetail.PurchasePickingQty;  //发运单发货数量
                invTransactionData.PurchaseUnit = shippingOrderDetail.PurchaseUnit;  //采购单位
                invTransactionData.ConvertFigre = shippingOrderDetail.PurchaseOrderDetailId != null ? shippingOrderDetail.ConvertFigre : 0;  //转化因子
            }
            // This overwrites the PickingClear type set in the initializer, so the transaction is
            // recorded as ReversePick.
            invTransactionData.TransactionType = TransactionType.ReversePick;

            ret.baseTransactionData = invTransactionData;
            // Item property values come from the detail here, while PickingInvTransaction takes
            // them from the assign.
            ret.ItemExtProp = shippingOrderDetail.ItemExtProp;
            //校验工单指定料号的属性
            ret.ItemExtPropName = shippingOrderDetail.ItemExtPropName;
            ret.IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp;
            ret.item = assign.Item;
            ret.lot = assign.Lot;
            ret.stockTrans = stockTrans;
            // State validation is always off for reverse picks.
            ret.isValidateState = false;
            ret.BusinessType = BusinessType.Ship;
            return ret;
        }
        #endregion

        #region 领料和退料事物方法
        public virtual void CheckWarehouseReturnPcb(string no)
        {
        }
        #endregion

        #region 发运单反拣
        /// <summary>
        /// 发运单反拣
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        public virtual void UnPickingShippingOrder(List<double> shippingOrderIdList)
        {
            // Every ValidationException below leaves the scope before Complete is reached, so
            // nothing from the scope is committed in that case.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrder>().Where(p => shippingOrderIdList.Contains(p.Id)).Execute();
                var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIdList);
                // Fewer orders returned than ids requested is treated as a missing order.
                if (shippingOrderList.Count < shippingOrderIdList.Count)
                {
                    throw new ValidationException("您想反拣的发运单不存在于系统！".L10N());
                }
                // Only orders in Picking, PartPicking or PartDelivery state can be reverse-picked,
                // and every offending order number is listed in one error.
                var s = shippingOrderList.Where(p => p.OrderState != ShippingOrderState.Picking && p.OrderState != ShippingOrderState.PartPicking && p.OrderState != ShippingOrderState.PartDelivery).Select(p => p.No).ToList();
                if (s.Count > 0)
                {
                    throw new ValidationException("发运单号为:{0}不能反拣，请检查发运单！".L10nFormat(string.Join(",", s)));
                }

                var shippingOrderAssignIdList = new List<double>();
                var shippingOrderDetailIdList = new List<double>();
                shippingOrderList.ForEach(p =>
                {
                    // Only picked assigns with no shipped quantity (null or 0) are reversed, and
                    // each detail id is collected once.
                    p.ShippingOrderAssignList.Where(q => q.IsPicking && q.ShippingQty.GetValueOrDefault() == 0).ForEach(q =>
                   {
                       shippingOrderAssignIdList.Add(q.Id);
                       if (!shippingOrderDetailIdList.Contains(q.ShippingOrderDetailId))
                       {
                           shippingOrderDetailIdList.Add(q.ShippingOrderDetailId);
                       }
                   });
                });
                //没有拣货数量需要反拣
                if (shippingOrderAssignIdList.Count == 0)
                {
                    throw new ValidationException("当前没有数据需要反拣！".L10N());
                }

                // The loaded orders and the filtered ids go to the overload that performs the
                // actual reverse pick inside this scope.
                UnPickingShippingOrder(shippingOrderList, shippingOrderDetailIdList, shippingOrderAssignIdList);
                scope.Complete();

            }
        }
        /// <summary>
        /// 发运单明细反拣
        /// </summary>
        /// <param name="shippingOrderDetailIdList"></param>
        public virtual void UnPickingShippingOrderDetail(List<double> shippingOrderDetailIdList)
        {
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Runs an update on the requested detail rows inside the scope before the orders
                // are loaded.
                DB.Update<ShippingOrderDetail>().Where(p => shippingOrderDetailIdList.Contains(p.Id)).Execute();
                var shippingOrderDetailList = new EntityList<ShippingOrderDetail>();
                var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(shippingOrderDetailIdList);
                // Only details whose id was requested are counted, so the check below fails if any
                // requested id was not found.
                shippingOrderList.ForEach(p => shippingOrderDetailList.AddRange(p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id))));
                if (shippingOrderDetailList.Count < shippingOrderDetailIdList.Count)
                {
                    throw new ValidationException("您想反拣的发运单明细不存在于系统！".L10N());
                }
                var shippingOrderAssignIdList = new List<double>();
                // Every picked assign of the loaded orders is collected, with no filter by the
                // requested details or by shipped quantity.
                shippingOrderList.ForEach(p => p.ShippingOrderAssignList.Where(q => q.IsPicking).ForEach(q => shippingOrderAssignIdList.Add(q.Id)));
                UnPickingShippingOrder(shippingOrderList, shippingOrderDetailIdList, shippingOrderAssignIdList);
                scope.Complete();
            }
        }

        /// <summary>
        /// 发运单分配信息反拣
        /// </summary>
        /// <param name="shippingOrderAssignIdList"></param>
        public virtual void UnPickingShippingOrderAssign(List<double> shippingOrderAssignIdList, bool fromUI = false)
        {
            // These eager-load options with view properties are passed to the order loading below.
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrderAssign>().Where(p => shippingOrderAssignIdList.Contains(p.Id)).Execute();
                // The detail id list stays empty at this level, and only assign ids are passed on.
                var shippingOrderDetailIdList = new List<double>();
                var shippingOrderAssignList = new EntityList<ShippingOrderAssign>();
                var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByAssign(shippingOrderAssignIdList, loadOptions);
                // Only assigns whose id was requested are counted, so the check below fails when
                // any requested id was not found.
                shippingOrderList.ForEach(p => shippingOrderAssignList.AddRange(p.ShippingOrderAssignList.Where(q => shippingOrderAssignIdList.Contains(q.Id))));
                if (shippingOrderAssignList.Count < shippingOrderAssignIdList.Count)
                {
                    throw new ValidationException("您想反拣的发运单分配消息不存在于系统！".L10N());
                }
                // The orders are passed with an empty detail list and the requested assign ids.
                UnPickingShippingOrder(shippingOrderList, shippingOrderDetailIdList, shippingOrderAssignIdList);
                scope.Complete();
            }
        }
        #endregion
    }
}
