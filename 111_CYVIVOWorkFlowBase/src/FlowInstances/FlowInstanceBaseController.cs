using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.WorkFlow.Base.FlowDefinitions;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    /// <summary>
    /// 工作流实例控制器
    /// </summary>
    public class FlowInstanceBaseController:DomainController
    {
        #region 查询方法

        /// <summary>
        /// 查询工作流实例
        /// </summary>
        /// <param name="criteria">工作流实例查询实体</param>
        /// <returns>工作流实例信息</returns>
        public virtual EntityList<FlowInstance> GetFlowInstances(FlowInstanceCriteria criteria)
        {
            var query = Query<FlowInstance>();
            query.WhereIf(criteria.Code.IsNotEmpty(), p=>p.Code.Contains(criteria.Code));
            if (criteria.FlowDefinitionName.IsNotEmpty())
            {
                // The join is added only when a definition name is given, so other queries stay on
                // the instance table alone.
                query.Join<FlowDefinition>((p,f)=>p.FlowDefinitionId==f.Id).Where<FlowDefinition>((p,f)=>f.Name.Contains(criteria.FlowDefinitionName));
            }
            query.WhereIf(criteria.StarterId.HasValue, p=>p.StarterId == criteria.StarterId);
            query.WhereIf(criteria.Remark.IsNotEmpty(), p=>p.Remark.Contains(criteria.Remark));
            query.WhereIf(criteria.WorkFlowStatus.HasValue, p=>p.WorkFlowStatus == criteria.WorkFlowStatus);
            // Ordering and paging come from the criteria, so the handler names that follow are
            // computed for the current page only.
            var entities = query.OrderBy(criteria.OrderInfoList)
                .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            //为当前处理人赋值
            if (entities.IsNotEmpty())
            {
                // A deferred Where; only Unsent and Flowing instances can have open tasks worth
                // listing.
                var tmpEntities = entities.Where(p => p.WorkFlowStatus == WorkFlowStatus.Unsent || p.WorkFlowStatus == WorkFlowStatus.Flowing);
                var tmpIds = tmpEntities.Select(p => p.Id).ToList();

                if (tmpIds.Count > 0)
                {
                    var allTask = tmpIds.SplitContains(ids =>Query<FlowTask>().Where(p=>p.WorkFlowHandleStatus == WorkFlowHandleStatus.Todo || p.WorkFlowHandleStatus == WorkFlowHandleStatus.Doing).Where(p => ids.Contains(p.FlowInstanceId)).ToList(null, new EagerLoadOptions().LoadWith(FlowTask.HandlerProperty)));
                    foreach (var ins in tmpEntities)
                    {
                        var instance = entities.FirstOrDefault(p => p.Id == ins.Id);
                        var userNames = allTask.Where(p => p.FlowInstanceId == instance.Id).Select(p => p.Handler.Name);
                        // Two open tasks handled by A and B give "A;B", and an instance with no
                        // open task gets an empty string.
                        instance.CurrentHandleNames = userNames.Any() ? string.Join(";", userNames) : "";
                    }
                }
            }

            return entities;

        }

        #endregion
    }
}
