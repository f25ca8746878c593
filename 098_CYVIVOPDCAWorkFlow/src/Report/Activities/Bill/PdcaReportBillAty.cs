/*
 * Defines the starting node of the PDCA report workflow, together with the input, variable and key
 * types it works with. The node branches on the type of its input. A form input stores its
 * variable and records the starter. A trigger input stores the reason analyst id list and records
 * the trigger person. On resume it resets the current handling organization and then reruns the
 * internal execution. When a rejection arrives, the node suspends, and if a numeric bill id is
 * stored, the reason is forwarded to the report controller and a rejection message is recorded.
 */
using Elsa;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.Core.Inspections;
using CYVIVO.Items;
using CYVIVO.PDCA.Report;
using CYVIVO.Services;
using CYVIVO.WorkFlow;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.WorkFlow.Models;
using System;
using System.Collections.Generic;

namespace CYVIVO.PDCA.WorkFlow.Report.Activities.Bill
{
    /// <summary>
    /// 报告单开始节点
    /// </summary>
    /// 
    [CyvivoWorkFlowActivity(Category = "PDCA质量改进", Description = "开始节点", DisplayName = "PDCA基本信息", IconType = ActivityIconType._1, Outcomes = new string[] { OutcomeNames.Done })]
    public class PdcaReportBillActivity : PanelAutoPassActivity
    {
        #region 属性

        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(Improvement).FullName;

        #endregion

        // The node has already run once, so the current handling organization is reset before the
        // same internal execution path runs again.
        protected override IActivityExecutionResult OnResume(ActivityExecutionContext context)
        {
            //已经执行过 则赋值 当前处理方处理组织编码
            ResetCurrentIngOrg(context);
            return OnExecuteInternal(context);
        }

        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
            // The input type decides which data is stored. Any other input type stores nothing and
            // writes no process record.
            if (context.Input is PdcaReportBillInput requestSample)
            {
                SetVariable(context, requestSample.Variable);

                SaveFlowProcessRecordWithMessage(context, "基本信息", requestSample.Variable.Starter);
            }
            else if (context.Input is PdcaBillTriggerModel triggerModel)
            {
                // The list is stored under the shared key constant so that later steps can read it
                // back by the same name.
                context.SetVariable(PdcaReportBillAtyPropertys.ReasonAnalystIdList, triggerModel.ReasonAnalystIdList);
                SaveFlowProcessRecordWithMessage(context, "基本信息", triggerModel.TriggerPeople);
            }
        }

        protected override IActivityExecutionResult ReturnResult(ActivityExecutionContext context)
        {
            // A reject input leaves the node suspended, waiting to be started again. Any other
            // input completes it with the Done outcome.
            if (context.Input is RejectArriveInput)
                return Suspend();
            return Done();
        }

        protected override void OnRejectArrive(ActivityExecutionContext context, RejectArriveInput input)
        {
            var billId = context.GetVariable(PdcaReportBillAtyPropertys.BillId);
            // The rejection is forwarded only when the stored bill id is a double. A missing or
            // differently typed value skips both the controller call and the record.
            if (billId is double _billId)
            {
                AppRuntime.Service.Resolve<PdcaReportWorkflowController>().RejectImprovementData(_billId, input.Reason, context.ActivityId);
                SaveFlowProcessRecordWithMessage(context, "被驳回，待质量改进管理重新发起改善");
            }
        }
    }

    /// <summary>
    /// Trigger payload that carries the reason analyst ids in addition to the base trigger data.
    /// </summary>
    [Serializable]
    public class PdcaBillTriggerModel : CYVIVO.Common.WorkFlow.Models.TriggerModel
    {
        public List<double> ReasonAnalystIdList { get; set; }
    }

    // 报告单表单
    public class PdcaReportBillInput
    {

        public PdcaReportBillVariable Variable { get; set; }
    }

    [Serializable]
    public class PdcaReportBillVariable : CYVIVO.Common.WorkFlow.Models.VariableBase
    {
        /// <summary>
        /// Numeric id of the report bill. OnRejectArrive reads the stored BillId variable as a
        /// double to match this type.
        /// </summary>
        public double BillId { get; set; }

        public InspectionType? InspectionType { get; set; }
        public string InspectionTypeName { get; set; }

        public List<double> ReasonAnalystIdList { get; set; }

        public double? BillFormFlowTaskId { get; set; }
    }

    /// <summary>
    /// 工作流属性使用到的Key
    /// </summary>
    public static class PdcaReportBillAtyPropertys
    {
        /// <summary>
        /// 报告改进单ID Key
        /// </summary>
        public const string BillId = nameof(BillId);
        /// <summary>
        /// Each key equals its constant's name; for example, ReasonAnalystIdList is the string
        /// "ReasonAnalystIdList".
        /// </summary>
        public const string ReasonAnalystIdList = nameof(ReasonAnalystIdList);

    }
}
