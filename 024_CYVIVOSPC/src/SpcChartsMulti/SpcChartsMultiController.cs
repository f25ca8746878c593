/*
 * Queries, saves and changes the run state of SPC chart records. The two search methods build a
 * query from optional criteria filters, page it and eager-load view properties. One of them maps
 * each record to a view model with selected display values. StopSpcChart writes the stopped state
 * straight to the database. Running or stopping several charts only publishes an event on the
 * message queue bus, carrying the record ids and the current InvOrg.
 */
using CYVIVO.ControlChart;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.SpcChartsMulti.ViewModels;
using CYVIVO.SPC.Common.EventModels;

namespace CYVIVO.SPC.SpcChartsMulti {

    public class SpcChartsMultiController : DomainController
    {
        public virtual EntityList<SpcChartRecord> GetSpcChartRecords(SpcChartRecordCriteria c)
        {
            // A null criteria object is rejected with a localized validation exception before any
            // query is built.
            if (c == null) throw new ValidationException("查询实体不能为空".L10N());

            var q = Query<SpcChartRecord>();
            // Each WhereIf adds its filter only when the criteria field is set, so an unset field
            // leaves that column unfiltered. Code and Project match by substring.
            q.WhereIf(c.GetDataMode.HasValue, p => p.GetDataMode == c.GetDataMode);
            q.WhereIf(c.InspectionStationId.HasValue, p => p.InspectionStationId == c.InspectionStationId);
            q.WhereIf(c.ControlChartDefinitionId.HasValue, p => p.ControlChartDefinitionId == c.ControlChartDefinitionId);
            q.WhereIf(c.ManuallyInputDataId.HasValue, p => p.ManuallyInputDataId == c.ManuallyInputDataId);
            q.WhereIf(c.Code.IsNotEmpty(), p => p.Code.Contains(c.Code));
            q.WhereIf(c.Project.IsNotEmpty(), p => p.Project.Contains(c.Project));
            q.WhereIf(c.Topic.IsNotEmpty(), p => p.Topic.Contains("%" + c.Topic + "%"));
            q.WhereIf(c.RunningState.HasValue, p => p.RunningState == c.RunningState);

            //添加控制图定义表条件
            q.LeftJoin<ControlChartDefinition>((re, cd) => re.ControlChartDefinitionId == cd.Id)
                .Where<ControlChartDefinition>((re, cd) => re.GetDataMode == GetDataMode.Manual || cd.RealTimeAnalyzer == (YesNo)1);

            // Before ordering, the left join keeps only records in manual mode or records whose
            // joined definition has RealTimeAnalyzer equal to (YesNo)1. Results are then sorted by
            // RunningState.
            q.OrderBy(p => p.RunningState);

            // Only the page described by PagingInfo is loaded, with view properties eager-loaded.
            var list = q.ToList(c.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // The total comes from a separate Count over the whole filtered query. A caller paging
            // 20 of 57 matches therefore sees 57, not 20.
            list.SetTotalCount(q.Count());
            return list;
        }

        /// <summary>
        /// 获取运行中的Spc图列表
        /// </summary>
        public virtual EntityList<SpcChartRecord> GetRunningSpcChartRecords()
        {
            var q = Query<SpcChartRecord>();
            // Returns every running record with no paging or other filter.
            q.Where(p => p.RunningState == RunningState.Running);

            return q.ToList();
        }

        /// <summary>
        /// 通过id列表获取Spc图对象
        /// </summary>
        public virtual EntityList<SpcChartRecord> GetSpcChartRecordsByIds(List<double> ids)
        {
            var q = Query<SpcChartRecord>();
            // An empty id list adds no filter, so all records are returned. A null list throws on
            // Count.
            if (ids.Count > 0) q.Where(ExpressionEx.CreateContainsExpression<SpcChartRecord>(ids, "x", "Id"));

            return q.ToList();
        }

        /// <summary>
        /// 保存MultiChart的设置（实时数据）
        /// </summary>
        public virtual void AddSpcChart(SpcChartRecord record)
        {
            // Persists the record through the repository layer.
            RepositoryFactory.Save(record);
        }

        /// <summary>
        /// 停止运行Spc图（仅修改服务器中的状态）
        /// </summary>
        /// <param name="recId"></param>
        public virtual void StopSpcChart(double recId)
        {
            // With no InvOrg in the runtime context, the update runs inside an InvOrgs.WithAll()
            // scope that is disposed afterwards. Otherwise it runs under the current InvOrg.
            if (AppRuntime.InvOrg == null)
            {
                using (CYVIVO.Common.InvOrg.InvOrgs.WithAll())
                {
                    // Sets only RunningState by id without loading the entity. An unknown id
                    // updates no rows.
                    DB.Update<SpcChartRecord>().Set(p => p.RunningState, RunningState.Stop).Where(p => p.Id == recId).Execute();
                }
            }
            else
            {
                DB.Update<SpcChartRecord>().Set(p => p.RunningState, RunningState.Stop).Where(p => p.Id == recId).Execute();
            }
        }
        /// <summary>
        /// SpcChartRecordViewModel
        /// </summary>
        public virtual EntityList<SpcChartRecordViewModel> GetSpcChartList(SpcChartRecordViewModelCriteria c)
        {
            if (c == null) throw new ValidationException("查询实体不能为空".L10N());

            var q = Query<SpcChartRecord>();
            q.WhereIf(c.GetDataMode.HasValue, p => p.GetDataMode == c.GetDataMode);
            q.WhereIf(c.InspectionStationId.HasValue, p => p.InspectionStationId == c.InspectionStationId);
            q.WhereIf(c.ControlChartDefinitionId.HasValue, p => p.ControlChartDefinitionId == c.ControlChartDefinitionId);
            q.WhereIf(c.ManuallyInputDataId.HasValue, p => p.ManuallyInputDataId == c.ManuallyInputDataId);
            q.WhereIf(c.Code.IsNotEmpty(), p => p.Code.Contains(c.Code));
            q.WhereIf(c.Project.IsNotEmpty(), p => p.Project.Contains(c.Project));
            q.WhereIf(c.Topic.IsNotEmpty(), p => p.Topic.Contains("%" + c.Topic + "%"));
            q.WhereIf(c.RunningState.HasValue, p => p.RunningState == c.RunningState);
            // Each bound of a time range is applied on its own and is inclusive. A range with only
            // BeginValue gives an open-ended "from" filter.
            if (c.LastRunStartTime != null)
            {
                q.WhereIf(c.LastRunStartTime.BeginValue.HasValue, p => p.LastRunStartTime >= c.LastRunStartTime.BeginValue);
                q.WhereIf(c.LastRunStartTime.EndValue.HasValue, p => p.LastRunStartTime <= c.LastRunStartTime.EndValue);
            }
            if (c.LastRunEndTime != null)
            {
                q.WhereIf(c.LastRunEndTime.BeginValue.HasValue, p => p.LastRunEndTime >= c.LastRunEndTime.BeginValue);
                q.WhereIf(c.LastRunEndTime.EndValue.HasValue, p => p.LastRunEndTime <= c.LastRunEndTime.EndValue);
            }

            // Loads the same kind of paged, eager-loaded page as GetSpcChartRecords, but without
            // the join filter or ordering.
            var list = q.ToList(c.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            var lst = new EntityList<SpcChartRecordViewModel>();
            foreach (var rec in list)
            {
                lst.Add(ConvertSpcChartRecordToViewModel(rec));
            }
            // The total is read back from c.PagingInfo rather than from a second count query.
            lst.SetTotalCount(c.PagingInfo.TotalCount);
            return lst;
        }
        /// <summary>
        /// SpcChartRecord 转 SpcChartRecordViewModel
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        private SpcChartRecordViewModel ConvertSpcChartRecordToViewModel(SpcChartRecord rec)
        {
            // Id becomes a string. Type comes from the definition's rule type when GetDataMode is
            // Automatic, and from the manual input data's rule type otherwise.
            var model = new SpcChartRecordViewModel()
            {
                Id = rec.Id.ToString(),
                GetDataMode = rec.GetDataMode,
                RunningState = rec.RunningState,
                InspectionStationId = rec.InspectionStationId,
                Code = rec.Code,
                ItemName = rec.ManuallyInputDataItemName,
                Project = rec.Project,
                Type = rec.GetDataMode == GetDataMode.Automatic ? rec.ControlChartDefinitionRuleType : rec.ManuallyInputDataControlChartRuleType,
                Topic = rec.Topic,
                LastRunStartTime = rec.LastRunStartTime,
                LastRunEndTime = rec.LastRunEndTime,
                ControlChartDefinitionId = rec.ControlChartDefinitionId,
                ManuallyInputDataId = rec.ManuallyInputDataId,
                DataPeriod = rec.DataPeriod,
            };
            // For each of these three key names, the matching "_Display" entry is copied, for
            // example InspectionStationId becomes "InspectionStationId_Display". Copying happens
            // only when the record has extension values.
            var showRecs = new[] { nameof(rec.InspectionStationId), nameof(rec.ControlChartDefinitionId), nameof(rec.ManuallyInputDataId) };
            if (rec.ExtValues?.Count > 0)
            {
                foreach (var propName in showRecs)
                {
                    string displayName = propName + "_Display";
                    model.ExtValues.Add(displayName, rec.ExtValues[displayName]);
                }
            }

            return model;
        }
        /// <summary>
        /// 开始运行
        /// </summary>
        /// <param name="spcChartRecIds"></param>
        public virtual void RunSpcMultiCharts(List<double> spcChartRecIds)
        {
            // A null or empty id list returns without publishing anything.
            if (spcChartRecIds.IsNullOrEmpty()) return;
            // The event carries the record ids and the caller's InvOrg. Nothing here changes
            // RunningState in the database.
            AppRuntime.MQueueEventBus.PublishAsync(new RunMultiChartEvent()
            {
                SpcChartRecIds = spcChartRecIds,
                InvOrg = AppRuntime.InvOrg
            });
        }

        /// <summary>
        /// 终止运行
        /// </summary>
        /// <param name="spcChartRecIds"></param>
        public virtual void StopSpcMultiCharts(List<double> spcChartRecIds)
        {
            if (spcChartRecIds.IsNullOrEmpty()) return;
            // Mirrors RunSpcMultiCharts with a stop event. Unlike StopSpcChart, this method itself
            // writes no state to the database.
            AppRuntime.MQueueEventBus.PublishAsync(new StopMultiChartEvent()
            {
                SpcChartRecIds = spcChartRecIds,
                InvOrg = AppRuntime.InvOrg
            });
        }
    }
}
