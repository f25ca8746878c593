/*
 * Holds the start node of the unqualified-audit workflow. The node's configured inspection type
 * selects the bill entity type it works on. At run time the node stores the incoming audit
 * variable, checks that its inspection type matches, and records a start entry naming the starter.
 * A rejection arriving back at this node records an automatic restart instead. An options provider
 * fills the designer dropdown with the eight inspection types plus an empty choice.
 */
namespace CYVIVO.QMS.WorkFlow.Activities.InitAudit
{
    using Elsa.Attributes;
    using Elsa.Design;
    using Elsa.Metadata;
    using Elsa.Services.Models;
    using CYVIVO.Common.WorkFlow.Models;
    using CYVIVO.Core.Inspections;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
    using CYVIVO.WorkFlow.Core;
    using CYVIVO.WorkFlow.Core.Attributes;
    using CYVIVO.WorkFlow.Core.Enums;
    using CYVIVO.WorkFlow.Models;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// 不合格审核单据信息
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "不合格审核", Description = "不合格审核单据信息", DisplayName = "不合格审核单据信息", IconType = ActivityIconType.Initial,
        Outcomes = new string[] { "Done" })]
    public class InitAudit : PanelAutoPassActivity
    {
        /// <summary>
        /// 检验类型
        /// </summary>
        private InspectionType? _billInspType;
        [ActivityInput(Label = "检验类型", UIHint = "dropdown", OptionsProvider = typeof(InspTypeOptionsProvider))]
        public InspectionType? billInspType
        {
            get { return _billInspType; }
            set
            {
                // The switch is evaluated before any assignment, so entityTypeName and the type
                // change together. For example, 首件检验 sets the FirstInspBill type name. A null or
                // unlisted value throws a ValidationException, and both fields keep their previous
                // values.
                entityTypeName = value switch
                {
                    InspectionType.IQC => "CYVIVO.IQC.IqcBills.IqcBill",
                    InspectionType.入库检验 => "CYVIVO.IQC.ResidentBills.ResidentBill",
                    InspectionType.首件检验 => "CYVIVO.PQC.FirstInspBills.FirstInspBill",
                    InspectionType.巡检 => "CYVIVO.PQC.PatrolInspBills.PatrolInspBill",
                    InspectionType.抽检 => "CYVIVO.PQC.SamplingInspBills.SamplingInspBill",
                    InspectionType.制程检验 => "CYVIVO.OQC.OobInspBills.OobInspBill",
                    InspectionType.出库检验 => "CYVIVO.OQC.ShippingInspBills.ShippingInspBill",
                    InspectionType.复检 => "CYVIVO.Recheck.RecheckInspBills.RecheckInspBill",
                    _ => throw new ValidationException("开始节点未配置检验类型".L10N()),
                };
                _billInspType = value;
            }
        }

        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
			if (context.Input is InitAuditInput input)
			{
                // The variable is set on the context before the type check runs.
                base.SetVariable(context, input.Variable);
                // A node whose type was never configured holds null, so a non-null input type
                // counts as a mismatch and throws.
                if (input.Variable.InspectionType != billInspType)
                    throw new ValidationException("单据检验类型与节点检验类型不一致。".L10N());
                SaveFlowProcessRecordWithMessage(context, "发起", input.Variable.Starter);
            }
            else if (context.Input is RejectArriveInput)
            {
                SaveFlowProcessRecordWithMessage(context, "自动重新发起", "");
            }
        }
    }

    public class InitAuditInput
    {
        public UnqualifiedAuditVariable Variable { get; set; }
    }

    public class InspTypeOptionsProvider : IActivityPropertyOptionsProvider
    {
        public object GetOptions(PropertyInfo property)
        {
            var list = new List<SelectListItem>();
            InspectionType[] type = new InspectionType[]
            {
                InspectionType.IQC,
                InspectionType.入库检验,
                InspectionType.首件检验,
                InspectionType.抽检,
                InspectionType.巡检,
                InspectionType.制程检验,
                InspectionType.出库检验,
                InspectionType.复检
            };
            // The empty entry with a null value comes first so the dropdown can show no selection.
            list.Add(new SelectListItem("", null));
            foreach (var t in type)
            {
                var label = t.ToLabel();
                // Each option's value is the enum's integer as text, while the label comes from
                // ToLabel.
                list.Add(new SelectListItem(label, ((int)t).ToString()));
            }
            return list;
        }
    }
}
