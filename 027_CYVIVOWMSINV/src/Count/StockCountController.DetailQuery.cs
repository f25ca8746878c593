/*
 * Reads stock count detail rows and their serial-number records, and sets the return location on
 * chosen detail rows. Each list of ids or serial numbers goes through SplitContains, whose
 * callback queries with the sub-list it is handed. Every read eagerly loads view properties, so
 * returned entities carry their related display data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.WCS.Commom;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Interfaces;
using CYVIVO.Core.Common;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {

        /// <summary>
        /// 查询盘点明细
        /// </summary>
        public virtual EntityList<StockCountDetail> GetStockCountDetail(double stockCountId)
        {
            // Matches every detail row of the bill, including rows flagged as new inventory, which
            // the line-number lookup excludes.
            var query = Query<StockCountDetail>().Where(p => p.StockCountId == stockCountId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获得盘点列表
        /// </summary>

        public virtual EntityList<StockCountDetail> GetStockCountDetailList(List<double> idList)
        {
            return idList.SplitContains((ids) =>
            {
			    // Each callback call returns only the detail rows whose id is in the sub-list it
			    // receives.
			    return Query<StockCountDetail>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());            
            });
        }
        /// <summary>
        /// 根据行号获取盘点明细
        /// </summary>
        /// <param name="billId">盘点单id</param>
        /// <param name="lineNo">行号</param>
        public virtual StockCountDetail GetStockCountDetailByLineNo(double billId, string lineNo)
        {
            EagerLoadOptions eager = new EagerLoadOptions().LoadWithViewProperty();
            // New-inventory rows are skipped, so only original bill lines match; when nothing
            // matches the result is null.
            return Query<StockCountDetail>().Where(p => p.StockCountId == billId && p.LineNo == lineNo && !p.IsNewInventory).FirstOrDefault(eager);
        }
        /// <summary>
        /// 更新盘点明细
        /// </summary>
        /// <param name="countDtlIds">盘点明细Id</param>
        /// <param name="actualDestAddr">指定库位</param>
        public virtual int UpdateStockCountDetailBackLibraryLoc(List<double> countDtlIds, string actualDestAddr)
        {
            int result;
            IEntityUpdate<StockCountDetail> update = DB.Update<StockCountDetail>();
            // When the address is empty, no column is assigned by this update.
            if (actualDestAddr.IsNotEmpty())
            {
                update.Set(p => p.BackLibraryLoc, actualDestAddr);
            }
            // Returns the number that Execute reports for the rows matching the given detail ids.
            result = update.Where(p => countDtlIds.Contains(p.Id)).Execute();
            return result;
        }
        /// <summary>
        /// 获得盘点明细序列号数据
        /// </summary>

        public virtual EntityList<StockCountSn> GetStockCountSnByDetails(List<double> stockCountDtlIds)
        {
            // Duplicate detail ids are removed before the list is split, so repeated ids are not
            // queried twice.
            return stockCountDtlIds.Distinct().SplitContains((dtlIds) =>
            {
                // The expression serves only as a check; when it comes back null, this call of the
                // callback returns an empty list.
                Expression<Func<StockCountSn, bool>> andEqualExpression = ExpressionEx.CreateContainsExpression<StockCountSn>(stockCountDtlIds,"x","StockCountDetailId");
                if(andEqualExpression == null)
                {
                    return new EntityList<StockCountSn>();
                }
                return Query<StockCountSn>().Where(p => dtlIds.Contains(p.StockCountDetailId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            });
        }
        /// <summary>
        /// 根据序列号过滤
        /// </summary>

        public virtual EntityList<StockCountSn> GetStockCountSns(List<string> snList)
        {
            return snList.SplitContains((sns) =>
            {
			    // Matches serial numbers from any stock count detail, not one bill.
			    return Query<StockCountSn>().Where(p => sns.Contains(p.SN)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }
        /// <summary>
        /// 获取盘点的SN数据
        /// </summary>
        /// <param name="dtlId">盘点单明细Id</param>
        /// <param name="sns">序列号数据</param>
        public virtual EntityList<StockCountSn> GetStockCountSns(double dtlId, List<string> sns)
        {
            return sns.SplitContains((tempSns) =>
            {
			    // A row must both carry a serial number from the sub-list and belong to the given
			    // detail id.
			    return Query<StockCountSn>().Where(p => tempSns.Contains(p.SN)).Where(p => p.StockCountDetailId == dtlId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }       
    }
}
