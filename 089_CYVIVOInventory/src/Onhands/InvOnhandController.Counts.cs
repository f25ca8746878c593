/*
 * Counts lot-LPN and location on-hand rows that meet a condition. Each expression overload wraps
 * its predicate in a query callback and hands it to the callback overload, which applies it and
 * counts.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Onhands
{
    public partial class InvOnhandController
    {
        /// <summary>
        /// 统计满足条件的批次LPN库存行数（条件表达式）
        /// </summary>
        public virtual int GetLotLpnOnhandCount(Expression<Func<LotLpnOnhand, bool>> predicate)
        {
            return GetLotLpnOnhandCount(q => q.Where(predicate));
        }

        /// <summary>
        /// 统计满足条件的库位库存行数
        /// </summary>
        public virtual int GetLocOnhandCount(Action<IEntityQueryer<LocationOnhand>> filter)
        {
            var query = Query<LocationOnhand>();
            // A null filter counts every location on-hand row.
            filter?.Invoke(query);
            return query.Count();
        }

        /// <summary>
        /// 统计满足条件的库位库存行数（条件表达式）
        /// </summary>
        public virtual int GetLocOnhandCount(Expression<Func<LocationOnhand, bool>> predicate)
        {
            return GetLocOnhandCount(q => q.Where(predicate));
        }
    }
}
