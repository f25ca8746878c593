/*
 * Runs the checks that must pass before shipping-order details are shipped. ValidatSoDetailData
 * weighs the order type's OQC flag, the warehouse picking flag and the order's part-shipping flag
 * against detail states, and returns whether a partial shipment applies. ValidatSoSnData checks
 * serial-numbered details against assignments, labels and label serial states, with
 * ValidateSoIsSerialNumberData as its per-line helper. ValidatSoOqc checks inspection results for
 * each order. Any failure throws a ValidationException with a localized message, so the first
 * failing check stops the call.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 验证发运单明细序列号数据
        /// </summary>
        /// <param name="itemStockDatas"></param>
        /// <param name="shippingOrderDtls"></param>
        public virtual void ValidatSoSnData(EntityList<ItemStockData> itemStockDatas, List<ShippingOrderDetail> shippingOrderDtls, EntityList<ShippingOrderAssign> shippingOrderAssignList)
        {
            // Serial records, labels and label serial states are loaded once for all the given
            // details, then filtered per detail inside the loop.
            var shippingOrderSnList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnByDetail(shippingOrderDtls.Select(p => p.Id).Distinct().ToList());
            var packingLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(shippingOrderSnList.Select(p => p.SN).Distinct().ToList());
            var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(shippingOrderSnList.Select(p => p.SN).Distinct().ToList());
            shippingOrderDtls.ForEach(p =>
            {
                // For lines still in Assign or PartPicking, an assignment whose assigned onhand
                // record differs from its picking onhand record means picking has not been
                // confirmed, so the line is rejected before any serial checks.
                if (p.OrderState == ShippingOrderState.Assign || p.OrderState == ShippingOrderState.PartPicking)
                {
                    var assigns = shippingOrderAssignList.Where(q => q.ShippingOrderDetailId == p.Id).ToList();
                    if (assigns.Any(q => q.LotLpnOnhandId != q.PickingLotLpnOnhandId))
                    {
                        throw new ValidationException("分配库存与拣货库存不一致，请做拣货确认".L10N());
                    }
                }
                // Only lines whose item is found and flagged serial-numbered get the serial
                // checks; a missing item or a null flag skips them.
                var item = itemStockDatas.FirstOrDefault(q => q.ItemId == p.ItemId);
                if (item != null && (item.IsSerialNumber ?? false))
                {
                    var sns = shippingOrderSnList.Where(q => q.ShippingOrderDetailId == p.Id).ToList();
                    var snList = sns.Select(s => s.SN).Distinct().ToList();
                    var labels = packingLabels.Where(q => snList.Contains(q.No)).ToList();
                    ValidateSoIsSerialNumberData(p, sns, labelSns, labels, snList);
                    // Lots are taken from the labels only, so the per-lot loop below never visits
                    // a lot that appears only in the assignments.
                    var lotList = labels.Select(l => l.Lot).Distinct().ToList();

                    // Label quantities are summed per item and lot, and assigned quantities per
                    // item and lot code; the comparison below filters by lot alone and adds across
                    // items.
                    var labelData = from a in labels group a by new { a.ItemId, a.Lot } into t select new { t.Key.ItemId, LotCode = t.Key.Lot, Qty = t.Sum(s => s.Qty) };
                    var assignData = from t in shippingOrderAssignList.Where(q => q.ShippingOrderDetailId == p.Id) group t by new { t.ItemId, LotCode = t.Lot.Code } into g select new { g.Key.ItemId, g.Key.LotCode, Qty = g.Sum(s => s.AssignQty) };
                    lotList.ForEach(t =>
                    {
                        // Example: labels for lot A with Qty 3 and 2 sum to 5; if the assignments
                        // for lot A sum to 4, the line fails with both totals in the message.
                        if (assignData.Where(s => s.LotCode == t).Sum(s => s.Qty) != labelData.Where(s => s.LotCode == t).Sum(s => s.Qty))
                        {
                            throw new ValidationException("明细行:[{0}]的序列号汇总数量:[{1}]与分配明细分配汇总数量:[{2}]不相等".L10nFormat(p.LineNo, labelData.Where(s => s.LotCode == t).Sum(s => s.Qty), assignData.Where(s => s.LotCode == t).Sum(s => s.Qty)));
                        }
                    });
                }
            });
        }
        /// <summary>
        /// 验证发运单是否是SN物料数据
        /// </summary>
        /// <param name="p"></param>
        /// <param name="soDtlSnList"></param>
        /// <param name="labelSns"></param>
        /// <param name="labels"></param>
        /// <param name="snList"></param>
        private void ValidateSoIsSerialNumberData(ShippingOrderDetail p, List<ShippingOrderSn> soDtlSnList, IList<LabelSnBaseData> labelSns, List<LabelBaseDataExt> labels, List<string> snList)
        {
            // The serial quantity must match PickingQty when it is positive, otherwise AssignQty;
            // e.g. PickingQty 0, AssignQty 10 and serial quantities 6 and 4 pass.
            if ((p.PickingQty > 0 && soDtlSnList.Sum(q => q.Qty) != p.PickingQty) ||
                 (p.PickingQty <= 0 && soDtlSnList.Sum(q => q.Qty) != p.AssignQty))
            {
                throw new ValidationException("明细行:[{0}]的序列号验证不通过".L10nFormat(p.LineNo));
            }
            if (labels.Any(q => q.IsScrapped))
            {
                throw new ValidationException("存在作废的序列号数据".L10N());
            }
            // Only the label serial rows for this line's serials are checked; each must still be
            // in Assign state.
            var labelList = labelSns.Where(q => snList.Contains(q.Sn)).ToList();
            if (labelList.Any(q => q.SNState != SNState.Assign))
            {
                throw new ValidationException("存在序列号状态不是分配状态的数据".L10N());
            }
            // The labels returned by GetHighestLabelBaseDatas for these label numbers are summed
            // and held to the same quantity rule as the serial records above, with a separate
            // message for picking and for assignment.
            var highestLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(labels.Select(a => a.No).Distinct().ToList());
            if (p.PickingQty > 0 && highestLabels.Sum(q => q.Qty) != p.PickingQty)
            {
                throw new ValidationException("明细行:[{0}]的序列号汇总数量不等于拣货数量".L10nFormat(p.LineNo));
            }
            if (p.PickingQty <= 0 && (highestLabels.Sum(q => q.Qty) != p.AssignQty))
            {
                throw new ValidationException("明细行:[{0}]的序列号汇总数量不等于分配数量".L10nFormat(p.LineNo));
            }

        }
        /// <summary>
        /// 验证发运单明细数据
        /// </summary>
        /// <param name="billId">单据ID</param>
        /// <param name="billDtlIds">单据明细ID集合</param>
        /// <returns>是否部分发货</returns>
        public virtual bool ValidatSoDetailData(double billId, List<double> billDtlIds)
        {
            // Becomes true only on the part-shipping path with PartPicking lines whose confirmed
            // assignments are all picked.
            bool retIsPartSp = false;
            var transactionController = AppRuntime.Service.Resolve<TransactionController>();
            var so = RF.GetById<ShippingOrder>(billId, new EagerLoadOptions().LoadWithViewProperty());
            var wareHouseExt = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(so.ShippingWareHouseId);
            var billDtls = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(billDtlIds);

            bool isPicking = false, isPartShipping = false, isOqc = false;

            var function = transactionController.GetFunctionByType(so.OrderType);
            // A missing warehouse extension or a missing function for the order type counts as no
            // picking and no OQC.
            isPicking = (wareHouseExt != null && wareHouseExt.IsPicking) ? true : false;
            isPartShipping = so.IsPartShipping;
            //是否需要OQC
            isOqc = (function != null && function.IsOqc) ? true : false;
            // With OQC required, lines in Assign, PartPicking or Picking must be Qualified and not
            // Rejected; lines in other states are not checked here.
            if (isOqc && billDtls.Any(q => (q.OrderState == ShippingOrderState.Assign || q.OrderState == ShippingOrderState.PartPicking || q.OrderState == ShippingOrderState.Picking) && (q.QuaInspectionState != QuaInspectionState.Qualified || q.InspectionResult == InspectionResult.Rejected)))
            {
                throw new ValidationException("发运单:[{0}]明细的OQC状态不是已质检状态或检验结果不合格,不能进行发货操作!".L10nFormat(so.No));
            }
            // Without part shipping, a picking warehouse requires every selected line to be in
            // Picking.
            if (!isPartShipping && isPicking && billDtls.Any(q => q.OrderState != ShippingOrderState.Picking))
            {
                throw new ValidationException("当仓库勾选了需要拣货,单据不勾选是否部分发货,所选的明细状态必须是拣货才能发货!".L10N());
            }
            // Without part shipping and without a picking warehouse, lines may be in Assign or
            // Picking.
            if (!isPartShipping && !isPicking && billDtls.Any(q => q.OrderState != ShippingOrderState.Assign && q.OrderState != ShippingOrderState.Picking))
            {
                throw new ValidationException("当仓库不勾选需要拣货,单据不勾选是否部分发货,所选的明细状态必须为分配、拣货状态才能发货!".L10N());
            }

            // Any PartPicking line sends the check down the partial-shipment path, even when the
            // other lines are in different states.
            var isPartPicking = billDtls.Any(q => q.OrderState == ShippingOrderState.PartPicking);
            if (isPartShipping && isPartPicking)
            {
                var billDtlIdList = billDtls.Where(q => q.OrderState == ShippingOrderState.PartPicking).Select(q => q.Id).Distinct().ToList();
                // Unconfirmed assignments are ignored; if no confirmed assignment exists, All
                // returns true and the check passes.
                var orderAssigns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(billDtlIdList);
                //PartPicking
                if (!orderAssigns.Where(q => q.IsConfirm)
                      .All(q => q.IsPicking))
                    throw new ValidationException("拣货未完成，不能发货!".L10N());

                retIsPartSp = true;
            }
            // Part shipping with no PartPicking line and a picking warehouse accepts only Picking
            // lines, since PartPicking is already ruled out.
            if (isPartShipping && !isPartPicking && isPicking && billDtls.Any(q => q.OrderState != ShippingOrderState.PartPicking && q.OrderState != ShippingOrderState.Picking))
            {
                throw new ValidationException("没有拣货完成，不能发货!");
            }
            // Part shipping with no PartPicking line and no picking warehouse also accepts Assign
            // lines.
            if (isPartShipping && !isPartPicking && !isPicking && billDtls.Any(q => q.OrderState != ShippingOrderState.Assign && q.OrderState != ShippingOrderState.PartPicking && q.OrderState != ShippingOrderState.Picking))
            {
                throw new ValidationException("没有拣货完成，不能发货!");
            }
            return retIsPartSp;
        }

        /// <summary>
        /// Checks inspection results per order without looking at the order type's OQC flag, and
        /// covers only the selected lines in PartPicking or Picking; each order's
        /// ShippingOrderDetailList is read directly, so it has to be loadable.
        /// </summary>
        public virtual void ValidatSoOqc(EntityList<ShippingOrder> soList, List<double> soDtlIds)
        {
            soList.ForEach(p =>
            {
                // Lines of this order that are not in soDtlIds, or are in Assign or later states,
                // are left out, so an order with none of them passes.
                var billDtls = p.ShippingOrderDetailList.Where(q => soDtlIds.Contains(q.Id) && (q.OrderState == ShippingOrderState.PartPicking || q.OrderState == ShippingOrderState.Picking)).ToList();
                //是否需要OQC
                if (billDtls.Any() && billDtls.Any(q => q.QuaInspectionState != QuaInspectionState.Qualified || q.InspectionResult == InspectionResult.Rejected))
                {
                    throw new ValidationException("发运单:[{0}]明细的OQC状态不是已质检状态或检验结果不合格,不能进行发货操作!".L10nFormat(p.No));
                }
            });
        }

    }
}
