/*
 * Runs a quality-improvement bill (Improvement) through its PDCA workflow. It starts a new
 * instance or resumes a rejected one, choosing a released flow definition by matching each
 * definition's JSON category config against the bill. It also supplies the callbacks the workflow
 * activities call: arrival hooks set the bill State and reset child data, and lookups return the
 * assignees for each step. The reason-analysis, measure, process-confirmation and
 * effect-verification submits each save and validate inside a transaction. Each then resolves
 * IPdcaWorkFlowEventService and calls its Trigger* method, which resumes the pending activity and
 * turns a workflow Fault into a ValidationException. The transfer methods move CreateBy,
 * VerifierId or responsible-id entries from one employee to another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.IService;
using CYVIVO.EventMessages.WorkFlows.QMS.PDCA;
using CYVIVO.PDCA.WorkFlow.Report.Activities.Bill;
using CYVIVO.PDCA.WorkFlow.Report.CategoryConfig;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.Common.Interfaces;
using Elsa.Services.Models;
using CYVIVO.Core.Inspections;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.WorkFlowInstances;
using CYVIVO.PDCA.Common;
using CYVIVO.PDCA.Report;
using CYVIVO.PDCA.Report.ViewModels;
using CYVIVO.WorkFlow.Core;
using Newtonsoft.Json;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;

namespace CYVIVO.PDCA.WorkFlow.Report
{
    /// <summary>
    /// 提供与PDCA报告工作流相关的服务
    /// </summary>
    public class PdcaReportWorkflowController: DomainController,IPdcaWorkFlowEventService
    {
        /// <summary>
        /// Collaborators injected through the constructor. Some methods instead resolve
        /// ImprovementController, EmployeeAuthController and IPdcaWorkFlowEventService from
        /// AppRuntime.Service at the moment they are called.
        /// </summary>
        private readonly FlowDefinitionController _flowDefinitionController;
        private readonly WorkFlowTaskController _workFlowTaskController;
        private readonly FlowInstanceController _flowInstanceController;
        /// <summary>
        /// Repository entry point for every GetById, Save and column-level Update in this class,
        /// except the Query&lt;&gt;/DB/GetById calls inherited from DomainController.
        /// </summary>
        private readonly IRepositoryFactoryService _rfs;
        private readonly EmployeeController _employeeController;
        private readonly ImprovementController _improvementController;
        /// <summary>
        /// Workflow-engine facade. ExecuteWorkflow uses it to create an instance for a matched
        /// definition and then to trigger that instance's start activity.
        /// </summary>
        private ICyvivoWorkflow _workflow { get; set; }

        private readonly ReasonAnalysisController _reasonAnalysisController;
        private readonly FlowTaskController _flowTaskController;
        private readonly ImproveMeasuresController _improveMeasuresController;

        private readonly ProblemController _problemController;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="flowDefinitionController"></param>
        /// <param name="workFlowTaskController"></param>
        /// <param name="flowInstanceController"></param>
        /// <param name="rfs"></param>
        /// <param name="employeeController"></param>
        /// <param name="improvementController"></param>
        /// <param name="workflowInterface"></param>
        /// <param name="reasonAnalysisController"></param>
        /// <param name="flowTaskController"></param>
        /// <param name="improveMeasuresController"></param>
        /// <param name="problemController"></param>
        public PdcaReportWorkflowController(FlowDefinitionController flowDefinitionController,
            WorkFlowTaskController workFlowTaskController, FlowInstanceController flowInstanceController,
            IRepositoryFactoryService rfs, EmployeeController employeeController,
            ImprovementController improvementController, ICyvivoWorkflow workflowInterface,
            ReasonAnalysisController reasonAnalysisController,FlowTaskController flowTaskController,
            ImproveMeasuresController improveMeasuresController,ProblemController problemController)
        {
            // Only stores the dependencies. None of them is used until a public method runs.
            _flowDefinitionController = flowDefinitionController;
            _workFlowTaskController = workFlowTaskController;
            _flowInstanceController = flowInstanceController;
            _rfs = rfs;
            _employeeController = employeeController;
            _improvementController = improvementController;
            _workflow = workflowInterface;
            _reasonAnalysisController = reasonAnalysisController;
            _flowTaskController = flowTaskController;
            _improveMeasuresController = improveMeasuresController;
            _problemController = problemController;

        }

        /// <summary>
        /// 获取pdca工作流备注
        /// </summary>
        /// <param name="improvementId"></param>
        /// <returns></returns>
        public virtual string GetImprovementWorkFlowRemark(double improvementId)
        {
            // A missing bill is an error here rather than an empty remark.
            var improvement = _rfs.GetById<Improvement>(improvementId);
            if (improvement == null)
                throw new EntityNotFoundException(typeof(Improvement), improvementId);
            // A bill with no linked instance, or whose instance ended with status Allterminate,
            // gets a newly formatted remark built from its inspection number and product name.
            // Product is passed as null when the bill has none. Any other bill returns the remark
            // stored on its instance.
            if (improvement.FlowInstanceId == null || (improvement.FlowInstance != null &&
                                     improvement.FlowInstance.WorkFlowStatus == WorkFlowStatus.Allterminate))
                return "质量改进流程 [检验单号：{0}；产品：{1}]".L10nFormat(improvement.InspectionNo,
                    improvement.Product?.Name);
            return improvement.FlowInstance.Remark;
        }

        /// <summary>
        /// 改善单启动pdca工作流
        /// </summary>
        /// <param name="ReasonAnalyst"></param>
        /// <param name="problemList"></param>
        /// <param name="remark"></param>
        /// <param name="improvement"></param>
        public virtual void InitPdcaWorkflow( string ReasonAnalyst, List<ProblemViewModel> problemList,string remark,Improvement improvement)
        {
            // The transaction covers only the problem edits and the bill save. Starting or
            // resuming the workflow happens after the commit, so a workflow failure leaves these
            // saved changes in place.
            using (SingleTransactionScope scope =
                DbAccesserFactory.TransactionScope(PdcaWorkFlowEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                // Problem edits are written only when the caller sends a non-empty list.
                if (problemList.IsNotEmpty())
                {
                    // 处理问题（如果业务需求中需要在点击提交时，保存问题列表）
                    UpdateProblemList(problemList);
                }
                // Every submit restamps the initiation date and the initiator with the current
                // identity, whether it starts a new instance or resumes one.
                improvement.InitiateDate = DateTime.Now;
                improvement.InitiatorId = AppRuntime.IdentityId;
                if (improvement.PersistenceStatus == PersistenceStatus.New)
                    improvement.PersistenceStatus = PersistenceStatus.Persistent;
                _rfs.Save(improvement);
                scope.Complete();
            }
            var reasonAnalystIdList = ReasonAnalyst.Split(',').Select(p=>Convert.ToDouble(p)).ToList();
            // A rejected bill still has an instance waiting at the activity that
            // RejectImprovementData recorded. It is resumed there instead of getting a second
            // instance, which ExecuteWorkflow would refuse anyway.
            if (improvement.IsReject)
            {
                ResumeWorkflow(improvement, reasonAnalystIdList, remark);
                return;
            }
            ExecuteWorkflow(improvement, reasonAnalystIdList, remark);
        }

        /// <summary>
        /// 触发执行工作流
        /// </summary>
        /// <param name="model"></param>
        /// <param name="reasonAnalystIdList"></param>
        /// <param name="remark"></param>
        public virtual void ExecuteWorkflow(Improvement model, List<double> reasonAnalystIdList, string remark)
        {
            // The order matters. Authority check, duplicate-instance guard, definition match,
            // optional data reset, instance creation, linking the instance to the bill, checking
            // that link, and only then triggering the start activity with the bill variables.
            VerifyEmployeeAuth(model,reasonAnalystIdList); //权限校验
            var businessType = model.GetType().FullName;
            var businessId = model.Id.ToString();
            // Running instances are keyed by the bill's runtime type full name plus its id as a
            // string. A bill with an instance still in progress cannot start another.
            if (_flowInstanceController.ExitsDoingFlowInstance(businessType, businessId))
                throw new ValidationException("单据已有运行中的工作流，不能重复发起".L10N());
            var deflist = GetWorkflowDefinitionPdca(model.SourceBillType, model.Source, model.QualityCategoryId);
            if (deflist == null)
                throw new ValidationException("找不到相匹配的工作流定义".L10N());
            // Restarting a bill whose State is not Initial wipes its reasons, measures, pictures,
            // confirmations and verification fields before the new instance begins.
            if (model.State!=BillState.Initial)
            {
                ClearImprovementData(model);
            }
            // A null SourceBillType gives an empty label, which is passed to instance creation as
            // descriptive text.
            var sourceBillTypeName = model.SourceBillType.HasValue ? model.SourceBillType.Value.ToLabel() : "";
            var flowinfo = _workflow.FindStartableWorkflowAsync(deflist.DefinitionId, AppRuntime.IdentityId, deflist.Id, remark,
                sourceBillTypeName, businessType, businessId);
            if(flowinfo==null)
                throw new ValidationException("未找到对应的且已发布的工作流定义，创建实例失败".L10N());
            // The instance already exists at this point. The bill is linked by a direct column
            // update and then re-read to confirm the link was written. If it was not, the user is
            // asked to start the process again.
            UpdateImprovementInstanceId(model.Id, flowinfo.FlowInstanceId);
            CheckImprovementInstance(model.Id);
            /*
             *  trigger 触发工作流执行
             */
            var triggerModel = new PdcaReportBillInput();
            // These variables travel with the instance. FinishPdcaReport, the Arrive* hooks and
            // the assignee lookups read BillId, InvOrgId and FlowInstanceId back through
            // GetCyvivoVariable.
            triggerModel.Variable = new PdcaReportBillVariable();
            triggerModel.Variable.BillId = model.Id;
            triggerModel.Variable.InspectionType = model.SourceBillType;
            triggerModel.Variable.InspectionTypeName = model.SourceBillType.ToLabel();
            triggerModel.Variable.InvOrgId = AppRuntime.InvOrg;
            triggerModel.Variable.StarterId = AppRuntime.IdentityId;
            triggerModel.Variable.FlowInstanceId = flowinfo.FlowInstanceId;
            triggerModel.Variable.ReasonAnalystIdList = reasonAnalystIdList;
            triggerModel.Variable.Starter = _rfs.GetById<Employee>(AppRuntime.IdentityId)?.Name;
            // Holds the id of a flow task found for the new instance, or null when none is found.
            triggerModel.Variable.BillFormFlowTaskId = _flowTaskController.GetFlowTaskByInstanceId(flowinfo.FlowInstanceId)?.Id;
            // Execution begins at the activity reported by FindStartableWorkflowAsync, with the
            // variables wrapped in a PdcaReportBillInput.
            _workflow.TriggerWorkflowAsync(flowinfo.InstanceGuid, flowinfo.ActivityId, triggerModel);
        }

        /// <summary>
        /// Reads the bill back from the repository so the check sees the stored FlowInstanceId, not
        /// the in-memory model.
        /// </summary>
        private void CheckImprovementInstance(double id)
        {
            Improvement improvement = _rfs.GetById<Improvement>(id);
            if (improvement == null || !improvement.FlowInstanceId.HasValue)
                throw new ValidationException("发起失败,保存工作流实例到质量改进管理单据时失败。请重新发起。".L10N());
        }

        /// <summary>
        /// 恢复工作流
        /// </summary>
        /// <param name="model"></param>
        /// <param name="reasonAnalystIdList"></param>
        /// <param name="remark"></param>
        public virtual void ResumeWorkflow(Improvement model, List<double> reasonAnalystIdList, string remark)
        {
            // Requires the instance id from the earlier run. The trigger targets
            // WorkFlowActivityId, the activity stored by RejectImprovementData. The reject flags
            // are cleared only after the trigger returns. If the trigger throws, the bill stays
            // flagged as rejected and the next submit takes the resume path again.
            VerifyEmployeeAuth(model,reasonAnalystIdList); //权限校验
            if (!model.FlowInstanceId.HasValue)
                throw new ValidationException("工作流实例不存在。请撤销流程后重新发起".L10N());
            var triggerModel = new PdcaBillTriggerModel
            {
                ReasonAnalystIdList = reasonAnalystIdList,
                ActivityId = model.WorkFlowActivityId,
                TriggerPeople = _rfs.GetById<Employee>(AppRuntime.IdentityId)?.Name,
                WorkflowInstanceId = model.FlowInstance.WorkflowInstanceId
            };
            TriggerPdcaBillActivity(triggerModel, model.FlowInstance.WorkflowInstanceId, model.WorkFlowActivityId);
            UpdateImprovementResumeData(model.Id);   //IsReject 改为false，发起人的意见改为null
        }

        /// <summary>
        /// A column-level update that never loads the bill. Only IsReject and RejectReason change.
        /// </summary>
        private void UpdateImprovementResumeData(double improvementId)
        {
            DB.Update<Improvement>()
                .Set(p => p.IsReject, false)
                .Set(p => p.RejectReason, null)
                .Where(p=>p.Id==improvementId)
                .Execute();
        }

        /// <summary>
        /// Resumes the instance waiting at activityId and passes model to it. An error is raised
        /// only when the engine reports that it executed and the instance carries a Fault. A result
        /// that did not execute returns quietly.
        /// </summary>
        private void TriggerPdcaBillActivity(PdcaBillTriggerModel model, string instanceGuid, string activityId)
        {
            var wfs = _flowInstanceController.ExecutePendingWorkflowAsync(instanceGuid, activityId, model);
            if (wfs.Executed && wfs.WorkflowInstance.Fault != null)
                throw new ValidationException(wfs.WorkflowInstance.Fault.Message);
        }

        /// <summary>
        /// Writes only the FlowInstanceId column, so other in-memory edits to the bill are not
        /// saved here.
        /// </summary>
        private void UpdateImprovementInstanceId(double id, double flowInstanceId)
        {
            _rfs.Update<Improvement>()
                .Set(p => p.FlowInstanceId, flowInstanceId)
                .Where(p => p.Id == id).Execute();
        }

        /// <summary>
        /// PDCA报告单的权限对应到问题点关联的原因、对策和验效中负责人、验证人、验效人任一人。
        /// </summary>
        /// <param name="improvementId"></param>
        /// <param name="keyword"></param>
        /// <param name="page"></param>
        /// <param name="eagerLoadOptions"></param>
        /// <returns></returns>
        public virtual EntityList<Employee> GetAuthorEmployees(double? improvementId,
            string keyword = null, PagingInfo page = null, EagerLoadOptions eagerLoadOptions = null)
        {
            // With no bill id, nobody is authorized. A bill id that matches no bill passes null
            // warehouse and factory ids to the authority lookup, whose result then depends on
            // EmployeeAuthController.
            if (improvementId == null) return new EntityList<Employee>();
            var improvementController = AppRuntime.Service.Resolve<ImprovementController>();
            var improvement = improvementController.GetImprovement(improvementId.Value);
            var warehouseId = improvement?.WarehouseId;
            var factoryId = improvement?.FactoryId;
            return AppRuntime.Service.Resolve<EmployeeAuthController>().GetAuthorityEmployeesByWhAndFac(warehouseId,
                factoryId, keyword, page, eagerLoadOptions);
        }

        /// <summary>
        /// Skips unsaved bills (Id 0) and null models. The warehouse and factory are read from the
        /// stored bill, not from the model passed in.
        /// </summary>
        private void VerifyEmployeeAuth(Improvement model, List<double> reasonAnalystIdList)
        {
            if (model == null || model.Id == 0)  //问题时启动工作流也会执行
                return;
            // Copies the list so that adding the effect verifier does not change the caller's
            // list, which is later stored in the workflow variables.
            var searchReasonAnalystIdList = new List<double>(reasonAnalystIdList);
            if (model.EffectVerifierId != null)
                searchReasonAnalystIdList.Add(model.EffectVerifierId.Value);
            var improvementController = AppRuntime.Service.Resolve<ImprovementController>();
            var improvement = improvementController.GetImprovement(model.Id);
            var warehouseId = improvement?.WarehouseId;
            var factoryId = improvement?.FactoryId;
            var authController = AppRuntime.Service.Resolve<EmployeeAuthController>();
            authController.CheckEmployeesAuth(searchReasonAnalystIdList, warehouseId, factoryId);
        }

        /// <summary>
        /// Builds a map from definition id to the parsed config of every released PDCA report
        /// definition. Definitions with an empty CategoryConfig never take part in matching, not
        /// even in the catch-all fifth tier.
        /// </summary>
        private FlowDefinition GetWorkflowDefinitionPdca(InspectionType? inspectionType, ProblemSource? source, double? categoryId)
        {
            FlowDefinition deflist = null;
            var list = _flowDefinitionController.GetWorkflowDefinitionsByCategory(PdcaReportCategory.CategoryName,
                State.Released);
            var dic = new Dictionary<double, PdcaReportCategoryConfig>();
            foreach (var def in list)
            {
                if (def.CategoryConfig.IsNullOrEmpty()) continue;
                var config = JsonConvert.DeserializeObject<PdcaReportCategoryConfig>(def.CategoryConfig);
                dic.Add(def.Id, config);
            }
            // Tiers run from most to least specific. Take a bill with inspection type X, source S
            // and category 7. Tier 1 wants a config with X, S and 7 in its categories. Tier 2
            // wants X with no source and no categories. Tier 3 wants no type, source S and 7. Tier
            // 4 wants no type, no source and 7. Tier 5 wants a config with nothing set.
            deflist = GetWorkflowDefinitionPdcaFirst(list, dic, inspectionType, source, categoryId);
            if (deflist != null) return deflist;
            deflist = GetWorkflowDefinitionPdcaSecond1(list, dic, inspectionType);
            if (deflist != null) return deflist;
            deflist = GetWorkflowDefinitionPdcaSecond2(list, dic, source, categoryId);
            if (deflist != null) return deflist;
            deflist = GetWorkflowDefinitionPdcaThird(list, dic, categoryId);
            if (deflist != null) return deflist;
            deflist = GetWorkflowDefinitionPdcaFourth(list, dic);
            // If no tier matches, starting the process fails here with a validation error.
            if (deflist == null)
                throw new ValidationException("流程定义匹配失败，无法发起流程");
            return deflist;
        }

        /// <summary>
        /// Within a tier, the first matching entry in dictionary enumeration order wins, so two
        /// definitions that both fit produce only one result.
        /// </summary>
        private FlowDefinition GetWorkflowDefinitionPdcaFirst(EntityList<FlowDefinition> deflist,Dictionary<double, PdcaReportCategoryConfig> list, InspectionType? inspectionType,ProblemSource? source,double? categoryId)
        {
            FlowDefinition def = null;
            foreach (var pair in list)
            {
                var config = pair.Value;
                var ids = config.JoinQualityCategotyIds.ToIdList();
                // Nullable equality means a bill with no inspection type or no source matches
                // configs that also leave that field null.
                if (config.InspectionType == inspectionType && config.Source == source)
                {
                    // A bill without a quality category accepts any category list. A bill with a
                    // category needs it among the config's parsed ids.
                    if (categoryId == null || ids.Contains(categoryId.Value))
                    {
                        def = deflist.Find(pair.Key) as FlowDefinition;
                        break;
                    }
                }
            }

            return def;
        }
        private FlowDefinition GetWorkflowDefinitionPdcaSecond1(EntityList<FlowDefinition> deflist, Dictionary<double, PdcaReportCategoryConfig> list, InspectionType? inspectionType)
        {
            FlowDefinition def = null;
            foreach (var pair in list)
            {
                var config = pair.Value;
                var ids = config.JoinQualityCategotyIds.ToIdList();
                // Fits configs bound only to the inspection type. The bill's source and category
                // are ignored as long as the config leaves both unset.
                if (config.InspectionType != null && config.InspectionType == inspectionType)
                {
                    if (config.Source == null && ids.IsNullOrEmpty())
                    {
                        def = deflist.Find(pair.Key) as FlowDefinition;
                        break;
                    }
                }
            }
            return def;
        }
        private FlowDefinition GetWorkflowDefinitionPdcaSecond2(EntityList<FlowDefinition> deflist, Dictionary<double, PdcaReportCategoryConfig> list, ProblemSource? source, double? categoryId)
        {
            FlowDefinition def = null;
            foreach (var pair in list)
            {
                var config = pair.Value;
                var ids = config.JoinQualityCategotyIds.ToIdList();
                // Requires the config to leave inspection type unset and to match the bill's
                // source, with a null source matching a null source. The category rule is the same
                // as in tier 1.
                if (config.InspectionType == null && config.Source == source)
                {
                    if (categoryId == null || ids.Contains(categoryId.Value))
                    {
                        def = deflist.Find(pair.Key) as FlowDefinition;
                        break;
                    }
                }
            }
            return def;
        }
        private FlowDefinition GetWorkflowDefinitionPdcaThird(EntityList<FlowDefinition> deflist, Dictionary<double, PdcaReportCategoryConfig> list,double? categoryId)
        {
            FlowDefinition def = null;
            foreach (var pair in list)
            {
                var config = pair.Value;
                var ids = config.JoinQualityCategotyIds.ToIdList();
                // Here only the category list can narrow the match. A bill without a category
                // takes the first config with neither type nor source.
                if ( config.InspectionType == null && config.Source == null)
                {
                    if (categoryId == null || ids.Contains(categoryId.Value))
                    {
                        def = deflist.Find(pair.Key) as FlowDefinition;
                        break;
                    }
                }
            }
            return def;
        }
        private FlowDefinition GetWorkflowDefinitionPdcaFourth(EntityList<FlowDefinition> deflist, Dictionary<double, PdcaReportCategoryConfig> list)
        {
            FlowDefinition def = null;
            foreach (var pair in list)
            {
                var config = pair.Value;
                // Tests the raw category string for emptiness, not the parsed id list used by the
                // other tiers.
                if (config.InspectionType == null && config.Source == null && config.JoinQualityCategotyIds.IsNullOrEmpty())
                {
                    def = deflist.Find(pair.Key) as FlowDefinition;
                    break;
                }
            }
            return def;
        }

        /// <summary>
        /// 更新改善单审批拒绝的数据
        /// </summary>
        /// <param name="improvementId"></param>
        /// <param name="rejectReason"></param>
        /// <param name="activityId"></param>
        public virtual void RejectImprovementData(double improvementId, string rejectReason,string activityId)
        {
            // Sends the bill back to Initial and records the reject reason and the waiting
            // activity. InitPdcaWorkflow sees IsReject and calls ResumeWorkflow, which triggers
            // exactly this activity.
            DB.Update<Improvement>()
                .Set(p => p.IsReject, true)
                .Set(p => p.RejectReason, rejectReason)
                .Set(p=>p.State,BillState.Initial)
                .Set(p=>p.WorkFlowActivityId,activityId)
                .Where(p => p.Id == improvementId)
                .Execute();
        }
        /// <summary>
        /// 清空质量改进单数据
        /// </summary>
        /// <param name="impro"></param>
        public virtual void ClearImprovementData(Improvement impro)
        {
            // The localized text is passed as the exception's parameter-name argument.
            if (impro == null)
                throw new ArgumentNullException("质量改进管理不存在".L10N());
            //清空问题点关联数据（问题点关联原因分析、对策、相关图片和确认记录），清空验证数据
            impro.ProblemList.ForEach(problem =>
            {
                // Empties the four child collections of every problem. The single Save of the bill
                // below writes this cleared state.
                problem.ReasonAnalysisList.Clear();
                problem.MeasureList.Clear();
                problem.DefectPictureList.Clear();
                problem.ConfirmationList.Clear();
            });
            // Resets the bill to its pre-workflow shape: Initial state, no verification data, no
            // summary or conclusion, and not submitted.
            impro.State = BillState.Initial;
            impro.VerifyDate = null;
            impro.VerifyNo = null;
            impro.Summarize = null;
            impro.Conclusion = null;
            impro.IsSubmit = false;
            _rfs.Save(impro);
        }

        /// <summary>
        /// 完成pdca报告生成
        /// </summary>
        /// <param name="context"></param>
        public virtual void FinishPdcaReport(ActivityExecutionContext context)
        {
            // Sets the organization context from the instance variables before any repository
            // call, so the lookup runs under the bill's organization.
            var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
            AppRuntime.InvOrg = variableModel.InvOrgId;
            var improvement = _rfs.GetById<Improvement>(variableModel.BillId);
            if (improvement != null)
            {
                // Marks the bill Completed if it still exists. The instance is finished in either
                // case.
                improvement.State = BillState.Completed;
                _rfs.Save(improvement);
            }
            
            //更新工作流实例执行状态
            _flowInstanceController.FinishFlowInstance(variableModel.FlowInstanceId);
        }

        /// <summary>
        /// 启动工作流时更新问题列表
        /// </summary>
        /// <param name="problemList"></param>
        public virtual void UpdateProblemList(List<ProblemViewModel> problemList)
        {
            // Copies three editable fields from each view model onto the problem with the same id.
            // All problems are fetched in one query and saved in one call.
            if (problemList.IsNullOrEmpty())
                return;
            var problemIdList = problemList.Select(p => p.ProblemId).ToList();
            var problems = Query<Problem>().Where(p => problemIdList.Contains(p.Id)).ToList();
            if (problems.IsNullOrEmpty())
                return;
            foreach (var problem in problemList)
            {
                Problem pro = problems.FirstOrDefault(p => p.Id == problem.ProblemId);
                pro.IsRectifyed = problem.IsRectifyed;
                pro.DefectDescritption = problem.DefectDescritption;
                pro.Remark = problem.Remark;
            }

            _rfs.Save(problems);
        }

        /// <summary>
        /// 获取效果验证人
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual Employee GetEffectVerifier( ActivityExecutionContext context)
        {
            // Throws instead of returning null, so the workflow cannot reach the verification step
            // without a resolvable verifier.
            var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
            AppRuntime.InvOrg = variableModel.InvOrgId;
            var improvement = _rfs.GetById<Improvement>(variableModel.BillId);
            if (improvement != null && improvement.EffectVerifier!=null)
                return improvement.EffectVerifier;
            throw new ValidationException("没有指定效果验证人，或者效果验证人不存在。".L10N());
        }

        /// <summary>
        /// 工作流效果验证保存
        /// </summary>
        /// <param name="improvement"></param>
        public virtual void WorkflowEffectVerificationSave(Improvement improvement)
        {
            // Copies only the six verification fields from the posted bill onto a freshly loaded
            // copy. Other posted fields are ignored. State and the workflow are left unchanged,
            // which separates this draft save from WorkflowEfeectVerficationSubmit.
            using (SingleTransactionScope scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                var dbbill = GetById<Improvement>(improvement.Id);
                dbbill.VerifyDate = improvement.VerifyDate;
                dbbill.VerifyNo = improvement.VerifyNo;
                dbbill.Batch = improvement.Batch;
                dbbill.Conclusion = improvement.Conclusion;
                dbbill.EffectVerifierId = improvement.EffectVerifierId;
                dbbill.Summarize = improvement.Summarize;

                _rfs.Save(dbbill);
                scope.Complete();
            }
        }
        /// <summary>
        /// 工作流效果验证提交
        /// </summary>
        /// <param name="model"></param>
        /// <param name="improvement"></param>
        public virtual void WorkflowEfeectVerficationSubmit(EfeectVerficationModel model,Improvement improvement)
        {
            // The conclusion is forced to Pass before validation. Verify date and batch are
            // required. The bill is saved as submitted and Completed. The workflow is triggered
            // only after the commit, so a workflow fault does not roll back the saved
            // verification.
            using (SingleTransactionScope scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                improvement.Conclusion = VerifyConclusion.Pass;  //默认验效通过
                if (!improvement.VerifyDate.HasValue)
                    throw new ValidationException("验证时间不能为空".L10N());
                if (!improvement.Batch.HasValue)
                    throw new ValidationException("验证批次不能为空".L10N());
                var dbbill =  GetById<Improvement>(improvement.Id);
                dbbill.VerifyDate = improvement.VerifyDate;
                dbbill.VerifyNo = improvement.VerifyNo;
                dbbill.Batch = improvement.Batch;
                dbbill.Conclusion = improvement.Conclusion;
                dbbill.EffectVerifierId = improvement.EffectVerifierId;
                dbbill.Summarize = improvement.Summarize;
                dbbill.IsSubmit = true;
                dbbill.State = BillState.Completed;
                _rfs.Save(dbbill);
                scope.Complete();
            }
            // The trigger goes through the container-resolved service rather than a direct call on
            // this instance.
            var eventService = AppRuntime.Service.Resolve<IPdcaWorkFlowEventService>();
            //触发工作流继续执行
            eventService.TriggerEfeectVerfication(model);
        }
        /// <summary>
        /// 触发执行工作流
        /// </summary>
        /// <param name="model"></param>
        public virtual void TriggerEfeectVerfication(EfeectVerficationModel model)
        {
            // Resumes the effect-verification activity with the posted model and turns a reported
            // instance Fault into a validation error.
            var wfs = _flowInstanceController.ExecutePendingWorkflowAsync(model.WorkflowInstanceId,model.ActivityId,model);
            if (wfs.Executed && wfs.WorkflowInstance.Fault != null)
                throw new ValidationException(wfs.WorkflowInstance.Fault.Message);
        }

        /// <summary>
        /// 验效活动节点预执行
        /// </summary>
        /// <param name="context"></param>
        public virtual void ArriveEfeectVerficationActivityExecute(ActivityExecutionContext context)
        {
            // Runs when the instance reaches the effect-verification node and moves the bill into
            // RectificationVerification if it exists.
            var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
            AppRuntime.InvOrg = variableModel.InvOrgId;
            var improvement = _rfs.GetById<Improvement>(variableModel.BillId);
            if (improvement != null)
            {
                improvement.State = BillState.RectificationVerification;
                _rfs.Save(improvement);
            }
        }
        /// <summary>
        /// 执行验效活动
        /// </summary>
        /// <param name="context"></param>
        public virtual void ExecuteEfeectVerfication(ActivityExecutionContext context)
        {
            // Sets the organization context before delegating with only the bill id.
            var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
            AppRuntime.InvOrg = variableModel.InvOrgId;
            //回写经验库
            _improvementController.WirteBackExperience(variableModel.BillId);
        }

        /// <summary>
        /// 获取制定对策的责任人
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual EntityList<Employee> GetFillInMeasureResponsible(ActivityExecutionContext context)
        {
            // Collects distinct employee ids from every reason's JoinMeasureResId across all
            // problems. For example, "3,5," is trimmed and split to [3, 5]. Adding "5,8" from
            // another reason extends the list to [3, 5, 8]. A missing bill or no ids gives an
            // empty list.
            var empList = new EntityList<Employee>();
            var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
            AppRuntime.InvOrg = variableModel.InvOrgId;
            var idList = new List<double>();
            var improvement = _rfs.GetById<Improvement>(variableModel.BillId);
            if (improvement != null)
            {
                improvement.ProblemList.ForEach(problem =>
                {
                    if (problem.ReasonAnalysisList.IsNotEmpty())
                    {
                        problem.ReasonAnalysisList.ForEach(reasonAnalysisList =>
                        {
                            if (reasonAnalysisList.JoinMeasureResId.IsNotEmpty())
                            {
                                var ids = reasonAnalysisList.JoinMeasureResId.TrimEnd(',').Split(',');
                                foreach (var id in ids)
                                {
                                    var realid = id.ConvertTo<double>();
                                    if (!idList.Contains(realid))
                                    {
                                        idList.Add(realid);
                                    }
                                }
                            }
                        });
                    }
                });
                if (idList.Count > 0)
                    empList = _employeeController.GetEmployeeList(idList);
            }

            return empList;
        }
        /// <summary>
        /// 检查填报对策是否已有任务
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual bool ExistFillInMeasureToDoOrDoingTask(ActivityExecutionContext context,FillInMeasureModel input)
        {
            var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
            AppRuntime.InvOrg = variableModel.InvOrgId;
            // Delegates to the task controller with the instance, the current activity and the
            // caller's task id. The caller uses the answer to decide whether other holders of this
            // step are still open.
            return _workFlowTaskController.ExistToDoOrDoingTask(input.FlowInstanceId,
                context.ActivityId,input.FlowTaskId);
        }

        #region 填报对策

        /// <summary>
        /// Merges client edits into the current user's stored measures. Unknown ids are added as
        /// New and owned by the current user. Known ids listed for deletion are marked Delete and
        /// removed. Other known ids get only the problem, text, principal, finish date and verifier
        /// copied, and are marked Modified. TreePId is cleared on every incoming item.
        /// </summary>
        private void HandFluctuantImproveMeasures(EntityList<ImproveMeasures> fluctuantImproveMeasures, EntityList<ImproveMeasures> personImproveMeasures, EntityList<ImproveMeasures> improveMeasuresDel)
        {
            foreach (var item in fluctuantImproveMeasures)
            {
                item.TreePId = null;
                if (personImproveMeasures.All(c => c.Id != item.Id))
                {
                    item.PersistenceStatus = PersistenceStatus.New;
                    item.CreateBy = AppRuntime.IdentityId;
                    personImproveMeasures.Add(item);
                }
                else
                {
                    var isdel = personImproveMeasures.Find(item.Id) as ImproveMeasures;
                    if (improveMeasuresDel.IsNotEmpty() && improveMeasuresDel.Any(c => c.Id == item.Id))
                    {
                        isdel.PersistenceStatus = PersistenceStatus.Delete;
                        personImproveMeasures.Remove(isdel);
                    }
                    else
                    {
                        isdel.ImproveProblemListId = item.ImproveProblemListId;
                        isdel.ImproveMeasure = item.ImproveMeasure;
                        isdel.PrincipalId = item.PrincipalId;
                        isdel.FinishDate = item.FinishDate;
                        isdel.VerifierId = item.VerifierId;
                        isdel.PersistenceStatus = PersistenceStatus.Modified;
                    }
                }
            }
        }

        /// <summary>
        /// 工作流填报对策提交
        /// </summary>
        /// <param name="model"></param>
        /// <param name="improvement"></param>
        /// <param name="fluctuantImproveMeasures"></param>
        /// <param name="improveMeasuresDel"></param>
        public virtual void WorkflowFillInMeasureSubmit(FillInMeasureModel model, Improvement improvement,
            EntityList<ImproveMeasures> fluctuantImproveMeasures, 
            EntityList<ImproveMeasures> improveMeasuresDel)
        {
            using (SingleTransactionScope scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                // Scopes the submit to measures the current user created on this bill's problems.
                // Other people's measures are never modified here.
                var personImproveMeasures = Query<ImproveMeasures>()
                    .Join<Problem>((a,b)=>a.ImproveProblemListId == b.Id)
                    .Where<Problem>((a,b)=>a.CreateBy == AppRuntime.IdentityId && b.ImprovementId == improvement.Id).ToList();

                HandFluctuantImproveMeasures(fluctuantImproveMeasures, personImproveMeasures, improveMeasuresDel);

                // Handles deletions the client did not also send in the changed list. Ids not
                // owned by the current user are not found and are ignored. Ids the merge already
                // removed are skipped through the DeletedList check.
                improveMeasuresDel.ForEach(item =>
                {
                    var isdel = personImproveMeasures.Find(item.Id) as ImproveMeasures;
                    if (isdel != null)
                    {
                        if (!personImproveMeasures.DeletedList.Any(p => (double)p.GetId() == item.Id))
                        {
                            isdel.PersistenceStatus = PersistenceStatus.Delete;
                            personImproveMeasures.Remove(isdel);
                        }
                    }
                });

                //校验个人，是否填写完整，不完整不允许提交
                FillInMeasureCheck(personImproveMeasures);

                // Other people's measures are read from the database before this user's save, so
                // only their already-stored measures count toward coverage.
                var otherPeopleImproveMeasures = Query<ImproveMeasures>()
                    .Join<Problem>((a, b) => a.ImproveProblemListId == b.Id)
                    .Where<Problem>((a, b) => a.CreateBy != AppRuntime.IdentityId && b.ImprovementId == improvement.Id).ToList();
                //校验问题点，是否有对策
                VerifyProblemsMeasure(improvement, personImproveMeasures,otherPeopleImproveMeasures,model);

                // The three-type coverage rule is enforced only when no other to-do or doing task
                // remains at this activity, that is, for the last submitter. Example: rectified
                // problem P has a temporary measure from A and a long-term one from B but no
                // preventive measure from anyone, so the last submit fails.
                if (!_workFlowTaskController.ExistToDoOrDoingTask(model.FlowInstanceId,
                    model.ActivityId, model.FlowTaskId))
                {
                    foreach (var problem in improvement.ProblemList.Where(p=>p.IsRectifyed==YesNo.Yes))
                    {
                        if (!personImproveMeasures.Any(c => c.MeasureType == MeasureType.TemporaryAction &&
                                                             c.ImproveProblemListId == problem.Id)
                            &&!otherPeopleImproveMeasures.Any(c => c.MeasureType == MeasureType.TemporaryAction &&
                                                                    c.ImproveProblemListId == problem.Id))
                        {
                            throw new ValidationException("“问题：{0}”没有临时对策。".L10nFormat(problem.DefectDescritption));
                        }

                        if (!personImproveMeasures.Any(c => c.MeasureType == MeasureType.LongTermAction && c.ImproveProblemListId == problem.Id)
                            && !otherPeopleImproveMeasures.Any(c => c.MeasureType == MeasureType.LongTermAction &&
                                                                c.ImproveProblemListId == problem.Id))
                        {
                            throw new ValidationException("“问题：{0}”没有长期对策。".L10nFormat(problem.DefectDescritption));
                        }

                        if (!personImproveMeasures.Any(c => c.MeasureType == MeasureType.PreventiveMeasures && c.ImproveProblemListId == problem.Id)
                            && !otherPeopleImproveMeasures.Any(c => c.MeasureType == MeasureType.PreventiveMeasures &&
                                                                  c.ImproveProblemListId == problem.Id))
                        {
                            throw new ValidationException("“问题：{0}”没有预防对策。".L10nFormat(problem.DefectDescritption));
                        }
                    }
                }

                // IsWorkFlowSubmit marks the user's measures as handed in.
                // ResetImproveMeasuresWhenArrive clears it when the node is re-entered, and
                // PdcaMeasureTrun reassigns only measures where it is still false.
                personImproveMeasures.ForEach(c =>
                {
                    c.IsSubmit = false;
                    c.IsWorkFlowSubmit = true;
                });
                _rfs.Save(personImproveMeasures);
                scope.Complete();
            }
            // The workflow advances only after the measures are committed.
            var eventService = AppRuntime.Service.Resolve<IPdcaWorkFlowEventService>();
            eventService.TriggerFillInMeasure(model);
        }

        /// <summary>
        /// Checks only top-level reasons that have no children. The flow tasks of the current
        /// activity are loaded once, on the first reason that needs them. Any measure tied to the
        /// reason counts, whatever its type: one from someone else, or one the current user
        /// created.
        /// </summary>
        private void VerifyProblemsMeasure(Improvement improvement,
            EntityList<ImproveMeasures> personImproveMeasures,
            EntityList<ImproveMeasures> otherPeopleImproveMeasures,
            FillInMeasureModel model)
        {
            EntityList<FlowTask> flowTasksCurrentAct = null;
            improvement.ProblemList.ForEach(problem =>
            {
                if (problem.ReasonAnalysisList.IsNotEmpty())
                {
                    foreach (var reason in problem.ReasonAnalysisList)
                    {
                        if (reason.TreePId == null && !problem.ReasonAnalysisList.ToList().Exists(c => c.TreePId == reason.Id))
                        {
                            if(flowTasksCurrentAct==null)
                                flowTasksCurrentAct = _flowTaskController.GetFlowTasksByInstanceId(model.FlowInstanceId,
                                    model.ActivityId);
                            if (IgnoreCheck(reason, model, flowTasksCurrentAct)) continue;
                            if (otherPeopleImproveMeasures.All(p => p.ReasonAnalysisId != reason.Id) &&
                                !personImproveMeasures.Any(c => c.ReasonAnalysisId == reason.Id &&
                                                            c.CreateBy == AppRuntime.IdentityId))
                            {
                                throw new ValidationException("“原因：{0}”需要您填写长期对策。".L10nFormat(reason.Reason));
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns true (skip) when the reason has no responsible ids, when the current user is not
        /// among them, or when another responsible person still has a to-do or doing task here. Ids
        /// are compared as strings, so identity 12 matches the "12" in "12,15". Returns false only
        /// when the current user is responsible and no other responsible person has an open task at
        /// this step.
        /// </summary>
        private bool IgnoreCheck(ReasonAnalysis reason, FillInMeasureModel model,EntityList<FlowTask> flowTasksCurrentAct)
        {
            var ids = reason.JoinMeasureResId;
            if (ids.IsNullOrEmpty())
                return true;
            var resIds = ids.Split(',');
            if (!resIds.Contains(AppRuntime.IdentityId.ToString()))
                return true;
            if (flowTasksCurrentAct.Any(task =>
                task.HandlerId != AppRuntime.IdentityId && resIds.Contains(task.HandlerId.ToString()) &&
                (task.WorkFlowHandleStatus == WorkFlowHandleStatus.ToDo ||
                 task.WorkFlowHandleStatus == WorkFlowHandleStatus.Doing)))
                return true;
            return false;
        }

        /// <summary>
        /// pdca 对策转出
        /// </summary>
        /// <param name="improvementId"></param>
        /// <param name="currentEmpId"></param>
        /// <param name="trunToEmpId"></param>
        public virtual void PdcaMeasureTrun(double improvementId, double currentEmpId, double trunToEmpId)
        {
            // One transaction rewrites the responsible ids and names on the reasons and reassigns
            // the unsubmitted measures. For example, transferring 3 to 5 on "3,5" gives "5,5",
            // which Distinct reduces to "5". Only the first occurrence is replaced. Names are
            // matched by display name.
            using (SingleTransactionScope scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                var reasons = _reasonAnalysisController.GetReasonAnalysisListByBill(improvementId);  //只有原因分析存在长期对策资源和名字。
                // Returning here leaves the scope without Complete, and nothing has been written
                // yet.
                if (reasons.IsNullOrEmpty()) return;
                var strEmpId = currentEmpId.ToString();
                var currEmpName = _rfs.GetById<Employee>(currentEmpId)?.Name;
                var strTrunToEmpId = trunToEmpId.ToString();
                var currTrunToEmpName = _rfs.GetById<Employee>(trunToEmpId)?.Name;
                foreach (var reason in reasons)
                {
                    if (!reason.JoinMeasureResId.IsNullOrEmpty())
                    {
                        var ids = reason.JoinMeasureResId.Split(',').ToList();
                        var idIndex = ids.IndexOf(strEmpId);
                        if (idIndex >= 0)
                        {
                            ids[idIndex] = strTrunToEmpId;
                            reason.JoinMeasureResId =string.Join(',', ids.Distinct());
                        }
                        var names = reason.JoinMeasureNames.Split(',').ToList();
                        var nameIndex = names.IndexOf(currEmpName);
                        if (nameIndex >= 0)
                        {
                            names[nameIndex] = currTrunToEmpName;
                            reason.JoinMeasureNames = string.Join(',', names.Distinct());
                        }
                    }
                }
                _rfs.Save(reasons);
                UpdateMeasureToTrunPeople(improvementId,currentEmpId,trunToEmpId);
                scope.Complete();
            }
        }
        /// <summary>
        /// Only measures not yet handed in (IsWorkFlowSubmit false) move to the new owner.
        /// Submitted ones keep their creator.
        /// </summary>
        private void UpdateMeasureToTrunPeople(double improvementId, double currentEmpId, double trunToEmpId)
        {
            var measures = Query<ImproveMeasures>()
                .Join<Problem>((m, p) => m.ImproveProblemListId == p.Id)
                .Where<Problem>((m, p) => p.ImprovementId == improvementId&&m.CreateBy==currentEmpId && !m.IsWorkFlowSubmit)
                .ToList();
            if (measures.IsNotEmpty())
            {
                measures.ForEach(m => m.CreateBy = trunToEmpId);
                _rfs.Save(measures);
            }
            
        }

        /// <summary>
        /// 工作流填报保存
        /// </summary>
        /// <param name="improvement"></param>
        /// <param name="fluctuantImproveMeasures"></param>
        /// <param name="improveMeasuresDel"></param>
        public virtual void WorkflowFillInMeasureSave(Improvement improvement, EntityList<ImproveMeasures> fluctuantImproveMeasures, EntityList<ImproveMeasures> improveMeasuresDel)
        {

            // Every incoming measure must name a problem. Id 0 is treated as unset.
            if (fluctuantImproveMeasures.Any(p => p.ImproveProblemListId == 0))
            {
                throw new ValidationException("对策的问题不能为空".L10N());
            }

            var improveMeasures = Query<ImproveMeasures>()
                .Join<Problem>((a, b) => a.ImproveProblemListId == b.Id)
                .Where<Problem>((a, b) => a.CreateBy == AppRuntime.IdentityId && b.ImprovementId == improvement.Id).ToList();

            // The same merge as HandFluctuantImproveMeasures, except new items keep the CreateBy
            // they arrived with. This draft save runs no completeness checks and does not trigger
            // the workflow.
            foreach (var item in fluctuantImproveMeasures)
            {
                item.TreePId = null;
                if (improveMeasures.All(c => c.Id != item.Id))
                {
                    item.PersistenceStatus = PersistenceStatus.New;
                    improveMeasures.Add(item);
                }
                else
                {
                    var isdel =improveMeasures.Find(item.Id) as ImproveMeasures;
                    if (improveMeasuresDel.IsNotEmpty() && improveMeasuresDel.Any(c => c.Id == item.Id))
                    {
                        isdel.PersistenceStatus = PersistenceStatus.Delete;
                        improveMeasures.Remove(isdel);
                    }
                    else
                    {
                        isdel.ImproveProblemListId = item.ImproveProblemListId;
                        isdel.ImproveMeasure = item.ImproveMeasure;
                        isdel.PrincipalId = item.PrincipalId;
                        isdel.FinishDate = item.FinishDate;
                        isdel.VerifierId = item.VerifierId;
                        isdel.PersistenceStatus = PersistenceStatus.Modified;
                    }
                }
            }

            improveMeasuresDel.ForEach(item =>
            {
                var isdel = improveMeasures.Find(item.Id) as ImproveMeasures;
                if (isdel != null)
                {
                    if (!improveMeasures.DeletedList.Any(p => (double)p.GetId() == item.Id))
                    {
                        isdel.PersistenceStatus = PersistenceStatus.Delete;
                        improveMeasures.Remove(isdel);
                    }
                }
            });

            _rfs.Save(improveMeasures);
        }

        /// <summary>
        /// Stops at the first gap and reports it, checking each measure in this order: text, finish
        /// date, verifier, principal. Any type other than temporary or long-term is reported as
        /// preventive. Example: a long-term measure with text but no finish date fails on the
        /// finish date, before its verifier is checked.
        /// </summary>
        private void FillInMeasureCheck(EntityList<ImproveMeasures> improveMeasures)
        {
            var errMsg = string.Empty;
            foreach (var item in improveMeasures)
            {
                if (item.ImproveMeasure.IsNullOrWhiteSpace())
                {
                    if (item.MeasureType == MeasureType.TemporaryAction)
                    {
                        errMsg = "“临时对策”中有对策未填写。".L10N();
                        break;
                    }
                    if (item.MeasureType == MeasureType.LongTermAction)
                    {
                        errMsg = "“长期对策”中有对策未填写。".L10N();
                        break;
                    }
                    else
	                {
                        errMsg = "“预防对策”中有对策未填写。".L10N();
                        break;
	                }
                }
                if (!item.FinishDate.HasValue)
                {
                    if (item.MeasureType == MeasureType.TemporaryAction)
                    {
                        errMsg = "“临时对策”中有“完成时间”未填写。".L10N();
                        break;
                    }
                    if (item.MeasureType == MeasureType.LongTermAction)
                    {
                        errMsg = "“长期对策”中有“完成时间”未填写。".L10N();
                        break;
                    }
                    else
                    {
                        errMsg = "“预防对策”中有“完成时间”未填写。".L10N();
                        break;
                    }
                }
                if (!item.VerifierId.HasValue)
                {
                    if (item.MeasureType == MeasureType.TemporaryAction)
                    {
                        errMsg = "“临时对策”中有“验证人”未选择。".L10N();
                        break;
                    }
                    if (item.MeasureType == MeasureType.LongTermAction)
                    {
                        errMsg = "“长期对策”中有“验证人”未选择。".L10N();
                        break;
                    }
                    else
                    {
                        errMsg = "“预防对策”中有“验证人”未选择。".L10N();
                        break;
                    }
                }
                if (!item.PrincipalId.HasValue)
                {
                    if (item.MeasureType == MeasureType.TemporaryAction)
                    {
                        errMsg = "“临时对策”中有“责任人”未选择。".L10N();
                        break;
                    }
                    if (item.MeasureType == MeasureType.LongTermAction)
                    {
                        errMsg = "“长期对策”中有“责任人”未选择。".L10N();
                        break;
                    }
                    else
                    {
                        errMsg = "“预防对策”中有“责任人”未选择。".L10N();
                        break;
                    }
                }
            }
            if (errMsg != string.Empty)
            {
                throw new ValidationException(errMsg);
            }
        }

        /// <summary>
        /// 触发执行工作流
        /// </summary>
        /// <param name="model"></param>
        public virtual void TriggerFillInMeasure(FillInMeasureModel model)
        {
            // Resumes the fill-in-measure activity with the submitted model and turns a reported
            // instance Fault into a validation error.
            var wfs = _flowInstanceController.ExecutePendingWorkflowAsync(model.WorkflowInstanceId, model.ActivityId, model);
            if (wfs.Executed && wfs.WorkflowInstance.Fault != null)
                throw new ValidationException(wfs.WorkflowInstance.Fault.Message);
        }

        /// <summary>
        /// 填报对策活动节点预执行
        /// </summary>
        /// <param name="context"></param>
        public virtual void ArriveFillInMeasureActivityExecute(ActivityExecutionContext context)
        {
            // Setting FillInCountermeasures and pruning the measures share one transaction, so
            // re-entering the node never leaves a half-reset bill.
            using (SingleTransactionScope scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
                AppRuntime.InvOrg = variableModel.InvOrgId;
                var billId = variableModel.BillId;
                var improvement = _rfs.GetById<Improvement>(billId);
                if (improvement != null)
                {
                    improvement.State = BillState.FillInCountermeasures;
                    _rfs.Save(improvement);
                }
                ResetImproveMeasuresWhenArrive(billId);
                scope.Complete();
            }
        }

        /// <summary>
        /// Runs on every arrival at the fill-in node. It clears IsWorkFlowSubmit so each
        /// responsible person must submit again. It deletes measures whose problem is no longer
        /// marked rectified. It deletes long-term measures whose reason is no longer a live leaf,
        /// or whose creator has left that reason's responsible list. Temporary and preventive
        /// measures on rectified problems are kept.
        /// </summary>
        private void ResetImproveMeasuresWhenArrive(double billId)
        {
            var problemList = _problemController.GetProblemListByImprove(billId).Where(p=>p.IsRectifyed==YesNo.Yes).ToList();
            //获取所有原因分析
            var reasons = _reasonAnalysisController.GetReasonAnalysisListByBill(billId);
            //获取所有的对策
            var measureList = _improveMeasuresController.GetImproveMeasuresByBillId(billId);
            if (measureList.IsNotEmpty())
            {
                var problemsIds = problemList.Select(p => p.Id).ToList();
                // A live leaf is a reason not marked Delete that no live reason uses as its
                // parent. Example: reason 1 is a root and reason 2 has TreePId 1, so treePIds is
                // [null, 1] and only reason 2 is a leaf.
                var treePIds = reasons.Where(p=>p.PersistenceStatus!=PersistenceStatus.Delete).Select(p => p.TreePId).ToList();
                var leafNodeReasons = reasons.Where(p => p.PersistenceStatus != PersistenceStatus.Delete)
                                            .Where(p => !treePIds.Contains(p.Id)).ToList();
                foreach (var measure in measureList)
                {
                    measure.IsWorkFlowSubmit = false;
                    if (!problemsIds.Contains(measure.ImproveProblemListId))
                    {
                        measure.PersistenceStatus = PersistenceStatus.Delete;
                        continue;
                    }
                    if (measure.MeasureType == MeasureType.LongTermAction)
                    {
                        var reason = leafNodeReasons.FirstOrDefault(p=> p.Id == measure.ReasonAnalysisId);
                        if (reason != null)
                        {
                            // Compares the creator id as a string against the split responsible
                            // list, so creator 12 stays when the list is "12,15".
                            if (reason.JoinMeasureResId.Split(',').Contains(measure.CreateBy.ToString()))
                                continue;
                        }
                        measure.PersistenceStatus = PersistenceStatus.Delete;
                    }
                    
                }
                _rfs.Save(measureList);
            }
        }

        #endregion

        #region 确认对策

        /// <summary>
        /// 获取确认对策 的验证人
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual EntityList<Employee> GetProcessConfirmVerifier(ActivityExecutionContext context)
        {
            // Assigns confirmation to the distinct verifiers of all non-preventive measures.
            // Preventive measures are never confirmed at this step.
            var empList = new EntityList<Employee>();
            var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
            AppRuntime.InvOrg = variableModel.InvOrgId;
            var idList = new List<double>();
            var improvement = _rfs.GetById<Improvement>(variableModel.BillId);
            if (improvement != null)
            {
                improvement.ProblemList.ForEach(problem =>
                {
                    if (problem.MeasureList.IsNotEmpty())
                    {
                        problem.MeasureList.ForEach(measure =>
                        {
                            if (measure.MeasureType != MeasureType.PreventiveMeasures)
                            {
                                if (measure.VerifierId.HasValue)
                                {
                                    if (!idList.Contains(measure.VerifierId.Value))
                                        idList.Add(measure.VerifierId.Value);
                                }
                            }
                        });
                    }
                });
                if (idList.Count > 0)
                    empList = _employeeController.GetEmployeeList(idList);
            }
            return empList;
        }

        /// <summary>
        /// 是否存在确认对策的待处理和处理任务
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual bool ExistProcessConfirmToDoOrDoingTask(ActivityExecutionContext context, ProcessConfirmModel input)
        {
            var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
            AppRuntime.InvOrg = variableModel.InvOrgId;
            // Delegates to the task controller with the instance, the current activity and the
            // caller's task id.
            return _workFlowTaskController.ExistToDoOrDoingTask(input.FlowInstanceId, context.ActivityId,input.FlowTaskId);
        }
        /// <summary>
        /// 工作流确认措施 验证通过
        /// </summary>
        /// <param name="flowTaskId"></param>
        /// <param name="improvementId"></param>
        /// <param name="measureIds"></param>
        public virtual bool WorkflowProcessConfirmAccept(double flowTaskId,double improvementId, List<double> measureIds)
        {
            // Loads only measures whose verifier is the current user. The ids passed in are
            // stamped as executed, with the database time as verify date.
            var improveMeasures = Query<ImproveMeasures>()
                .Join<Problem>((a, b) => a.ImproveProblemListId == b.Id)
                .Where<Problem>((a, b) => a.VerifierId == AppRuntime.IdentityId && b.ImprovementId == improvementId).ToList();
            measureIds.ForEach(id =>
            {
                var ent = improveMeasures.FirstOrDefault(p => p.Id == id);
                ent.IsExcuted = YesNo.Yes;
                ent.VerifyDate = _rfs.GetDateTime();
            });
            _rfs.Save(improveMeasures);
            // The completion test covers only this verifier's temporary and long-term measures, so
            // each verifier's task advances once their own share is done. If the verifier holds
            // only preventive measures, the set is empty, All is true and the workflow triggers at
            // once.
            var allMeasures = improveMeasures.Where(p =>
                p.MeasureType == MeasureType.TemporaryAction || p.MeasureType == MeasureType.LongTermAction);
            if (allMeasures.All(p=>p.IsExcuted==YesNo.Yes))
            {
                var model = new ProcessConfirmModel();
                // The trigger model is rebuilt from the stored task, not from client input, so
                // instance and activity ids come from the database.
                var task = _flowTaskController.GetTaskById(flowTaskId);
                if (task == null)
                    throw new ValidationException("工作流任务不存在".L10N());
                model.WorkflowInstanceId = task.FlowInstance.WorkflowInstanceId;
                model.FlowTaskId = task.Id;
                model.TriggerPeople = RF.GetById<Employee>(AppRuntime.IdentityId)?.Name;
                model.ActivityId = task.ActivityId;
                model.FlowInstanceId = task.FlowInstanceId;
                AppRuntime.Service.Resolve<IPdcaWorkFlowEventService>().TriggerProcessConfirm(model);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 触发执行工作流
        /// </summary>
        /// <param name="model"></param>
        public virtual void TriggerProcessConfirm(ProcessConfirmModel model)
        {
            // Resumes the confirmation activity with the built model and turns a reported instance
            // Fault into a validation error.
            var wfs = _flowInstanceController.ExecutePendingWorkflowAsync(model.WorkflowInstanceId,model.ActivityId,model);
            if (wfs.Executed && wfs.WorkflowInstance.Fault != null)
                throw new ValidationException(wfs.WorkflowInstance.Fault.Message);
        }

        /// <summary>
        /// 工作流确认措施活动节点预执行
        /// </summary>
        /// <param name="context"></param>
        public virtual void ArriveProcessConfirmActivityExecute(ActivityExecutionContext context)
        {
            // Sets SureCountermeasures and clears the verify date and executed flag on every
            // measure of the bill. Each pass through confirmation starts with nothing confirmed,
            // which PdcaProcessConfirmTrun relies on.
            using (SingleTransactionScope scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                var variableModel = context.GetCyvivoVariable<PdcaReportBillVariable>();
                AppRuntime.InvOrg = variableModel.InvOrgId;
                var billId = variableModel.BillId;
                var improvement = _rfs.GetById<Improvement>(billId);
                if (improvement != null)
                {
                    improvement.State = BillState.SureCountermeasures;
                    _rfs.Save(improvement);
                }

                var measureList = _improveMeasuresController.GetImproveMeasuresByBillId(billId);
                if (measureList.IsNotEmpty())
                {
                    measureList.ForEach(p =>
                    {
                        p.VerifyDate = null;
                        p.IsExcuted = null;
                    });
                    _rfs.Save(measureList);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// 工作流中验效人转出
        /// </summary>
        /// <param name="improvementId"></param>
        /// <param name="currentEmpId"></param>
        /// <param name="trunToEmpId"></param>
        public virtual void PdcaProcessConfirmTrun(double improvementId, double currentEmpId, double trunToEmpId)
        {
            // Moves only measures not yet confirmed (IsExcuted null) to the new verifier. Already
            // confirmed measures keep their original verifier.
            var measures = Query<ImproveMeasures>()
                .Join<Problem>((m, p) => m.ImproveProblemListId == p.Id)
                .Where<Problem>((m, p) => p.ImprovementId == improvementId && m.VerifierId == currentEmpId && m.IsExcuted==null)
                .ToList();
            if (measures.IsNotEmpty())
            {
                measures.ForEach(m => m.VerifierId = trunToEmpId);
                _rfs.Save(measures);
            }
        }


        #endregion

        #region 原因分析

        /// <summary>
        /// 触发执行工作流
        /// </summary>
        /// <param name="model"></param>
        public virtual void TriggerReasonAnalysis(ReasonAnalysisModel model)
        {
            // Resumes the reason-analysis activity with the submitted model and turns a reported
            // instance Fault into a validation error.
            var wfs = _flowInstanceController.ExecutePendingWorkflowAsync(model.WorkflowInstanceId,model.ActivityId,model);
            if (wfs.Executed && wfs.WorkflowInstance.Fault != null)
                throw new ValidationException(wfs.WorkflowInstance.Fault.Message);
        }

        /// <summary>
        /// 工作流原因分析保存
        /// </summary>
        /// <param name="list"></param>
        public virtual void WorkflowReasonAnalysisSave(EntityList<ReasonAnalysis> list)
        {
            // Draft save. Every reason must reference a problem, and ProblemId 0 or below fails
            // the whole batch before anything is written.
            var errMsg = string.Empty;
            foreach (ReasonAnalysis ana in list)
            {
                if (ana.ProblemId <= 0)
                {
                    errMsg = "问题不能为空。".L10N();
                    break;
                }
            }
            if (errMsg != string.Empty)
            {
                throw new ValidationException(errMsg);
            }
            var repository = list.GetRepository() as EntityRepository;
            var dateTime = repository.GetDbTime();
            // Every saved reason is restamped with the current user and the database time. Reasons
            // saved here therefore belong to the saver, even ones first written by others.
            list.ForEach(c =>
            {
                c.IsSubmit = false;
                c.CreateBy = AppRuntime.IdentityId;
                c.CreateDate = dateTime;
            });
            _rfs.Save(list);
        }
        /// <summary>
        /// Authorized ids are turned to strings to compare with the comma-split JoinMeasureResId
        /// entries. Parent ids mark which reasons are not leaves.
        /// </summary>
        private void ReasonAnalysisCheck(EntityList<ReasonAnalysis> reasons,double improvementId)
        {
            var authorPersonIds = AppRuntime.Service.Resolve<PdcaReportWorkflowController>()
                .GetAuthorEmployees(improvementId)?.Select(p=>p.Id.ToString())?.ToList();
            var parentIds = reasons.Where(p => p.TreePId != null)
                .Select(p => (double) p.TreePId).ToList();
            foreach (var reason in reasons)
            {
                var errMsg = string.Empty;
                // The three checks do not stop early, so the message shown is from the last
                // failing check. Example: empty AnalysisReason and empty Reason reports the
                // missing abbreviation, not the missing reason.
                if (reason.AnalysisReason.IsNullOrWhiteSpace())
                {
                    errMsg = "原因不能为空".L10N();
                }
                if (reason.ProblemId < 1)
                {
                    errMsg = "问题不能为空".L10N();
                }
                if (reason.Reason.IsNullOrWhiteSpace())
                {
                    errMsg = "原因简写不能为空".L10N();
                }
                if (errMsg!=string.Empty)
                {
                    throw new ValidationException(errMsg);
                }
                CheckReasonResAuthority(authorPersonIds, reason, parentIds);
            }
        }

        /// <summary>
        /// 检查原因对策责任人权限
        /// </summary>
        /// <param name="authorPersonIds"></param>
        /// <param name="reason"></param>
        /// <param name="parentIds"></param>
        private void CheckReasonResAuthority(List<string> authorPersonIds, ReasonAnalysis reason, List<double> parentIds)
        {
            // Only leaf reasons (not a parent within the list) need responsible persons. Each
            // responsible id must be among the bill's authorized employees. The check is skipped
            // entirely when that list is empty. Example: responsible "4,9" with authorized ["4"]
            // fails and names employee 9.
            if (parentIds.Contains(reason.Id))
                return;
            if (reason.JoinMeasureNames.IsNullOrWhiteSpace())
            {
                throw new ValidationException("最下级原因的对策责任人不能为空".L10N());
            }
            if (authorPersonIds.IsNotEmpty())
            {
                var ids = reason.JoinMeasureResId?.Split(',');
                ids?.ForEach(resId =>
                {
                    if (!authorPersonIds.Contains(resId))
                    {
                        var resName = "";
                        resName = _employeeController.GetEmployeeNameById(Convert.ToDouble(resId));
                        throw new ValidationException("{0}没有当前单据权限。".L10nFormat(resName));
                    }
                });
            }
        }

        /// <summary>
        /// Same merge pattern as the measures, but no ids are dropped here. The client's deletions
        /// are appended to the personal list's DeletedList so they go into that list's Save call.
        /// </summary>
        private void HandFluctuantReasonAnalysis(EntityList<ReasonAnalysis> fluctuantList, EntityList<ReasonAnalysis> personReasonAnalysis)
        {
            foreach (var item in fluctuantList)
            {
                if (personReasonAnalysis.All(c => c.Id != item.Id))
                {
                    item.PersistenceStatus = PersistenceStatus.New;
                    item.CreateBy = AppRuntime.IdentityId;
                    personReasonAnalysis.Add(item);
                }
                else
                {
                    var isdel = personReasonAnalysis.Find(item.Id) as ReasonAnalysis;
                    isdel.AnalysisReason = item.AnalysisReason;
                    isdel.ProblemId = item.ProblemId;
                    isdel.Reason = item.Reason;
                    isdel.Category = item.Category;
                    isdel.JoinMeasureNames = item.JoinMeasureNames;
                    isdel.JoinMeasureResId = item.JoinMeasureResId;
                    isdel.ResonsibilityId = item.ResonsibilityId;
                    isdel.ProcessId = item.ProcessId;
                    isdel.ItemId = item.ItemId;
                    isdel.SupplierId = item.SupplierId;
                    isdel.PersistenceStatus = PersistenceStatus.Modified;
                }
            }
            fluctuantList.DeletedList.ForEach(c =>
            {
                personReasonAnalysis.DeletedList.Add(c);
            });
        }
        /// <summary>
        /// 工作流原因分析提交
        /// </summary>
        /// <param name="fluctuantList"></param>
        /// <param name="model"></param>
        public virtual void ReasonAnalysisSubmit(EntityList<ReasonAnalysis> fluctuantList, ReasonAnalysisModel model)
        {
            using (SingleTransactionScope scope =
                DbAccesserFactory.TransactionScope(PdcaWorkFlowEntityDataProvider.ConnectionStringName,System.Data.IsolationLevel.Unspecified))
            {
                var instance = _flowInstanceController.GetWorkFlowInstance(model.WorkflowInstanceId);
                // The bill id comes from the instance variables. Unboxing needs the stored value
                // to be a double, and a missing key throws.
                var improvementId = (double) instance.Variables.Data["BillId"];
                // The personal set is reasons on this bill that the current user created or last
                // updated.
                var reasonList = Query<ReasonAnalysis>()
                    .Join<Problem>((a,b)=>a.ProblemId == b.Id)
                    .Where<Problem>((a,b)=>(a.CreateBy==AppRuntime.IdentityId || a.UpdateBy == AppRuntime.IdentityId) && b.ImprovementId==improvementId).ToList();
                HandFluctuantReasonAnalysis(fluctuantList, reasonList);
             
                var improvement = _rfs.GetById<Improvement>(improvementId);
                // The checks run on the merged, unsaved list, so the client's pending edits are
                // validated before they are written.
                ReasonAnalysisCheck(reasonList,improvementId);

                // IsWorkFlowSubmit marks these reasons as handed in. PdcaReasonTrun transfers only
                // reasons where it is still false.
                reasonList.ForEach(p=>p.IsWorkFlowSubmit =true);

                _rfs.Save(reasonList);
               
                // Whole-bill consistency checks run only for the last submitter, when no other
                // to-do or doing task remains at this activity.
                if (!AppRuntime.Service.Resolve<WorkFlowTaskController>().ExistToDoOrDoingTask(model.FlowInstanceId, model.ActivityId,
                    model.FlowTaskId))
                {
                    LastSubmitCheckReasonAnalysis(improvement);
                }
                scope.Complete();
            }
            var eventService = AppRuntime.Service.Resolve<IPdcaWorkFlowEventService>();
            // The workflow advances only after the reasons are committed.
            eventService.TriggerReasonAnalysis(model);
        }

        private void LastSubmitCheckReasonAnalysis(Improvement improvement)
        {
            SaveCheck(improvement);
        }

        private void SaveCheck(Improvement improvement)
        {
            #region 检查问题列表的合法性
            // The bill needs at least one problem, and no two problems may share a description.
            // Example: three problems with two identical descriptions group into two keys, 2 ≠ 3,
            // so the check fails.
            if (improvement.ProblemList.Count == 0)
            {
                throw new ValidationException("请填写问题列表。".L10N());
            }
            if (improvement.ProblemList.GroupBy(p => new { p.DefectDescritption }).Count() != improvement.ProblemList.Count )
            {
                throw new ValidationException("问题列表中存在相同的问题。".L10N());
            }
            improvement.ProblemList.ForEach(
                problem =>
                {
                    SaveCheckForSingleProblem(problem);
                }
            );
            #endregion
        }
        private void SaveCheckForSingleProblem(Problem problem)
        {
            // A problem marked not rectified may have no reasons. A not-rectified problem that
            // does have reasons is still checked below.
            if (problem.ReasonAnalysisList.Count == 0 && problem.IsRectifyed == YesNo.No)
            {
                return;
            }
            if (problem.ReasonAnalysisList.Count == 0)
            {
                throw new ValidationException("请填写问题[{0}]的原因分析。".L10nFormat(problem?.DefectDescritption));
            }

            // Duplicate analysis text within one problem is rejected, naming the first duplicated
            // value.
            var errorRa = problem.ReasonAnalysisList.GroupBy(ra => new { ra.AnalysisReason })
                .Select(g => new {Key = g.Key, Count = g.Count()}).ToArray().Where(r => r.Count > 1).ToArray();
            if (errorRa.Length > 0)
            {
                throw new ValidationException("相同问题中存在相同原因[{0}]。".L10nFormat(errorRa[0].Key.AnalysisReason));
            }

            // Only top-level reasons must carry a category. Child reasons may leave it null.
            if (problem.ReasonAnalysisList.Where(r => r.TreePId == null && r.Category==null).Count() > 0)
            {
                throw new ValidationException("有原因未选择原因类别，请选择。".L10N());
            }
            if (problem.ReasonAnalysisList.Where(r => r.AnalysisReason.IsNullOrWhiteSpace()).ToList().Count > 0)
            {
                throw new ValidationException("原因分析中有记录没有填写“原因”。".L10N());
            }
            if (problem.ReasonAnalysisList.Where(r => r.Reason.IsNullOrWhiteSpace()).ToList().Count > 0)
            {
                throw new ValidationException("原因分析中有记录没有填写“原因简写”。".L10N());
            }
        }
       

        /// <summary>
        /// Walks depth-first and adds every node below id, parents before children. A null or
        /// non-positive id starts from the roots. Example: root 1 with children 2 and 3, and 4
        /// under 2, yields [1, 2, 4, 3].
        /// </summary>
        private void GetTreeLeafNodes(List<ReasonAnalysis> list, double? id, ref List<double> ids)
        {
            if (list == null) return;
            List<ReasonAnalysis> l;

            if (id > 0)
                l = list.Where(t => t.TreePId == id).ToList();
            else
                l = list.Where(t => t.TreePId == null).ToList();
            if (!l.Any()) return;

            foreach (var c in l)
            {
                ids.Add(c.Id);
                GetTreeLeafNodes(list, c.Id, ref ids);
            }
        }

        /// <summary>
        /// pdca原因分析转出
        /// </summary>
        /// <param name="improvementId"></param>
        /// <param name="currentEmpId"></param>
        /// <param name="trunToEmpId"></param>
        public virtual void PdcaReasonTrun(double improvementId, double currentEmpId, double trunToEmpId)
        {
            // Transfers only reasons on this bill created by the outgoing employee and not yet
            // handed in. The filter applies to the reason's own CreateBy and IsWorkFlowSubmit.
            var analysis= Query<ReasonAnalysis>()
                .Join<Problem>((r,p)=>r.ProblemId==p.Id&&p.ImprovementId==improvementId)
                .Where(p=>p.CreateBy == currentEmpId && !p.IsWorkFlowSubmit)
                .ToList();

            if (analysis.IsNotEmpty())
            {
                analysis.ForEach(p => p.CreateBy = trunToEmpId);
                _rfs.Save(analysis);
            }
            
        }
        #endregion
    }
}
