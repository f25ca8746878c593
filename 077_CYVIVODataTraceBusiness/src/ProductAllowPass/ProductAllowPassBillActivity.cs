/*
 * A workflow panel activity for the quality-control step of the finished-product release record.
 * It points the workflow at the ProductAllowPassBill entity type and its assembly, and lists bills
 * through ProductAllowPassBillActivityListQueryer. When a process record is saved, the input type
 * decides the message. A quality audit input is logged with isBackground false, and a policy audit
 * input with isBackground true. Arriving at the node does nothing extra.
 */
using Elsa.Services.Models;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json.Linq;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.Resources;
using Elsa.Attributes;
using System.ComponentModel;
using CYVIVO.DataTrace.Business.ProductAllowPass;
using CYVIVO.DataTrace.Business.ProductAllowPass.Models;
using CYVIVO.DataTrace.Business.ProductAllowPassBills;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
    /// <summary>
    /// 成品放行记录表活动
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "成品放行记录表-品管", DisplayName = "成品放行记录表-品管", IconType = ActivityIconType.Entity)]
    [ActivityList(typeof(ProductAllowPassBillActivityListQueryer))]
    public class ProductAllowPassBillActivity : PanelBlockingActivity
    {
        /// <summary>
        /// The getter returns true and the setter discards its value, so this node counts as a
        /// trace node whatever the configuration supplies.
        /// </summary>
        [ActivityInput(Label = "是否追溯节点", DefaultValue = true, UIHint = "checkbox", Order = -1)]
        public virtual bool isDataTrace
        {
            get { return true; }
            set { }
        }

     
        /// <summary>
        /// 品管审核人
        /// </summary> 
        [ActivityInput(Label = "品管审核人", UIHint = "org-tree")]
        public override string handler { get; set; }

        /// <summary>
        /// 实体类型, 示例: xxx.Claim
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(ProductAllowPassBill).FullName;

        /// <summary>
        /// 工程名
        /// </summary>
        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(ProductAllowPassBill).GetQualifiedName();

        /// <summary>
        /// 审核方式
        /// </summary>
        [ActivityInput(Label = "审核方式", DefaultValue = ActivityPassType.Any, UIHint = "dropdown", Order = -1, OptionsProvider = typeof(ActivityPassTypeOptionsProvider), Hint = "全部: 所有审核人处理完毕进入下一节点. 任何一个: 其中一个审核人处理完毕进入下一节点.")]
        public override CYVIVO.WorkFlow.Core.ActivityProperty.ActivityPassType passType { get; set; } = CYVIVO.WorkFlow.Core.ActivityProperty.ActivityPassType.Any;



        /// <summary>
        /// Turns on list view and starts handler as an empty string rather than null.
        /// </summary>
        public ProductAllowPassBillActivity()
        {
            this.isListView = true;
            this.handler = "";
        }

        /// <summary>
        /// The input is matched by type, quality audit first. The result enum's label becomes the
        /// message and TriggerPeople becomes the processors. Any other input type saves no record
        /// in this override.
        /// </summary>
        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            if (context.Input is QualityAuditInputModel q)
            {
                SaveFlowProcessRecordWithMessageExt(context, q.QualityAuditResult.ToLabel(), q.TriggerPeople, q.FlowTaskId, false);
            }
            else if (context.Input is PolicyAuditInputModel p)
            {
                SaveFlowProcessRecordWithMessageExt(context, p.PolicyAuditResult.ToLabel(), p.TriggerPeople, p.FlowTaskId, true);
            }
        }

        /// <summary>
        /// Passes every argument unchanged to the workflow controller, which builds and saves the
        /// record.
        /// </summary>
        protected void SaveFlowProcessRecordWithMessageExt(ActivityExecutionContext context, string message, string processors, double? flowTaskId, bool isBackground)
        {
            _workflowController.GenerateAndSaveFlowProcessRecord(context, message, processors, flowTaskId, isBackground);
        }



        /// <summary>
        /// Left empty, so arriving at this node starts no additional work.
        /// </summary>
        public override void OnArriveActivityExecute(ActivityExecutionContext context)
        {

        }



    }
}
