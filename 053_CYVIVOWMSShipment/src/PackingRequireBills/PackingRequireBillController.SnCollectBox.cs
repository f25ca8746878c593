/*
 * Finds the shipping boxes a scanned label can go into for a packing requirement bill, returning
 * each box with its carton details and packed quantity. The candidate boxes come from the caller's
 * collected data, or else from checking the label against the bill. They are matched to unfinished
 * requirement lines for the same item and BOM. Boxes that fit within the required quantity are
 * placed first. The list is then narrowed by any scanned box number and by outer-box rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.LES.Interfaces;
using CYVIVO.MES.Interfaces;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.WMS.Shipment.ShippingBoxs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController
    {
        [ApiService("国际出库采集（扫序列号）：获取箱码")]
        public virtual List<IOCS_BoxData> GetRequireBox(string keyword, CollectingData labelData, double billId)
        {
            var label = Query<PackingLabelEx>().FirstOrDefault(p => p.No == labelData.Sn);
            if (label is null) throw new ValidationException("标签条码{0}不存在".L10nFormat(labelData.Sn));
            var boxs = labelData.BoxDtls;
            // Boxes already collected by the caller take precedence; only a null or empty list
            // falls back to checking the label against the bill.
            if (boxs == null || boxs.Count <= 0)
            {
                boxs = ValidateLabelInRequireBill(label, billId);
            }

            // Only lines with no packed quantity yet, or still short of their quantity, that match
            // the label's item and its LotAtt08 as the BOM number are candidates.
            var requireItems = Query<RequireDetailItem>().Where(t =>
                    t.PackingRequireDetail.PackingRequireBillId == billId)
                .Where(t => t.PackingQty < t.Qty || t.PackingQty == null)
                .Where(t => t.ItemId == labelData.ItemId && t.BomNumber == labelData.LotAtt08)
                .Select(t => new
                {
                    Packing_Require_Detail_Id = t.PackingRequireDetailId,
                    Packing_Qty = t.PackingQty,
                    Item_Id = t.ItemId,
                    Bom_Number = t.BomNumber,
                    Qty = t.Qty
                })
                .ToList(null, null)
                .ToList();
            // Sums the required quantity per requirement detail; each box's quantity is compared
            // against this sum below.
            var RequireBox = requireItems
                .GroupBy(t => new { t.PackingRequireDetailId })
                .Select(t => new
                {
                    Qty = t.Sum(r => r.Qty),
                    t.Key
                });
            //取匹配的箱子
            var newBoxs = new Dictionary<PackingRequireBoxDetail, (decimal qty, decimal BoxDefinition)>();
            foreach (var requireBox in RequireBox)
            {
                //去掉已完成箱子匹配
                var box = boxs.FirstOrDefault(s => s.PackingRequireDetailId == requireBox.Key.PackingRequireDetailId);
                if (box == null)
                {
                    continue;
                }

                var PackingRequireDetail = DB.Query<PackingRequireDetail>().FirstOrDefault(p =>
                    p.Id == requireBox.Key.PackingRequireDetailId);
                // An empty or non-numeric box definition counts as 0, so it sorts first among
                // fitting boxes and last among oversized ones.
                decimal BoxDefinition = 0;
                if (!string.IsNullOrEmpty(PackingRequireDetail.BoxDefinition))
                {
                    if (!decimal.TryParse(PackingRequireDetail.BoxDefinition, out BoxDefinition))
                    {
                        BoxDefinition = 0;
                    }
                }

                // A box met again keeps the latest quantity and definition.
                if (!newBoxs.ContainsKey(box))
                {
                    newBoxs.Add(box, (requireBox.Qty, BoxDefinition));
                }
                else
                {
                    newBoxs[box] = (requireBox.Qty, BoxDefinition);
                }
            }

            // Example: box A holds 40 for a detail needing 50 and box B holds 60 for a detail
            // needing 50; A lands in this fitting group and comes before B whatever their
            // definitions.
            var BoxDetail =
                from s in newBoxs
                where s.Key.BoxQty <= s.Value.qty
                orderby s.Value.BoxDefinition, s.Key.MarkNo
                select s.Key;
            var BoxDetail2 =
                from s in newBoxs
                where s.Key.BoxQty > s.Value.qty
                orderby s.Value.BoxDefinition descending, s.Key.MarkNo
                select s.Key;
           
            boxs=BoxDetail.Concat(BoxDetail2).ToList();


            if (keyword.IsNotEmpty())
            {
                // For a sample label, the scanned box's detail must be flagged as a sample
                // machine, and a missing flag counts as 0.
                if (label.IsSample == IsSample.IsSample)
                {
                    //存在样机,扫描的箱子必须不能包含非样机
                    var packBox = Query<PackingRequireBoxDetail>().FirstOrDefault(p => p.No == keyword);
                    if (packBox != null && (packBox.PackingRequireDetail.IsMachine ?? 0) != IsSample.IsSample)
                    {
                        throw new ValidationException($"该箱不允许装样机".L10N());
                    }
                }

                // The scanned number must be among the ordered candidates, otherwise the scan is
                // rejected.
                boxs = boxs.Where(p => p.No == keyword).ToList();
                if (boxs.Count() <= 0) throw new ValidationException("扫描的纸箱不为需求单中可装标签的纸箱".L10N());
            }

            //如果标签是外箱标签，过滤掉内箱
            if (labelData.IsOutBox)
            {
                // Keeps boxes holding a whole multiple of the label's quantity other than the
                // label's own: with a label quantity of 10, boxes of 20 and 30 stay while 10 and
                // 25 go. A null remainder counts as 0.
                boxs = boxs.Where(p => (p.BoxQty % label.BoxQty ?? 0) == 0 && p.BoxQty != label.BoxQty).ToList();
                if (boxs.Count() <= 0) throw new ValidationException("扫描的是外箱标签，不存在数量足够的纸箱".L10N());
            }

            var unitWeightIds =
                boxs.Where(p => p.UnitWeightId != null).Select(p => p.UnitWeightId).Distinct();

            //获取所有的纸箱数量信息
            var cartonPackSpecifications = unitWeightIds.SplitContains(c =>
                this.Query<CartonPackSpecification>().Include(p => p.Item).Where(p => c.Contains(p.Id)));
            var itemIds = cartonPackSpecifications.Select(p => p.ItemId).Distinct();
            //获取所有的纸箱
            var items = itemIds.SplitContains(p => this.Query<Item>().Where(q => p.Contains(q.Id)));
            var retData = new List<IOCS_BoxData>();
            foreach (var packBox in boxs) //循环箱子，根据规格尺寸包材配置匹配最优纸箱，返回的数据根据箱子是否整箱排序
            {
                var carton =
                    cartonPackSpecifications.FirstOrDefault(p => p.Id == packBox.UnitWeightId); //获取包装规格尺寸包材配置
                var name = "";
                if (carton != null)
                    name = items
                        .FirstOrDefault(
                            p => p.Id == carton.ItemId)
                        ?.Name; //获取纸箱名
                // PackingQty reports how much of the box's detail is already packed, or 0 when no
                // open line matches.
                var requireItem = requireItems.FirstOrDefault(p => p.PackingRequireDetailId == packBox.PackingRequireDetailId); //获取需求纸箱
                var data = new IOCS_BoxData()
                {
                    BoxId = packBox.Id,
                    BoxNo = packBox.No,
                    Qty = packBox.BoxQty,
                    MarkNo = packBox.MarkNo,
                    CartonCode = carton?.Code,
                    CartonSpecificationModel = carton?.Item?.SpecificationModel,
                    CartonName = name,
                    PackingQty = requireItem?.PackingQty ?? 0
                };
                retData.Add(data);
            }

            return retData;
        }
    }
}
