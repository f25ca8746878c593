/*
 * Keeps two stores in step: the domain FlowDefinition entity and Elsa's versioned
 * WorkflowDefinition records, linked by DefinitionId. It lists a definition's versions newest
 * first and creates or reuses Elsa drafts through the publisher. Enabling a definition requires a
 * published version and passes category rule checks inside a single transaction. A deletion check
 * blocks definitions that already have progress records. Elsa's asynchronous calls are blocked on
 * synchronously.
 */
using Elsa;
using Elsa.Models;
using Elsa.Persistence;
using Elsa.Persistence.Specifications;
using Elsa.Persistence.Specifications.WorkflowDefinitions;
using Elsa.Services;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Localization;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;
using CYVIVO.WorkFlow.Base.FlowInstances;
using System;
using System.Data;
using System.Linq;
using WorkFlowVersionModel = Elsa.Models.WorkflowDefinition;

namespace CYVIVO.WorkFlow.WorkFlows
{
    public class WorkFlowDefinitionController : DomainController
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly FlowDefinitionController _flowDefinitionController;
        private readonly WorkFlowCategoryRuleProvider _workFlowCategoryRuleProvider;
        /// <summary>
        /// 工作流定义存储
        /// </summary>
        IWorkflowDefinitionStore _workflowDefinitionStore => workflowDefinitionStore ??=
                (IWorkflowDefinitionStore)_serviceProvider.GetService(typeof(IWorkflowDefinitionStore));

        /// <summary>
        /// Backing field for the lazily resolved definition store; it is filled on first access of
        /// _workflowDefinitionStore and reused afterwards.
        /// </summary>
        IWorkflowDefinitionStore workflowDefinitionStore;

        /// <summary>
        /// 工作流发布
        /// </summary>
        private readonly IWorkflowPublisher _workflowPublisher;

        public WorkFlowDefinitionController(IServiceProvider serviceProvider, FlowDefinitionController flowDefinitionController, WorkFlowCategoryRuleProvider workFlowCategoryRuleProvider)
        {
            _serviceProvider = serviceProvider;
            _flowDefinitionController = flowDefinitionController;
            _workFlowCategoryRuleProvider = workFlowCategoryRuleProvider;
            // The publisher is resolved once and used by CreateNewWorkFlowDefinition to fetch,
            // create and save drafts.
            _workflowPublisher = _serviceProvider.GetService<IWorkflowPublisher>();
        }


        /// <summary>
        /// 获取工作流定义对象
        /// </summary>
        /// <param name="workflowDefinitionId"></param>
        /// <returns></returns>
        public virtual WorkflowDefinition GetWorkflowDefinition(string workflowDefinitionId)
        {
            // Resolves a fresh store for each call and matches by definition id across all of that
            // definition's versions.
            var definition = _serviceProvider.GetService<IWorkflowDefinitionStore>().FindAsync(new WorkflowDefinitionIdSpecification(workflowDefinitionId)).Result;

            return definition;
        }




        /// <summary>
        /// 获取可用工作流集合(视图)
        /// </summary>
        /// <param name="flowDefinitionId">工作流ID</param>
        /// <returns></returns>
        public virtual EntityList<FlowDefinitionVersionViewModel> GetFlowDefinitionVersion(double flowDefinitionId)
        {
            // Returns an empty list when the FlowDefinition does not exist or Elsa holds no
            // versions for it.
            var versions = new EntityList<FlowDefinitionVersionViewModel>();
            var flowDefinition = RF.GetById<FlowDefinition>(flowDefinitionId);
            if (flowDefinition != null)
            {
                // Versions are sorted by Version descending, so versions 1, 2 and 3 come back as
                // 3, 2, 1.
                var list = _workflowDefinitionStore.FindManyAsync(new WorkflowDefinitionIdSpecification(flowDefinition.DefinitionId), new OrderBy<WorkflowDefinition>(c => c.Version, SortDirection.Descending)).Result;
                if (list.Any())
                {
                    list.ForEach(c => versions.Add(new FlowDefinitionVersionViewModel()
                    {
                        Id = c.Id,
                        DefinitionId = c.DefinitionId,
                        Version = c.Version,
                        VersionId = c.VersionId,
                    }));
                }
            }
            return versions;
        }

