using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.BaseInfo;
using CYVIVO.WMS.Packages;
using CYVIVO.WMS.Packages.Enums;
using CYVIVO.ItemLabels;
using CYVIVO.PO.Receives;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Inventory.Inventories;
using CYVIVO.Common;
using CYVIVO.Common.Extensions;
using CYVIVO.Domain.UnitOfWork;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Audits;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.XElements;
using CYVIVO.Core.Exceptions;
using CYVIVO.Core.Labels;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Utils;
using CYVIVO.ItemLabels.Sources;
using CYVIVO.Resources;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.WMS.Shipment.PackingRequireBills.Enums;
using ModuleConfig = CYVIVO.WMS.Shipment.PackingRequireBills.Configs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController
    {
        public virtual IList<BoxDetailLabelData> GetBoxDetailLabelDatas(double boxDetailId)
        {
            // Labels are matched to packing labels through the SN text, not an id.
            return Query<PackingRequireBoxDetailLabel>()
                .LeftJoin<PackingRequireBoxDetail>((a, b) => a.PackingRequireBoxDetailId == b.Id)
                .LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                .LeftJoin<ShippingOrderSn, PackingLabelEx>((c, d) => c.SN == d.No)
                .Where(p=>p.PackingRequireBoxDetailId == boxDetailId)
               .Select<PackingLabelEx, PackingRequireBoxDetail>((a, b, c) => new { Id = b.Id, BoxDetailId = a.PackingRequireBoxDetailId, RequireDetailId = c.Id, Sn = b.No, ItemId = b.ItemId, LotAtt08 = b.LotAtt08, Qty = b.Qty }).ToList<BoxDetailLabelData>(pagingInfo: null);
        }

        /// <summary>
        /// 更新SO备货状态
        /// </summary>
        /// <param name="soSnIds"></param>
        public virtual void UpdateSoRePackingState(List<double> soSnIds)
        {
            EntityList<ShippingOrderSn> snList = new EntityList<ShippingOrderSn>();
            // The ids are queried in chunks of 1000 to keep the IN list bounded.
            DataProcessEx.SplitDataExecute(soSnIds, (ids) =>
             {
                 snList.AddRange(Query<ShippingOrderSn>().Where(p => ids.Contains(p.Id)).Select(p => p.ShippingOrderId).ToList());
             }, 1000);
            List<double> shippingOrderIds = snList.Select(p => p.ShippingOrderId).Distinct().ToList();
            var soList = Query<SaleOutSO>().Where(p => shippingOrderIds.Contains(p.Id)).ToList();
            var soDics = soList.ToDictionary(p=>p.Id);
            // All SN rows of the affected orders are reloaded, not just the ones passed in, so the
            // state reflects the whole order.
            var snData = Query<ShippingOrderSn>().Where(p => shippingOrderIds.Contains(p.ShippingOrderId)).ToList();
            var snGroup = snData.GroupBy(p => p.ShippingOrderId).ToDictionary(p=>p.Key,s=>s.ToList());

            foreach (var item in snGroup)
            {
                if (soDics.TryGetValue(item.Key, out SaleOutSO so))
                {
                    // IsCollect is only ever raised here, never cleared. An order is collected
                    // once all of its SN rows are collected.
                    if (item.Value.All(p => p.IsCollect)) so.IsCollect = true;
                    // None delivery-packed gives NoPacking, all gives RePacked plus
                    // IsDeliveryPacking, and a mix gives RePacking. Orders with no SN rows keep
                    // their state but are still saved.
                    if (item.Value.All(p => !p.IsDeliveryPacking)) so.RePackingState = RePackingState.NoPacking;
                    else if (item.Value.All(p => p.IsDeliveryPacking))
                    {
                        so.RePackingState = RePackingState.RePacked;
                        so.IsDeliveryPacking = true;
                    }
                    else so.RePackingState = Enums.RePackingState.RePacking;
                }
            }

            RepositoryFactory.Save(soList);
        }
    }
    public partial class PackingRequireBillController:DomainController
    {
        /// <summary>
        /// 更新物料清单箱状态
        /// </summary>
        public virtual PackingState UpdateRequireItemsBoxState(EntityList<RequireDetailItem> requireDetailItems,double boxId, EntityList<PackingRequireBoxDetail> boxDetailList)
        {
            PackingState packingState = PackingState.Binding;
            decimal packingQty = requireDetailItems.Sum(p => p.PackingQty ?? 0);
            decimal cancelQty = requireDetailItems.Sum(p=>p.CancelQty ?? 0);
            decimal boxQty = requireDetailItems.Sum(p => p.BoxQty);
            // Zero packed means NotUsed even when some quantity has been cancelled.
            if (packingQty==0)
            {
                //title1:未使用
                DB.Update<PackingRequireBoxDetail>()
              .Set(p => p.BoxState, BoxState.NotUsed)
              .Where(p => p.Id == boxId).Execute();
            }
            else if (packingQty+cancelQty< boxQty)
            {
                //title2:使用中
                DB.Update<PackingRequireBoxDetail>()
              .Set(p => p.BoxState, BoxState.Using)
              .Where(p => p.Id == boxId).Execute();
            }
            else
            {
                //title3:已完成
                DB.Update<PackingRequireBoxDetail>()
              .Set(p => p.BoxState, BoxState.Finish)
              .Where(p => p.Id == boxId).Execute();
                // The request only moves to BindConfirm when every other box in the list is
                // Finish. The current box is excluded because its state was just written straight
                // to the database, so its in-memory state may be stale. A null list leaves the
                // result at Binding.
                if (boxDetailList != null &&
                    boxDetailList.Where(p => p.Id != boxId && p.BoxState != BoxState.Finish).Count() <= 0)
                {
                    //title3:全部已完成
                    packingState = PackingState.BindConfirm;
                }
            }
            return packingState;
        }

        /// <summary>
        /// 更新物料清单装箱数量
        /// </summary>
        public virtual EntityList<RequireDetailItem> UpdateRequireItemsPackingQty(List<double> soSnIds,
            double packingRequireDetailId,bool isUnbind=false)
        {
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

            // Items with a BomNumber take only the labels whose LotAtt08 equals it. Other items
            // take the total across all lots. For example, item 5 with lots A=3 and B=2 gives +3
            // to an item with BomNumber A and +5 to an item without one.
            requireDetailItems.ForEach(e =>
            {
                //计算装箱数量
                if (e.BomNumber.IsNotEmpty())
                {
                    string key = e.ItemId.ToString() + "_" + e.BomNumber;
                    if (itemBomDic.TryGetValue(key, out decimal qty))
                    {
                        // When unbinding, the same label sums are subtracted. A null PackingQty
                        // counts as 0.
                        e.PackingQty = isUnbind ? (e.PackingQty ?? 0) - qty : (e.PackingQty ?? 0) + qty;
                    }
                }
                else
                {
                    double itemId = e.ItemId;
                    if (itemDic.TryGetValue(itemId, out decimal qty))
                    {
                        e.PackingQty = isUnbind ? (e.PackingQty ?? 0) - qty : (e.PackingQty ?? 0) + qty;
                    }
                }
            });

            // This check runs before Save, so when it fails no item quantity is persisted.
            if (requireDetailItems.Any(t => t.PackingQty > t.BoxQty))
                    throw new ValidationException("物料清单已装箱数量不能大于物料清单每箱数量！");
            RepositoryFactory.Save(requireDetailItems);
            return requireDetailItems;
        }

        public virtual EntityList<PackingRequireDetail> GetPackingRequireDetailList(List<double> detailIds,
            EagerLoadOptions elo = null)
        {
            // Ids are de-duplicated before chunking so no detail is fetched twice.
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
        /// 装箱需求单号
        /// </summary>
        public virtual string GetPackingRequireBillNo()
        {
            var model = ConfigService.GetConfig(new ModuleConfig.PackingRequireBillNoConfig(), typeof(PackingRequireBill));
            // A missing config or rule is rejected before the rule id is read.
            if (model == null||model.PackingNoRule==null)
                throw new ValidationException(
                   "未找到装箱需求单号生成规则,请检查规则配置".L10N());
            // One number is generated. FirstOrDefault gives null if the rule yields none.
            return AppRuntime.Service.Resolve<NumberRuleController>()
                .GenerateSegment(model.PackingNoRuleId.Value, 1).FirstOrDefault();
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
            return AppRuntime.Service.Resolve<NumberRuleController>()
                .GenerateSegment(model.PackingNoRuleId.Value, 1).FirstOrDefault();
        }

        /// <summary>
        /// 箱码单号批量生成
        /// </summary>
        public virtual List<string> GetPackingRequireBoxDetailNos(int qty)
        {
            // Batch box numbers use the box-mark rule, not the box-detail-number rule used for
            // single numbers.
            var model = ConfigService.GetConfig(new ModuleConfig.PackingRequireBoxMarkConfig(), typeof(PackingRequireBill));
            if (model == null || model.PackingNoRule == null)
                throw new ValidationException(
                   "未找到箱码明细单号生成规则,请检查规则配置".L10N());
            // Exactly qty numbers are requested from the rule in one call.
            return AppRuntime.Service.Resolve<NumberRuleController>()
                .GenerateSegment(model.PackingNoRuleId.Value, qty).ToList();
        }

        /// <summary>
        /// 装箱需求单出货明细
        /// </summary>
        public virtual EntityList<PackingRequireDetail> GetPackingRequireDetailByBillId(double billId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            IEntityQueryer<PackingRequireDetail> qu = Query<PackingRequireDetail>().Where(p => p.PackingRequireBillId == billId);
            if (sortInfo != null && sortInfo.Count > 0)
                qu.OrderBy(sortInfo);
            else
                qu.OrderBy(p => p.StartAt);
            return qu.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 装箱需求单出货明细
        /// </summary>
        public virtual EntityList<PackingDeliveryDetail> GetPackDeliveryDetailsByNo(double requireId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            // Waste product lines are never listed.
            IEntityQueryer<PackingDeliveryDetail> qu = Query<PackingDeliveryDetail>().Where(p => p.PackingRequireBillId == requireId
            && p.ShippingOrderDetail.ProductType != ProductType.Waste);
            if (sortInfo != null && sortInfo.Count > 0)
                qu.OrderBy(sortInfo);
            else
                qu.OrderBy(p => p.ShippingOrderId).OrderBy(p => p.ShippingOrderDetailId);
            EntityList<PackingDeliveryDetail> details = qu.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            var detailIds = details.Select(p => p.ShippingOrderDetailId);
            var snList = Query<ShippingOrderSn>().Where(p => detailIds.Contains(p.ShippingOrderDetailId)).ToList();
            var snDic = snList.GroupBy(p => p.ShippingOrderDetailId)
                .ToDictionary(p => p.Key, p => p.Where(s => s.IsDeliveryPacking).ToList());
            details.ForEach(p =>
            {
                // Every returned detail must have at least one SN row, otherwise this lookup
                // throws. The list only keeps delivery-packed SNs.
                var sns = snDic[p.ShippingOrderDetailId];
                // The SN is shown only when some delivery-packed SN is collected. It is the last
                // one in query order, not necessarily a collected one.
                if (sns.Any(q => q.IsCollect))
                    p.Sn = sns[sns.Count() - 1].SN;
                else p.Sn = null;
            });
            return details;
        }


        /// <summary>
        /// 通过单据id获取装箱出货明细
        /// </summary>
        /// <param name="requireIds"></param>
        /// <returns></returns>
        public virtual EntityList<PackingDeliveryDetail> GetPackDeliveryDetailsByIds(List<double> requireIds)
        {
            // Ids are queried in chunks and the results are merged.
            return requireIds.SplitContains(tmpIds =>
            {
                return Query<PackingDeliveryDetail>().Where(p => tmpIds.Contains(p.PackingRequireBillId))
                .ToList(pagingInfo: null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }
        /// <summary>
        /// 装箱需求单箱码明细
        /// </summary>
        public virtual EntityList<PackingRequireBoxDetail> GetRequireBoxDetailByBillId(double billId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            IEntityQueryer<PackingRequireBoxDetail> qu = Query<PackingRequireBoxDetail>().Where(p => p.PackingRequireBillId == billId);
            if (sortInfo != null && sortInfo.Count > 0)
                qu.OrderBy(sortInfo);
            else
                qu.OrderBy(p => p.BoxIndex);
            return qu.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
      
    }
}
