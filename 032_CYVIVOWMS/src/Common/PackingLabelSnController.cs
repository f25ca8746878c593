/*
 * Serves serial numbers (PackingLabelSn) tied to packing labels through three independent
 * operations that share no state. It loads the serials for a set of packing label ids, writes one
 * remark onto many serials in a single transaction on the WMS database, and finds one in-storage
 * serial whose packing label matches a given quantity and lot.
 */
using CYVIVO.Core;
using CYVIVO.Core.Labels;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 序列号监管
    /// </summary>
    public class PackingLabelSnController : DomainController
    {
        /// <summary>
        /// 点击查看详情
        /// </summary>
        /// <param name="packingLabelIds"></param>
        public virtual EntityList<PackingLabelSn> GetPackingLabelSns(List<double> packingLabelIds)
        {
            // SplitContains passes subsets of the id list to this lambda. Each subset gets its own
            // query, which eagerly loads view properties.
            EntityList<PackingLabelSn> entityList = packingLabelIds.SplitContains(splitpackingLabelIds =>
            {
                IEntityQueryer<PackingLabelSn> query = this.Query<PackingLabelSn>();
                query.Where(p => splitpackingLabelIds.Contains(p.PackingLabelId));
                return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
            return entityList;
        }
        /// <summary>
        /// 保存备注
        /// </summary>
        /// <param name="packingLabelSnIds"></param>
        /// <param name="remark"></param>
        public virtual void SavePackingLabelSnRemark(List<double> packingLabelSnIds, string remark)
        {
            // The update runs inside a transaction scope on the WMS connection. Complete is
            // reached only when Execute does not throw, so a failing update is not committed.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // The update runs as one statement against the table and sets the same remark on
                // every serial whose id is in the list, without loading any entities first.
                DB.Update<PackingLabelSn>()
                    .Set(p=>p.Remark,remark)
                    .Where(p=>packingLabelSnIds.Contains(p.Id))
                    .Execute();
                scope.Complete();
            }
        }
        /// <summary>
        /// 按物料、仓库、数量和批次获取在库序列号
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="warehouseId"></param>
        /// <param name="qty"></param>
        public virtual  PackingLabelSn GetPackingLabelSn(double itemId,double warehouseId,decimal qty,string wmsLot)
        {
            IEntityQueryer<PackingLabelSn> query = this.Query<PackingLabelSn>();
            query.Where(p=>p.ItemId == itemId && p.WarehouseId == warehouseId && p.SNState == SNState.InStorage);
            // The join keeps only serials whose packing label has exactly this quantity and this
            // lot, on top of the item, warehouse and InStorage filters.
            query.Join<PackingLabelEx>((x,y)=>x.PackingLabelId == y.Id && y.Qty == qty && y.Lot == wmsLot);
            // The result is null when nothing matches. There is no ordering, so when several
            // serials match, which one comes back is not fixed.
            return query.FirstOrDefault();
        }
    }
}
