/*
 * Validates remote shipment events against item, area, location and lot master data, then builds
 * shipping order details that are already delivered, with assignment records that are confirmed,
 * picked and shipped. Smaller helpers test order type codes and look up an order by RequireNo.
 * CreateShippingOrderSn covers a quantity with serial numbers taken from a shared label
 * dictionary, splitting a label when it holds more than is needed. ManualPullJob fills in a
 * purchase order match when the outsource bill has none, saves the bill, and then creates the pull
 * job under a lock.
 */
using System;
using System.Data;
using System.Transactions;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using CYVIVO.WMS.Interfaces;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.LogEvent;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.DataSync;

using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Packages;
using CYVIVO.Rbac;

using CYVIVO.Items;
using CYVIVO.Resources;

using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Enums;

using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;

using CYVIVO.CSM.Customers;
using CYVIVO.Common;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.OutSourceItemBills;

using CYVIVO.WMS.Common;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.PO.PurchaseOrders;
using SourceType = CYVIVO.Inventory.Task.SourceType;
namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 验证远程红冲明细信息
        /// </summary>
        /// <param name="remoteSOList"></param>
        /// <param name="soList"></param>
        /// <returns></returns>
        private EntityList<ShippingOrderAssign> ValidateRemoteSODTLEventData(List<RemoteSOEvent> remoteSOList, EntityList<ShippingOrder> soList)
        {
            //获取 SODetaillist物料信息
            List<double> itemIdList = new List<double>();
            // Item ids are gathered from every detail line of every remote order and then made
            // distinct, so the lookup and the existence check run over a unique set.
            remoteSOList.ForEach(p => itemIdList.AddRange(p.DetailList.Select(q => q.ItemId)));
            itemIdList = itemIdList.Distinct().ToList();
            var itemList = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIdList, null);
            // Every requested item id must come back from the lookup; a single unknown id rejects
            // the whole batch before any detail is built.
            if (itemIdList.Any(p => !itemList.Any(q => q.Id == p)))
            {
                throw new ValidationException("请传入正确的物料信息".L10N());
            }

            //获取库区明细信息
            List<double> areaIdList = new List<double>();
            // Only positive area ids are checked, because null or zero means no area was named.
            // Distinct applies per order, so an id repeated across orders stays in the list, which
            // does not change the result of the Any check.
            remoteSOList.ForEach(p => areaIdList.AddRange(p.DetailList.Where(q => q.AppointStorageAreaId.HasValue && q.AppointStorageAreaId.Value > 0).Select(q => q.AppointStorageAreaId.Value).Distinct().ToList()));
            // The area lookup is skipped entirely when no detail line names an area.
            if (areaIdList.Count > 0)
            {
                var areaList = AppRuntime.Service.Resolve<WarehouseController>().GetStorageAreaList(areaIdList);
                if (areaIdList.Any(p => !areaList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的指定库区信息".L10N());
                }
            }

            //获取库位明细信息
            List<double> locationIdList = new List<double>();
            // Locations follow the same rule as areas: only positive ids are checked, and the
            // lookup is skipped when no line names one.
            remoteSOList.ForEach(p => locationIdList.AddRange(p.DetailList.Where(q => q.AppointStorageLocationId.HasValue && q.AppointStorageLocationId.Value > 0).Select(q => q.AppointStorageLocationId.Value).Distinct().ToList()));
            if (locationIdList.Count > 0)
            {
                var locationList = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocationList(locationIdList);
                if (locationIdList.Any(p => !locationList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的指定库位信息".L10N());
                }
            }

            //获取批次明细信息
            List<string> lotCodeList = new List<string>();
            // Lots are matched by code rather than by id, and empty codes are ignored; the loaded
            // lotList is reused below to turn each code into a lot id.
            remoteSOList.ForEach(p => lotCodeList.AddRange(p.DetailList.Where(q => !string.IsNullOrEmpty(q.AppointLotCode)).Select(q => q.AppointLotCode).ToList()));
            lotCodeList = lotCodeList.Distinct().ToList();
            // lotList stays null when no line names a lot; the later lookup runs only for lines
            // with a non-empty code, and in that case lotList has been loaded.
            EntityList<Lot> lotList = null;
            if (lotCodeList.Count > 0)
            {
                lotList = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodeList);
                if (lotCodeList.Any(p => !lotList.Any(q => q.Code == p)))
                {
                    throw new ValidationException("请传入正确的指定批次信息".L10N());
                }
            }
            // Assignment records from all orders are collected here and returned, while the detail
            // rows are attached directly to their shipping orders.
            EntityList<ShippingOrderAssign> assignList = new EntityList<ShippingOrderAssign>();

            // Remote events and shipping orders are paired by index, so soList must hold the
            // matching ShippingOrder at the same position and be at least as long as remoteSOList.
            for (var i = 0; i < remoteSOList.Count; i++)
            {
                var so = remoteSOList[i];
                var shippingorder = soList[i];
                for (var j = 0; j < so.DetailList.Count; j++)
                {
                    var soDetail = so.DetailList[j];
                    ShippingOrderDetail dxSoDetail = new ShippingOrderDetail();

                    // The id is generated up front so the assignment records built below can
                    // reference dxSoDetail.Id before anything is saved.
                    dxSoDetail.GenerateId();
                    dxSoDetail.LineNo = soDetail.LineNo;
                    dxSoDetail.ExpectQty = soDetail.ExpectQty;
                    dxSoDetail.AppointLpn = soDetail.AppointLpn;
                    // The remote WorkNo is stored as the detail's OrderNo.
                    dxSoDetail.OrderNo = soDetail.WorkNo;
                    dxSoDetail.ItemId = soDetail.ItemId;
                    dxSoDetail.ItemExtProp = soDetail.ItemExtProp;
                    dxSoDetail.ItemExtPropName = soDetail.ItemExtPropName;
                    dxSoDetail.AppointStorageLocationId = soDetail.AppointStorageLocationId;

                    // The rule is resolved per line from the item and the paired order's shipping
                    // warehouse, order type and customer, so different items on one order can get
                    // different rules; a missing rule aborts the batch.
                    var rule = AppRuntime.Service.Resolve<StrategyCommonController>()
                            .GetEnabelAssignRuleData(dxSoDetail.ItemId, shippingorder.ShippingWareHouseId, shippingorder.OrderType, shippingorder.CustomerId);

                    if (rule == null)
                        throw new ValidationException("未配置默认分配规则".L10N());

                    dxSoDetail.AssignRuleId = rule.Id;

                    // The turnover rule is resolved with the same four keys, and a missing rule
                    // aborts the batch the same way.
                    var turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(dxSoDetail.ItemId, shippingorder.ShippingWareHouseId, shippingorder.OrderType, shippingorder.CustomerId);
                    if (turnOverRule == null)
                        throw new ValidationException("未配置默认周转规则".L10N());
                    dxSoDetail.TurnOverRuleId = turnOverRule.Id;
                    // The detail starts in Delivery state, and its assign, picking and shipping
                    // quantities are each set to ExpectQty.
                    dxSoDetail.OrderState = ShippingOrderState.Delivery;

                    //分配相关
                    dxSoDetail.AppointStorageAreaId = soDetail.AppointStorageAreaId;
                    dxSoDetail.ShippingOrderId = shippingorder.Id;
                    if (!string.IsNullOrEmpty(soDetail.AppointLotCode))
                    {
                        // First cannot miss here, because the validation above proved that every
                        // non-empty appointed code exists in lotList.
                        var lot = lotList.First(p => p.Code == soDetail.AppointLotCode);
                        dxSoDetail.AppointLotId = lot.Id;
                    }
                    dxSoDetail.SourceKey = soDetail.SourceKey;
                    dxSoDetail.AssignQty = soDetail.ExpectQty;
                    dxSoDetail.PickingQty = soDetail.ExpectQty;

                    //发货相关
                    dxSoDetail.ShippingQty = soDetail.ExpectQty;
                    dxSoDetail.SourceErpWarehouseId = soDetail.ErpWarehouseId;
                    // Dates use local DateTime.Now, and the shipper is the current identity.
                    dxSoDetail.ShippingDate = DateTime.Now;
                    dxSoDetail.ShipperId = AppRuntime.IdentityId;
                    shippingorder.ShippingOrderDetailList.Add(dxSoDetail);

                    // Each remote assignment becomes one record whose assign, picking and shipping
                    // quantities all equal its Qty. Its lot, LPN, onhand and location fill both
                    // the source fields and the picking fields.
                    foreach (var assignData in soDetail.RemoteSOAssignEventList)
                    {
                        var assign = new ShippingOrderAssign
                        {
                            AssignId = assignData.AssignId,
                            AssignDate = DateTime.Now,
                            AssignQty = assignData.Qty,
                            AssignerId = AppRuntime.IdentityId,
                            IsConfirm = true,
                            IsPicking = true,
                            IsManual = false,
                            ItemExtProp = assignData.ItemExtProp,
                            ItemExtPropName = assignData.ItemExtPropName,
                            ItemId = assignData.ItemId,
                            LotId = assignData.LotId,
                            LotLpnOnhandId = assignData.LotLpnOnhandId,
                            Lpn = assignData.Lpn,
                            PickerId = AppRuntime.IdentityId,
                            PickingDate = DateTime.Now,
                            PickingLotId = assignData.LotId,
                            PickingLotLpnOnhandId = assignData.LotLpnOnhandId,
                            PickingLpn = assignData.Lpn,
                           
                            PickingQty = assignData.Qty,
                            PickingStorageLocationId = assignData.StorageLocationId,
                            ShipperId = AppRuntime.IdentityId,
                            ShippingDate = DateTime.Now,
                            ShippingOrderDetailId = dxSoDetail.Id,
                            ShippingOrderId = shippingorder.Id,
                            ShippingQty = assignData.Qty,
                            SourceStorageLocationId = assignData.StorageLocationId,
                            ShippingOrderDetailLineNo = dxSoDetail.LineNo,
                        };
                        assign.GenerateId();
                        assignList.Add(assign);
                    }
                }
            }
            return assignList;
        }

        private bool GetCustomerRequire(int orderType)
        {
            // Returns true only for order type 70.
            return orderType == 70;
        }

        private bool GetSupplierRequire(int orderType)
        {
            // Returns true only for order type 100.
            return orderType == 100;
        }

        private bool GetEnterpriseRequire(int orderType)
        {
            // Returns true only for order types 80 and 90.
            return orderType == 80 || orderType == 90;
        }

        private ShippingOrder GetShippingOrderData(string requireNo)
        {
            // Returns the first order whose RequireNo matches, with view properties loaded, or
            // null when none matches.
            return Query<ShippingOrder>().Where(p=>p.RequireNo== requireNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 创建sn
        /// </summary>
        /// <param name="qty"></param>
        /// <param name="so"></param>
        /// <param name="soDetail"></param>
        /// <param name="assign"></param>
        /// <param name="lotLpnOnhand"></param>
        /// <param name="snDic"></param>
        public virtual void CreateShippingOrderSn(decimal qty, ShippingOrder so
            , ShippingOrderDetail soDetail, ShippingOrderAssign assign, LotLpnOnhand lotLpnOnhand, Dictionary<string, List<PackingLabelSn>> snDic)
        {

            // _qtyTemp tracks how much is still uncovered, while qty stays unchanged for the final
            // onhand deduction.
            var _qtyTemp = qty;
            // The key joins the onhand record's lot, item, warehouse, location, LPN, storer,
            // state, project and task with no separators; snDic must be keyed in exactly this way
            // for the lookup to hit.
            string key = $@"{lotLpnOnhand.LotCode}{lotLpnOnhand.ItemId.ToString()}{lotLpnOnhand.WarehouseId.ToString()}{lotLpnOnhand.StorageLocationId.ToString()}{lotLpnOnhand.Lpn}{lotLpnOnhand.StorerCode}{lotLpnOnhand.State.ToString()}{lotLpnOnhand.ProjectNo}{lotLpnOnhand.TaskNo}";
            
            if(!snDic.TryGetValue(key,out List<PackingLabelSn> labelList))
            {
                throw new ValidationException("仓库【{0}】不存在质检合格且入库的物料【{1}】标签".L10nFormat(lotLpnOnhand.WarehouseCode, lotLpnOnhand.ItemCode));
            }
            // Only the labels' current quantities count, and earlier calls may already have
            // lowered them.
            if (labelList.Sum(q=> q.Qty) < qty)
            {
                throw new ValidationException("仓库【{0}】质检合格且入库的物料【{1}】标签数量不足".L10nFormat(lotLpnOnhand.WarehouseCode, lotLpnOnhand.ItemCode));
            }
            var len = labelList.Count();
            // Labels are consumed in list order, each taken whole until one covers the rest. For
            // example, with labels of 3 and 5 and a qty of 6, the first gives an SN of 3 and is
            // set to 0; the second covers the remaining 3 through a split and keeps 2.
            for (int i = 0; i < len; i++)
            {
                // Labels emptied by earlier calls are skipped, which lets one dictionary be shared
                // across many assignments.
                if (labelList[i].Qty <= decimal.Zero)
                {
                    continue;
                }
                if (labelList[i].Qty >= _qtyTemp)
                {
                    var newSn = labelList[i].Sn;
                    // An exact match keeps the label's own SN; a larger label is split so that
                    // exactly the remaining quantity goes out under a new label number.
                    if (labelList[i].Qty > _qtyTemp)
                    {   //大于的情况进行拆分
                        var newLpnList = new List<string>();
                        // The number of the first label the split call returns becomes the SN
                        // recorded for this shipment.
                        var newLpnIdList = AppRuntime.Service.Resolve<PackingLabelExController>().PackingLabelLabelSplitData2(labelList[i].Sn, new List<decimal>() { _qtyTemp }, ref newLpnList, true);
                        newSn = newLpnIdList[0].No;
                    }
                    var data = new ShippingOrderSn
                    {
                        AssignId = assign.AssignId,
                        ItemId = assign.ItemId,
                        LineNo = soDetail.LineNo,
                        Qty = _qtyTemp,
                        ShippingOrderDetailId = soDetail.Id,
                        ShippingOrderId = so.Id,
                        SN = newSn,
                        SourceType = SourceType.DellSn,
                    };
                    so.ShippingOrderSnList.Add(data);

                    // The label's quantity is reduced in place so later calls on the same key see
                    // only what is left.
                    labelList[i].Qty = labelList[i].Qty - _qtyTemp;
                    _qtyTemp = 0;
                    break;
                }
                else
                {
                    var data = new ShippingOrderSn
                    {
                        AssignId = assign.AssignId,
                        ItemId = assign.ItemId,
                        LineNo = soDetail.LineNo,
                        Qty = labelList[i].Qty,
                        ShippingOrderDetailId = soDetail.Id,
                        ShippingOrderId = so.Id,
                        SN = labelList[i].Sn,
                        SourceType = SourceType.DellSn,
                    };
                    so.ShippingOrderSnList.Add(data);
                    _qtyTemp = _qtyTemp - labelList[i].Qty;

                    labelList[i].Qty = 0;
                }
            }
            // The entry is written back to the same key.
            snDic[key] = labelList;

            // The full qty is deducted from the passed onhand's AvailableQty; this method does not
            // save that change.
            lotLpnOnhand.AvailableQty -= qty;
        }

        /// <summary>
        /// 委外用料清单拉式物料倒冲
        /// </summary>
        /// <param name="bill"></param>
        public virtual void ManualPullJob(OutSourceItemBill bill)
        {
            // A purchase order detail is looked up only when the bill has no PO number yet; an
            // existing number is kept as is.
            if (bill.PoNo.IsNullOrEmpty())
            {
                // The first detail is taken whose SrcId the bill's BillLineErpKey contains, whose
                // header and line are not closed, whose line is not force-terminated, and which
                // still has an unreceived quantity.
                var dtl = Query<PurchaseOrderDetail>()
                    .Join<PurchaseOrder>((dtl, po) => dtl.PurchaseOrderId == po.Id)
                    .Where<PurchaseOrder>((dtl, po) => bill.BillLineErpKey.Contains(dtl.SrcId)  //抬头id匹配
                        && po.FMRPCloseStatus != FMRPCloseStatus.已关闭
                        && dtl.NotReceiveQty > decimal.Zero
                        && dtl.FMRPCloseStatus != FMRPCloseStatus.已关闭
                        && dtl.FMrpTerminateStatus != FMRPTERMINATESTATUS.强制终结)
                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                if (dtl == null)
                    throw new ValidationException("采购订单匹配失败，不允许倒冲。".L10N());

                // The PO number, line number, their combined "No-Line" form and the detail id are
                // copied onto the bill.
                bill.PoNo = dtl.PurchaseOrderNo;
                bill.PoLineNo = dtl.LineNo;
                bill.PoFullNo = $"{ dtl.PurchaseOrderNo}-{dtl.LineNo}";
                bill.PurchaseOrderDetailId = dtl.Id;
            }
            // The set quantity is the manual quantity plus the previous set quantity; for example,
            // 5 plus 10 gives 15.
            bill.SetQty = bill.ManualQty + bill.LastSetQty;
            // The bill is saved before the job is created, because CreatePullJob receives only the
            // bill id.
            RepositoryFactory.Save(bill);
            // The lock name includes the inventory organization, so pull jobs for the same
            // organization run one at a time.
            using (SyncLocker.Lock("EVTATRO-委外用料清单拉式物料倒冲" + AppRuntime.InvOrg + "!"))
            {
                AppRuntime.Service.Resolve<ShippingOrderController>().CreatePullJob(bill.Id);
            }
        }
    }
}
