/*
 * Provides the queries and state updates for packing requirement bills: paged lookups of
 * requirement details, delivery details and box details by bill id, the SN labels of one box, and
 * a new bill number from the configured number rule. Two methods write status back. One rolls
 * shipment SN packing flags up into each sale-out order's repacking state. The other compares a
 * box's packed and cancelled item quantities with its box quantity to set the box state and report
 * whether binding can be confirmed. Database writes go through DB.Update or
 * RepositoryFactory.Save.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.CSM;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.LES;
using CYVIVO.MES;
using CYVIVO.PO;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.WMS.Shipment.PackingRequireBills.Configs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController : DomainController
    {
        /// <summary>
        /// 获取箱码明细SN信息
        /// </summary>
        /// <param name="boxDetailId"></param>
        /// <returns></returns>
        public virtual IList<BoxDetailLabelData> GetBoxDetailLabelDatas(double boxDetailId)
        {
            // Starts from the label rows of one box detail and left-joins the box detail, the
            // shipment SN, and the PackingLabelEx row whose No equals the SN. Going by the Select
            // type order, Id, Sn, ItemId, LotAtt08 and Qty come from the PackingLabelEx row, and
            // RequireDetailId comes from the box detail row.
            return Query<PackingRequireBoxDetailLabel>().LeftJoin<PackingRequireBoxDetail>((a, b) => a.PackingRequireBoxDetailId == b.Id)
                                         .LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                                         .LeftJoin<ShippingOrderSn, PackingLabelEx>((c, d) => c.SN == d.No)
                                         .Where<PackingRequireBoxDetailLabel>(p => p.PackingRequireBoxDetailId == boxDetailId)
                                         .Select<PackingLabelEx, PackingRequireBoxDetail>((a, b, c) => new
                                         {
                                             Id = b.Id,
                                             BoxDetailId = a.PackingRequireBoxDetailId,
                                             RequireDetailId = c.Id,
                                             Sn = b.No,
                                             ItemId = b.ItemId,
                                             LotAtt08 = b.LotAtt08,
                                             Qty = b.Qty
                                         }).ToList<BoxDetailLabelData>();
        }

        /// <summary>
        /// 根据二次装箱SnIDs更新出库单重装状态
        /// </summary>
        /// <param name="soSnIds"></param>
        public virtual void UpdateSoRePackingState(List<double> soSnIds)
        {
            EntityList<ShippingOrderSn> snList = new EntityList<ShippingOrderSn>();
            // Looks up the given SN ids in batches of 1000, loading only each SN's
            // ShippingOrderId.
            DataProcessEx.SplitDataExecute(soSnIds, (ids) =>
            {
                snList.AddRange(Query<ShippingOrderSn>().Where(p => ids.Contains(p.Id)).Select(p => p.ShippingOrderId).ToList());
            }, 1000);
            var shippingOrderIds = snList.Select(p => p.ShippingOrderId).Distinct().ToList();
            var orderList = Query<SaleOutSO>().Where(p => shippingOrderIds.Contains(p.Id)).ToList();
            var orderDic = orderList.ToDictionary(p => p.Id);
            // Loads every SN of the affected orders, not just the ones passed in, because each
            // order's state depends on all of its SNs.
            var allSnList = Query<ShippingOrderSn>().Where(p => shippingOrderIds.Contains(p.ShippingOrderId)).ToList();
            var snGroup = allSnList.GroupBy(p => p.ShippingOrderId).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var dic in snGroup)
            {
                if (orderDic.TryGetValue(dic.Key, out SaleOutSO so))
                {
                    // IsCollect is only ever set to true here, never back to false.
                    if (dic.Value.All(p => p.IsCollect)) so.IsCollect = true;
                    // Example: an order with 3 SNs, 2 of them delivery-packed, matches neither All
                    // test and becomes RePacking. With 0 packed it becomes NoPacking, and with 3
                    // packed it becomes RePacked.
                    if (dic.Value.All(p => !p.IsDeliveryPacking)) so.RePackingState = RePackingState.NoPacking;
                    else if (dic.Value.All(p => p.IsDeliveryPacking))
                    {
                        so.RePackingState = RePackingState.RePacked;
                        so.IsDeliveryPacking = true;
                    }
                    else so.RePackingState = RePackingState.RePacking;
                }
            }
            // Saves every loaded order, including those whose fields were not changed.
            RepositoryFactory.Save(orderList);
        }

        /// <summary>
        /// boxId is matched against PackingRequireBoxDetail.Id. It returns Binding unless this box
        /// is finished and every other box in boxDetailList is already Finish.
        /// </summary>
        public virtual PackingState UpdateRequireItemsBoxState(EntityList<RequireDetailItem> requireDetailItems, double boxId, EntityList<PackingRequireBoxDetail> boxDetailList = null)
        {
            PackingState resultState = PackingState.Binding;
            string msg = string.Empty;

            // Null PackingQty and CancelQty sums count as 0, so items with no recorded packing
            // still add to the totals.
            decimal sum_packingByItemId = requireDetailItems.Sum(p => p.PackingQty) ?? 0;
            decimal sum_cancelByItemId = requireDetailItems.Sum(p => p.CancelQty) ?? 0;
            decimal sum = requireDetailItems.Sum(p => p.BoxQty);

            //第一次清空箱，则修改箱的状态为：未使用   
            if (sum_packingByItemId == decimal.Zero) DB.Update<PackingRequireBoxDetail>().Set(p => p.BoxState, BoxState.NotUsed).Where(p => p.Id == boxId).Execute();
            // Runs only when the box is not empty, so an empty box stays NotUsed.
            else if ((sum_packingByItemId + sum_cancelByItemId) < sum) DB.Update<PackingRequireBoxDetail>().Set(p => p.BoxState, BoxState.Using).Where(p => p.Id == boxId).Execute();

            //修改箱的状态为：已完成
            if (sum_packingByItemId + sum_cancelByItemId == sum)
            {
                DB.Update<PackingRequireBoxDetail>().Set(p => p.BoxState, BoxState.Finish).Where(p => p.Id == boxId).Execute();
                if (boxDetailList != null)
                {
                    // The current box is excluded because its Finish state was just written to the
                    // database and may not be reflected in the in-memory list.
                    var list = boxDetailList.Where(p => p.Id != boxId && p.BoxState != BoxState.Finish).ToList();
                    if (list.Count <= 0) resultState = PackingState.BindConfirm;
                }
            }
            return resultState;
        }

        public virtual string GetPackingRequireBillNo()
        {
            // Reads the number-rule configuration tied to PackingRequireBill and throws a
            // localized ValidationException if either the configuration or its rule is absent.
            var config = ConfigService.GetConfig<PackingRequireBillNoConfigValue>(new PackingRequireBillNoConfig(), typeof(PackingRequireBill));
            if (config == null || config.PackingNoRule == null) throw new ValidationException("未找到装箱需求单号生成规则,请检查规则配置".L10N());
            // Requests a single segment from the number rule and returns its first value, or null
            // if none is generated.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.PackingNoRuleId.Value, 1).FirstOrDefault();
        }

        /// <summary>
        /// 根据ID获取需求清单
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<PackingRequireDetail> GetPackingRequireDetailByBillId(double billId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            var queryBuilder = Query<PackingRequireDetail>().Where(p => p.PackingRequireBillId == billId);
            // Caller-supplied sort wins; otherwise rows are ordered by StartAt.
            if (sortInfo != null && sortInfo.Count > 0) queryBuilder.OrderBy(sortInfo);
            else queryBuilder.OrderBy(p => p.StartAt);
            // Returns only the requested page, with view properties eager-loaded.
            return queryBuilder.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过装箱需求Id获取装箱出货清单
        /// </summary>
        /// <param name="requireId"></param>
        /// <param name="sortInfo"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<PackingDeliveryDetail> GetPackDeliveryDetailsByNo(double requireId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            var queryBuilder = Query<PackingDeliveryDetail>().Where(p => p.PackingRequireBillId == requireId);
            if (sortInfo != null && sortInfo.Count > 0) queryBuilder.OrderBy(sortInfo);
            else queryBuilder.OrderBy(p => p.ShippingOrderId).OrderBy(p => p.ShippingOrderDetailId);
            var details = queryBuilder.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            var detailIds = details.Select(p => p.ShippingOrderDetailId);
            // Loads the SNs only for the details on the returned page.
            var snList = Query<ShippingOrderSn>().Where(p => detailIds.Contains(p.ShippingOrderDetailId)).ToList();
            // Keeps, for each order detail, only the SNs already delivery-packed.
            var snDic = snList.GroupBy(p => p.ShippingOrderDetailId).ToDictionary(p => p.Key, p => p.Where(s => s.IsDeliveryPacking).ToList());
            details.ForEach(e =>
            {
                if (snDic.TryGetValue(e.ShippingOrderDetailId, out List<ShippingOrderSn> list))
                {
                    // Example: three SNs of quantity 1, two of them delivery-packed, give
                    // RePackingQty 2. A detail with SNs but none packed gets 0, and a detail with
                    // no SNs at all keeps its loaded value.
                    e.RePackingQty = list.Sum(p => p.Qty);
                }
            });
            return details;
        }

        /// <summary>
        /// 通过装箱需求Id获取装箱出货清单
        /// </summary>
        /// <param name="requireIds"></param>
        /// <returns></returns>
        public virtual EntityList<PackingDeliveryDetail> GetPackDeliveryDetailsByIds(List<double> requireIds)
        {
            // SplitContains calls the lambda with subsets of the ids, and the result is the
            // delivery details of all the given bills with view properties loaded, unpaged and in
            // no set order.
            return requireIds.SplitContains<PackingDeliveryDetail, double>(tmpIds =>
            {
                return Query<PackingDeliveryDetail>().Where(p => tmpIds.Contains(p.PackingRequireBillId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            });
        }


        /// <summary>
        /// 根据ID获取箱码明细
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<PackingRequireBoxDetail> GetRequireBoxDetailByBillId(double billId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            var queryBuilder = Query<PackingRequireBoxDetail>().Where(p => p.PackingRequireBillId == billId);
            // Without a caller sort, box details come back in BoxIndex order.
            if (sortInfo != null && sortInfo.Count > 0) queryBuilder.OrderBy(sortInfo);
            else queryBuilder.OrderBy(p => p.BoxIndex);
            return queryBuilder.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
