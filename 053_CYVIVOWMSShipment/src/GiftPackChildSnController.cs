/*
 * Reads and saves GiftPackChildSn rows for callers. Three query methods filter by one pack label,
 * by several pack labels or by shipping order id, and each loads view properties together with the
 * rows. BatchSave hands a whole list to the repository in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Shipment.Shipment;

namespace CYVIVO.WMS.Shipment
{
    public class GiftPackChildSnController : DomainController
    {
        /// <summary>
        /// 根据包标签查询礼包子项
        /// </summary>
        public virtual EntityList<GiftPackChildSn> GetByPackLabel(string packLabel)
        {
            return Query<GiftPackChildSn>()
                .Where(p => p.PackLabel == packLabel)
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据多个包标签查询礼包子项
        /// </summary>
        public virtual EntityList<GiftPackChildSn> GetByPackLabels(List<string> packLabels)
        {
            // A null or empty label list returns a new empty list without running any query.
            if (packLabels == null || packLabels.Count == 0)
                return new EntityList<GiftPackChildSn>();

            // The lambda filters on whatever label collection SplitContains passes in, not on
            // packLabels directly, and the results come back as one EntityList.
            return packLabels.SplitContains<GiftPackChildSn, string>(labels =>
                Query<GiftPackChildSn>()
                    .Where(p => labels.Contains(p.PackLabel))
                    .ToList(options: new EagerLoadOptions().LoadWithViewProperty())
            );
        }

        /// <summary>
        /// 根据销售出库单id查询礼包子项
        /// </summary>
        public virtual EntityList<GiftPackChildSn> GetByShippingOrderId(double shippingOrderId)
        {
            return Query<GiftPackChildSn>()
                .Where(p => p.ShippingOrderId == shippingOrderId)
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 批量保存礼包子项序列号
        /// </summary>
        public virtual void BatchSave(EntityList<GiftPackChildSn> list)
        {
            RepositoryFactory.Save(list);
        }
    }
}
