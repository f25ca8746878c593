/*
 * Checks serial numbers at picking time and auto-ships shipping orders once they are picked.
 * PickingCheckSn compares each serial-tracked assignment's serial quantities, lots and serial
 * states, then unbinds serials from boxes whose other contents belong elsewhere. PickingToShip
 * decides per order whether picking is complete and whether the order type's Function allows
 * auto-delivery. It then ships whole orders, after IsCanDelivery passes, or ships the finished
 * lines of partial-shipping orders. UpdatePickPackingAssign sets the top-level boxes of the given
 * lines' serials back to the assigned package state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Common;
using CYVIVO.WMS.Shipment.Models;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 拣货序列号校验：校验各分配的序列号汇总数量、批次及序列状态，
        /// 并解绑子件中含有不属于该行真实整箱的总箱下的序列号
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="shippingOrderAssignList"></param>
        private void PickingCheckSn(EntityList<ShippingOrder> shippingOrderList, List<ShippingOrderAssign> shippingOrderAssignList)
        {
            var stockItemIds = shippingOrderAssignList.Select(p => p.ItemId).Distinct().ToList();
            // The items' stock data decides which assignments need serial checks; only items
            // flagged IsSerialNumber are kept in serialItemIds.
            var itemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(stockItemIds).ToDictionary(p => p.ItemId);
            if (itemStockDatas.Any() && itemStockDatas.Any(f => f.Value.IsSerialNumber == true))
            {
                List<double> serialItemIds = new List<double>();
                itemStockDatas.ForEach(f =>
                {
                    if (f.Value.IsSerialNumber ?? false)
                        serialItemIds.Add(f.Key);
                });
                // Serials, their labels and the labels' serial-state records are loaded once for
                // all orders and filtered in memory per order and assignment.
                var shippingOrderSnLists = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(shippingOrderList.Select(f => f.Id).ToList());
                var allLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(shippingOrderSnLists.Select(f => f.SN).ToList(), false);
                var allLabelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByLabelIds(allLabels.Select(f => f.Id).ToList());
                foreach (var so in shippingOrderList)
                {
                    var assignsList = shippingOrderAssignList.Where(f => f.ShippingOrderId == so.Id && serialItemIds.Contains(f.ItemId));
                    if (!assignsList.Any()) continue;
                    //对单个分配进行序列号对比校验
                    assignsList.ForEach(f =>
                    {
                        var shippingOrderSnList = shippingOrderSnLists.Where(a => a.ShippingOrderId == so.Id && f.AssignId == a.AssignId).ToList();
                        var totalPickingSnQty = shippingOrderSnList.Sum(p => p.Qty);
                        // The assignment's serial quantities must add up to its picked quantity:
                        // serial rows of 3 and 2 pass for PickingQty 5 and throw for 4.
                        if (totalPickingSnQty != f.PickingQty) throw new ValidationException("分配ID为:{0}的拣货数量与序列号汇总数量不一致".L10nFormat(f.AssignId));
                        // Labels are matched to serials by label No, and every matched label's Lot
                        // must equal the assignment's picking lot code.
                        var snLabelList = allLabels.Where(a => shippingOrderSnList.Select(p => p.SN).ToList().Contains(a.No));
                        if (snLabelList.Any(p => p.Lot != f.PickingLot.Code)) throw new ValidationException("序列号与订单分配ID:{0}的拣货批次:{1}不一致,无法进行拣货!".L10nFormat(f.AssignId, f.PickingLot.Code));
                    });
                    // These are the serials of every serial-tracked assignment on this order; an
                    // order with none skips the state check and the unbinding.
                    var snLists = shippingOrderSnLists.Where(f => f.ShippingOrderId == so.Id && assignsList.Select(a => a.AssignId).Contains(f.AssignId)).ToList();
                    if (!(snLists.Count > 0))
                    {
                        continue;
                    }
                    var curSoSnNos = snLists.Select(a => a.SN).ToList();
                    //实际拣货数量的序列状态
                    var curSoSns = allLabelSns.Where(a => curSoSnNos.Contains(a.Sn)).ToList();
                    // If no state records are found the state check is skipped. If some are found
                    // but fewer than the serials, it throws.
                    if (curSoSns.Count > 0)
                    {
                        if (curSoSns.Count != curSoSnNos.Count) throw new ValidationException("序列号不存在序列号状态表中".L10N());
                        //序列号存在中间状态，无法发货
                        if (curSoSns.Any(p => p.SNState != SNState.Incoming && p.SNState != SNState.Assigned)) throw new ValidationException("序列号的序列状态不是入库或分配状态".L10N());
                    }



                    //解除绑定的真实整箱
                    var labelService = AppRuntime.Service.Resolve<PackingLabelExService>();
                    // Collects, over all of this order's assignments, the serials to unbind in one
                    // call after the loop.
                    var relaseNos = new List<string>();
                    assignsList.ForEach(f =>
                    {
                        var soSns = shippingOrderSnLists.Where(a => a.ShippingOrderId == so.Id && f.AssignId == a.AssignId).ToList();
                        var lineSns = soSns.Where(t => t.AssignId == f.AssignId);
                        var numberLabelSns = allLabelSns.Where(t => lineSns.Select(x => x.SN).Contains(t.Sn));
                        // Only state records that sit inside a package (non-empty PackageNo) can
                        // need unbinding.
                        var sameLineLabelSns = numberLabelSns.Where(t => !string.IsNullOrEmpty(t.PackageNo));
                        if (sameLineLabelSns.Any())
                        {
                            var sameLinePackageNos = sameLineLabelSns.Select(t => t.PackageNo).Distinct();


                            // Relation data for the containing packages. Entries with an empty
                            // PackageNo are treated as parents, and entries with a PackageNo are
                            // children of the parent whose No equals it.
                            var parentPackageNos = labelService.GetRelationDatas(sameLinePackageNos.ToList());
                            var parentNulllabelBaseDatas = parentPackageNos.Where(t => string.IsNullOrEmpty(t.PackageNo));
                            var parentNotNulllabelBaseDatas = parentPackageNos.Where(t => !string.IsNullOrEmpty(t.PackageNo));
                            foreach (var parent in parentNulllabelBaseDatas)
                            {
                                var secSns = sameLineLabelSns.Where(t => t.PackageNo == parent.No).Select(t => t.Sn).Distinct();
                                var secSecObjs = parentNotNulllabelBaseDatas.Where(t => t.PackageNo == parent.No).Select(t => t.No).Distinct();
                                //获取子件中不属于该行的真实整箱
                                var exceptCount = secSecObjs.Except(secSns).Count();
                                if (exceptCount > 0)
                                {
                                    relaseNos.AddRange(secSns);
                                }
                            }
                        }
                    });

                    if (relaseNos.Any())
                    {
                        //解绑
                        labelService.UnBindingPackingLabels(relaseNos.ToList(), null, true, true);
                    }
                }
            }
        }




        /// <summary>
        /// Unpacks the request object into order ids and optional detail ids.
        /// </summary>
        public virtual string PickingToShip(PickingToShipData pickingToShipData)
        {
            return PickingToShip(pickingToShipData.SoIds, pickingToShipData.SoDetailIds);
        }
        /// <summary>
        /// 出货单拣货完成自动出货
        /// </summary>
        /// <param name="shippingOrderListIds"></param>
        /// <param name="shippingOrderDetailIdList"></param>
        public virtual string PickingToShip(List<double> shippingOrderListIds, List<double> shippingOrderDetailIdList = null)
        {
            // Function records are read once and reused for every order to look up the
            // auto-delivery flag.
            var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderListIds);
            string rst = string.Empty;
            var funs = this.Query<Function>().ToList();
            shippingOrderList.ForEach(so =>
            {
                bool isPickedEnough = false;
                // A null or empty detail id list means every line of the order is considered.
                var soDetail = so.ShippingOrderDetailList.Where(d => (shippingOrderDetailIdList == null || shippingOrderDetailIdList.Count == 0 || shippingOrderDetailIdList.Contains(d.Id))).AsEntityList();
                //如果启用部分出货,检查出货单明细是否有一行拣货数量大于等于发货数量的
                if (so.IsPartShipping)
                {
                    // For partial shipping, one line with picked quantity at or above its expected
                    // quantity is enough.
                    if (soDetail.Any(f => f.PickingQty >= f.ExpectQty))
                    {
                        isPickedEnough = true;
                    }
                }
                else if (soDetail.All(f => f.PickingQty >= f.ExpectQty))
                {
                    isPickedEnough = true;
                }

                if (isPickedEnough)
                {
                    // The Function is matched by name to the order type's label. A missing
                    // Function or a false IsAutoDelivery skips delivery.
                    Function thisfun = funs.FirstOrDefault(f => f.Name == so.OrderType.ToLabel());
                    if (thisfun?.IsAutoDelivery ?? false)
                    {
                        try
                        {
                            // Partial shipping delivers only the fully picked lines. Whole-order
                            // shipping goes through IsCanDelivery and then delivers the whole
                            // order.
                            if (so.IsPartShipping)
                            {
                                //如果启用了部分发货，检查拣货完成数量行，全部发货
                                var canDeliveryDetailIdList = soDetail.Where(f => f.PickingQty >= f.ExpectQty).Select(f => f.Id).ToList();
                                if(canDeliveryDetailIdList.Count > 0)  DeliverShippingOrderDetail(canDeliveryDetailIdList);
                            }
                            else
                            {
                                if (IsCanDelivery(so))
                                {
                                    DeliverShippingOrder(new List<double>() { so.Id });
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            // A failure is caught per order so the remaining orders still run.
                            // Each failure overwrites rst, so only the last message is returned,
                            // and an empty string means none was caught.
                            rst = "自动发货失败：" + ex.Message;
                        }
                    }
                }
            });
            return rst;
        }

        /// <summary>
        /// 出货单拣货完成自动出货
        /// </summary>
        /// <param name="shippingOrderListIds"></param>
        /// <param name="shippingOrderDetailIdList"></param>
        public virtual string PickingToShipForItemCodeChange(List<double> shippingOrderListIds, List<double> shippingOrderDetailIdList = null)
        {
            // Runs the same delivery logic as PickingToShip but skips both the picked-enough test
            // and the Function auto-delivery flag.
            var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderListIds);
            string rst = string.Empty;
            shippingOrderList.ForEach(so =>
            {
                var soDetail = so.ShippingOrderDetailList.Where(d => (shippingOrderDetailIdList == null || shippingOrderDetailIdList.Count == 0 || shippingOrderDetailIdList.Contains(d.Id))).AsEntityList();

                try
                {
                    if (so.IsPartShipping)
                    {
                        //如果启用了部分发货，检查拣货完成数量行，全部发货
                        var canDeliveryDetailIdList = soDetail.Where(f => f.PickingQty >= f.ExpectQty).Select(f => f.Id).ToList();
                        // Only lines whose picked quantity reaches the expected quantity are
                        // delivered; if none qualify, no delivery call is made.
                        if (canDeliveryDetailIdList.Count > 0) DeliverShippingOrderDetail(canDeliveryDetailIdList);
                    }
                    else
                    {
                        if (IsCanDelivery(so))
                        {
                            DeliverShippingOrder(new List<double>() { so.Id });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // As in PickingToShip, each failure replaces the previous message and the loop
                    // continues with the next order.
                    rst = "自动发货失败：" + ex.Message;
                }

            });
            return rst;
        }



        /// <summary>
        /// 当出库单头的仓库不启用拣货时，可选择分配状态的出库单头发货
        /// 当启用拣货时可套用现有自動出货
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public virtual bool IsCanDelivery(ShippingOrder p)
        {
            // Reads the order's shipping warehouse to learn whether it uses picking; a warehouse
            // that is not found is treated as not picking.
            var whs = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(new List<double>() { p.ShippingWareHouseId });
            bool isPick = false;
            var wh = whs.FirstOrDefault(w => w.WarehouseId == p.ShippingWareHouseId);
            if (wh != null)
                isPick = wh.IsPicking;
            else
                isPick = false;

            // Whole-order shipping from a picking warehouse needs the header in Picking or
            // PartDelivery.
            if (isPick && !p.IsPartShipping && p.OrderState != ShippingOrderState.Picking && p.OrderState != ShippingOrderState.PartDelivery)
            {
                return false;
            }
            // Without picking, the header may also be in Assign. For example, an Assign-state
            // order passes here but fails the check above when the warehouse picks.
            if (!isPick && !p.IsPartShipping && p.OrderState != ShippingOrderState.Assign && p.OrderState != ShippingOrderState.Picking && p.OrderState != ShippingOrderState.PartDelivery)
            {
                return false;
            }
            // Partial shipping from a picking warehouse needs at least one line in Picking state.
            if (isPick && p.IsPartShipping && !p.ShippingOrderDetailList.Any(q => q.OrderState == ShippingOrderState.Picking))
            {
                return false;
            }

            // Partial shipping without picking needs at least one line in Assign or Picking state.
            if (!isPick && p.IsPartShipping && !p.ShippingOrderDetailList.Any(q => q.OrderState == ShippingOrderState.Assign || q.OrderState == ShippingOrderState.Picking))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 出货拣货复核失败，将序列号所在最高级总箱的包装分配状态更新为分配
        /// </summary>
        /// <param name="shippingOrderDetailIdList"></param>
        /// <param name="allSoSns"></param>
        public virtual void UpdatePickPackingAssign(List<double> shippingOrderDetailIdList, EntityList<ShippingOrderSn> allSoSns)
        {
            // The detail ids act as a lookup set; a duplicate id makes ToDictionary throw.
            var soDtlIdDic =  shippingOrderDetailIdList.ToDictionary(p => p);
            var soSns = allSoSns.Where(p => soDtlIdDic.ContainsKey(p.ShippingOrderDetailId)).ToList();

            var SNs = soSns.Select(p => p.SN).Distinct().ToList();
            // For each serial the label service returns its highest containing label, and
            // duplicate box numbers are removed before the update.
            var allHighestLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(SNs);//一层一层往上寻找到最高编码箱
            var upperLayerNos = allHighestLabels.Select(p => p.No).Distinct().ToList();

            // With no boxes found, the assignment controller is not called.
            if (upperLayerNos.Any())
            {
                AppRuntime.Service.Resolve<PackingLabelAssignController>().UpdatePackingAssigns(upperLayerNos, PackageState.Assign, TransType.Shipping);
            }
        }





    }

}
