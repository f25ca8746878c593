/*
 * Checks a scanned label against a packing requirement bill and returns the data that
 * GetRequireBox and IOCS_Submit take as input, including the bill's candidate cartons in BoxDtls.
 * A unit label is matched to one shipping-order serial line. An outer-box label is matched to the
 * serial lines of all its child labels. In both cases each line must be on an international
 * stock-out order, not yet collected, shipped or delivery-packed, and on an order that the bill's
 * delivery details point to.
 */
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController : DomainController
    {
        /// <summary>
        /// isUnbind matters only on the unit-label branch; billId selects both the bill's cartons
        /// and the orders a serial must belong to.
        /// </summary>
        [ApiService("国际出库采集（扫序列号）：扫描标签条码")]
        public virtual CollectingData ScanIOCS_Sn(string sn, bool isUnbind, double billId)
        {
            // The scanned number must exist as a packing label.
            var sb = Query<PackingLabelEx>().Where(p => p.No == sn).FirstOrDefault(eager: m => m.LoadWithViewProperty()) ?? throw new ValidationException("扫描标签不存在系统".L10N());
            // The label is checked against the bill before branching into the unit and outer-box
            // cases.
            var boxDts = ValidateLabelInRequireBill(sb, billId);
            // A unit label maps to one shipping-order serial; any other packing type is treated as
            // an outer box.
            if (sb.PackingTypeName == "主单位")
            {
                // The join to ShippingOrder lets the filter read the order type, and the eager
                // load fills the item code, name, unit and specification that the returned data
                // copies from this row.
                var shippingOrderSn = Query<ShippingOrderSn>().LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                    .Where<ShippingOrder>((a, b) => a.SN == sn && b.OrderType == OrderType.StockOutCustomsIntlRequire && !a.IsCollect && !a.IsShipment)
                    .FirstOrDefault(eager: e => e.LoadWithViewProperty());
                // Only serials that are not collected, not shipped, and on an international
                // stock-out order qualify.
                if (shippingOrderSn == null) throw new ValidationException("扫描内容不为【已拣货未发货】的【国际-销售出库单】的物料标签".L10N());
                // IOCS_Submit sets IsDeliveryPacking and UnBindBoxLabel clears it, so a bound
                // serial is refused here until it is unbound.
                if (shippingOrderSn.IsDeliveryPacking) throw new ValidationException("条码已装箱".L10N());
                // The bill's orders are the distinct shipping orders named in its delivery
                // details.
                var soIds = Query<PackingDeliveryDetail>().Where(p => p.PackingRequireBillId == billId).Select(p => p.ShippingOrderId).Distinct().ToList<double>();
                if (!soIds.Contains(shippingOrderSn.ShippingOrderId)) throw new ValidationException("扫描的序列号不属于装箱单推的销售出库的序列号".L10N());
                // A unit already inside an outer box may be scanned only when auto-unbind is
                // selected.
                if (!isUnbind && sb.PackageNo.IsNotEmpty()) throw new ValidationException("未勾选自动解绑时，存在上级条码不允许扫描".L10N());
                // Quantity comes from the serial line, while PackageQty and LotAtt08 come from the
                // label; GetRequireBox matches LotAtt08 against each requirement item's BOM
                // number.
                return new CollectingData
                {
                    Id = shippingOrderSn.Id,
                    IsOutBox = false,
                    ItemId = shippingOrderSn.ItemId,
                    ItemCode = shippingOrderSn.ItemCode,
                    ItemName = shippingOrderSn.ItemName,
                    Qty = shippingOrderSn.Qty,
                    Sn = shippingOrderSn.SN,
                    PackageNo = sb.PackageNo,
                    PackageQty = sb.Qty,
                    PackingTypeId = sb.PackingTypeId,
                    ItemPackageRuleId = sb.ItemPackageRuleId,
                    UnitCode = shippingOrderSn.UnitCode,
                    ShippingOrderId = shippingOrderSn.ShippingOrderId,
                    SpecificationModel = shippingOrderSn.SpecificationModel,
                    LotAtt08 = sb.LotAtt08,
                    BoxDtls = boxDts
                };
            }
            else
            {
                // Child labels are the labels whose package number equals the scanned outer-box
                // number.
                var childLabels = Query<CYVIVO.Packages.ItemLabels.PackingLabel>().Where(p => p.PackageNo == sn).ToList();
                // An outer box with no children is refused here, and IOCS_Submit reports the same
                // case as a changed state.
                if (childLabels.Count() == 0) throw new ValidationException("扫描的外箱标签不存在下级标签".L10N());
                var childSns = childLabels.Select(p => p.No).ToList();
                var childSoSnes = childSns.SplitContains(nos => Query<ShippingOrderSn>().LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                    .Where<ShippingOrder>((a, b) => nos.Contains(a.SN) && b.OrderType == OrderType.StockOutCustomsIntlRequire && !a.IsCollect && !a.IsShipment)
                    .ToList(eager: e => e.LoadWithViewProperty()));
                // Any child that fails the order filter makes the counts differ.
                if (childSoSnes.Count() != childSns.Count()) throw new ValidationException("扫描内容存在不为【已拣货未发货】的【国际-销售出库单】的下级标签".L10N());
                // One child that is already packed refuses the whole box.
                if (childSoSnes.Any(p => p.IsDeliveryPacking)) throw new ValidationException("条码已装箱".L10N());

                var soIds = Query<PackingDeliveryDetail>().Where(p => p.PackingRequireBillId == billId).Select(p => p.ShippingOrderId).Distinct().ToList<double>();
                // Children may span several orders, but each must be one of the bill's orders.
                if (childSoSnes.Any(p => !soIds.Contains(p.ShippingOrderId))) throw new ValidationException("扫描的序列号存在不属于装箱单推的销售出库的下级标签".L10N());
                var childSoSnIdList = childSoSnes.Select(p => p.Id).ToList();
                // Item data is read from the outer label itself, and a missing ItemId becomes 0.
                // ShippingOrderId takes only the first child's order, while ChildSoSnIdList
                // carries every child line.
                return new CollectingData
                {
                    IsOutBox = true,
                    ItemId = sb.ItemId.GetValueOrDefault(),
                    ItemCode = sb.ItemCode,
                    ItemName = sb.ItemName,
                    Qty = sb.Qty,
                    Sn = sb.No,
                    PackageNo = sb.PackageNo,
                    PackageQty = sb.Qty,
                    PackingTypeId = sb.PackingTypeId,
                    ItemPackageRuleId = sb.ItemPackageRuleId,
                    UnitCode = sb.ItemUnitCode,
                    ShippingOrderId = childSoSnes[0].ShippingOrderId,
                    SpecificationModel = sb.SpecificationModel,
                    LotAtt08 = sb.LotAtt08,
                    ChildSoSnIdList = childSoSnIdList,
                    BoxDtls = boxDts
                };
            }
        }
    }
}
