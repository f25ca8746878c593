/*
 * Serves the packing-requirement bill screens: it lists material serial numbers linked to a box
 * detail, checks one scanned label during international outbound collection, and changes a box
 * detail's carton specification. ScanSn does not change the collection state it is given: the
 * caller passes the in-progress scans (CollectingDataList) and the box's requirement rows
 * (CollectedDataList) in InterOutCollectData, and receives one new CollectingData to append.
 * Scanned labels follow one of two paths, a single material label or an outer package label that
 * stands for its child labels.
 */
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController : DomainController
    {

        /// <summary>
        /// 根据装箱明细主键通过关联的出库序列号SN得到物料条码
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public virtual List<string> GetLabelListByBoxDetailId(double detailId)
        {
            // Finds the label links stored for the given box detail and projects each through its
            // ShippingOrderSn to the serial number; an unknown id yields an empty list.
            return this.Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == detailId)
                .Select(p => new { p.ShippingOrderSn.SN }).ToList().Select(t => t.Sn).ToList();
        }

        /// <summary>
        /// 国际出库采集：扫描标签条码
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="isUnbind">是否自动解绑：未勾选时，存在上级条码的标签不允许扫描</param>
        /// <param name="data"></param>
        /// <returns></returns>
        [ApiService("国际出库采集：扫描标签条码")]
        public virtual CollectingData ScanSn(string sn, bool isUnbind, InterOutCollectData data)
        {
            //数据和条件判断
            var packingLabel = Query<PackingLabelEx>()
                .Where(p => p.No == sn)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty())
                ?? throw new ValidationException("扫描标签不存在系统".L10N());
            if (packingLabel == null) throw new ValidationException("扫描内容的标签不存在".L10N());

            // The box detail is optional here: when BoxId matches nothing, lot is null and the
            // sample-machine rule below is skipped.
            var lot = Query<PackingRequireBoxDetail>().Where(p => p.Id == data.BoxId)
                .FirstOrDefault();


            // A sample label may go only into a box whose requirement detail has IsMachine set to
            // true; other boxes reject it.
            if (packingLabel.IsSample == IsSample.True && lot != null && !(lot.PackingRequireDetail.IsMachine == IsSample.True))
            {
                throw new ValidationException("该箱不允许装样机".L10N());
            }

            // Labels whose packing type name is the main unit are single material labels; any
            // other type is treated as an outer package holding child labels.
            if (packingLabel.PackingTypeName == "主单位")
            {
                // Rejects the inner label when its parent package label is already among the
                // scans, since that parent's quantity already covers it.
                if (data.CollectingDataList.Any(p => p.Sn == packingLabel.PackageNo)) throw new ValidationException("扫描的标签是内包，并且其外箱标签已扫描，请重新扫描".L10N());//当为主单位物料标签时

                //判断扫描的标签是否为【已拣货未发货】的【国际-销售出库单】的物料标签
                var soSn = this.Query<ShippingOrderSn>()
                     .LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                     .Where<ShippingOrder>((a, b) => a.SN == sn && b.OrderType == OrderType.SalesShipment && !a.IsCollect && b.SalesDepartment == "国际销售部" && !a.IsShipment)
                     .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (soSn == null) throw new ValidationException("扫描内容不为【已拣货未发货】的【国际-销售出库单】的物料标签".L10N());

                //判断扫描的序列号是否属于装箱单的销售出库的序列号
                var soIdList = this.Query<PackingDeliveryDetail>().Where(p => p.PackingRequireBillId == data.BillId).Select(p => p.ShippingOrderId).Distinct().ToList<double>();
                // The serial must belong to one of the sales shipment orders pushed from this
                // bill, found through PackingDeliveryDetail by BillId.
                if (!soIdList.Contains(soSn.ShippingOrderId)) throw new ValidationException("扫描的序列号不属于装箱单推的销售出库的序列号".L10N());

                //判断扫描的标签条码是否存在上级条码
                var label = this.Query<PackingLabelEx>().Where(p => p.No == soSn.SN)
                     .FirstOrDefault();
                if (label == null) throw new ValidationException("标签条码{0}不存在".L10nFormat(sn));
                // With isUnbind true, a label that still has a parent package is accepted; this
                // method only records PackageNo and does no unbinding itself.
                if (!isUnbind && label.PackageNo.IsNotEmpty()) throw new ValidationException("未勾选自动解绑时，存在上级条码不允许扫描".L10N());

                //判断序列号是否重复
                if (data.CollectingDataList.Any(p => p.Sn == soSn.SN)) throw new ValidationException("物料标签条码[{0}]已存在，请勿重复扫描".L10nFormat(soSn.SN));

                //判断物料是否在需求数据列表
                var collectedData = data.CollectedDataList.FirstOrDefault(p => p.ItemId == soSn.ItemId && (p.BomNumber.IsNotEmpty() ? p.BomNumber == label.LotAtt08 : true));
                if (collectedData == null) throw new ValidationException("扫描的标签条码物料为[{0}],不在箱码的需求清单中".L10nFormat(soSn.ItemCode));
                // Sums the quantities already scanned for the same item and BOM, plus this
                // serial's quantity. Example: CollectedQty 10, RequireQty 20, scans summing 6, new
                // qty 5 gives 10 + 11 = 21 > 20 and throws; with qty 4 the total is exactly 20 and
                // passes.
                var itemNowQty = data.CollectingDataList.Where(p => p.ItemId == soSn.ItemId && (collectedData.BomNumber.IsNotEmpty() ? p.LotAtt08 == collectedData.BomNumber : true)).Sum(p => p.Qty) + soSn.Qty;
                if (collectedData.CollectedQty + itemNowQty > collectedData.RequireQty) throw new ValidationException("扫描的标签条码总数{0}+已采集物料数{1},超过了物料的需求数{2}，请确认".L10nFormat(itemNowQty, collectedData.CollectedQty, collectedData.RequireQty));

                //添加物料数据到采集列表
                var collectingData = new CollectingData()
                {
                    Id = soSn.Id,
                    ItemId = soSn.ItemId,
                    ItemCode = soSn.ItemCode,
                    ItemName = soSn.ItemName,
                    Qty = soSn.Qty,
                    Sn = soSn.SN,
                    PackageNo = label.PackageNo,
                    PackingTypeId = label.PackingTypeId,
                    ItemPackageRuleId = label.ItemPackageRuleId,
                    UnitCode = soSn.UnitCode,
                    ShippingOrderId = soSn.ShippingOrderId,
                    SpecificationModel = soSn.SpecificationModel,
                    LotAtt08 = label.LotAtt08

                };
                return collectingData;
            }
            else
            {

                // The reverse of the inner-label check: if any scanned entry names this label as
                // its parent package, the outer label would count those items twice.
                if (data.CollectingDataList.Any(p => p.PackageNo == packingLabel.No)) throw new ValidationException("扫描的标签是外箱标签，并且其内箱标签已扫描，请重新扫描".L10N());//当为包装标签时

                var itemPackingLabels = Query<PackingLabel>().Where(p => p.PackageNo == sn).ToList();
                if (itemPackingLabels.Count() == 0) throw new ValidationException("扫描的外箱标签不存在下级标签".L10N());
                var childNos = itemPackingLabels.Select(p => p.No).ToList();

                //判断扫描的标签是否为【已拣货未发货】的【国际-销售出库单】的物料标签
                var soSns = childNos.SplitContains(nos =>
                {
                    // The child numbers reach this query as nos; each must match an unshipped,
                    // uncollected serial on an international sales shipment order.
                    return this.Query<ShippingOrderSn>()
                    .LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                    .Where<ShippingOrder>((a, b) => nos.Contains(a.SN) && b.OrderType == OrderType.SalesShipment && !a.IsCollect && b.SalesDepartment == "国际销售部" && !a.IsShipment)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());

                });
                // The counts must agree, so a single ineligible or missing child rejects the whole
                // outer label.
                if (soSns.Count() != childNos.Count()) throw new ValidationException("扫描内容存在不为【已拣货未发货】的【国际-销售出库单】的下级标签".L10N());

                //判断序列号是否重复
                var repeated = data.CollectingDataList.FirstOrDefault(p => childNos.Contains(p.Sn));
                if (repeated != null) throw new ValidationException("扫描的下级标签条码[{0}]已存在，请勿重复扫描".L10nFormat(repeated.Sn));

                //判断下级标签的序列号是否属于装箱单的销售出库的序列号
                var soIds = this.Query<PackingDeliveryDetail>().Where(p => p.PackingRequireBillId == data.BillId).Select(p => p.ShippingOrderId).Distinct().ToList<double>();
                if (soSns.Any(p => !soIds.Contains(p.ShippingOrderId))) throw new ValidationException("扫描的序列号存在不属于装箱单推的销售出库的下级标签".L10N());

                //判断物料是否在需求数据列表
                var collectedData = data.CollectedDataList.FirstOrDefault(p => p.ItemId == packingLabel.ItemId && (p.BomNumber.IsNotEmpty() ? p.BomNumber == packingLabel.LotAtt08 : true));
                if (collectedData == null) throw new ValidationException("扫描的外箱标签物料为[{0}],不在箱码的需求清单中".L10nFormat(packingLabel.ItemCode));
                var nowQty = data.CollectingDataList.Where(p => p.ItemId == packingLabel.ItemId && (collectedData.BomNumber.IsNotEmpty() ? p.LotAtt08 == collectedData.BomNumber : true)).Sum(p => p.Qty) + packingLabel.Qty;//账上当前物料的统计数量
                // Same limit as the single-label path, but the added quantity is the outer label's
                // Qty rather than the sum of its children.
                if (collectedData.CollectedQty + nowQty > collectedData.RequireQty) throw new ValidationException("扫描的外箱标签条码总数{0}+已采集物料数{1},超过了物料的需求数{2}，请确认".L10nFormat(nowQty, collectedData.CollectedQty, collectedData.RequireQty));

                //添加物料数据到采集列表
                var collectingData = new CollectingData()
                {

                    IsOutBox = true,
                    ItemId = packingLabel.ItemId.GetValueOrDefault(),
                    ItemCode = packingLabel.ItemCode,
                    ItemName = packingLabel.ItemName,
                    Qty = packingLabel.Qty,
                    Sn = packingLabel.No,
                    PackingTypeId = packingLabel.PackingTypeId,
                    ItemPackageRuleId = packingLabel.ItemPackageRuleId,
                    UnitCode = packingLabel.ItemUnitName,
                    SpecificationModel = packingLabel.SpecificationModel,
                    LotAtt08 = packingLabel.LotAtt08

                };
                return collectingData;
            }
        }


        /// <summary>
        /// 修改明细的箱子规格
        /// </summary>
        [ApiService]
        public virtual void ChangeDetailCarton(
            [ApiParameter("明细ID")] double detailId,
            [ApiParameter("纸箱规格ID")] double cartonId)
        {
            // Writes only CartonPackSpecificationId by id without loading the entity, and neither
            // id is checked before the update.
            DB.Update<PackingRequireBoxDetail>()
               .Where(t => t.Id == detailId)
               .Set(t => t.CartonPackSpecificationId, cartonId)
               .Execute();
        }
    }
}