        /// <summary>
        /// 启用工作流
        /// </summary>
        /// <param name="defIds">工作流定义Id</param>
        public virtual void EnableWorkFlowDefs(double[] defIds)
        {
            // A null or empty id array is a no-op.
            if (defIds.IsNullOrEmpty())
            {
                return;
            }
            // Uses the same "master" connection as WorkFlowEntityDataProvider. If any definition
            // fails a check, the exception skips Complete, the transaction is not committed, and
            // nothing is saved.
            using (var scope = DbAccesserFactory.TransactionScope("master", IsolationLevel.Unspecified))
            {
                var defs = _flowDefinitionController.GetWorkFlowDefinitions(defIds.ToList());
                foreach (var def in defs)
                {
                    // A definition is enabled only if at least one published Elsa version exists.
                    // Drafts alone are rejected.
                    if (GetWorkflowVersionCount(def.DefinitionId) <= 0)
                    {
                        throw new ValidationException("工作流定义[{0}]没有已发布版本，不可启用。".L10nFormat(def?.Name));
                    }
                    def.State = State.Enabled;
                    if (def.CategoryName.IsNotEmpty())
                    {
                        // Verification uses the latest version, which may be a draft rather than
                        // the published one.
                        var definition = GetWorkflowDefinition(def); //工作流definition entity
                        if (definition != null)
                        {
                            // A category with no registered rule is not verified. A rule that
                            // rejects the definition throws and rolls back the whole batch.
                            _workFlowCategoryRuleProvider.GetRule(def.CategoryName)?.Verify(definition);
                        }
                    }
                }
                // All definitions are saved together, and only then is the scope completed.
                RepositoryFactory.Save(defs);
                scope.Complete();
            }
        }

        private int GetWorkflowVersionCount(string defId)
        {
            // Counts published versions only, using the specification with the published flag set
            // to true.
            return _workflowDefinitionStore.CountAsync(new PublishedWorkflowDefinitionIdSpecification(defId, true)).Result;
        }

        /// <summary>
        /// 获取单一主版本
        /// </summary>
        /// <param name="def"></param>
        /// <returns></returns>
        WorkflowDefinition GetWorkflowDefinition(FlowDefinition def)
        {
            var definition = _workflowDefinitionStore.FindByDefinitionIdAsync(definitionId: def.DefinitionId, VersionOptions.Latest).Result; //工作流definiton
            return definition;
        }

        /// <summary>
        /// Edit the latest definition version if it is in draft, otherwise create a new version of the latest definition version.
        /// </summary>
        /// <param name="definitionId"></param>
        public virtual void CreateNewWorkFlowDefinition(string definitionId)
        {
            // A blank id skips the draft lookup, so a brand-new definition with a generated id is
            // created.
            var workflowDefinition = string.IsNullOrWhiteSpace(definitionId) ? default : _workflowPublisher.GetDraftAsync(definitionId).Result;

            // If there is no draft yet, create one.
            if (workflowDefinition == null)
            {
                workflowDefinition = _workflowPublisher.New();

                // If an existing definition ID was specified, apply it to the new draft.
                if (!string.IsNullOrWhiteSpace(definitionId))
                {
                    // Reuses the caller's id for a new draft when no draft exists yet, so the
                    // draft joins that definition's versions.
                    workflowDefinition.DefinitionId = definitionId;
                }
            }
            // The persistence behaviour is set on every save, for both new drafts and existing
            // ones.
            workflowDefinition.PersistenceBehavior = WorkflowPersistenceBehavior.WorkflowBurst;
            _workflowPublisher.SaveDraftAsync(workflowDefinition).GetAwaiter().GetResult();
        }

        public virtual string DeleteFlowDefinitionValidation(FlowDefinition def)
        {
            // An empty string means the definition may be deleted. Otherwise the string holds the
            // localized reason.
            var msg = string.Empty;

            // Any FlowInstance that references the definition's Id blocks deletion.
            if (this.Query<FlowInstance>().Where(c => c.FlowDefinitionId == def.Id).Count() > 0)
            {
                msg = "定义[{0}]已关联流程进度，不允许删除".L10N().FormatArgs(def.Name);
            }

            return msg;
        }

    }
}
