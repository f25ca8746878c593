/*
 * Implements the unqualified-audit event service on the workflow engine. It reports whether a
 * matching definition exists and starts a workflow for a failed-list audit bill. It also forwards
 * a user's processing opinion to the pending activity. When the workflow's activities run, it
 * publishes ProcessingOpinionDoneEvent or FinishAuditDoneEvent. Starting stores the bill id,
 * inspection type, audit id, organization, starter and flow instance id as workflow variables. The
 * activity handlers read those variables back and restore AppRuntime.InvOrg before acting. The
 * definition is chosen from the enabled definitions in the failed-audit category, going from the
 * most specific match to the least specific.
 */
namespace CYVIVO.QMS.WorkFlow.Controller
{
    using Elsa.Models;
    using Elsa.Services.Models;
    using CYVIVO.Core.Common;
    using CYVIVO.Core.Inspections;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
    using CYVIVO.QMS.AuditFailedList;
    using CYVIVO.QMS.WorkFlow.Activities.InitAudit;
    using CYVIVO.QMS.WorkFlow.AuditFailedList;
    using CYVIVO.Resources.Employees;
    using CYVIVO.WorkFlow.Base.Common.Interfaces;
    using CYVIVO.WorkFlow.Base.Common.Models;
    using CYVIVO.WorkFlow.Base.FlowDefinitions;
    using CYVIVO.WorkFlow.Base.FlowInstances;
    using CYVIVO.WorkFlow.Core;
    using CYVIVO.WorkFlow.WorkFlowInstances;

    /// <summary>
    /// 不合格报告单工作流接口实现
    /// </summary>
    public class UnqualifiedAuditController : DomainController, IUnqualifiedAuditEventService
    {
        /// <summary>
        /// This is the engine entry point used to create a startable instance and to fire its first
        /// activity.
        /// </summary>
        private ICyvivoWorkflow _workflow { get; set; }

        private readonly FlowInstanceController _flowInstanceController;

        private readonly FlowDefinitionController _flowDefinitionController;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UnqualifiedAuditController(
            FlowInstanceController flowInstanceController, 
            FlowDefinitionController flowDefinitionController,
            ICyvivoWorkflow workflowInterface)
        {
            this._flowInstanceController = flowInstanceController;
            this._flowDefinitionController = flowDefinitionController;
            this._workflow = workflowInterface;
        }

        /// <inheritdoc/>
        public virtual bool HasFailedAuditWorkflowDefinition(InspectionType? inspectionType,double? categoryId)
        {
            // This runs the same tiered lookup as ExecuteWorkflow, so a true result means
            // ExecuteWorkflow will find a definition for the same inputs.
            return this.GetWorkflowDefinition(inspectionType, categoryId) != null;
        }

        /// <inheritdoc/>
        public virtual void ExecuteWorkflow(ExecuteWorkflowModel model)
        {
            string worflowBillType = typeof(FailedListAudit).FullName;
            string workflowBillId = model.FailedListAuditId.ToString();
            // Running instances are keyed by the audit entity's full type name plus the audit id,
            // so each audit allows only one active workflow.
            if (this._flowInstanceController.ExitsDoingFlowInstance(worflowBillType, workflowBillId))
            {
                throw new ValidationException("单据已有运行中的工作流，不能重复发起".L10N());
            }
            FlowDefinition flowDefinition = this.GetWorkflowDefinition(model.InspectionType, model.QualityCategoryId);
            if (flowDefinition == null)
            {
                // When no definition matches, nothing is started and no error is raised; callers
                // can check first with HasFailedAuditWorkflowDefinition.
                return;
            }
            string workFlowTitle = "{0}单据的审核".L10nFormat(model.BillNo);
            // A null result means no startable instance was produced, and this is turned into a
            // validation error.
            StartFlowInstance startFlowInstance = _workflow.FindStartableWorkflowAsync(flowDefinition.DefinitionId, model.StarterId, flowDefinition.Id, workFlowTitle, model.InspectionType.ToLabel(), worflowBillType, workflowBillId, model.CanCancel);
            if (startFlowInstance == null)
            {
                throw new ValidationException("未找到对应的且已发布的工作流定义，创建实例失败".L10N());
            }
            //触发工作流
            InitAuditInput input = new InitAuditInput();
            input.Variable = new UnqualifiedAuditVariable();
            input.Variable.BillId = model.BillId;
            input.Variable.InspectionType = model.InspectionType;
            input.Variable.FailedListAuditId = model.FailedListAuditId;
            // The current organization is captured here so the activity handlers below can set
            // AppRuntime.InvOrg back to it.
            input.Variable.InvOrgId = AppRuntime.InvOrg;
            input.Variable.StarterId = AppRuntime.IdentityId;
            input.Variable.FlowInstanceId = startFlowInstance.FlowInstanceId;
            // Starter is null when no employee exists for the current identity.
            input.Variable.Starter = RF.GetById<Employee>(AppRuntime.IdentityId)?.Name;
            // The start activity is fired with the variables above; later activities read them
            // through GetCyvivoVariable.
            this._workflow.TriggerWorkflowAsync(startFlowInstance.InstanceGuid, startFlowInstance.ActivityId, input);

        }

