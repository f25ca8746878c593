/*
 * Adjusts the packing quantities of a require detail's material items from scanned labels, loads
 * require details in batches, and draws box numbers from configured number rules.
 * UpdateRequireItemsPackingQty sums label quantities for the given shipping-order serial ids. It
 * adds those sums to each item, or subtracts them when unbinding, and saves only if no item then
 * exceeds its box quantity. The two number methods each read a module config and ask
 * NumberRuleController for one or several segment values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Common;
using CYVIVO.Core.Labels;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Utils;
using CYVIVO.Resources;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using ModuleConfig = CYVIVO.WMS.Shipment.PackingRequireBills.Configs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController:DomainController
    {

        /// <summary>
        /// 更新物料清单装箱数量
        /// </summary>
        public virtual EntityList<RequireDetailItem> UpdateRequireItemsPackingQty(List<double> soSnIds,
            double packingRequireDetailId,bool isUnbind=false)
        {
            // Labels are found by matching label No to the serial SN of the given ShippingOrderSn
            // ids.
            EntityList<PackingLabelEx> packingLabels = Query<PackingLabelEx>()
                .Join<ShippingOrderSn>((x, y) => x.No == y.SN && soSnIds.Contains(y.Id)).ToList(pagingInfo: null,
                    new EagerLoadOptions().LoadWithViewProperty());
            //key:itemId_lot 
            var itemBomDic = packingLabels.GroupBy(e => e.ItemId.ToString() + "_" + e.LotAtt08).ToDictionary(p => p.Key, s => s.Sum(e => e.Qty));

            //key:itemId
            var itemDic = packingLabels.GroupBy(e => e.ItemId).ToDictionary(p => p.Key, s => s.Sum(e => e.Qty));


            var requireDetailItems = Query<RequireDetailItem>()
                .Where(p => p.PackingRequireDetailId == packingRequireDetailId)
                .ToList(pagingInfo: null, new EagerLoadOptions().LoadWithViewProperty());

            requireDetailItems.ForEach(e =>
            {
                //计算装箱数量
                if (e.BomNumber.IsNotEmpty())
                {
                    string key = e.ItemId.ToString() + "_" + e.BomNumber;
                    // The key pairs the item id with BomNumber, which is matched against the
                    // labels' LotAtt08. For example, labels for item 5 with lot "B1" and
                    // quantities 3 and 2 give 5, which is added to that item.
                    if (itemBomDic.TryGetValue(key, out decimal qty))
                    {
                        // A null PackingQty counts as 0, and unbinding subtracts the same label
                        // sum that binding added.
                        e.PackingQty = isUnbind ? (e.PackingQty ?? 0) - qty : (e.PackingQty ?? 0) + qty;
                    }
                }
                else
                {
                    double itemId = e.ItemId;
                    // Items without a BomNumber take the label total for the item across all lots.
                    if (itemDic.TryGetValue(itemId, out decimal qty))
                    {
                        e.PackingQty = isUnbind ? (e.PackingQty ?? 0) - qty : (e.PackingQty ?? 0) + qty;
                    }
                }
            });

            // The check runs after every item is updated, so one overfilled item stops all saving.
            // An item with a null PackingQty or BoxQty never fails this check.
            if (requireDetailItems.Any(t => t.PackingQty > t.BoxQty))
                    throw new ValidationException("物料清单已装箱数量不能大于物料清单每箱数量！");
            RepositoryFactory.Save(requireDetailItems);
            return requireDetailItems;
        }

        public virtual EntityList<PackingRequireDetail> GetPackingRequireDetailList(List<double> detailIds,
            EagerLoadOptions elo = null)
        {
            // Duplicates are removed before the ids are split into chunks of 1000, each loaded
            // with its own query.
            detailIds = detailIds.Distinct().ToList();
            EntityList<PackingRequireDetail> details = new EntityList<PackingRequireDetail>();
            DataProcessEx.SplitDataExecute(detailIds, (sons) =>
            {
                var data = Query<PackingRequireDetail>().Where(p => sons.Contains(p.Id)).ToList(pagingInfo: null, new EagerLoadOptions().LoadWithViewProperty());
                details.AddRange(data);
            }, 1000);
            return details;
        }

        /// <summary>
        /// 箱码单号
        /// </summary>
        public virtual string GetPackingRequireBoxDetailNo()
        {
            var model = ConfigService.GetConfig(new ModuleConfig.PackingRequireBoxDetailNoConfig(), typeof(PackingRequireBill));
            if (model == null || model.PackingNoRule == null)
                throw new ValidationException(
                   "未找到箱码明细箱号生成规则,请检查规则配置".L10N());
            // One segment is requested, and its first value is returned.
            return AppRuntime.Service.Resolve<NumberRuleController>()
                .GenerateSegment(model.PackingNoRuleId.Value, 1).FirstOrDefault();
        }

        /// <summary>
        /// 箱码单号批量生成
        /// </summary>
        public virtual List<string> GetPackingRequireBoxDetailNos(int qty)
        {
            // This uses the box-mark config, not the box-detail-number config used for a single
            // number.
            var model = ConfigService.GetConfig(new ModuleConfig.PackingRequireBoxMarkConfig(), typeof(PackingRequireBill));
            if (model == null || model.PackingNoRule == null)
                throw new ValidationException(
                   "未找到箱码明细单号生成规则,请检查规则配置".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>()
                .GenerateSegment(model.PackingNoRuleId.Value, qty).ToList();
        }


      
    }
}
