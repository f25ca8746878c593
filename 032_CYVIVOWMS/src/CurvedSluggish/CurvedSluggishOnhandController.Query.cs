/*
 * Builds a filtered, paged list of sluggish stock, adding each criterion only when it is set.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;

namespace CYVIVO.WMS.CurvedSluggish
{
    public partial class CurvedSluggishOnhandController
    {
        /// <summary>
        /// 按条件取呆滞库存；只看预警时，取提前预警日期已到的库存
        /// </summary>
        public virtual EntityList<CurvedSluggishOnhand> GetCurvedSluggishOnhand(CurvedSluggishOnhandCriteria criteria)
        {
            var query = Query<CurvedSluggishOnhand>();
            // A null warehouse adds no filter, so every warehouse is included.
            if (criteria.WarehouseId != null)
                query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            // Item and lot codes match by substring, so "A1" matches "XA12".
            if (!string.IsNullOrEmpty(criteria.ItemCode))
                query.Join<Item>((p, i) => p.ItemId == i.Id && i.Code.Contains(criteria.ItemCode));
            if (!string.IsNullOrEmpty(criteria.LotCode))
                query.Join<Lot>((p, l) => p.LotId == l.Id && l.Code.Contains(criteria.LotCode));
            if (criteria.IsInWarning)
            {
                var now = DateTime.Now;
                // Warning rows are those whose early-warning date has already arrived, compared
                // with the server clock at call time.
                query.Where(p => p.EarlyWarningDate <= now);
            }
            // View properties are eager-loaded, and criteria.PagingInfo limits the page returned.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
