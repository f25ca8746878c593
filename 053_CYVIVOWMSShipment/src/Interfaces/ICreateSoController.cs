/*
 * Turns MES/LES material-move label data into shipping orders that count as shipped as soon as
 * they are created, and deducts the stock for them. CreateShippingOrderByLes splits the labels by
 * warehouse and passes each group to HeadSetsShippingOrder. That method creates one order per
 * owner code, then one detail row and its assign rows per group of identical stock keys, plus one
 * serial row per label. It then posts the assigns to inventory through UpdateOnHand and finally
 * marks the labels as scanned. SetModel feeds the matched on-hand record into the detail and
 * assign builders, which save each row as they go.
 */
using Newtonsoft.Json;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.LogEvent;
using CYVIVO.Oauth2Request;
using CYVIVO.Services;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 创建销售出库接口服务
    /// </summary>
    public class ICreateSoController : DomainController, EventMessages.WMS.Shipment.ICreateSo
    {
        /// <summary>
        /// 挪料物料信息
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="expectQty"></param>
        /// <param name="onhand"></param>
        /// <param name="lotCode"></param>
        /// <returns></returns>
        private WMS.Shipment.ViewModels.SelectOnhandViewModel SetModel(double itemId, decimal expectQty, LotLpnOnhand onhand, string lotCode)
        {
            // Quantities and stock keys (location, LPN, lot id, owner, project, task, state) come
            // from the matched on-hand record. ExpectQty is the label total for the group. Lot
            // takes the record's lot code, while LotCode keeps the lot passed in from the label
            // group.
            var data = new WMS.Shipment.ViewModels.SelectOnhandViewModel
            {
                ItemId = itemId,
                ExpectQty = expectQty,
                AvailableQty = onhand.AvailableQty,
                Qty = onhand.Qty,
                AllottedQty = onhand.AllottedQty,
                ItemExtProp = onhand.ItemExtProp,
                ItemExtPropName = onhand.ItemExtPropName,
                Lot = onhand.LotCode,
                StorageLocationId = onhand.StorageLocationId,
                LotCode = lotCode,
                Lpn = onhand.Lpn,
                LotId = onhand.LotId,
                OnhandId = onhand.Id,
                OnhandState = onhand.State,
                ProjectNo = onhand.ProjectNo,
                StorerCode = onhand.StorerCode,
                TaskNo = onhand.TaskNo,
                WarehouseId = onhand.WarehouseId
            };

            return data;
        }

        #region 出库单相关

        /// <summary>
        /// 出库单明细带入出库单
        /// </summary>
        /// <returns></returns>
        private EntityList<ShippingOrderDetail> SetShippingOrderDetails(ShippingOrder shippingOrder, List<SelectOnhandViewModel> selectOnhands,
          MesMoveCreateSoData mesMoveCreateSoDatas, string orderLineNo, string erpKey)
        {
            // The third argument passed to the shared order service is false; the rows it returns
            // are then overwritten below, so they leave here already in their final shipped state.
            var shippingOrderDetails = Service.Resolve<ShippingOrderService>().CreateSoDtlData(shippingOrder, selectOnhands, false);
            shippingOrderDetails.ForEach(a =>
            {
                // Every quantity stage is set equal to ExpectQty, so a detail expecting 25 shows
                // 25 assigned, 25 picked and 25 shipped, with no open quantity left for a later
                // step. DontCancel keeps the row from being cancelled.
                a.OrderState = ShippingOrderState.Delivery;
                a.AssignQty = a.ExpectQty;
                a.PickingQty = a.ExpectQty;
                a.ShippingQty = a.ExpectQty;
                a.ShippingDate = DateTime.Now;
                a.ShipperId = AppRuntime.IdentityId;
                a.OrderNo = mesMoveCreateSoDatas.BillNo;
                a.OrderLineNo = orderLineNo;
                a.QuaInspectionState = QuaInspectionState.Unqualified;
                a.QuaInspectDateTime = DateTime.Now;
                a.QuaInspectionerId = AppRuntime.IdentityId;
                a.DontCancel = true;
                a.SourceKey = erpKey;
            });
            // The rows are added to the order's in-memory list as well as saved. This lets later
            // code in this request read them through the order without reloading it.
            shippingOrder.ShippingOrderDetailList.AddRange(shippingOrderDetails);
            shippingOrderDetails.Save();
            return shippingOrderDetails;
        }

        /// <summary>
        /// 出库单拣选明细带入出库单
        /// </summary>
        /// <returns></returns>
        private EntityList<ShippingOrderAssign> SetShippingOrderAssigns(ShippingOrder shippingOrder, EntityList<ShippingOrderDetail> soDtls,
          List<SelectOnhandViewModel> selectOnhands, string empCode)
        {
            // Assign rows are built from the same selected on-hand list and the freshly saved
            // details, so each assign points at a detail id that already exists.
            var shippingOrderAssigns = Service.Resolve<ShippingOrderService>().CreateSoAssignData(shippingOrder, selectOnhands, soDtls, false);
            shippingOrderAssigns.ForEach(a =>
            {
                var selectOnhand = selectOnhands.FirstOrDefault(b => b.OnhandId == a.LotLpnOnhandId);
                var soDtl = soDtls.FirstOrDefault(b => b.Id == a.ShippingOrderDetailId);
                // Picking and shipping mirror the assigned quantity, and the picking lot, LPN,
                // location and on-hand id are copied from the source fields. UpdateOnHand later
                // reads ShippingQty and PickingStorageLocationId as non-null values and depends on
                // both being set here.
                a.PickingQty = a.AssignQty;
                a.ShippingQty = a.AssignQty;
                a.IsPicking = true;
                a.QuaInspectionState = QuaInspectionState.Unqualified;
                a.PickingDate = DateTime.Now;
                a.ShippingDate = DateTime.Now;
                a.AssignDate = DateTime.Now;
                a.AssignerId = AppRuntime.IdentityId;
                a.PickerId = AppRuntime.IdentityId;
                a.ShipperId = AppRuntime.IdentityId;
                a.PickingLotId = a.LotId;
                a.PickingLpn = a.Lpn;
                a.PickingStorageLocationId = a.SourceStorageLocationId;
                a.PickingLotLpnOnhandId = a.LotLpnOnhandId;
            });
            // Adding the rows to ShippingOrderAssignList is what lets the caller post every assign
            // of the order after all item groups are done, not only the last group's rows.
            shippingOrder.ShippingOrderAssignList.AddRange(shippingOrderAssigns);
            shippingOrderAssigns.Save();

            return shippingOrderAssigns;
        }

        /// <summary>
        /// 库存异动
        /// </summary>
        private void UpdateOnHand(EntityList<ShippingOrderAssign> assigns, ShippingOrder so, string empCode)
        {
            // Builds one inventory movement per distinct combination of detail, item, lot, LPN,
            // state, owner, project, task and picking location. All of them are posted together in
            // a single call at the end.
            var collectDatas = new List<InvCollectData>();

            // Assigns that share all these keys collapse into one movement. For example, two
            // assigns on the same detail and location with ShippingQty 10 and 15 give one movement
            // of 25.
            assigns.GroupBy(p => new
            {
                p.ShippingOrderDetailId,
                p.ShippingOrderId,
                p.Item,
                p.ItemId,
                p.ItemExtPropName,
                p.ItemExtProp,
                p.Lpn,
                p.OnhandState,
                p.ProjectNo,
                p.TaskNo,
                p.StorerCode,
                p.Lot,
                p.PickingStorageLocationId
            }).ForEach(p =>
            {
                // Bill data ties the movement to the shipping order number and the order's
                // transaction, with the detail id and the employee code taken from the group and
                // the caller.
                var baseTransactionData = new BaseTransactionData
                {
                    BillDetailId = p.Key.ShippingOrderDetailId,
                    BillId = p.Key.ShippingOrderId,
                    BillDetailNo = "",
                    BillNo = so.No,
                    EmployeeNo = empCode,
                    EnterpriseId = so.EnterpriseId,
                    ProjectNo = p.Key.ProjectNo,
                    TaskNo = p.Key.TaskNo,
                    StorerCode = p.Key.StorerCode,
                    TransactionType = Inventory.Transactions.TransactionType.ShippingOrder,
                    TransactionId = so.TransactionId,
                    OrderType = OrderType.ShippingOrder
                };
                // Only a "from" side is filled, because a shipment takes stock out of the picking
                // location and LPN without moving it anywhere. The summed quantity uses .Value, so
                // every assign in the group must carry a ShippingQty.
                var stockTran = new StockTrans
                {
                    Qty = p.Sum(a => a.ShippingQty.Value),
                    FromLocationId = p.Key.PickingStorageLocationId.Value,
                    FromLpn = p.Key.Lpn,
                    FromOnhandState = p.Key.OnhandState
                };

                var invCollectData = new InvCollectData
                {
                    item = p.Key.Item,
                    lot = p.Key.Lot,
                    stockTrans = stockTran,
                    baseTransactionData = baseTransactionData,
                    BusinessType = Inventory.Commom.BusinessType.Shipping,
                    ItemExtProp = p.Key.ItemExtProp,
                    ItemExtPropName = p.Key.ItemExtPropName
                };
                collectDatas.Add(invCollectData);
            });
            // One call posts the whole list. Any exception it raises reaches the caller, which
            // logs it.
            Service.Resolve<InvTransactionController>().InvTransaction(collectDatas);
        }
        #endregion
        #region 创建销售出库单

        /// <summary>
        /// LES 挪料创建出库单：标签按所在仓库分别出库（直接出库、扣减库存），返回出库单Id。
        /// 出库单创建即已出库，不生成出库任务，isSendRightNow 无需下发
        /// </summary>
        public List<double> CreateShippingOrderByLes(MesMoveCreateSoData mesMoveCreateSoData, bool isSendRightNow)
        {
            // The employee code is looked up once from the current identity and used for all
            // orders created in this call.
            var empCode = Service.Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var soIds = new List<double>();
            // Each warehouse group becomes its own request whose XwWhId holds only that warehouse.
            // As a result, HeadSetsShippingOrder's outer loop runs once per group here.
            mesMoveCreateSoData.MesLabelDatas.GroupBy(p => p.WarehouseId).ForEach(g =>
            {
                var data = new MesMoveCreateSoData
                {
                    WorkShopId = mesMoveCreateSoData.WorkShopId,
                    BillNo = mesMoveCreateSoData.BillNo,
                    WorkOrderId = mesMoveCreateSoData.WorkOrderId,
                    WorkOrderNo = mesMoveCreateSoData.WorkOrderNo,
                    GoalErpkey = mesMoveCreateSoData.GoalErpkey,
                    XwWhId = new List<double> { g.Key },
                    MesLabelDatas = g.ToList()
                };
                // eventTypeKey is passed as null, and a missing WorkShopId becomes 0 through
                // GetValueOrDefault before the cast. The ids returned for every warehouse are
                // appended in order.
                soIds.AddRange(HeadSetsShippingOrder(mesMoveCreateSoData.GoalErpkey, null, data.MesLabelDatas, data, empCode, (int)mesMoveCreateSoData.WorkShopId.GetValueOrDefault()));
            });
            return soIds;
        }

        /// <summary>
        /// 创建销售出库单（仅耳机出库，不下发出库任务，计算库存扣减）
        /// </summary>
        /// <returns></returns>
        public List<double> HeadSetsShippingOrder(string erpKey, string eventTypeKey, List<MesLabelData> MesLabelDatas, MesMoveCreateSoData mesMoveCreateSoDatas, string employeeCode, int workShopId)
        {
            var soIds = new List<double>();
            // The label-number sequence is lazy; each ToList below enumerates it again over the
            // same label list.
            var mesLabelData = MesLabelDatas.Select(f => f.LabelNo);

            // Labels are looked up by serial, skipping scrapped ones.
            // Serials that are not found are silently left out of every later step.
            var labelSns = Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(mesLabelData.ToList(), new EagerLoadOptions().LoadWithViewProperty());
            //更新标签
            foreach (var item in labelSns)
            {
                // Only the loaded entities are changed in memory here. The stored state is written
                // by the service call at the end, which works from the label numbers.
                item.SNState = PackingLabelState.AlreadyScan;
            }

            // Every order created in this call takes the default transaction (单据小类) of the
            // shipping order type; the inventory records are written per order by UpdateOnHand.
            var transaction = Service.Resolve<TransactionController>().GetDefaultTransactions(OrderType.ShippingOrder);

            // When no work order matches the number, wo is null and the orders get no customer.
            var wo = Query<WorkOrder>().Where(p => p.No == mesMoveCreateSoDatas.WorkOrderNo).FirstOrDefault();

            #region xw
            // Labels are not filtered by this warehouse id. Each pass over XwWhId groups all
            // loaded labels by owner, and the id is used only as the order's shipping warehouse.
            foreach (var wh in mesMoveCreateSoDatas.XwWhId)
            {
                // One shipping order is created per owner code among the labels. Its number comes
                // from the order service for the shipping order type.
                labelSns.GroupBy(f => f.StorerCode).ForEach(f =>
                {

                    var shippingOrder = new ShippingOrder
                    {
                        No = Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(OrderType.ShippingOrder),
                        OrderType = OrderType.ShippingOrder,
                        TransactionId = transaction.Id,
                        DeliveryDate = DateTime.Now,
                        EnterpriseId = mesMoveCreateSoDatas.WorkShopId,
                        OrderState = ShippingOrderState.Delivery,
                        ReleaseDate = DateTime.Now,
                        IsRelease = true,
                        ReleaserId = AppRuntime.IdentityId,
                        Remark = "工单挪料",
                        ShipperCode = f.Key,
                        TransDate = DateTime.Now,
                        SourceNo = mesMoveCreateSoDatas.BillNo,
                        RequireNo = mesMoveCreateSoDatas.BillNo,
                        ShippingWareHouseId = wh,
                        SourceType = SourceType.Sap,
                        WorkOrderId = mesMoveCreateSoDatas.WorkOrderId,
                        CustomerId = wo?.CustomerId//客户取工单字段
                    };
                    // The id is generated and the header saved before any detail, assign or serial
                    // row is built, because those rows carry shippingOrder.Id.
                    shippingOrder.GenerateId();
                    shippingOrder.Save();

                    var shippingOrderSns = new EntityList<ShippingOrderSn>();
                    var assigns = new EntityList<ShippingOrderAssign>();

                    // Labels are grouped by every key that identifies one on-hand record, so each
                    // group is matched to exactly one stock record and one detail line.
                    f.GroupBy(p =>
                        new
                        {
                            p.ItemId,
                            p.ProjectNo,
                            p.TaskNo,
                            p.StorageLocationId,
                            p.OnhandState,
                            p.Lot,
                            p.Lpn,
                            p.ItemExtProp,
                            p.ItemExtPropName,
                            p.StorageLocationCode,
                            p.ItemCode,
                            p.WarehouseId
                        }).ForEach(p =>
                        {
                            // A fresh list per group keeps each detail line tied to that group's
                            // single on-hand record.
                            var selectOnhands = new List<SelectOnhandViewModel>();
                            //库存查询
                            var expectQty = p.Sum(a => a.Qty);
                            // The line number and ERP key are read from the request label whose
                            // number equals the group's first serial. All labels in the group
                            // therefore share that one line number and key.
                            var lineNo = mesMoveCreateSoDatas.MesLabelDatas.FirstOrDefault(a => a.LabelNo == p.First().Sn).LineNo;
                            var erpKey = mesMoveCreateSoDatas.MesLabelDatas.FirstOrDefault(a => a.LabelNo == p.First().Sn).GoalErpKey;

                            // The lookup uses the label's own warehouse, location, item, owner,
                            // LPN, project, task, state, extension property and lot.
                            var onhands = Service.Resolve<InvOnhandController>().GetLotLpnOnhands(p.Key.WarehouseId, null, p.Key.StorageLocationId, p.Key.ItemId, null,
                                f.Key, p.Key.Lpn, p.Key.ProjectNo, p.Key.TaskNo, false, p.Key.OnhandState, p.Key.ItemExtProp, p.Key.Lot,"");

                            var onhandSum = onhands.Sum(a => a.AvailableQty);
                            // Exactly one stock record may match. Two or more matches raise a
                            // validation error that lists the group's keys.
                            if (onhands.Count > 1)
                            {
                                throw new Domain.Validation.ValidationException("找到多笔相同的库存，请检查数据。[物料{6},批次{9},库位{1},项目号{2},任务号{3},货主{4},库存状态{5},物料扩展属性{7},LPN{8}]".L10nFormat(expectQty, p.Key.StorageLocationCode, p.Key.ProjectNo, p.Key.TaskNo, f.Key, p.Key.OnhandState.ToLabel(), p.Key.ItemCode, p.Key.ItemExtPropName, p.Key.Lpn, p.Key.Lot));
                            }
                            // For example, three labels of 10, 10 and 5 give an expectQty of 25;
                            // if the one matching record has an AvailableQty of 20, this check
                            // throws the insufficient-stock error.
                            if (onhands.Count == 0|| onhandSum<expectQty)
                            {
                                throw new Domain.Validation.ValidationException("库存可用量不足{0}，请检查数据。[物料{6},批次{9},库位{1},项目号{2},任务号{3},货主{4},库存状态{5},物料扩展属性{7},LPN{8}]".L10nFormat(expectQty, p.Key.StorageLocationCode, p.Key.ProjectNo, p.Key.TaskNo, f.Key, p.Key.OnhandState.ToLabel(), p.Key.ItemCode, p.Key.ItemExtPropName, p.Key.Lpn, p.Key.Lot));
                            }

                            var onhand = onhands.First();

                            // The group's lot is passed as the label lot code alongside the
                            // on-hand record's own lot.
                            selectOnhands.Add(SetModel(p.Key.ItemId, expectQty, onhand, p.Key.Lot));

                            //保存出库单明细数据
                            var soDtls = SetShippingOrderDetails(shippingOrder, selectOnhands, mesMoveCreateSoDatas, lineNo, erpKey);

                            //保存拣选明细数据
                            assigns = SetShippingOrderAssigns(shippingOrder, soDtls, selectOnhands, employeeCode);

                            // Each label in the group becomes one serial row carrying its own
                            // quantity. Its line number, assign id and detail id are taken from
                            // the first detail and assign of this group with the same item id.
                            p.ForEach(a =>
                            {

                                var _shippingOrderSn = new ShippingOrderSn
                                {
                                    ShippingOrderId = shippingOrder.Id,
                                    IsShipment = true,
                                    ItemId = a.ItemId,
                                    LineNo = soDtls.First(q => q.ItemId == a.ItemId).LineNo,
                                    AssignId = assigns.First(q => q.ItemId == a.ItemId).AssignId,
                                    Qty = a.Qty,
                                    ShipperId = AppRuntime.IdentityId,
                                    ShippingOrderDetailId = soDtls.First(q => q.ItemId == a.ItemId).Id,
                                    SN = a.Sn,
                                    SourceType = SourceType.Sap

                                };
                                shippingOrderSns.Add(_shippingOrderSn);
                            });
                        });
                    // Serial rows for all item groups of this owner are saved in one batch, after
                    // every group has passed its stock checks.
                    shippingOrderSns.Save();
                    soIds.Add(shippingOrder.Id);
                    try
                    {
                        // Every assign of this owner's order is posted (each item group adds its
                        // assigns to the order's list). A failure in the
                        // inventory posting is logged and swallowed, so the order, details,
                        // assigns and serials already saved stay in place and the loop goes on to
                        // the next owner.
                        UpdateOnHand(shippingOrder.ShippingOrderAssignList, shippingOrder, employeeCode);
                    }
                    catch (Exception ex)
                    {
                        AppRuntime.Logger.Error(ex);
                    }
                });
            }
            #endregion

            // Runs once after all warehouses and owners are done, setting every requested label
            // number to the scanned state in storage.
            Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(mesLabelData.ToList(), PackingLabelState.AlreadyScan);
            return soIds;

        }
        #endregion
    }
}