        /// <summary>
        /// 触发处理意见
        /// </summary>
        /// <param name="model">输入</param>
        /// <exception cref="ValidationException">当评签不成功时，报错</exception>
        public void TriggerProcessingOpinion(ProcessingOpinionModel model)
        {
            var result = this._flowInstanceController.ExecutePendingWorkflowAsync(model.WorkflowInstanceId, model.ActivityId, model);
            // A workflow fault is reported only when the pending activity actually executed; if
            // nothing executed, the call returns silently.
            if (result.Executed && result.WorkflowInstance.Fault != null)
            {
                throw new ValidationException(result.WorkflowInstance.Fault.Message);
            }
        }

        /// <inheritdoc/>
        public virtual void ExecuteProcessingOpinion(ActivityExecutionContext context)
        {
            UnqualifiedAuditVariable cyvivoVariable = context.GetCyvivoVariable<UnqualifiedAuditVariable>();
            // The organization saved at start is restored before publishing, so subscribers work
            // in the bill's organization.
            AppRuntime.InvOrg = cyvivoVariable.InvOrgId;
            ProcessingOpinionModel processingOpinionModel = context.Input as ProcessingOpinionModel;
            // Input that is not a ProcessingOpinionModel publishes nothing.
            if (processingOpinionModel != null)
            {
                ProcessingOpinionDoneEvent processingOpinionDoneEvent = new ProcessingOpinionDoneEvent()
                {
                    AuditStatus = AuditStatus.Processing,
                    BillId = cyvivoVariable.BillId,
                    InspectionType = cyvivoVariable.InspectionType,
                    ProcessMode = processingOpinionModel.ProcessMode,
                    ProcessModeExt= processingOpinionModel.ProcessModeExt,
                    Suggestion = processingOpinionModel.Suggestion,
                };
                AppRuntime.EventBus.Publish(processingOpinionDoneEvent);
            }
        }

        /// <inheritdoc/>
        public virtual void ExecuteFinishAudit(ActivityExecutionContext context)
        {
            UnqualifiedAuditVariable cyvivoVariable = context.GetCyvivoVariable<UnqualifiedAuditVariable>();
            AppRuntime.InvOrg = cyvivoVariable.InvOrgId;
            // The flow instance is finished before the success event is published.
            this._flowInstanceController.FinishFlowInstance(cyvivoVariable.FlowInstanceId);
            FinishAuditDoneEvent finishAuditDoneEvent = new FinishAuditDoneEvent()
            {
                AuditStatus = AuditStatus.Success,
                BillId = cyvivoVariable.BillId,
                InspectionType = cyvivoVariable.InspectionType,
            }; 
            AppRuntime.EventBus.Publish(finishAuditDoneEvent);
        }

