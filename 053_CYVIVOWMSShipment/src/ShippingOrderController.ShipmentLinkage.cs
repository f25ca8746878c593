/*
 * Pushes shipment results from shipping orders into linked downstream documents: stock orders
 * (来料单), outsourced stock orders and outsourced return bills. For the first two, shipping order
 * details are loaded by shipping order id and filtered to picking or delivery states. The orders
 * they reference are loaded, and each order detail is matched to shipping details by order number,
 * item and line number. Shipped serials not yet on the detail become new serial records, then
 * detail quantity, detail state and order state are updated. Orders are saved first, then all new
 * serial records in one batch. Return bills get per-assignment quantities instead, and a separate
 * check guards packing for domestic sale-out orders.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Shipment.Configs;
using CYVIVO.LES.StockOrders;
using CYVIVO.LES.StockOrders.Service;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.DataSync;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.MES.OutSourceStocks;
using CYVIVO.MES.OutSourceReturnBills;
using CYVIVO.LES.MaterialReceives;
using ReceiveState = CYVIVO.LES.StockOrders.ReceiveState;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        #region 出库联动更新来料单

        /// <summary>
        /// 出库联动来料单
        /// </summary>
        /// <param name="ids"></param>
        public virtual void UpdateLesDockByShipment(List<double> ids)
        {
            // These services are resolved once per call, while the shipping order service is
            // resolved again inside the loops.
            StockOrderService _stockOrderService = Resolve<StockOrderService>();
            StockOrderSnService _stockOrderSnService = Resolve<StockOrderSnService>();
            StockOrderDetailService _stockOrderDetailService = Resolve<StockOrderDetailService>();
            // These details serve twice: to pick which stock orders to load, and later to match
            // shipping lines to each stock order detail.
            var dtls = Resolve<ShippingOrderService>().GetShippingOrderDetailListBySoIds(ids, new EagerLoadOptions().LoadWithViewProperty());
            // Only details in one of the four picking/delivery states that carry an order number
            // count. Distinct means two details both pointing at order "A" cause a single lookup
            // of "A".
            var orderList = dtls.Where(p => (p.OrderState == ShippingOrderState.Picking || p.OrderState == ShippingOrderState.PartPicking || p.OrderState == ShippingOrderState.PartDelivery || p.OrderState == ShippingOrderState.Delivery) && !p.OrderNo.IsNullOrEmpty()).Select(p => p.OrderNo).Distinct().ToList();
            // Collects new serial records from every order and detail so they can be saved
            // together after the orders.
            EntityList<CYVIVO.LES.StockOrders.StockOrderSn> stockOrderSns = new EntityList<StockOrderSn>();
            var order = _stockOrderService.GetStockOrderByNos(orderList, new EagerLoadOptions().LoadWithViewProperty());
            // If no stock order matches, nothing is updated or saved.
            if (order.Count == 0) return;
            order.ForEach(p =>
            {
                p.StockOrderDetailList.ForEach(f =>
                {
                    List<ReceiveLabelInfo> receiveLabel = new List<ReceiveLabelInfo>();
                    // A shipping detail matches only when order number, item, extended item
                    // property and line number all agree. The same item on another line number is
                    // not counted for this detail.
                    var dt = dtls.Where(x => x.OrderNo == p.No && x.ItemId == f.ItemId && x.ItemExtProp == f.ItemExtProp && x.OrderLineNo == f.LineNo).ToList();
                    var ids = dt.Select(x => x.Id).ToList();
                    if (ids.Count > 0)
                    {
                        // The first call gets the serials shipped on the matched details. The
                        // second gets the serials already recorded on this stock order detail,
                        // which is used to skip repeats.
                        var dtlSns = Resolve<ShippingOrderService>().GetShippingOrderShipSns(ids, new EagerLoadOptions().LoadWithViewProperty());
                        var stockDtlSn =_stockOrderSnService.GetStockOrderSnByDtId(f.Id, new EagerLoadOptions().LoadWithViewProperty());
                        // This return leaves only the current detail's lambda, so that detail also
                        // skips the receive-item step below. Other details and orders still run.
                        if (dtlSns.Count == 0) return;
                        // Only serials not already on the detail come back, so running again for
                        // the same shipment adds no duplicate records.
                        var stockSnList = SaveStockOrderSn(dtlSns, stockDtlSn, dt, f);
                        // The sum covers only the newly added serials. For example, new serials
                        // shipping 10 and 5 pass 15 to the quantity update.
                        var count = stockSnList.Sum(x => x.ShipQty);
                        // The quantity update is called before the state update.
                        _stockOrderDetailService.UpdateStockDetailQty(f, count);
                        _stockOrderDetailService.UpdateStockDetailState(f);
                        stockOrderSns.AddRange(stockSnList);

                        // For details without manual receipt, the new serials become receive label
                        // entries. For manual-receipt details, the labels' status is updated
                        // directly instead.
                        if (!f.IsManualRec)//生成来料单关联的条码信息
                        {
                            var receiveLabelInfos = GetReceiveLabel(p, stockSnList);
                            receiveLabel.AddRange(receiveLabelInfos);
                        }
                        else//直接入库，更新条码状态为已入库
                        {
                            var snList = stockSnList.Select(x => x.Sn).ToList();
                            Resolve<MaterialReceiveController>().UpdateItemLabelStatus(snList);
                        }
                    }

                    // This runs for every detail, even when no serials were added and receiveLabel
                    // is empty. Each call passes all non-manual details of the order.
                    var stockDetails = p.StockOrderDetailList.Where(x => !x.IsManualRec).AsEntityList(); ;
                    if (stockDetails.Count > 0)
                    {
                        receiveLabel.ForEach(x =>
                        {
                            // GetReceiveLabel leaves factory and receiver unset, so they are
                            // filled here from the order and the current identity.
                            x.FactoryId = p.FactoryId;
                            x.ReceiveBy = AppRuntime.IdentityId;
                        });
                        Resolve<MaterialReceiveController>().SaveUpdateReceiveItem(receiveLabel, stockDetails);
                    }
                });

                // The order state is recomputed only after all of its details have been processed.
                _stockOrderService.UpdateStockOrderState(p, p.StockOrderDetailList);

            });


            // Orders are saved before the serial records that reference them.
            RepositoryFactory.Save(order);
            RepositoryFactory.Save(stockOrderSns);
        }
        #endregion

        #region 出库联动外发出库单

        /// <summary>
        /// 出库联动
        /// </summary>
        /// <param name="ids"></param>
        public virtual void UpdateOutSourceStockByShipment(List<double> ids)
        {
            // The controller itself supplies the lookups and updates for outsourced stock orders.
            var _stockOrderService = Resolve<OutSourceStockController>();
            var dtls = Resolve<ShippingOrderService>().GetShippingOrderDetailListBySoIds(ids, new EagerLoadOptions().LoadWithViewProperty());
            var orderList = dtls.Where(p => (p.OrderState == ShippingOrderState.Picking || p.OrderState == ShippingOrderState.PartPicking || p.OrderState == ShippingOrderState.PartDelivery || p.OrderState == ShippingOrderState.Delivery) && !p.OrderNo.IsNullOrEmpty()).Select(p => p.OrderNo).Distinct().ToList();
            var order = _stockOrderService.GetOutSourceStockByNos(orderList, new EagerLoadOptions().LoadWithViewProperty());
            if (order.Count == 0) return;
            EntityList<OutSourceStockSn> stockOrderSns = new EntityList<OutSourceStockSn>();
            order.ForEach(p =>
            {
                p.OutSourceStockDetailList.ForEach(f =>
                {
                    // Unlike the stock order path, matching here ignores the extended item
                    // property.
                    var dt = dtls.Where(x => x.OrderNo == p.No && x.ItemId == f.ItemId && x.OrderLineNo == f.LineNo).ToList();
                    var ids = dt.Select(x => x.Id).ToList();
                    if (ids.Count > 0)
                    {
                        var dtlSns = Resolve<ShippingOrderService>().GetShippingOrderShipSns(ids, new EagerLoadOptions().LoadWithViewProperty());
                        var stockDtlSn = _stockOrderService.GetOutSourceStockSnByDtId(f.Id, new EagerLoadOptions().LoadWithViewProperty());
                        // Leaves only this detail's iteration when its shipping details have no
                        // serials.
                        if (dtlSns.Count == 0) return;
                        var stockSnList = SaveOutSourceStockSn(dtlSns, stockDtlSn, dt, f);
                        var count = stockSnList.Sum(x => x.ShipQty);
                        _stockOrderService.UpdateOutSourceStockDetailQty(f, count);
                        _stockOrderService.UpdateOutSourceStockDetailState(f);
                        stockOrderSns.AddRange(stockSnList);
                        var snList = stockSnList.Select(x => x.Sn).ToList();
                        // Here every newly added serial's label status is updated, whatever the
                        // detail's manual-receipt flag.
                        Resolve<MaterialReceiveController>().UpdateItemLabelStatus(snList);//更新条码状态为已入库
                    }
                });

                // The state is derived from the order's details after all of them have been
                // processed.
                _stockOrderService.UpdateOutSourceStockState(p, p.OutSourceStockDetailList);
            });

            // As in the stock order path, orders are saved before the serial records.
            RepositoryFactory.Save(order);
            RepositoryFactory.Save(stockOrderSns);
        }
        #endregion

        #region 联动外发出库单

        #region 出货更新外发接收单（与抛出货到外发出库单联动）
        /// <summary>
        /// 出货更新外发接收单
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="dtlIds"></param>
        /// <param name="shipmentSns"></param>
        public virtual void UpdateOutSourceReturnBillByShipment(List<ShippingOrder> soList, List<double> dtlIds = null, List<string> shipmentSns = null)
        {
            // Explicit detail ids narrow the update. Without them, every detail of the given
            // orders is used.
            List<double> soDtlIds = new List<double>();
            if (dtlIds != null && dtlIds.Any())
                soDtlIds.AddRange(dtlIds);
            else
                soDtlIds.AddRange(soList.SelectMany(p => p.ShippingOrderDetailList).Select(p => p.Id).Distinct().ToList());

            List<UpdateOutSourceReturnData> datas = new List<UpdateOutSourceReturnData>();
            // Only shipping orders linked to an outsourced item bill with an id greater than zero
            // are handled.
            soList.Where(p => p.OutSourceItemBillId != null && p.OutSourceItemBillId > 0).ForEach(p =>
            {
                var tmpDtls = p.ShippingOrderDetailList.Where(q => soDtlIds.Contains(q.Id));
                var shipSns = Resolve<ShippingOrderService>().GetShippingOrderSnByDetail(tmpDtls.Select(q => q.Id).Distinct().ToList());
                // Rows are built only when a serial list is passed. Without one, nothing is
                // collected and the final call receives an empty list.
                if (shipmentSns != null && shipmentSns.Any())
                {
                    var outSnListV2 = shipSns.Where(t => shipmentSns.Contains(t.SN)).ToList();
                    // Groups the chosen serials by assignment id and sums quantities per group.
                    // For example, three serials of qty 2 on one assignment give one row with Qty
                    // 6.
                    Dictionary<string, List<ShippingOrderSn>> outSnDict = outSnListV2.GroupBy(s => s.AssignId).ToDictionary(s => s.Key, q => q.ToList());//序列号分配为key
                    foreach (var kvp in outSnDict)
                    {
                        // Groups whose assignment is not on this shipping order are skipped.
                        var assign = p.ShippingOrderAssignList.FirstOrDefault(q => q.AssignId == kvp.Key);
                        if (assign != null)
                        {
                            datas.Add(new UpdateOutSourceReturnData
                            {
                                OutSourceItemBillId = p.OutSourceItemBillId.Value
                                , SourceKey = assign.ShippingOrderDetail.SourceKey
                                , Qty = kvp.Value.Sum(q => q.Qty)
                                , ItemId = assign.ItemId
                                , ProductBatch = assign.PickingLot?.LotAtt04

                            });
                        }
                    }
                }
            });
            // This is called once with all rows, even when no rows were collected.
            Resolve<OutSourceReturnBillController>().UpdateOutSourceReturnBills(datas);
        }
        #endregion
        #endregion
        #region 关联来料单
        /// <summary>
        /// 创建来料单的序列号
        /// </summary>
        /// <param name="dtSns">出库单序列号</param>
        /// <param name="stockDtlSn">来料单序列号</param>
        /// <param name="ShipDtl"></param>
        /// <param name="stockOrderDtl">来料单明细</param>
        /// <returns>新来料单序列号</returns>
        private EntityList<StockOrderSn> SaveStockOrderSn(EntityList<ShippingOrderSn> dtSns,EntityList<StockOrderSn> stockDtlSn, List<ShippingOrderDetail> ShipDtl, StockOrderDetail stockOrderDtl)
        {
            // Builds records for an incoming stock order detail from shipped serials, skipping
            // those it already holds.
            decimal count= 0;
            EntityList<StockOrderSn> stockSnList = new EntityList<StockOrderSn>();
            dtSns.ForEach(p =>
            {
                // Serials are compared by their string value against the records already on the
                // detail.
                if (stockDtlSn.All(x => x.Sn != p.SN))
                {
                    // Order number and line come from the shipping detail the serial belongs to.
                    // Both are null if that detail is not in ShipDtl.
                    var soNo = ShipDtl.FirstOrDefault(f => f.Id == p.ShippingOrderDetailId)?.ShippingOrderNo;
                    var soLineNo = ShipDtl.FirstOrDefault(f => f.Id == p.ShippingOrderDetailId)?.LineNo;

                    // The package number comes from the highest label level for the serial, and
                    // the lot from its packing label.
                    var labelBaseData = Resolve<PackingLabelExService>().GetHighestLabelBaseData(p.SN);
                    var label= Resolve<PackingLabelExService>().GetPackingLabel(p.SN);

                    count += p.Qty;
                    var snObj = new StockOrderSn();
                    // Each record gets a fresh id, since these records are always new.
                    snObj.GenerateId();
                    snObj.Sn = p.SN;
                    snObj.ShipQty = p.Qty;
                    snObj.StockOrderId = stockOrderDtl.StockOrderId;
                    snObj.StockOrderDetailId = stockOrderDtl.Id;
                    snObj.SoNo = soNo;
                    snObj.SoLineNo = soLineNo;
                    snObj.ItemId = p.ItemId;
                    snObj.PackageNo = labelBaseData.No;
                    snObj.LotNo = label.Lot;
                    // Records start as Create. For non-manual details they are marked received at
                    // once, with received quantity equal to shipped quantity and the current user
                    // and time. For manual details, Qty and the receive fields stay unset.
                    snObj.State = ReceiveState.Create;
                    if (!stockOrderDtl.IsManualRec)
                    {
                        snObj.State = ReceiveState.Receive;
                        snObj.Qty = p.Qty;
                        snObj.ReceiveById = AppRuntime.IdentityId;
                        snObj.ReceiveTime = DateTime.Now;
                    }
                    stockSnList.Add(snObj);
                }
            });
            // Only the records created in this call are returned, not the ones that already
            // existed.
            return stockSnList;
        }

        /// <summary>
        /// 创建外发出库单的序列号
        /// </summary>
        /// <param name="dtSns">出库单序列号</param>
        /// <param name="stockDtlSn">外发出库单序列号</param>
        /// <param name="ShipDtl"></param>
        /// <param name="stockOrderDtl">外发出库单明细</param>
        /// <returns>新外发出库单序列号</returns>
        private EntityList<OutSourceStockSn> SaveOutSourceStockSn(EntityList<ShippingOrderSn> dtSns, EntityList<OutSourceStockSn> stockDtlSn, List<ShippingOrderDetail> ShipDtl, OutSourceStockDetail stockOrderDtl)
        {
            // Follows the same rules as SaveStockOrderSn: skip known serials, take package and lot
            // from labels, and mark non-manual details received at once.
            decimal count = 0;
            EntityList<OutSourceStockSn> stockSnList = new EntityList<OutSourceStockSn>();
            dtSns.ForEach(p =>
            {
                if (stockDtlSn.All(x => x.Sn != p.SN))
                {
                    var soNo = ShipDtl.FirstOrDefault(f => f.Id == p.ShippingOrderDetailId)?.ShippingOrderNo;
                    var soLineNo = ShipDtl.FirstOrDefault(f => f.Id == p.ShippingOrderDetailId)?.LineNo;

                    var labelBaseData = Resolve<PackingLabelExService>().GetHighestLabelBaseData(p.SN);
                    var label = Resolve<PackingLabelExService>().GetPackingLabel(p.SN);

                    count += p.Qty;
                    var snObj = new OutSourceStockSn();
                    snObj.GenerateId();
                    snObj.Sn = p.SN;
                    snObj.ShipQty = p.Qty;
                    // Links the record to both the outsourced stock order header and its detail.
                    snObj.OutSourceStockId = stockOrderDtl.OutSourceStockId;
                    snObj.OutSourceStockDetailId = stockOrderDtl.Id;
                    snObj.SoNo = soNo;
                    snObj.SoLineNo = soLineNo;
                    snObj.ItemId = p.ItemId;
                    snObj.PackageNo = labelBaseData.No;
                    snObj.LotNo = label.Lot;
                    snObj.State = ReceiveState.Create;
                    if (!stockOrderDtl.IsManualRec)
                    {
                        snObj.State = ReceiveState.Receive;
                        snObj.Qty = p.Qty;
                        snObj.ReceiveById = AppRuntime.IdentityId;
                        snObj.ReceiveTime = DateTime.Now;
                    }
                    stockSnList.Add(snObj);
                }
            });
            return stockSnList;
        }
        /// <summary>
        /// 生成上线记录关联的条码
        /// </summary>
        /// <param name="order"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        private List<ReceiveLabelInfo> GetReceiveLabel(StockOrder order,EntityList<StockOrderSn> sn)
        {
            // Builds one receive label entry per serial record. Qty is the received quantity,
            // which for non-manual details equals the shipped quantity. The work order comes from
            // the stock order.
            List<ReceiveLabelInfo> result = new List<ReceiveLabelInfo>();
            sn.ForEach(p =>
            {
                var data = new ReceiveLabelInfo();
                data.Label = p.Sn;
                data.ItemId = p.ItemId;
                data.BillDtlId = p.StockOrderDetailId;
                data.BillId = p.StockOrderId;
                data.Qty = p.Qty;
                data.BatchNo = p.LotNo;
                data.WorkOrderId = order.WorkOrderId;
                data.WorkOrderNo = order.WoNo;
                result.Add(data);
            });
           return result;
        }

        /// <summary>
        /// Blocks delivery of sale-out orders for the domestic sales department, when the config
        /// enables the check, if any serial not yet shipped lacks delivery packing. Any other order
        /// type or department passes.
        /// </summary>
        private void ValidateSaleOutSoAllPacking(ShippingOrder so)
        {
            if (so.OrderType == OrderType.SaleOut && so.SalesDepartment == "国内销售部")
            {
                // The config is read for SaleOutSO. If it is missing or IsDelivery is false, no
                // check is made.
                var confifg = ConfigService.GetConfig<SaleOutSoSnDeliveryConfigValue>(new SaleOutSoSnDeliveryConfig(),typeof(SaleOutSO));
                if (confifg != null && confifg.IsDelivery)
                {
                    // Serials already marked as shipped are left out of the packing check.
                    if (so.ShippingOrderSnList.Where(t => !t.IsShipment).Any(p => p.IsDeliveryPacking == false))
                        throw new ValidationException("存在序列号未装箱，请确认！".L10N());
                }
            }
        }

        #endregion

    }
}
