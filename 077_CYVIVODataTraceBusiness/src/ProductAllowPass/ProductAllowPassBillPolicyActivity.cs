/*
 * Compliance step of the release bill workflow, built on ProductAllowPassBillActivity and listed
 * through ProductAllowPassBillActivityListQueryer. It relabels the handler input as the compliance
 * reviewer, picked from the org tree. Its two view-group properties fall back to
 * compliance-specific view names whenever no value is set.
 */
using Elsa.Attributes;
using CYVIVO.Core.Enums;
using CYVIVO.Resources;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.DataTrace.Business.ProductAllowPassBills;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
    /// <summary>
    /// 合规活动
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "成品放行记录表-合规", IconType = ActivityIconType.Inspection, DisplayName = "成品放行记录表-合规")]
    [ActivityList(typeof(ProductAllowPassBillActivityListQueryer))]
    public class ProductAllowPassBillPolicyActivity : ProductAllowPassBillActivity
    {
        /// <summary>
        /// 指派给员工
        /// </summary>
        [ActivityInput(Label = "合规审核人", UIHint = ActivityInputUIHints.OrgTree)]
        public override string handler { get; set; }

        protected string _readonlyViewGroup;
        /// <summary>
        /// 只读视图
        /// </summary>
        [ActivityInput(Order = -1, Label = "查看视图", UIHint = ActivityInputUIHints.SingleLine, DefaultValue = "WorkFlowReadonlyView")]
        public override string readonlyViewGroup
        {
            // A null or empty value falls back to AllowPassBillPolicyReadOnlyView; any non-empty
            // value, including the attribute's WorkFlowReadonlyView default if that gets stored,
            // is returned as set.
            get => _readonlyViewGroup.IsNullOrEmpty() ? "AllowPassBillPolicyReadOnlyView" : _readonlyViewGroup;
            set => _readonlyViewGroup = value;
        }
        protected string _editViewGroup;
        /// <summary>
        /// 编辑视图
        /// </summary>
        [ActivityInput(Order = -1, Label = "编辑视图", DefaultValue = "WorkFlowDetailsView")]
        public override string editViewGroup
        {
            // Same fallback: a null or empty value gives AllowPassBillPolicyEditView.
            get => _editViewGroup.IsNullOrEmpty() ? "AllowPassBillPolicyEditView" : _editViewGroup;
            set => _editViewGroup = value;
        }
    }


}
