/*
 * Query methods for shipping order assignment rows. Each one builds a filter on Query() and
 * returns the matching entities, or a single one. Lookups by id lists go through SplitContains,
 * whose lambda receives the ids and runs a Contains query on them. Some methods always eager-load
 * view properties instead of using the passed options. The methods keep no shared state and can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderAssignDao : BaseDao<ShippingOrderAssign>
    {
        /// <summary>
        /// 根据销售订单Id 获取 最大AssignId
        /// </summary>
        /// <param name="soId"></param>
        /// <returns></returns>
        public virtual int GetMaxAssignId(double soId)
        {
            // Every AssignId of the order is loaded into memory, because the numeric part is
            // parsed on the client rather than in the query.
            IList<string> assignId = Query()
                .Where(p => p.ShippingOrderId == soId)
                .Select(f => f.AssignId)
                .ToList<string>();

            // Drops the first character, parses the rest as an int and takes the largest. For
            // example, "A007" and "A012" give 12, and an order with no rows gives 0. A remainder
            // that is not numeric throws a FormatException, and an empty AssignId makes Substring
            // throw.
            return assignId.Count > 0 ? assignId.Max(c => int.Parse(c.Substring(1, c.Length - 1))) : 0;
        }

		/// <summary>
		/// 根据销售订单NO 查询 装箱明细表
		/// </summary>
		/// <param name="soNo"></param>
	    /// <param name="elo"></param>
		/// <returns></returns>
		public virtual EntityList<ShippingOrderAssign> GetSoAssignsBySoNo(String soNo, EagerLoadOptions elo)
	    {
	        // Filters through the ShippingOrder navigation on its No, so it returns the rows of
	        // every order that carries that number.
	        return Query().Where(p => p.ShippingOrder.No == soNo)
	            .ToList(elo: elo);
	    }

        /// <summary>
        /// 根据OID获取装箱明细
        /// </summary>
        /// <param name="shippingAssignIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssign(List<double> shippingAssignIdList, EagerLoadOptions elo = null)
        {
            // Unlike the batch lookups further down, the ids are not passed through Distinct here,
            // and the result is loaded with view properties.
            return shippingAssignIdList.SplitContains(ids =>
            {
                return Query().Where(p => ids.Contains(p.Id)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 获取打印装箱明细
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="shippingAssignIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetPrintShippingOrderAssign(double shippingOrderId, List<double> shippingAssignIdList, EagerLoadOptions elo = null)
        {
            // When the list has any ids, they alone decide the result and shippingOrderId is not
            // used. A null list throws here.
            if (shippingAssignIdList.Count() > 0)
            {
                return shippingAssignIdList.SplitContains(ids =>
                {
                    return Query().Where(p => ids.Contains(p.Id)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
                });
            }
            else
            {
                EntityList<ShippingOrderAssign> result = new EntityList<ShippingOrderAssign>();
                // With no ids given, every assignment of the order is fetched, so that only the
                // latest round can be picked from them.
                EntityList<ShippingOrderAssign> shippingOrderAssign = Query().Where(p => p.ShippingOrderId == shippingOrderId).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
                // Needed because Max over an empty dictionary would throw.
                if (shippingOrderAssign.Count() > 0)
                {
                    // Groups rows by ShippingTimes, with null counted as 0. For example, rows with
                    // times 1, 2 and 2 give keys 1 and 2.
                    Dictionary<int, EntityList<ShippingOrderAssign>> generateOrderAssign = shippingOrderAssign.GroupBy(p => p.ShippingTimes.GetValueOrDefault()).ToDictionary(p => p.Key, s => s.AsEntityList());
                    // Picks the highest round. In the example above, the key is 2 and the result
                    // holds its two rows.
                    int maxKey = generateOrderAssign.Max(p => p.Key);
                    result.AddRange(generateOrderAssign[maxKey]);
                }
                return result;
            }
        }

        /// <summary>
        /// 获取订单组出货明细
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="shippingOrderDetailId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignList(double shippingOrderId, double shippingOrderDetailId, PagingInfo pagingInfo = null)
        {
            // Both the order id and the detail id must match, and the rows are returned one page
            // at a time through pagingInfo.
            return Query().Where(p => p.ShippingOrderId == shippingOrderId && p.ShippingOrderDetailId == shippingOrderDetailId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 批量获取订单组出货明细
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignList(List<double> shippingOrderIdList, EagerLoadOptions elo)
        {
            // Distinct keeps repeated order ids out of the Contains lists.
            return shippingOrderIdList.Distinct().SplitContains(soIds =>
            {
                return Query().Where(p => soIds.Contains(p.ShippingOrderId)).ToList(elo: elo);
            });
        }

        /// <summary>
        /// 批量获取订单组出货明细
        /// </summary>
        /// <param name="soDtlIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssigns(List<double> soDtlIds, EagerLoadOptions elo)
        {
            // Deduplicates the detail ids in the same way before matching them against
            // ShippingOrderDetailId.
            return soDtlIds.Distinct().SplitContains(pSoDtlIds =>
            {
                return Query().Where(p => pSoDtlIds.Contains(p.ShippingOrderDetailId)).ToList(elo: elo);
            });
        }

        /// <summary>
        /// 根据Id批量获取出货明细
        /// </summary>
        /// <param name="soAssignIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignByIds(List<double> soAssignIds, EagerLoadOptions elo)
        {
            return soAssignIds.SplitContains(ids =>
            {
                return Query().Where(p => ids.Contains(p.Id)).ToList(elo: elo);
            });
        }

        /// <summary>
        /// 获取订单组出货明细
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="shippingOrderDetailId"></param>
        /// <param name="assignId"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual ShippingOrderAssign GetShippingOrderAssignByAssignId(double shippingOrderId, double shippingOrderDetailId, string assignId, EagerLoadOptions elo)
        {
            // Returns null when no row matches all three keys.
            return Query().Where(p => p.ShippingOrderId == shippingOrderId && p.ShippingOrderDetailId == shippingOrderDetailId && p.AssignId == assignId).FirstOrDefault(elo: elo);
        }

        /// <summary>
        /// 获取转运详细
        /// </summary>
        /// <param name="reelId"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShipAssignByReelId(string reelId)
        {
            // Joins to the serial-number rows that share the AssignId and whose SN equals reelId,
            // then keeps only assignments that have a ShippingDate set.
            return Query().Join<ShippingOrderSn>((x, y) => x.AssignId == y.AssignId && y.SN == reelId).Where(p => p.ShippingDate != null).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
