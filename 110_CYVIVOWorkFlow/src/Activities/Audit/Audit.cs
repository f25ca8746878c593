/*
 * An Elsa blocking workflow step for approvals that overrides its base activity's hooks.
 * GenerateFlowTask creates flow tasks for the handlers, taken from an AuditInput when one is
 * supplied and from the configured handler otherwise. OnActivityExecute hands the work to a lazily
 * resolved IAuditController. SaveFlowProcessRecord logs an "agreed" record when the input is an
 * AuditModel. ReturnResult uses passType and the remaining open tasks to decide between suspending
 * and taking the Agree outcome.
 */
using Elsa;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Metadata;
using Elsa.Services;
using Elsa.Services.Models;
using Newtonsoft.Json;
using CYVIVO.WorkFlow.Controller;
using CYVIVO.Common.WorkFlow;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.WorkFlow.Base.Common.Activities.Audit;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Elsa.Models;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Log;
using CYVIVO.WorkFlow.Models;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Activities.Audit
{
    #region Audit


    /// <summary>
    /// 节点审核
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "通用",
           DisplayName = "审核",
           Description = "审核节点",
           IconType = ActivityIconType.Audit,
           Outcomes = new[] { OutcomeNames.Agree, OutcomeNames.Reject })]
    public class Audit : PanelBlockingActivity
    {
        #region 规则的属性

        // Defaults to the full name of AuditActivity, the entity that stores the opinion for each
        // task. Order -1 sorts this input ahead of inputs that have a higher order.
        [ActivityInput(Label = "实体类型",
             Order = -1
         )]
        public override string entityTypeName { get; set; } = typeof(AuditActivity).FullName;



        /// <summary>
        /// 审核人
        /// </summary>
        [ActivityInput(Label = "审核人",
                   UIHint = CustomActivityInputUIHintsExt.OrgTree)]
        public override string handler { get; set; }

        // ReturnResult reads this value. All waits until no other open task remains. Any finishes
        // the other open tasks and continues.
        [ActivityInput(Label = "审核方式",
            DefaultValue = ActivityPassType.All,
          UIHint = ActivityInputUIHints.Dropdown,
          OptionsProvider = typeof(ActivityPassTypeOptionsProvider),
          Hint = "全部: 所有审核人处理完毕进入下一节点. " +
          "任何一个: 其中一个审核人处理完毕进入下一节点.")]

        public override ActivityPassType passType { get; set; }

        #endregion
        #region 服务

        private IAuditController auditController;
        // The first access resolves the controller from AppRuntime.Service and caches it in the
        // backing field, so later accesses reuse that instance.
        private IAuditController _auditController
        {
            get
            {
                if (auditController == null)
                {
                    return auditController = AppRuntime.Service.Resolve<IAuditController>();
                }
                else
                {
                    return auditController;
                }
            }
        }



        #endregion

        // An AuditInput wins over the designer setting: its Handler list is serialized to JSON so
        // it has the same string form as the configured handler. Both branches pass this
        // activity's full type name as the task's activity type.
        protected override void GenerateFlowTask(ActivityExecutionContext context)
        {
            AuditInput auditInput = context.Input as AuditInput;

            if (auditInput != null)
            {
                String orgJson = JsonConvert.SerializeObject(auditInput.Handler);

                _workflowController.GenerateFlowTasks(context, orgJson, GetType().FullName);
            }
            else
            {
                _workflowController.GenerateFlowTasks(context, handler, GetType().FullName);
            }
        }

        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
            _auditController.ExecuteAudit(context, this);
        }

        // Writes a record only for an AuditModel input. For example, opinion "OK" gives the
        // message "同意。OK". Any other input writes no record.
        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            if (context.Input is AuditModel input) //审核模型
            {
                string message = "同意。" + input.Opinion;

                SaveFlowProcessRecordWithMessage(context, message, input.TriggerPeople, input.FlowTaskId);
            }
           
        }

        // The inventory organisation is set from the workflow variables before the task queries
        // run. Example with passType All and two handlers: the first approval still sees the other
        // task open and suspends, and the second sees none and returns Agree. If the input is not
        // a TriggerModel, hasTask stays false and the step continues at once.
        protected override IActivityExecutionResult ReturnResult(ActivityExecutionContext context)
        {
            AppRuntime.InvOrg = context.GetCyvivoVariable<VariableBase>().InvOrgId;

            //根据context.Input取到流程任务ID
            bool hasTask = false;  
            if (context.Input is TriggerModel triggerModel)
            {
                hasTask = _workflowController.ExistToDoOrDoingTask(context, triggerModel.FlowTaskId);   
            }


            //审核方式为 选中人审核 并且 任务不为空则代表流程还未走完。
            if (passType == ActivityPassType.All && hasTask)
            {
                return Suspend();
            }
            else
            {
                if (passType == ActivityPassType.Any) 
                {
                    _workflowController.FinishToDoOrDoingFlowTaskInActivitiId(context);
                }

                return Outcome(OutcomeNames.Agree);
            }
        }
    }
}
#endregion
