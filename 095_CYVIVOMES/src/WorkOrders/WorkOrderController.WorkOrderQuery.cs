/*
 * Implements IWorkOrderQuery with read-only lookups for other modules: an order's line and
 * workshops, orders with their BOM lines and property values for LES material preparation, which
 * orders are in production, whether a stock-order label is still open, and an order's factory.
 * GetWoInfoForLes loads orders, then their BOM lines, then the lines' property values, and groups
 * them in memory.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.EventMessages.MES.WorkOrders;
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using CYVIVO.LES.StockOrders;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单查询（供 LES 备料、WMS 挪料与退料调用）
    /// </summary>
    public partial class WorkOrderController : IWorkOrderQuery
    {
        /// <summary>
        /// 工单的产线、产线所属车间；工单不存在时为空
        /// </summary>
        public virtual WorkOrderResourceInfo GetWorkOrderResource(double workOrderId)
        {
            // Resource is eager-loaded so that Resource?.WorkShopId below needs no extra fetch.
            var wo = Query<WorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault(new EagerLoadOptions().LoadWith(WorkOrder.ResourceProperty));
            if (wo == null) return null;
            // ResourceResourceId holds the line's own workshop and is null if the order has no
            // line, while WorkShopId is the workshop stored on the order.
            return new WorkOrderResourceInfo { WorkOrderId = wo.Id, ResourceId = wo.ResourceId, ResourceResourceId = wo.Resource?.WorkShopId, WorkShopId = wo.WorkShopId };
        }

        /// <summary>
        /// LES 备料用的工单及其未删除的BOM；车间、产线、工单、工厂为空时不按该项过滤，onlyProducing 时只取生产中的工单
        /// </summary>
        public virtual List<WoInfoForLes> GetWoInfoForLes(double? workShopId, double? resourceId, List<double> workOrderIds, double? factoryId = null, bool onlyProducing = true)
        {
            // Each null filter is skipped; onlyProducing defaults to true, which limits results to
            // orders in Produce state.
            var query = Query<WorkOrder>()
                .WhereIf(workShopId.HasValue, p => p.WorkShopId == workShopId)
                .WhereIf(resourceId.HasValue, p => p.ResourceId == resourceId)
                .WhereIf(factoryId.HasValue, p => p.FactoryId == factoryId)
                .WhereIf(onlyProducing, p => p.State == WorkOrderState.Produce);
            // A null or empty id list means no id filter, not an empty result.
            if (workOrderIds != null && workOrderIds.Count > 0) query = query.Where(p => workOrderIds.Contains(p.Id));
            var wos = query.ToList();
            var woIds = wos.Select(p => p.Id).ToList();
            // Only undeleted BOM lines of the loaded orders are read; their property values are
            // then fetched by BOM id.
            var boms = woIds.SplitContains(ids => Query<WorkOrderBom>().Where(p => ids.Contains(p.WorkOrderId) && p.IsDelete == false)
                .ToList(new EagerLoadOptions().LoadWithViewProperty()));
            var bomIds = boms.Select(p => p.Id).ToList();
            var values = bomIds.SplitContains(ids => Query<WorkOrderBomPropertyValue>().Where(p => ids.Contains(p.BomId))
                .ToList(new EagerLoadOptions().LoadWithViewProperty()));
            // Lines and values are matched to their order by scanning the loaded lists; RequestQty
            // and Qty both take the line's RequireQty.
            return wos.Select(wo => new WoInfoForLes
            {
                Id = wo.Id,
                FactoryId = wo.FactoryId,
                WorkShopId = wo.WorkShopId,
                ResourceId = wo.ResourceId,
                PlanBeginDate = wo.PlanBeginDate,
                WoBomInfos = boms.Where(b => b.WorkOrderId == wo.Id).Select(b => new WoBomInfoForLes
                {
                    Id = b.Id,
                    ItemId = b.ItemId,
                    ItemCode = b.ItemCode,
                    ItemName = b.ItemName,
                    ErpKey = b.ErpKey,
                    RequestQty = b.RequireQty,
                    Qty = b.RequireQty,
                    DeductedQty = b.DeductedQty,
                    FirstIssuanceQty = b.FirstIssuanceQty,
                    WoBomPropertyValueInfos = values.Where(v => v.BomId == b.Id)
                        .Select(v => new WoBomPropertyValueInfo { WoBomId = b.Id, DefinitionId = v.DefinitionId, DefinitionName = v.DefinitionName, Value = v.Value }).ToList()
                }).ToList()
            }).ToList();
        }

        /// <summary>
        /// 给定工单中生产中的：键、值均为工单Id
        /// </summary>
        public virtual Dictionary<double, double> GetProducingWoIdDic(List<double> workOrderIds)
        {
            // Ids are deduplicated before querying. The dictionary maps each producing id to
            // itself, so callers can use it as a set in which ids not in Produce are absent.
            return workOrderIds.Distinct().ToList()
                .SplitContains(ids => Query<WorkOrder>().Where(p => ids.Contains(p.Id) && p.State == WorkOrderState.Produce).ToList())
                .ToDictionary(p => p.Id, p => p.Id);
        }

        /// <summary>
        /// 标签是否已由备料单发出而未接收
        /// </summary>
        public virtual bool ValidateStockOrderSnIsShipped(string sn)
        {
            // True when at least one StockOrderSn with this Sn is still in Open receive state.
            return Query<StockOrderSn>().Where(p => p.Sn == sn && p.State == ReceiveState.Open).Count() > 0;
        }

        /// <summary>
        /// 工单的工厂；工单不存在时为空
        /// </summary>
        public virtual double? GetWorkOrderFactoryId(double workOrderId)
        {
            // Null when no work order has this id.
            return Query<WorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault()?.FactoryId;
        }
    }
}
