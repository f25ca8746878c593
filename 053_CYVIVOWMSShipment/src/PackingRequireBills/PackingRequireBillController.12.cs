using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController : DomainController
    {
        [ApiService("国际出库采集：扫描纸箱条码")]
        public virtual InterOutCollectData ScanBoxNo(string no)
        {
            // A box that is already finished cannot be scanned again. Only unused or in-use boxes
            // are returned.
            var box = this.Query<PackingRequireBoxDetail>().Where(p => p.No == no&&p.BoxState!= BoxState.Finish).FirstOrDefault();
            if (box == null) throw new ValidationException("请扫描未使用或使用中的纸箱条码！".L10N());

            //返回前台数据
            var data = new InterOutCollectData()
            {
                BoxId = box.Id,
                BoxNo = box.No,
                BillId = box.PackingRequireBillId,
                CustomerId = box.PackingRequireBill.CustomerId,
                CustomerCode = box.PackingRequireBill.Customer?.Code,
                CustomerName = box.PackingRequireBill.Customer?.Name,
                CartonId = box.CartonPackSpecificationId.Value,
                CartonCode = box.CartonPackSpecification?.Code,
                CartonName = box.CartonPackSpecification?.Item?.Name,
                CollectedDataList = new List<CollectedData>(),//需求清单
                CollectingDataList = new List<CollectingData>()//已采集标签
            };

            var items = this.Query<PackingRequireBoxDetailItem>().Where(p => p.PackingRequireBoxDetailId == box.Id).ToList();
            var labels = this.Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == box.Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
            // Sums the saved label quantities per item, so each requirement row shows how much is
            // already packed. Items without labels keep 0.
            var labelDic = labels.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));

            foreach (var item in items)
            {
                var r = new CollectedData()
                {
                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    UnitCode = item.UnitCode,
                    RequireQty = item.BoxQty,
                    CollectedQty = 0,
                    SpecificationModel = item.SpecificationModel
                };
                if (labelDic.TryGetValue(item.ItemId, out var qty)) r.CollectedQty = qty;
                data.CollectedDataList.Add(r);
            }

            return data;
        }
        [ApiService("国际出库采集：扫描标签条码")]
        public virtual CollectingData ScanSn(string sn, bool isUnbind, InterOutCollectData data)
        {
            var packingLabel = this.Query<PackingLabel>().Where(p => p.No == sn).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel == null) throw new ValidationException("扫描标签不存在系统".L10N());
            if (packingLabel == null) throw new ValidationException("扫描内容的标签不存在".L10N());

            //扫描标签为内箱标签
            if (packingLabel.PackingTypeName == "主单位")
            {
                //是否存在外箱
                if (data.CollectingDataList.Any(p => p.Sn == packingLabel.PackageNo)) throw new ValidationException("扫描的标签是内包，并且其外箱标签已扫描，请重新扫描".L10N());
                // The label counts only while it sits on an international sales issue order of the
                // international sales department and is neither collected nor shipped.
                var soSn = this.Query<ShippingOrderSn>().LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id).Where<ShippingOrder>((a, b) => a.SN == sn && b.OrderType == ShippingOrderType.INTERNATIONAL_SALES_ISSUE &&
                a.IsCollect == false && b.SalesDepartment == "国际销售部" && a.IsShipment == false).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (soSn == null) throw new ValidationException("扫描内容不为【已拣货未发货】的【国际-销售出库单】的物料标签".L10N());

                //取物料标签
                var Label = this.Query<Common.PackingLabelEx>().Where(p => p.No == soSn.SN).FirstOrDefault();
                if (Label == null) throw new ValidationException("标签条码{0}不存在".L10nFormat(sn));
                //是否勾选自动解绑
                if (!isUnbind && Label.PackageNo.IsNotEmpty()) throw new ValidationException("未勾选自动解绑时，存在上级条码不允许扫描".L10N());
                //是否重复扫描
                if (data.CollectingDataList.Any(p => p.Sn == soSn.SN)) throw new ValidationException("物料标签条码[{0}]已存在，请勿重复扫描".L10nFormat(soSn.SN));
                //是否存在需求清单表
                var Requires = data.CollectedDataList.FirstOrDefault(p => p.ItemId == soSn.ItemId);
                // The inner-label path checks only that the item is on the requirement list.
                // Unlike the outer-box path, it does not compare the quantity against RequireQty.
                if (Requires == null) throw new ValidationException("扫描的标签条码物料为[{0}],不在箱码的需求清单中".L10nFormat(soSn.ItemCode));//CollectedQty已采集数量，RequireQty需求数量
                //加入采集列表

                var result = new CollectingData()
                {
                    Id = soSn.Id,
                    ItemId = soSn.ItemId,
                    ItemCode = soSn.ItemCode,
                    ItemName = soSn.ItemName,
                    Qty = soSn.Qty,
                    Sn = soSn.SN,
                    PackageNo = Label.PackageNo,
                    PackingTypeId = Label.PackingTypeId,
                    ItemPackageRuleId = Label.ItemPackageRuleId,
                    UnitCode = soSn.UnitCode,
                    ShippingOrderId = soSn.ShippingOrderId,
                    SpecificationModel = soSn.SpecificationModel
                };

                // The result is only returned. Adding it to CollectingDataList is left to the
                // caller, which is what the duplicate checks rely on.
                return result;
            }
            else//扫描的标签是外箱标签
            {
                // An outer box and any of its inner labels must never both be collected, or the
                // same goods would be counted twice. This is the mirror of the check in the
                // inner-label branch.
                if (data.CollectingDataList.Any(p => p.PackageNo == packingLabel.No)) throw new ValidationException("扫描的标签是外箱标签，并且其内箱标签已扫描，请重新扫描".L10N());

                // Children are found by their PackageNo pointing at the scanned number. An outer
                // label with no children is refused.
                var tempPackingLabels = this.Query<CYVIVO.Packages.ItemLabels.PackingLabel>().Where(p => p.PackageNo == sn).ToList();
                if (tempPackingLabels.Count() == 0) throw new ValidationException("扫描的外箱标签不存在下级标签".L10N());

                var childNos = tempPackingLabels.Select(p => p.No).ToList();


                // SplitContains runs the lookup over the child numbers in batches, so a box with
                // many children does not send one oversized IN list to the database.
                var soSns = childNos.SplitContains(nos => this.Query<ShippingOrderSn>().LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id).
                Where<ShippingOrder>((a, b) => nos.Contains(a.SN) && b.OrderType == ShippingOrderType.INTERNATIONAL_SALES_ISSUE &&
                a.IsCollect == false && b.SalesDepartment == "国际销售部" && a.IsShipment == false).ToList(new EagerLoadOptions().LoadWithViewProperty()));
                // Every child label must match exactly one open international sales row. Any child
                // that is already collected, already shipped or belongs to another order makes the
                // counts differ, and the whole box is rejected.
                if (soSns.Count() != childNos.Count()) throw new ValidationException("扫描内容存在不为【已拣货未发货】的【国际-销售出库单】的下级标签".L10N());

                //是否重复扫描
                if (data.CollectingDataList.Any(p => childNos.Contains(p.Sn))) throw new ValidationException("扫描的下级标签条码[{0}]已存在，请勿重复扫描".L10N());
                //是否存在需求清单表
                var Requires = data.CollectedDataList.FirstOrDefault(p => p.ItemId == packingLabel.ItemId);
                if (Requires == null) throw new ValidationException("扫描的外箱标签物料为[{0}],不在箱码的需求清单中".L10nFormat(packingLabel.ItemCode));//CollectedQty已采集数量，RequireQty需求数量
                //是否超过数
                decimal? sumCon = data.CollectingDataList.Where(p => p.ItemId == packingLabel.ItemId).Sum(p => p.Qty) + packingLabel.Qty;
                // Compares the already-saved quantity plus this scan's running total against the
                // requirement. If CollectedQty is 0, RequireQty is 10, the list holds 4 of this
                // item and the box label has 5, then 0+9 is at most 10 and the scan passes. Any
                // null in the sum makes the comparison false, so the scan passes.
                if ((Requires.CollectedQty + sumCon) > Requires.RequireQty) throw new ValidationException("扫描的外箱标签条码总数{0}+已采集物料数{1},超过了物料的需求数{2}，请确认".L10nFormat(sumCon, Requires.CollectedQty, Requires.RequireQty));//CollectedQty已采集数量，RequireQty需求数量

                //加入采集列表
                CollectingData result = new CollectingData()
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
                    SpecificationModel = packingLabel.SpecificationModel
                };

                return result;
            }
        }

    }
}
