/*
 * Reads shipping plan request detail rows through the BaseDao query helpers, either by the
 * shipping orders they belong to or by their purchase order detail ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment
{
public  class ShippingOrderRequireDetailDao: BaseDao<ShippingOrderRequireDetail>
    {
        public virtual EntityList<ShippingOrderRequireDetail> GetShippingOrderRequireDetails(List<double> soIds, EagerLoadOptions elo)
        {
            // Duplicate order ids are removed first. SplitContains then runs the callback once per
            // group of ids, each call querying with the given eager-load options, and the combined
            // list is returned.
            return
                 soIds.Distinct().SplitContains(item =>
                {
                    return Query().Where(p=>item.Contains(p.ShippingOrderId)).ToList(null, elo);
                });
        }

        /// <summary>
        /// 通过标识获取出货计划申请明细
        /// </summary>
        /// <param name="poDtlIds"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderRequireDetail> GetSoRequireDetailsByPoDtlIds(List<double?> poDtlIds)
        {
            return
                Query().Where(p => poDtlIds.Contains(p.PurchaseOrderDetailId)).ToList();
        }
    }
}
