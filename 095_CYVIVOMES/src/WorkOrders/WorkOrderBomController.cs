/*
 * Query methods for work-order BOM lines, their alternatives, per-line property values, process
 * BOM alternatives and item lookups. Each method builds a query on one entity, adds filters from
 * its arguments and materialises the result, often with view properties eager-loaded. Lookups by a
 * list of BOM ids go through SplitContains, whose lambda runs the query for each id list it is
 * given.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Resources;
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Core.Lib.Extent;

namespace CYVIVO.MES.WorkOrders
{
    public class WorkOrderBomController : DomainController
    {
        /// <summary>
        /// 获取指定工单的BOM
        /// </summary>
        /// <param name="woId"></param>
        /// <param name="exceptionalItemIds"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderBom> GetWorkOrderBoms(double woId, List<double> exceptionalItemIds)
        {
            // Narrows to one work order, then drops lines whose item is in exceptionalItemIds and
            // keeps only recoil items; view properties are eager-loaded.
            var query = Query<WorkOrderBom>().Where(x => x.WorkOrderId == woId);
            query.Where(x => !exceptionalItemIds.Contains(x.ItemId));
            query.Where(x => x.IsRecoilItem);
            var res = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return res;
        }
        /// <summary>
        /// 工单（按工单号）BOM 行的物料，工单不存在时为空
        /// </summary>
        public virtual EntityList<Item> GetWorkOrderBomItem(string workOrderNo)
        {
            var workOrder = Query<WorkOrder>().Where(p => p.No == workOrderNo).FirstOrDefault();
            if (workOrder == null) return new EntityList<Item>();
            // BOM rows are loaded first and their item ids deduplicated in memory, e.g. rows with
            // items 5, 5 and 7 give [5, 7]; an empty list returns early instead of running an item
            // query with nothing to match.
            var itemIds = Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrder.Id).ToList().Select(p => p.ItemId).Distinct().ToList();
            if (itemIds.Count == 0) return new EntityList<Item>();
            return Query<Item>().Where(p => itemIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 获取工单关联了稿件的BOM（带出稿件明细）
        /// </summary>
        public virtual EntityList<WorkOrderBom> GetManuscriptBomsByWorkOrder(double workOrderId)
        {
            // Only lines linked to a manuscript file detail are returned, with that detail
            // reference loaded alongside.
            return Query<WorkOrderBom>().Where(x => x.WorkOrderId == workOrderId && x.ManuscriptfileDetailId != null)
                .ToList(null, new EagerLoadOptions().LoadWith(WorkOrderBom.ManuscriptfileDetailProperty));
        }
        /// <summary>
        /// 获取工单BOM的替代料
        /// </summary>
        /// <param name="workOrderBomIds"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderBomAlternative> GetWorkOrderBomAlternatives(List<double> workOrderBomIds)
        {
            // The lambda receives a subset of the ids as tempIds and returns the matching
            // alternatives with view properties; SplitContains hands back the result as one
            // EntityList.
            var grouper = workOrderBomIds.SplitContains((tempIds) =>
            {
                var queryer = Query<WorkOrderBomAlternative>().Where(x => tempIds.Contains(x.WorkOrderBomId));
                return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
            return grouper;
        }
        /// <summary>
        /// 分页获取工单工序BOM的替代料
        /// </summary>
        public virtual EntityList<WorkOrderProcessBomAlternative> GetProcessBomAlternativesByProcessBomId(double processBomId, PagingInfo pagingInfo)
        {
            // Unlike the list-based lookups, this one pages its results with pagingInfo.
            return Query<WorkOrderProcessBomAlternative>().Where(x => x.ProcessBomId == processBomId)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取工单BOM的用量属性
        /// </summary>
        /// <param name="workOrderBomIds"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderBomPropertyValue> GetWorkOrderBomPropertyValues(List<double> workOrderBomIds)
        {
            // Same pattern as the alternatives lookup, matched on BomId and without view
            // properties.
            return workOrderBomIds.SplitContains((tempIds) =>
            {
                var queryer = Query<WorkOrderBomPropertyValue>().Where(x => tempIds.Contains(x.BomId));
                return queryer.ToList();
            });
        }
        /// <summary>
        /// 按编码或名称查询物料信息
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<Item> GetItemListByCodeAndName(PagingInfo pagingInfo, string keyword = null)
        {
            var queryer = Query<Item>();

            // With a null or empty keyword no filter is added, so every item is returned page by
            // page; otherwise the fuzzy form of the keyword is matched against code or name.
            if (keyword.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(keyword.ToFuzzyQuery()) || p.Name.Contains(keyword.ToFuzzyQuery()));
            }
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual List<ProductBomDetailModel> GetWorkOrderBomDetailInfos(List<double> woIds)
        {
            // Joins undeleted BOM lines to their items, keeps lines of the given work orders whose
            // item MrpPerson contains the literal pattern, and returns one model per line carrying
            // only specification model and loss rate.
            return Query<WorkOrderBom>()
                .Where(p=> p.IsDelete == false)
                .Join<Item>((d, i) => d.ItemId == i.Id)
                .Where<Item>((d, i) => woIds.Contains(d.WorkOrderId) && i.MrpPerson.Contains("B%"))
                .Select<Item>((d, i) => new
                {
                    i.SpecificationModel,
                    d.LossRate,
                }).ToList<ProductBomDetailModel>().ToList();
        }

        public virtual EntityList<WorkOrderBom> GetWorkOrderBomsByItem(double woId,List<double> itemIds)
        {
            // Unlike GetWorkOrderBoms, this keeps only lines for the listed items and applies no
            // recoil filter.
            var query = Query<WorkOrderBom>().Where(x => x.WorkOrderId == woId);
            query.Where(x =>itemIds.Contains(x.ItemId));
            var res = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return res;
        }
    }
}