        FlowDefinition GetWorkflowDefinition(InspectionType? inspectionType,double?  categoryId)
        {
            FlowDefinition result = null;
            // Only enabled definitions in the failed-audit category are considered.
            var flowDefinitions = _flowDefinitionController.GetWorkflowDefinitionsByCategory(QmsBillAuditCategory.CategoryName,State.Enable);
            var flowConfig = new Dictionary<double, QmsBillAuditConfig>();
            foreach(var flowDefinition in flowDefinitions)
            {
                // Definitions with no category config never enter the map, so no tier can select
                // them, not even the final fallback.
                if (!flowDefinition.CategoryConfig.IsNullOrEmpty())
                {
                    var flowCategory = Newtonsoft.Json.JsonConvert.DeserializeObject<QmsBillAuditConfig>(flowDefinition.CategoryConfig);
                    flowConfig.Add(flowDefinition.Id, flowCategory);
                }
            }

            // The tiers are tried in order, and within a tier the first match found while
            // iterating the map wins. For example, take type A and category 5. {A, "5,6"} is
            // picked at the first tier. Otherwise {A, empty} is picked at the second, then {no
            // type, "5"} at the third, and finally {no type, empty}.
            result= GetWorkflowDefinitionFirst(flowDefinitions, flowConfig, inspectionType, categoryId);
            if (result != null)
            {
                return result;
            }
            result = GetWorkflowDefinitionSecond1(flowDefinitions, flowConfig, inspectionType);
            if (result != null)
            {
                return result;
            }
            result = GetWorkflowDefinitionSecond2(flowDefinitions, flowConfig, categoryId);
            if (result != null)
            {
                return result;
            }
            result = GetWorkflowDefinitionThird(flowDefinitions, flowConfig);
            return result;
        }
        /// <summary>
        /// 根据检验类型和质量分类获取工作流
        /// </summary>
        FlowDefinition GetWorkflowDefinitionFirst(EntityList<FlowDefinition> deflist, Dictionary<double, QmsBillAuditConfig> list, InspectionType? inspectionType, double? categoryId)
        {
            FlowDefinition result = null;

            foreach (var item in list)
            {
                var val = item.Value;
                // The id list is parsed before the type check even though it is only used when the
                // types match.
                var catids = val.JoinQualityCategotyIds.ToIdList();
                // This uses nullable equality, so a null inspectionType matches definitions that
                // have no type.
                if (val.InspectionType == inspectionType)
                {
                    // A null categoryId accepts any category list, including an empty one.
                    if (categoryId == null || catids.Contains(categoryId.Value))
                    {
                        // The dictionary key is the definition id, which is used to take the
                        // definition back out of the original list.
                        result = deflist.Find(item.Key) as FlowDefinition;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 根据检验类型获取工作流
        /// </summary>
        FlowDefinition GetWorkflowDefinitionSecond1(EntityList<FlowDefinition> deflist, Dictionary<double, QmsBillAuditConfig> list, InspectionType? inspectionType)
        {
            FlowDefinition result = null;

            foreach (var item in list)
            {
                var val = item.Value;
                // The empty id list restricts this tier to definitions tied only to the inspection
                // type.
                if (val.InspectionType == inspectionType&& val.JoinQualityCategotyIds.IsNullOrEmpty())
                {
                    result = deflist.Find(item.Key) as FlowDefinition;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 根据质量分类获取工作流
        /// </summary>
        FlowDefinition GetWorkflowDefinitionSecond2(EntityList<FlowDefinition> deflist, Dictionary<double, QmsBillAuditConfig> list,double? categoryId)
        {
            FlowDefinition result = null;

            foreach (var item in list)
            {
                var val = item.Value;
                var catids = val.JoinQualityCategotyIds.ToIdList();
                // A null type means the definition is not tied to an inspection type, so only
                // categories are compared here.
                if (val.InspectionType == null)
                {
                    if (categoryId == null || catids.Contains(categoryId.Value))
                    {
                        result = deflist.Find(item.Key) as FlowDefinition;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 兜底
        /// </summary>
        FlowDefinition GetWorkflowDefinitionThird(EntityList<FlowDefinition> deflist, Dictionary<double, QmsBillAuditConfig> list)
        {
            FlowDefinition result = null;

            foreach (var item in list)
            {
                var val = item.Value;
                // This is the catch-all tier: a definition with neither a type nor categories
                // applies to any bill.
                if (val.InspectionType == null&& val.JoinQualityCategotyIds.IsNullOrEmpty())
                {
                    result = deflist.Find(item.Key) as FlowDefinition;
                    break;
                }
            }
            return result;
        }

    }

}
