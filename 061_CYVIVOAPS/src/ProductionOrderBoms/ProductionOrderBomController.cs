/*
 * Query and delete operations for production order BOMs and their detail rows. Lookups by id or
 * code lists hand the list to SplitContains, whose callback runs a Contains query over the subset
 * it receives. The criteria lookup joins the order and item tables to filter by text and
 * eager-loads the related data. Deletion loads the BOMs for the given orders, then their details
 * by BOM id, marks both as Deleted, and saves BOMs before details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core;
using CYVIVO.APS.Common;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Items;
using System.Linq.Expressions;
using CYVIVO.Warehouses;

namespace CYVIVO.APS.ProductionOrderBoms
{
    public class ProductionOrderBomController : DomainController
    {
        /// <summary>
        ///根据PO集合获取PO物料BOM集合
        /// </summary>
        /// <param name="productionOrderIds"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionOrderBom> GetProductionOrderBoms(List<double> productionOrderIds)
        {
            // The callback filters BOMs whose ProductionOrderId is in the id subset passed in by
            // SplitContains. What SplitContains returns is the method's result.
            return productionOrderIds.SplitContains(tempTaskIds => Query<ProductionOrderBom>()
                    .Where(p => tempTaskIds.Contains(p.ProductionOrderId))
                    .ToList());
        }

        /// <summary>
        ///根据条件获取PO物料BOM集合
        /// </summary>
        /// <param name="bomCriteria"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionOrderBom> GetProductionOrderBoms(ProductionOrderBomCriteria bomCriteria)
        {
            // Left joins reach the order through ProductionOrderId and the item through the
            // order's ItemId. This lets the text filters below test order and item columns, and
            // BOMs with no matching row are not dropped by the join itself.
            var queryObj = Query<ProductionOrderBom>().LeftJoin<ProductOrder>((x, y) => x.ProductionOrderId == y.Id)
                .LeftJoin<ProductOrder, Item>((x, y) => x.ItemId == y.Id);
            // Each Where call is made only when its criterion is not null or empty. The tests use
            // Contains, a substring match, so a code "PO1" matches "PO123".
            if (!bomCriteria.ProductionOrderCode.IsNullOrEmpty())
            {
                queryObj.Where<ProductOrder>((x, y) => y.Code.Contains(bomCriteria.ProductionOrderCode));
            }
            if (!bomCriteria.ItemCode.IsNullOrEmpty())
            {
                queryObj.Where<Item>((x, y) => y.Code.Contains(bomCriteria.ItemCode));
            }
            if (!bomCriteria.ItemName.IsNullOrEmpty())
            {
                queryObj.Where<Item>((x, y) => y.Name.Contains(bomCriteria.ItemName));
            }
            // Names the order, its item, the detail list and each detail's item, main material and
            // process segment for loading with the query, so showing a page needs no per-row
            // fetches.
            var elo = new EagerLoadOptions();
            elo.LoadWith(ProductionOrderBom.ProductionOrderProperty);
            elo.LoadWith(ProductOrder.ItemProperty);
            elo.LoadWith(ProductionOrderBom.ProductionOrderBomDetailListProperty);
            elo.LoadWith(ProductionOrderBomDetail.ItemProperty);
            elo.LoadWith(ProductionOrderBomDetail.MainMaterialProperty);
            elo.LoadWith(ProductionOrderBomDetail.ProcessSegmentProperty);
            // Paging comes from the criteria's PagingInfo. LoadWithViewProperty also loads the
            // view properties defined on ProductionOrderBom.
            var result = queryObj.ToList(bomCriteria.PagingInfo, elo.LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 获取物料BOM列表信息包含明细
        /// </summary>
        /// <param name="poCodes"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionOrderBom> GetProductionOrderBoms(List<string> poCodes)
        {
            // An inner Join with an exact match on the order Code, unlike the substring filter of
            // the criteria overload. BOMs whose order row is missing or whose code is not listed
            // are left out.
            return poCodes.SplitContains(tmpCodes => Query<ProductionOrderBom>().Join<ProductOrder>((x, y) => x.ProductionOrderId == y.Id).Where<ProductOrder>((x, y) => tmpCodes.Contains(y.Code)).ToList());
        }

        /// <summary>
        /// 判断生产订单BOM是否存在可用数据
        /// </summary>
        /// <param name="productOrderCode">生产订单编号</param>
        /// <returns>是否存在:true表示存在，否则表示不存在</returns>
        public virtual bool ExistProductionOrderBom(string productOrderCode)
        {
            // Filters through the ProductionOrder navigation by exact code. FirstOrDefault stops
            // at the first matching BOM, which is enough to decide existence.
            var result = Query<ProductionOrderBom>().Where(m => m.ProductionOrder.Code == productOrderCode).FirstOrDefault();
            return result != null ? true : false;
        }

        /// <summary>
        /// 根据条件取得生产订单BOM明细列表
        /// </summary>
        /// <param name="productionOrderBomIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionOrderBomDetail> GetProductionOrderBomDetails(List<double> productionOrderBomIds, EagerLoadOptions elo = null)
        {
            // elo is optional. When it is null, null is passed straight to ToList together with
            // the null paging argument.
            return productionOrderBomIds.SplitContains(tmpIds => Query<ProductionOrderBomDetail>()
                .Where(p => tmpIds.Contains(p.ProductionOrderBomId))
                .ToList(null, elo));
        }
        /// <summary>
        /// 获取指定生产订单的所有明细
        /// </summary>
        /// <param name="productionOrderId"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionOrderBomDetail> GetProductionOrderBomDetails(double productionOrderId)
        {
            // The filter tests the joined BOM's ProductionOrderId, so details whose BOM row is
            // missing fail the comparison and are excluded despite the left join.
            return Query<ProductionOrderBomDetail>()
                .LeftJoin<ProductionOrderBom>((x, y) => x.ProductionOrderBomId == y.Id)
                .Where<ProductionOrderBom>((m, n) => n.ProductionOrderId == productionOrderId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取指定BOMId下的明细
        /// </summary>
        /// <param name="poBomId"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionOrderBomDetail> GetPoBomDetailsByPoBomId(double poBomId)
        {
            // Wraps the single id in a list to reuse the batched overload, and asks for view
            // properties to be loaded with the details.
            var eo = new EagerLoadOptions();
            return GetProductionOrderBomDetails(new List<double>() { poBomId }, eo.LoadWithViewProperty());
        }
        /// <summary>
        /// 根据生产订单删除BOM
        /// </summary>
        /// <param name="productionOrderIds"></param>
        public virtual void DeleteProductionOrderBoms(List<double> productionOrderIds)
        {
            // BOMs are read first because their ids are needed to find the detail rows.
            var pobomEntitys = GetProductionOrderBoms(productionOrderIds);
            var pobomIds = pobomEntitys.Select(x => x.Id).ToList();
            // If no BOMs match, pobomIds is empty and the detail query runs with an empty id list.
            var pobomDtls = GetProductionOrderBomDetails(pobomIds, null);
            pobomEntitys.ForEach(x => x.PersistenceStatus = PersistenceStatus.Deleted);
            pobomDtls.ForEach(x => x.PersistenceStatus = PersistenceStatus.Deleted);

            // Each Save is skipped when its list is empty. BOMs are saved before their details.
            if (pobomEntitys.Count > 0) pobomEntitys.Save();
            if (pobomDtls.Count > 0) pobomDtls.Save();

        }

        /// <summary>
        /// 统计同一BOM中同一物料的条目
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public virtual int CountProductionOrderBomDetail(ProductionOrderBomDetail detail)
        {
            // Counts other details, excluding the detail's own Id, in the same BOM with the same
            // ItemId and ProcessSegmentId. Example: BOM 5 has details 1 and 2, both with item 10
            // and segment 3; for detail 1 the count is 1, and 0 would mean no duplicate.
            int count = Query<ProductionOrderBomDetail>().Where(p => p.Id != detail.Id && p.ProductionOrderBomId == detail.ProductionOrderBomId && p.ItemId == detail.ItemId && p.ProcessSegmentId == detail.ProcessSegmentId).Count();
            return count;
        }
    }
}
