/*
 * Backs the handheld flow for moving items between cartons of an international packing requirement
 * bill, plus a helper that finds the boxes of a bill that still have room for a scanned label's
 * item and BOM number. ScanCartonBoxNo checks the source carton and returns a ScanCartonNoData.
 * ScanTargetCartonBoxNo and MoveItemScanSn take that object back and rely on its BillId, BoxId and
 * RequireDetailId. A carton's free capacity is worked out the same way in each place: the summed
 * BoxQty of its requirement detail's RequireDetailItem rows minus the summed Qty of the labels
 * already bound to it. Every failed check throws a ValidationException, and nothing is written to
 * storage here.
 */
using System;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using System.Collections.Generic;
using System.Linq;
namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 国际装箱单控制器
    /// </summary>
    public partial class PackingRequireBillController : DomainController
    {
        #region 私有方法

        /// <summary>
        /// 校验标签是否存在装箱单内
        /// </summary>
        /// <param name="label"></param>
        public virtual List<PackingRequireBoxDetail> ValidateLabelInRequireBill(PackingLabelEx label, double billId)
        {
            // Finds the bill's requirement items that match the label. The label's LotAtt08 is
            // compared with the item's BomNumber, so LotAtt08 carries the BOM number here.
            var detailIq = Query<RequireDetailItem>()
                .LeftJoin<PackingRequireDetail>((a, b) => a.PackingRequireDetailId == b.Id)
                .LeftJoin<PackingRequireDetail, PackingRequireBill>((c, d) => c.PackingRequireBillId == d.Id)
                .Where<PackingRequireBill>((e, f) => f.Id == billId && e.ItemId == label.ItemId && e.BomNumber == label.LotAtt08);

            var detailList = detailIq.ToList();

            // 判断扫描的物料/BOM版本在系统装箱单中是否存在
            if (detailList.Count <= 0)
                throw new ValidationException("扫描的物料/BOM版本在装箱单里面不存在，请重新扫描！".L10N());

            // Per requirement detail, this totals the Qty of its matching items. For example, two
            // rows of detail 7 with Qty 30 and 20 give 7 → 50.
            var packingRequireDetailIds = detailList.Select(p => p.PackingRequireDetailId).Distinct().ToList();
            var detailDicts = detailList.GroupBy(p => p.PackingRequireDetailId)
                .ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));

            // 获取该箱单下已关联的箱子
            var addList = Query<PackingRequireBoxDetail>().Where(p => packingRequireDetailIds.Contains(p.PackingRequireDetailId)).ToList();
            // These are box-detail Ids, not requirement-detail Ids, and they select the labels
            // bound to each box.
            var boxIds = addList.Select(p => p.Id).ToList();

            // 获取所有箱子中的标签
            var boxLabels = Query<PackingRequireBoxDetailLabel>()
                .LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                .LeftJoin<ShippingOrderSn, PackingLabelEx>((c, d) => c.SN == d.No)
                .Where<PackingLabelEx>((e, f) => f.ItemId == label.ItemId && f.LotAtt08 == label.LotAtt08)
                .Where(p => boxIds.Contains(p.PackingRequireBoxDetailId))
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
            // Only labels of the same item and LotAtt08 are summed, because of the join filter. A
            // box holding none of them gets no entry.
            var boxLabelDicts = boxLabels.GroupBy(p => p.PackingRequireBoxDetailId).ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));

            foreach (var detail in addList)
            {
                // 箱子中可装箱数
                detailDicts.TryGetValue(detail.PackingRequireDetailId, out var detailQty);
                // When a box has no entry, TryGetValue leaves addQty at 0, so an empty box is
                // offered the full detail quantity.
                boxLabelDicts.TryGetValue(detail.Id, out var addQty);
                // BoxQty is overwritten on the loaded objects with the remaining room. For
                // example, 50 required minus 32 already bound leaves 18.
                detail.BoxQty = detailQty - addQty;
            }

            // Boxes whose remainder is zero or negative are dropped. Only boxes that can still
            // take this item and BOM are returned.
            var addNewIds = addList.Where(p => p.BoxQty > 0).ToList();

            // 判断物料是否已经装满
            if (addNewIds.Count <= 0)
                throw new ValidationException("物料【{0}】已全部装箱，无需再装箱，请确认！".L10nFormat(label.Item.Code));

            return addNewIds;
        }

        #endregion

        #region 国际装箱挪物料

        /// <summary>
        /// 国际装箱：扫描原纸箱条码校验
        /// </summary>
        /// <returns></returns>
        [ApiService("国际装箱（挪物料）：扫描原纸箱条码")]
        public virtual ScanCartonNoData ScanCartonBoxNo([ApiParameter("原纸箱条码")] string no, [ApiParameter("是否已装箱")] bool isBoxed)
        {
            // 原纸箱条码的纸箱
            var box = Query<PackingRequireBoxDetail>().Where(p => p.No == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // The box is loaded with its view properties so the carton spec, bill and customer
            // names can be filled into the result.
            if (box == null)
                throw new ValidationException("扫描的纸箱条码不存在！".L10N());

            var detailIq = Query<RequireDetailItem>().Where(p => p.PackingRequireDetailId == box.PackingRequireDetailId);
            var detailList = detailIq.ToList();

            // Moving is only allowed while the box's packing state is Binding or BindConfirm.
            if (box.PackingState != PackingState.Binding && box.PackingState != PackingState.BindConfirm)
                throw new ValidationException("该纸箱对应的装箱单状态不为绑定中/绑定确认！".L10N());

            // 判断扫描纸箱条码在系统中是否存在
            if (detailList.Count <= 0)
                throw new ValidationException("扫描原纸箱条码不存在物料清单，请重新扫描！".L10N());

            // In boxed mode the source must already be in use, so an unused carton is rejected.
            if (box.BoxState == BoxState.UnUsed && isBoxed)
                throw new ValidationException("请扫描使用中或已使用的纸箱条码！".L10N());

            // 获取箱子装箱信息
            var boxLabels = Query<PackingRequireBoxDetailLabel>()
                .Where(p => p.PackingRequireBoxDetailId == box.Id)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
            var boxQty = boxLabels.Sum(p => p.Qty);

            // For example, requirement items with BoxQty 10 and 5 and bound labels totalling 12
            // give canQty 3.
            var canQty = detailList.Sum(p => p.BoxQty) - boxQty;

            // When not in boxed mode the carton is being filled. It must have room left and must
            // not be Finish.
            if (!isBoxed)
            {
                // 判断该纸箱是否有可装箱数
                if (canQty <= 0)
                    throw new ValidationException("该纸箱无可装箱数已装满！".L10N());

                if (box.BoxState == BoxState.Finish)
                    throw new ValidationException("请扫描未使用或使用中的纸箱条码！".L10N());
            }

            // BoxQty in the result is the computed free capacity, not the box's own field. The
            // cast to double fills CartonId from CartonPackSpecificationId.
            var res = new ScanCartonNoData
            {
                BoxId = box.Id,
                BoxNo = box.No,
                BillId = box.PackingRequireBillId,
                CartonId = (double)box.CartonPackSpecificationId,
                CartonCode = box.CartonPackSpecification?.Code,
                CartonName = box.CartonPackSpecification?.Item?.Name,
                MarkNo = box.MarkNo,
                BoxQty = canQty,
                RequireDetailId = box.PackingRequireDetailId,
                CustomerName = box.PackingRequireBill?.Customer?.Name,
                BillNo = box.PackingRequireBill?.No
            };

            return res;
        }

        /// <summary>
        /// 国际装箱：扫描目标纸箱条码校验
        /// </summary>
        /// <returns></returns>
        [ApiService("国际装箱（挪物料）：扫描目标纸箱条码")]
        public virtual ScanCartonNoData ScanTargetCartonBoxNo([ApiParameter("原纸箱信息")]ScanCartonNoData boxData, [ApiParameter("目标纸箱条码")]string no)
        {
            // 目标纸箱条码的纸箱
            var box = Query<PackingRequireBoxDetail>().Where(p => p.No == no).FirstOrDefault();
            // The target is loaded without eager options, unlike the source.
            if (box == null)
                throw new ValidationException("该纸箱条码不存在！".L10N());

            // Both cartons must belong to the same bill, which is checked against the BillId
            // returned by the source scan.
            if (box.PackingRequireBillId != boxData.BillId)
                throw new ValidationException("原纸箱与目标纸箱必须是同一箱单！".L10N());

            // The target is compared with the source by Id, so the same carton code cannot be
            // scanned twice as source and target.
            if (box.Id == boxData.BoxId)
                throw new ValidationException("目标纸箱不能是原纸箱！".L10N());

            var detailIq = Query<RequireDetailItem>().Where(p => p.PackingRequireDetailId == box.PackingRequireDetailId);
            var detailList = detailIq.ToList();

            // 获取目标箱子装箱
            var boxLabels = Query<PackingRequireBoxDetailLabel>()
                .Where(p => p.PackingRequireBoxDetailId == box.Id)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
            var boxQty = boxLabels.Sum(p => p.Qty);

            // Same capacity formula as the source. No packing-state or box-state checks are
            // applied to the target.
            var canQty = detailList.Sum(p => p.BoxQty) - boxQty;

            // IsNew is set to false. CartonId, CustomerName and BillNo are left at their defaults
            // in this result.
            var res = new ScanCartonNoData
            {
                IsNew = false,
                BoxId = box.Id,
                BoxNo = box.No,
                BillId = box.PackingRequireBillId,
                CartonCode = box.CartonPackSpecification?.Code,
                CartonName = box.CartonPackSpecification?.Item?.Name,
                MarkNo = box.MarkNo,
                BoxQty = canQty,
                RequireDetailId = box.PackingRequireDetailId
            };

            return res;
        }

        /// <summary>
        /// 国际装箱挪物料：扫描标签条码
        /// </summary>
        /// <param name="boxData"></param>
        /// <param name="sn"></param>
        /// <param name="isUnbind"></param>
        /// <param name="isBoxed"></param>
        /// <returns></returns>
        [ApiService("国际装箱（挪物料）：扫描标签条码")]
        public virtual ScanLabelNoData MoveItemScanSn([ApiParameter("原纸箱信息")]ScanCartonNoData boxData, [ApiParameter("标签")]string sn, [ApiParameter("是否解绑")]bool isUnbind, [ApiParameter("是否已装箱")]bool isBoxed)
        {
            // The label must exist, and the ?? throw fails the scan at once when no row matches.
            var packingLabel = Query<PackingLabelEx>().Where(p => p.No == sn).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty()) ?? throw new ValidationException("扫描标签不存在系统".L10N());
            // A label that already sits inside an outer package may only be taken when isUnbind is
            // set.
            if (!isUnbind && !string.IsNullOrEmpty(packingLabel.PackageNo))
                throw new ValidationException("未勾选自动解绑时，存在上级条码不允许扫描".L10N());

            // Requirement items of the source carton's requirement detail, taken from the
            // RequireDetailId of the source scan.
            var detailList = Query<RequireDetailItem>().Where(p => p.PackingRequireDetailId == boxData.RequireDetailId).ToList();
            // The key is item id plus "_" plus BOM number. Box quantities of rows with the same
            // item and BOM number in one requirement detail are summed under one key.
            var detailDic = detailList.GroupBy(p => p.ItemId + "_" + p.BomNumber)
                .ToDictionary(p => p.Key, s => s.Sum(q => q.BoxQty));

            // 获取物料清单中原装箱单对应的销售出库单明细 
            var details = Query<PackingDeliveryDetail>().Where(p => p.PackingRequireBillId == boxData.BillId).Select(p => p.ShippingOrderDetailId).ToList<double>();

            // The label must also be a shipping-order serial; a packing label alone is not enough.
            var soSn = Query<ShippingOrderSn>().Where(p => p.SN == sn).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (soSn == null)
                throw new ValidationException("扫描内容不为【国际-销售出库单】的物料标签".L10N());

            // 获取箱子装箱信息
            var oldBoxLabels = Query<PackingRequireBoxDetailLabel>()
                .Where(p => p.PackingRequireBoxDetailId == boxData.BoxId)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
            // The serials currently bound to the source box are resolved to packing labels so
            // their item, LotAtt08 and Qty can be totalled.
            var oldBoxSn = oldBoxLabels.Select(p => p.Sn).ToList();

            var inPackingLabels = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingLabelExByCodes(oldBoxSn);

            if (isBoxed)
            {
                // In boxed mode the scanned serial must be one of the source box's bound labels,
                // matched by ShippingOrderSnId.
                var oldBoxLabel = oldBoxLabels.Where(p => p.ShippingOrderSnId == soSn.Id).FirstOrDefault();
                if (oldBoxLabel == null)
                    throw new ValidationException("条码【{0}】不属于原纸箱【{1}】绑定的标签！".L10nFormat(sn, boxData.BoxNo));
            }
            else
            {
                // 获取需求清单内，物料的可装箱数
                if (!detailList.Any(p => p.ItemId == packingLabel.ItemId && p.BomNumber == packingLabel.LotAtt08))
                    throw new ValidationException("扫描的标签不是原纸箱装箱物料，请重新扫描");

                // Built the same way as the detailDic keys, so the label's item and LotAtt08 find
                // the summed capacity of that item and BOM.
                var key = (packingLabel.ItemId + "_" + packingLabel.LotAtt08);

                // 判断箱子的可装箱数是否还能装箱
                if (detailDic.TryGetValue(key, out var detail))
                {
                    // The scan is rejected when capacity is already reached by same-item, same-BOM
                    // labels in the box. For example, capacity 20 with 20 bound throws, while 18
                    // bound passes.
                    if (detail <= inPackingLabels.Where(p => p.ItemId == packingLabel.ItemId && p.LotAtt08 == packingLabel.LotAtt08).Sum(p => p.Qty))
                        throw new ValidationException("标签对应的物料是原纸箱物料不存在可装箱数！");
                }

                // 判断扫描的标签是否存在于原装箱单的销售出库单明细下
                bool inRequireBox = details.Contains(soSn.ShippingOrderDetailId);
                // The serial must belong to a delivery detail of this bill and be a PackingReceipt
                // order in Picking. It also must not be marked IsDeliveryPacking.
                if (!inRequireBox || soSn.OrderType != OrderType.PackingReceipt || soSn.DetailOrderState != ShippingOrderState.Picking || soSn.IsDeliveryPacking == true)
                    throw new ValidationException("扫描内容非箱单发货明细里面销售出库的【已拣货未装箱】的标签！".L10N());
            }

            // A label whose packing type name is the main-unit name is a single serial. The result
            // is built mostly from the shipping-order serial.
            if (packingLabel.PackingTypeName == "主单位")
            {
                return new ScanLabelNoData
                {
                    Id = soSn.Id,
                    IsOutBox = false,
                    ItemId = soSn.ItemId,
                    ItemCode = soSn.ItemCode,
                    ItemName = soSn.ItemName,
                    Qty = soSn.Qty,
                    Sn = soSn.SN,
                    PackageNo = packingLabel.PackageNo,
                    PackageQty = packingLabel.Qty,
                    PackingTypeId = packingLabel.PackingTypeId,
                    ItemPackageRuleId = packingLabel.ItemPackageRuleId,
                    UnitCode = soSn.UnitCode,
                    ShippingOrderId = soSn.ShippingOrderId,
                    SpecificationModel = soSn.SpecificationModel,
                    LotAtt08 = packingLabel.LotAtt08
                };
            }
            else
            {
                // 获取包装条码下级物料条码
                var packingList = Query<PackingLabel>().Where(p => p.PackageNo == sn).ToList();
                // Any other packing type is treated as an outer box, and it must have child labels
                // whose PackageNo is the scanned code.
                if (packingList.Count == 0)
                    throw new ValidationException("扫描的外箱标签不存在下级标签".L10N());

                var codes = packingList.Select(p => p.No).ToList();
                // Looks up, through SplitContains over the child codes, the serials that are on
                // PackingReceipt orders, whose order detail is in Picking, and that are not
                // shipped.
                var soSnList = codes.SplitContains<ShippingOrderSn, string>(nos =>
                    Query<ShippingOrderSn>().Where(p => nos.Contains(p.SN) && p.ShippingOrder.OrderType == OrderType.PackingReceipt && p.ShippingOrderDetail.OrderState == ShippingOrderState.Picking && p.IsShipment == false)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty()));

                // When filling a carton, every child must be a picked, unshipped packing-receipt
                // serial. A count mismatch means at least one child fails these conditions; a boxed
                // carton needs at least one child that passes.
                if ((!isBoxed && soSnList.Count != codes.Count) || soSnList.Count == 0)
                    throw new ValidationException("扫描内容存在不为【已拣货未发货】的【国际-销售出库单】的下级标签".L10N());

                // The Ids of the qualifying children are returned so the caller can move each
                // child serial with the outer box.
                var soSnIds = soSnList.Select(p => p.Id).ToList();

                // Outer-box results take item, quantity and unit from the packing label.
                // ShippingOrderId comes from the first qualifying child.
                return new ScanLabelNoData
                {
                    Id = soSn.Id,
                    IsOutBox = true,
                    ItemId = packingLabel.ItemId.GetValueOrDefault(),
                    ItemCode = packingLabel.ItemCode,
                    ItemName = packingLabel.ItemName,
                    Qty = packingLabel.Qty,
                    Sn = packingLabel.No,
                    PackageNo = packingLabel.PackageNo,
                    PackageQty = packingLabel.Qty,
                    PackingTypeId = packingLabel.PackingTypeId,
                    ItemPackageRuleId = packingLabel.ItemPackageRuleId,
                    UnitCode = packingLabel.ItemUnitCode,
                    ShippingOrderId = soSnList[0].ShippingOrderId,
                    SpecificationModel = packingLabel.SpecificationModel,
                    LotAtt08 = packingLabel.LotAtt08,
                    ChildSoSnIdList = soSnIds
                };
            }
        }
        #endregion
    }
}
