/*
 * Reports whether any matching stock has passed its allowed placement days, counted from the lot's
 * production-date attribute.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;

namespace CYVIVO.WMS.CurvedSluggish
{
    public partial class CurvedSluggishOnhandController
    {
        /// <summary>
        /// 按生产日期判断曲丝是否呆滞：仓库、物料、批次下的曲丝库存，生产日期加最大摆放天数已过当前时间
        /// </summary>
        public virtual bool IsCurvedSluggishOnhandForProdDate(double warehouseId, double itemId, string lotCode)
        {
            var query = Query<CurvedSluggishOnhand>().Where(p => p.WarehouseId == warehouseId && p.ItemId == itemId);
            // The lot code must match exactly, unlike the substring match in the query method.
            query.Join<Lot>((p, l) => p.LotId == l.Id && l.Code == lotCode);
            var list = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var now = DateTime.Now;
            // Each row passes if production day 0 plus 30 placement days (day 30) is before now. A
            // call on day 31 returns true, and no rows returns false.
            return list.Any(p => p.LotLotAtt03.AddDays(p.MaxPlacementDate) < now);
        }
    }
}
