/*
 * Defines the user-task workflow step in which analysts record root-cause analyses for a PDCA
 * report. On arrival it creates the analysis rows for the bill's analysts and sets the report
 * state to Analysis. Tasks go to the analysts named in the bill variable, or to the configured
 * handler when that variable is absent. The step is Done once no to-do or in-progress task
 * remains. A turn-over swaps the current user for the target person in the analyst list.
 */
using System;
using System.Linq;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using Newtonsoft.Json;
using Elsa;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Services;
using Elsa.Services.Models;
using Elsa.Design;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Services;
using CYVIVO.EventMessages.WorkFlows.QMS.PDCA;
using CYVIVO.PDCA.Report;
using CYVIVO.PDCA.Common;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.PDCA.WorkFlow.Report.Activities.Bill;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Models;
using CYVIVO.Resources.Employees;
using CYVIVO.WorkFlow.WorkFlowInstances;

namespace CYVIVO.PDCA.WorkFlow.Report.Activities.ReasonAnalysises
{
    /// <summary>
    /// ActivityList ties this step to ReasonAnalysisActivityListQueryer, which supplies the list
    /// rows for the bill.
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "PDCA质量改进", Description = "原因分析", DisplayName = "原因分析", IconType = ActivityIconType.UserTask, Outcomes = new[] { OutcomeNames.Done })]
    [ActivityList(typeof(ReasonAnalysisActivityListQueryer))]
    public class ReasonAnalysisActivity : PanelBlockingActivity
    {
        #region 属性

        /// <summary>
        /// 列表视图
        /// </summary>
        [ActivityInput(Label = "列表视图", DefaultValue = true, UIHint = ActivityInputUIHints.CheckBox, Order = -1)]
        public override bool isListView { get; set; } = true;

        /// <summary>
        /// 处理人
        /// </summary>
        [ActivityInput(Label = "处理人", UIHint = CyvivoActivityInputUIHints.OrgTree, Order = -1)]
        public override string handler { get; set; }

        /// <summary>
        /// 处理方式
        /// </summary>
        [ActivityInput(Label = "处理方式", DefaultValue = ActivityPassType.All, UIHint = ActivityInputUIHints.Dropdown, OptionsProvider = typeof(ActivityPassTypeOptionsProvider), Hint = "全部: 所有处理方式人处理完毕进入下一节点. 任何一个: 其中一个处理方式人处理完毕进入下一节点.", Order = -1)]
        public override ActivityPassType passType { get; set; }

        /// <summary>
        /// 实体类型
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)] public override string entityTypeName { get; set; } = typeof(ReasonAnalysis).FullName;

        #endregion

        #region 方法

        protected override void GenerateFlowTask(ActivityExecutionContext context)
        {
            // The bill variable decides who gets tasks: if it exists, tasks go to its analysts; if
            // not, to the handler configured on the activity.
            var bill = context.GetCyvivoVariable<PdcaReportBillVariable>();
            if (bill != null)
            {
                // Looks up the employees by id from ReasonAnalystIdList.
                var analystList = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeList(bill.ReasonAnalystIdList);
                var employeeController = AppRuntime.Service.Resolve<EmployeeController>();
                _workflowController.GenerateFlowTasks(
                  context,
                  analystList.Select(p => employeeController.ChangeToCommonEmployee(p)).AsEntityList(),
                  GetType().FullName);
            }
            else
            {
                // The fallback path passes the raw handler string to the workflow controller.
                _workflowController.GenerateFlowTasks(context, handler, GetType().FullName);
            }
        }

        public override void OnArriveActivityExecute(ActivityExecutionContext context)
        {
            var bill = context.GetCyvivoVariable<PdcaReportBillVariable>();
            // This hook reads the bill variable without a null fallback, so it requires
            // PdcaReportBillVariable to be set before the step is reached. It initialises the
            // analysis rows first, then moves the report state to Analysis.
            AppRuntime.Service.Resolve<ReasonAnalysisController>().InitFlowReasonAnalysis(bill.BillId, bill.ReasonAnalystIdList);
            AppRuntime.Service.Resolve<ImprovementController>().UpdatePdcaReportState(bill.BillId, BillState.Analysis);
        }

        protected override IActivityExecutionResult ReturnResult(ActivityExecutionContext context)
        {
            if (context.Input is ReasonAnalysisModel model)
            {
                // Passes the instance, activity and submitted task ids to the task controller. Any
                // to-do or in-progress task found keeps the step suspended.
                if (AppRuntime.Service.Resolve<WorkFlowTaskController>().ExistToDoOrDoingTask(model.FlowInstanceId, model.ActivityId, model.FlowTaskId))
                {
                    return Suspend();
                }
                else
                {
                    return Done();
                }
            }
            // Inputs that are not ReasonAnalysisModel keep the base class's result.
            return base.ReturnResult(context);
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            if (context.Input is TriggerModel model)
            {
                // Writes a passed record only for TriggerModel inputs; other inputs save nothing.
                SaveFlowProcessRecordWithMessage(context, "通过", model.TriggerPeople, model.FlowTaskId);
            }
        }
        #endregion
        protected override void OnTrun(ActivityExecutionContext context, TrunInput input, string activityTypeName, string activityType)
        {
            // The whole turn-over runs only when BillId is stored as a double; otherwise neither
            // the controller nor the analyst list is touched.
            var billId = context.GetVariable("BillId");
            if (billId is double)
            {
                var id = (double)billId;
                AppRuntime.Service.Resolve<PdcaReportWorkflowController>().PdcaReasonTrun(id, AppRuntime.IdentityId, input.TrunToPeopleId);

                // 分析人修改
                var personIdList = context.GetCyvivoVariable<PdcaReportBillVariable>().ReasonAnalystIdList;
                // The current user is replaced in place by the target person. For example, with
                // [A, B], if A turns to C the list becomes [A→C, B] = [C, B].
                var index = personIdList.IndexOf(AppRuntime.IdentityId);
                if (index >= 0)
                {
                    personIdList[index] = input.TrunToPeopleId;
                    // Distinct drops a duplicate when the target is already an analyst. For
                    // example, [A, B] with A turning to B gives [B, B], then [B].
                    personIdList = personIdList.Distinct().ToList();
                }
                // The variable is written back even when the current user was not in the list, in
                // which case the list is unchanged.
                context.SetVariable("ReasonAnalystIdList", personIdList);
            }
        }
    }
}
