/*
 * Reads stage inspection logs and current stage records through the domain query API. The criteria
 * overload lists only begin-stage logs, each of which opens a group. The two overloads that take a
 * log rebuild the group ending just before that log, from earlier logs that share its item,
 * source, inspection type and inspection item name. The last method looks up the current stage
 * record that matches six keys.
 */
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.QMS.StageRecords
{
    /// <summary>
    /// 阶段检验记录的领域服务
    /// </summary>
    public class StageRecordController : DomainController
    {
        /// <summary>
        /// 获取阶段检验日志
        /// </summary>
        /// <param name="criteria">阶段检验日志过滤器</param>
        /// <returns>阶段检验日志集合</returns>
        public virtual EntityList<StageRecordLog> GetStageRecordLogs(StageRecordLogCriteria criteria)
        {
            // Each optional criterion adds a condition only when it is set, so a blank text or a
            // null id leaves that field unfiltered.
            var recordLogs = Query<StageRecordLog>();
            if (criteria.BillNo.IsNotEmpty())
                recordLogs.Where(p => p.BillNo.Contains(criteria.BillNo));
            if (criteria.InspectionType.HasValue)
                recordLogs.Where(p => p.InspectionType == criteria.InspectionType);
            if (criteria.ItemId.HasValue)
                recordLogs.Where(p => p.ItemId == criteria.ItemId);
            if (!criteria.ItemName.IsNullOrEmpty())
            {
                // The item name is held on Item rather than on the log, so the log is joined on
                // ItemId and matched by substring on the item's name.
                recordLogs.Join<Item>((log, item) => log.ItemId == item.Id)
                          .Where((log, item) => item.Name.Contains(criteria.ItemName));
            }
            if (criteria.SupplierId.HasValue)
                recordLogs.Where(p => p.ContextSourceId == criteria.SupplierId);
            if (!criteria.SupplierName.IsNullOrEmpty())
                recordLogs.Where(p => p.SupplierName.Contains(criteria.SupplierName));
            if (!criteria.InspectionItemName.IsNullOrEmpty())
                recordLogs.Where(p => p.InspectionItemName == criteria.InspectionItemName);
            if (criteria.InspectionDate.BeginValue.HasValue)
                recordLogs.Where(p => p.InspectionDate >= criteria.InspectionDate.BeginValue);
            if (criteria.InspectionDate.EndValue.HasValue)
                recordLogs.Where(p => p.InspectionDate <= criteria.InspectionDate.EndValue);
            // Sorting is applied only when the caller supplies order entries; otherwise the query
            // keeps its default order.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                recordLogs.OrderBy(criteria.OrderInfoList);
            // This condition is added whatever the criteria hold, so the result has one row per
            // group start and never lists follow-up stages.
            recordLogs.Where(p => p.IsBeginStage);
            // Paging comes from the criteria, and view properties are loaded eagerly with the
            // page.
            return recordLogs.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取阶段检验日志明细
        /// </summary>
        /// <param name="log">检验日志</param>
        /// <returns>阶段检验日志集合</returns>
        public virtual EntityList<StageRecordLog> GetStageRecordLogs(StageRecordLog log)
        {
            EntityList<StageRecordLog> stages = new EntityList<StageRecordLog>();
            EntityList<StageRecordLog> logs = new EntityList<StageRecordLog>();
            // A larger Id is treated as a later log; only logs older than the given one with the
            // same four keys are read, newest first.
            EntityList<StageRecordLog> newLogLines = Query<StageRecordLog>().Where(p => p.Id < log.Id
                                                                                    && p.ItemId == log.ItemId
                                                                                    && p.ContextSourceId == log.ContextSourceId
                                                                                    && p.InspectionType == log.InspectionType
                                                                                    && p.InspectionItemName == log.InspectionItemName)
                                                                            .OrderByDescending(p => p.Id).ToList();
            // With no earlier matching log there is no group, and the empty list is returned.
            if (newLogLines.Count == 0)
                return stages;

            // 将正常阶段找出来，加入stages
            IEnumerable<StageRecordLog> steps = newLogLines.TakeWhile(p => p.Id < log.Id && !p.IsBeginStage);
            // The first begin stage in descending order is exactly where TakeWhile stopped (4 in
            // the example); if there is none, steps already holds every earlier log.
            StageRecordLog lastBeginStep = newLogLines.FirstOrDefault(p => p.IsBeginStage && p.Id < log.Id);

            if (steps != null && steps.Count() > 0)
                stages.AddRange(steps);
            if (lastBeginStep != null)
                stages.Add(lastBeginStep);

            //启用排序
            logs.AddRange(stages.OrderBy(p => p.Id));
            // The list is built in memory without paging, so its total count is simply its own
            // size.
            logs.SetTotalCount(logs.Count);
            return logs;

        }

        /// <summary>
        /// 获取阶段检验日志明细(分组显示,外面传参数)
        /// </summary>
        /// <param name="log">检验日志</param>
        /// <param name="sortInfo">排序对象</param>
        /// <param name="pagingInfo">分页对象</param>
        /// <returns>阶段检验日志集合</returns>
        public virtual EntityList<StageRecordLog> GetStageRecordLogs(StageRecordLog log, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            EntityList<StageRecordLog> newLogLines = Query<StageRecordLog>().Where(p => p.Id < log.Id
                                                        && p.ItemId == log.ItemId
                                                        && p.ContextSourceId == log.ContextSourceId
                                                        && p.InspectionType == log.InspectionType
                                                        && p.InspectionItemName == log.InspectionItemName)
                                                .OrderByDescending(p => p.Id).ToList();
            // The query result is empty here, so it serves as the empty answer.
            if (newLogLines.Count == 0)
                return newLogLines;

            // 将正常阶段找出来，加入ids
            IEnumerable<StageRecordLog> steps = newLogLines.TakeWhile(p => p.Id < log.Id && !p.IsBeginStage);
            StageRecordLog lastBeginStep = newLogLines.FirstOrDefault(p => p.IsBeginStage && p.Id < log.Id);

            // The ids are never empty past this point, because the newest earlier log is either in
            // steps or is lastBeginStep.
            List<double> ids = new List<double>();
            foreach (var step in steps)
            {
                ids.Add(step.Id);
            }

            // The group is then read again by these ids, so the caller's sort, paging and
            // view-property loading apply to it.
            if (lastBeginStep != null)
                ids.Add(lastBeginStep.Id);

            // 根据Id查询所有明细记录
            return Query<StageRecordLog>().Where(Core.Common.ExpressionEx.CreateContainsExpression<StageRecordLog>(ids, "x", "Id")).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据供应商、物料、检验类型、检验项目、抽样步骤、判定规则获取在检阶段检验记录
        /// </summary>
        /// <param name="sourceId">接受单位/供应商</param>
        /// <param name="itemId">物料Id</param>
        /// <param name="inspecType">检验类型</param>
        /// <param name="inspectItemId">检验项目</param>
        /// <param name="samplingProcedureId">抽样步骤</param>
        /// <param name="transferRuleId">判断规则</param>
        /// <returns></returns>

        public virtual CurrentStageRecord GetItemStageRecord(double sourceId, double itemId, InspectionType inspecType, double inspectItemId, double samplingProcedureId, double transferRuleId)
        {
            var curStageRecordQuery = Query<CurrentStageRecord>();

            // All six keys must match exactly; FirstOrDefault returns null when no current record
            // exists for this combination.
            var curStageRecord = curStageRecordQuery.Where(a => a.ContextSourceId == sourceId  //供应商
                                                                && a.ItemId == itemId  //物料
                                                                && a.InspectionItemId == inspectItemId  //检验项目
                                                                && a.InspectionType == inspecType  //检验类型
                                                                && a.SamplingStepId == samplingProcedureId  //抽样步骤
                                                                && a.TransferRuleId == transferRuleId);  //判定规则
            return curStageRecord.FirstOrDefault();
        }
    }
}
