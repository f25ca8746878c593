/*
 * Checks a label scanned while moving material from a source carton to a target carton in
 * international packing, and returns the data the client uses to place it. The label must exist
 * both as a packing label and as a shipping order serial. A sample label needs a target box that
 * allows samples, and a label with a parent package needs the unbind option. With isBoxed the
 * label must already be bound to the source carton; otherwise it must match the carton's required
 * items, fit its remaining capacity and be a picked, unpacked, unshipped sales-outbound serial of
 * this bill. Main-unit labels are answered from the serial, outer-carton labels from the label
 * plus its qualifying children.
 */
using System;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController
    {
        //扫描标签编号后填充数据
        [ApiService("国际装箱（挪物料）：扫描标签条码")]
        public virtual ScanLabelNoData MoveItemScanSn([ApiParameter("原纸箱信息")]ScanCartonNoData boxData, [ApiParameter("标签")]string sn, [ApiParameter("是否解绑")]bool isUnbind, [ApiParameter("是否已装箱")]bool isBoxed,[ApiParameter("目标纸箱信息")]ScanCartonNoData goalboxData)
        {

            // 扫描内容的标签实体
            var packingLabel = this.Query<CYVIVO.WMS.Common.PackingLabelEx>().Where(p => p.No == sn).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty())
                ?? throw new ValidationException("扫描标签不存在系统".L10N());
            if (packingLabel == null)
                throw new ValidationException("扫描内容的标签不存在".L10N());
            //目标箱不为样机箱时，不允许装样机
            if (goalboxData != null)
            {
                
                var goalBox = this.Query<PackingRequireBoxDetail>().Where(p => p.Id == goalboxData.BoxId).FirstOrDefault();
                // An unknown target box id yields no goalBox and skips this check. Only sample
                // labels are restricted, judged by IsMachine on the box's requirement detail.
                if (packingLabel.IsSample == IsSample.Yes && goalBox != null && goalBox.PackingRequireDetail.IsMachine != IsSample.Yes)
                {
                    throw new ValidationException("该箱不允许装样机".L10N());
                }
            }
            // A label that already has a parent package passes only when isUnbind is true. Labels
            // with an empty PackageNo always pass this step.
            if (!isUnbind && packingLabel.PackageNo.IsNotEmpty())
                throw new ValidationException("未勾选自动解绑时，存在上级条码不允许扫描".L10N());
            //原纸箱的原箱单装箱明细
            var packingDeliveryDetailList = this.Query<RequireDetailItem>().Where(p => p.PackingRequireDetailId == boxData.RequireDetailId).ToList();
            var requireDetailDict = packingDeliveryDetailList.GroupBy(p => p.ItemId + "_" + p.BomNumber)
                .ToDictionary(p => p.Key, s => s.Sum(q => q.BoxQty));
            //检查物料是否满足包箱条件：
            var deliveryShippingOrderDetailIds = this.Query<PackingDeliveryDetail>()
                  .Where(p => p.PackingRequireBillId == boxData.BillId)
                  .Select(p => p.ShippingOrderDetailId)
                  .ToList<double>();
            //扫描的是否是销售出库单标签
            var soSn = this.Query<ShippingOrderSn>().Where(p => p.SN == sn).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // Every scanned label, boxed or not, must have a shipping order serial; its Id becomes
            // the Id of the result.
            if (soSn == null)
                throw new ValidationException("扫描内容不为【国际-销售出库单】的物料标签".L10N());
            // 原纸箱绑定的标签
            var boxDetailSn = this.Query<PackingRequireBoxDetailLabel>()
                .Where(p => p.PackingRequireBoxDetailId == boxData.BoxId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            var sns = boxDetailSn.Select(p => p.Sn).ToList();
            // Loads the label records of all serials bound to the source carton; their Qty values
            // are what the capacity check below sums.
            var snDataList = ((IServiceResolver)AppRuntime.Service).Resolve<CYVIVO.WMS.Common.PackingLabelExController>().GetPackingLabelExByCodes(sns);
            // 原箱水位检查
            if (isBoxed)
            {
                // 检查扫描的是否是 原纸箱装箱明细中绑定的标签
                var box = boxDetailSn.Where(p => p.ShippingOrderSnId == soSn.Id).FirstOrDefault();
                // Membership is matched by the serial id against ShippingOrderSnId, not by label
                // text.
                if (box == null)
                    throw new ValidationException("条码【{0}】不属于原纸箱【{1}】绑定的标签！".L10nFormat(sn, boxData.BoxNo));
            }
            else
            {
                //校验物料必须是该bom单包装需求物料
                if (!packingDeliveryDetailList.Any(p => p.ItemId == packingLabel.ItemId && p.BomNumber == packingLabel.LotAtt08))
                    throw new ValidationException("扫描的标签不是原纸箱装箱物料，请重新扫描");

                var boxDetailKey = packingLabel.ItemId + "_" + packingLabel.LotAtt08;
                decimal boxDetail;
                // If the key is absent, no capacity check is made.
                if (requireDetailDict.TryGetValue(boxDetailKey, out boxDetail))
                {
                    // Capacity check: BoxQty, summed over rows of the same item and BOM, is
                    // compared with the quantity already bound to the source box for the same
                    // item and lot. With BoxQty 10, bound labels summing to 10 are rejected and 9
                    // are allowed. The scanned label's own quantity is not added.
                    if (boxDetail <= snDataList.Where(p => p.ItemId == packingLabel.ItemId && p.LotAtt08 == packingLabel.LotAtt08).Sum(p => p.Qty))
                        throw new ValidationException("标签对应的物料是原纸箱物料不存在可装箱数！");
                }

                // All four must hold: the serial's shipping order detail is among this bill's
                // delivery details, the order is a sales outbound, the serial is not yet
                // delivery-packed and it is not shipped.
                var isEntiyt = deliveryShippingOrderDetailIds.Contains(soSn.ShippingOrderDetailId)//判断物料是否满足包箱条件
                                       && soSn.OrderType == OrderType.销售出库
                                       && !soSn.IsDeliveryPacking //箱单包箱维度
                                       && !soSn.IsShipment;//未发货
                if (!isEntiyt)
                {
                    throw new ValidationException("扫描内容非箱单发货明细里面销售出库的【已拣货未装箱】的标签！".L10N());
                }
            }

            // Only the exact package type name "主单位" takes the main-unit branch; any other name,
            // including null, is handled as an outer carton.
            if (packingLabel.PackingTypeName == "主单位")
            {
                // Id, item, quantity, serial and unit come from the shipping order serial; package
                // number, package quantity, packing type, rule and lot come from the packing
                // label.
                return new ScanLabelNoData()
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
                // Children are the labels whose PackageNo equals the scanned number, so an outer
                // carton with no children is rejected.
                var dt = this.Query<CYVIVO.Packages.ItemLabels.PackingLabel>().Where(p=>p.PackageNo == sn).ToList();
                if (dt.Count() == 0)
                    throw new ValidationException("扫描的外箱标签不存在下级标签".L10N());
                var snList = dt.Select(p => p.No).ToList();
                // A child qualifies only if its serial belongs to a sales-outbound order, its
                // order detail is in Picking state and it is not shipped.
                var soSnList = snList.SplitContains<ShippingOrderSn, string>(nos => this.Query<ShippingOrderSn>()
               .Where(p => nos.Contains(p.SN) && p.ShippingOrder.OrderType == OrderType.销售出库 && p.ShippingOrderDetail.OrderState == ShippingOrderState.Picking && !p.IsShipment).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
                // The count must match only when not boxed. Otherwise, children failing the filter
                // are left out of ChildSoSnIdList, but at least one child must pass.
                if ((!isBoxed && soSnList.Count() != snList.Count()) || soSnList.Count() == 0)
                    throw new ValidationException("扫描内容存在不为【已拣货未发货】的【国际-销售出库单】的下级标签".L10N());

                // Item fields and Qty come from the outer label. Id is still the scanned label's
                // own serial, and ShippingOrderId is taken from the first qualifying child.
                return new ScanLabelNoData()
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
                    ChildSoSnIdList = soSnList.Select(p => p.Id).ToList()
                };

            }
        }

    }
}
