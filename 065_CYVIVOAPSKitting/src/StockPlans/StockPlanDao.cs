/*
 * Reads stock plans for the APS kitting module, either as whole plans with their dated detail
 * lines or as filtered, paged lists, and checks whether a plan would duplicate another plan for
 * the same item. GetStockPlanInfos eager-loads every plan with its details and copies them into
 * plain info objects. QueryDatas joins the warehouse and item tables only when a filter needs
 * them. DoExistStockPlan compares extended item properties through an ItemPropertyValuePool that
 * must be loaded before its property groups are built.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using System;

using CYVIVO.Core;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Resources;
using CYVIVO.APS.Kitting.StockPlans.Models;
using CYVIVO.APS.Kitting.PurchaseAdvices;
using CYVIVO.APS.Kitting.SupplyOnways.Models;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;


namespace CYVIVO.APS.Kitting.StockPlans
{
    public class StockPlanDao:BaseDao<StockPlan>
    {
        public virtual List<StockPlanInfo> GetStockPlanInfos()
        {
            var result = new List<StockPlanInfo>();
            var eagerLoadOp = new EagerLoadOptions();
            eagerLoadOp.LoadWith(StockPlan.StockPlanDetailListProperty);
            // Loads every plan with no paging, so the result grows with the table; eager loading
            // brings each plan's detail list in the same fetch.
            var list = Query().ToList(null, eagerLoadOp);
            foreach (var entity in list)
            {
                var stockPlanInfo = new StockPlanInfo();
                stockPlanInfo.ItemId = entity.ItemId;
                stockPlanInfo.ItemExtProp = entity.ItemExtProp;
                stockPlanInfo.ItemExtPropName = entity.ItemExtPropName;
                // Null minimum or safety stock becomes 0 in the info object rather than staying
                // empty.
                stockPlanInfo.MinStock = entity.MinStock.GetValueOrDefault();
                stockPlanInfo.SafetyStock = entity.SafeStock.GetValueOrDefault();
                stockPlanInfo.DetailList = new List<StockPlanDetailInfo>();
                foreach (var stockPlanDetail in entity.StockPlanDetailList)
                {
                    var detailInfo = new StockPlanDetailInfo();
                    detailInfo.StartDate = stockPlanDetail.BeginDate;
                    detailInfo.PlanAmount = stockPlanDetail.Qty;
                    stockPlanInfo.DetailList.Add(detailInfo);
                }
                result.Add(stockPlanInfo);
            }
            return result;
        }

        public virtual EntityList QueryDatas(StockPlanCriteria criteria)
        {
            var q = Query();
            // Each join is added only when one of its filters is set, so an empty criteria object
            // queries stock plans alone.
            if (!criteria.WarehouseCode.IsNullOrEmpty() || !criteria.WarehouseName.IsNullOrEmpty())
            {
                q.LeftJoin<Warehouse>((x, y) => x.WarehouseId == y.Id);
                if (!criteria.WarehouseCode.IsNullOrEmpty())
                {
                    q.Where<Warehouse>((x, y) => y.Code.Contains(criteria.WarehouseCode));
                }
                if (!criteria.WarehouseName.IsNullOrEmpty())
                {
                    q.Where<Warehouse>((x, y) => y.Name.Contains(criteria.WarehouseName));
                }
            }
            if (!criteria.ItemCode.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty())
            {
                q.LeftJoin<Item>("i", (x, i) => x.ItemId == i.Id);
                if (!criteria.ItemCode.IsNullOrEmpty())
                {
                    q.Where<Item>((x, i) => i.Code.Contains(criteria.ItemCode));
                }
                if (!criteria.ItemName.IsNullOrEmpty())
                {
                    q.Where<Item>((x, i) => i.Name.Contains(criteria.ItemName));
                }
            }
            // Applies the criteria's paging, and LoadWithViewProperty also loads the view
            // properties used for display.
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 判断是否存在多个物料料号重复的备货计划
        /// </summary>
        /// <param name="id"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        public virtual bool DoExistStockPlan(double id, double itemId,string itemExtProp)
        {
            // Excludes the row whose Id equals id, so passing an existing plan's own id keeps it
            // from matching itself.
            EntityList<StockPlan> entities = Query().Where(p => p.ItemId == itemId && p.Id != id).ToList();
            if (entities.Count < 1) return false;
            List<double> tempItemIds = new List<double>();
            tempItemIds.Add(itemId);
            // Every fetched plan has the same ItemId as the one passed in, so Distinct leaves one
            // id. For example, itemId 5 with two other plans gives [5, 5, 5], which becomes [5].
            tempItemIds.AddRange(entities.Select(p => p.ItemId).ToList());
            tempItemIds = tempItemIds.Distinct().ToList();
            ItemPropertyValuePool valuePool = new ItemPropertyValuePool();
            valuePool.Load(tempItemIds);
            List<ItemPropertyInfo> tempExtProps = valuePool.SetPropertyGroup(itemExtProp.ItemExtPropToList(itemId));
            foreach (StockPlan entity in entities)
            {
                // Returns on the first other plan whose property group intersects the given one,
                // as reported by IntersectPropertyGroup; if none intersect, the result is false.
                if (valuePool.SetPropertyGroup(entity.ItemExtProp.ItemExtPropToList(entity.ItemId)).IntersectPropertyGroup(tempExtProps))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
