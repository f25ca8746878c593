/*
 * Provides data access for workflow definitions: a filtered and paged list, lookups by Id, by
 * DefinitionId or by a set of Ids, the two duplicate checks that the validation rules call, and a
 * bulk version update. Most queries treat IsCancel as a soft delete and exclude cancelled rows.
 * The criteria and the rules resolve the controller through AppRuntime.Service.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Common.InvOrg;
using System.Linq;
using CYVIVO.Core;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions
{
    /// <summary>
    /// 工作流控制器
    /// </summary>
    public class FlowDefinitionController : DomainController
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FlowDefinitionController() { }

        /// <summary>
        /// 根据查询条件查询流程定义
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryFlowDefinitions(FlowDefinitionCriteria criteria)
        {
            var query = Query<FlowDefinition>();

            // Cancelled definitions are left out of the list; the name and category filters are
            // added only when the criteria value is not empty.
            query.Where(p => !p.IsCancel);

            if (criteria.Name.IsNotEmpty())
            {
                // Name is a substring match, so the criteria "ab" finds "xaby", while the category
                // must match exactly.
                query.Where(p => p.Name.Contains(criteria.Name));
            }

            if (criteria.CategoryName.IsNotEmpty())
            {
                query.Where(p => p.CategoryName == criteria.CategoryName);
            }

            query.OrderBy(criteria.OrderInfoList);

            // Ordering and paging come from the criteria, and view properties are eager loaded
            // with the page.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 根据Id获取流程定义实体
        /// </summary>
        /// <param name="id">流程Id</param>
        /// <returns></returns>
        public virtual FlowDefinition GetWorkflowDefinitionById(double id)
        {
            // Looks up by primary key and does not filter on IsCancel.
            return RF.GetById<FlowDefinition>(id);
        }

        /// <summary>
        /// 根据DefinitionId获取流程定义实体
        /// </summary>
        /// <param name="definitionId"></param>
        /// <returns></returns>
        public virtual FlowDefinition GetWorkflowDefinitionByDefinitonId(string definitionId)
        {
            // Returns null when nothing matches and the first row when several share a
            // DefinitionId; cancelled rows are included.
            return DB.Query<FlowDefinition>().Where(p => p.DefinitionId == definitionId).FirstOrDefault();
        }

        /// <summary>
        /// 根据流程定义Id集合查询流程定义实体集合
        /// </summary>
        /// <param name="defIds"></param>
        /// <returns></returns>
        public virtual EntityList<FlowDefinition> GetWorkFlowDefinitions(List<double> defIds)
        {
            // Ids that are missing or cancelled are simply absent from the result, so it can be
            // shorter than defIds.
            return DB.Query<FlowDefinition>().Where(p => defIds.Contains(p.Id)).Where(p => !p.IsCancel).ToList();
        }

        /// <summary>
        /// 根据流程分类和流程状态查询流程列表
        /// </summary>
        /// <param name="category"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public virtual EntityList<FlowDefinition> GetWorkflowDefinitionsByCategory(string category, State? state)
        {
            var query = Query<FlowDefinition>().Where(p => !p.IsCancel);

            // WhereIf adds each condition only when its test is true, so an empty category or a
            // null state leaves that filter out.
            query.WhereIf(category.IsNotEmpty(), p => p.CategoryName == category);
            query.WhereIf(state.HasValue, p => (int)p.State == (int)state.Value);

            // The most recently updated definitions come first, and no paging is requested.
            query.OrderByDescending(p => p.UpdateDate);

            return query.ToList(pagingInfo: null,
                new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 流程定义是否已存在
        /// </summary>
        /// <param name="sourceId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual bool Exist(double sourceId, string name)
        {
            // True when another non-cancelled definition has exactly the same name. The Id check
            // stops an entity from matching itself, so re-saving definition 5 named A passes
            // unless definition 7 is also named A.
            return Query<FlowDefinition>().Where(p => p.Name == name
            && !p.IsCancel
            && p.Id != sourceId).FirstOrDefault() != null;
        }

        /// <summary>
        /// 根据WfId获取工作流定义实体
        /// </summary>
        /// <param name="wfId"></param>
        /// <returns></returns>
        public virtual FlowDefinition GetWorkflowDefinitionByWorkflowId(string wfId)
        {
            return Query<FlowDefinition>().Where(p => p.DefinitionId == wfId).FirstOrDefault();
        }

        /// <summary>
        /// 重复性校验
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public virtual bool Duplicate(FlowDefinition source)
        {
            bool isExist = false;
            // Loads every non-cancelled definition in the same category, then compares their
            // configs in memory.
            var entities = Query<FlowDefinition>()
                .Where(c => c.CategoryName == source.CategoryName)
                .Where(p => !p.IsCancel)
                .ToList();
            if (entities.IsNotEmpty())
            {
                foreach (var match in entities)
                {
                    // Exact string comparison, so two null configs also count as equal;
                    // definitions 3 and 4 in the same category, both with config {}, are
                    // duplicates.
                    if (match.CategoryConfig == source.CategoryConfig && match.Id != source.Id)
                    {
                        isExist = true;
                        break;
                    }
                }
            }

            return isExist;
        }

        /// <summary>
        /// 根据流程定义ID修改流程定义的版本
        /// </summary>
        /// <param name="defId"></param>
        /// <param name="version"></param>
        public virtual void UpdateWorkFlowDefVersion(string defId, int version)
        {
            // Sets Version in one statement on every row with this DefinitionId, cancelled or not,
            // inside an InvOrgs.WithAll scope that ends with the using block.
            using (InvOrgs.WithAll())
            {
                //DB.Update修改，设置了invorg无效
                DB.Update<FlowDefinition>()
                .Where(p => p.DefinitionId == defId)
                .Set(p => p.Version, version).Execute();
            }
        }

    }
}
