/*
 * Picks the routing versions for a work order from RoutingSetting rows. It first filters by type,
 * product, date window and segment in the query. It then narrows the rows in memory by production
 * line and by exact segment. Finally it loads every RoutingVersion of the routings that remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Tech.Routings;

namespace CYVIVO.MES.RoutingSettings
{
    /// <summary>
    /// 工艺路线设置控制器
    /// </summary>
    public class RoutingSettingController : DomainController
    {
        /// <summary>
        /// 按工单类型、计划开始日期、产品及产线(产线工艺路线设置)或工序段，取生效设置的工艺路线的全部版本。
        /// 给了产线时先取该产线的设置，没有再取产品设置(产线为空)；调用方再取其中的默认版本
        /// </summary>
        public virtual EntityList<RoutingVersion> AutoRoutingVersions(WorkOrderType type, DateTime planBeginDate, double productId, double? productionLineId, double? processSegmentId)
        {
            // Only the EndDate test uses the truncated date. The BeginDate test keeps
            // planBeginDate with its time.
            var date = planBeginDate.Date;
            // When no segment is requested, segment-scoped rows are not filtered out here.
            var settings = Query<RoutingSetting>()
                .Where(p => p.WorkOrderType == type && p.ProductId == productId)
                .Where(p => p.BeginDate == null || p.BeginDate <= planBeginDate)
                .Where(p => p.EndDate == null || p.EndDate >= date)
                .WhereIf(processSegmentId.HasValue, p => p.ProcessSegmentId == null || p.ProcessSegmentId == processSegmentId)
                .ToList();

            var matched = new List<RoutingSetting>();
            // For example, a request for line L keeps only the rows for L. If L has none, it uses
            // the rows with no line. With no line requested, this list stays empty, so those
            // no-line rows are always the ones used.
            if (productionLineId.HasValue)
                matched = settings.Where(p => p.ProductionLineId == productionLineId).ToList();
            if (matched.Count == 0)
                matched = settings.Where(p => p.ProductionLineId == null).ToList();
            // 指定工序段的设置优先于未指定工序段的设置
            if (processSegmentId.HasValue && matched.Any(p => p.ProcessSegmentId == processSegmentId))
                matched = matched.Where(p => p.ProcessSegmentId == processSegmentId).ToList();

            // Routing ids are de-duplicated so that shared routings are queried once.
            var routingIds = matched.Select(p => p.RoutingId).Distinct().ToList();
            // This returns early with an empty list, so no query runs with an empty id list.
            if (routingIds.Count == 0) return new EntityList<RoutingVersion>();
            // Versions are ordered by descending Id, so those with higher ids come first.
            return Query<RoutingVersion>().Where(p => routingIds.Contains(p.RoutingId))
                .OrderByDescending(p => p.Id).ToList();
        }
    }
}
