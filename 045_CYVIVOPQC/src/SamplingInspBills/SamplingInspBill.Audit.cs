/*
 * Two submit-time rules for sampling-inspection bill detail rows, on the defect-description
 * property and the defect-codes property. Each runs only once the parent bill's status is
 * Completed and the row has a positive defect quantity, and then reports the missing field. The
 * error text comes from a shared MessageBuilder that reloads the bill by id and asks
 * BillBaseController for the row's position among details of the same check tag.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using System.ComponentModel;

namespace CYVIVO.PQC.SamplingInspBills {
    /// <summary>
    /// PQC抽检单单据明细 验证规则
    /// </summary>
    [DisplayName("PQC抽检单提交验证")]
    [Description("检验项目不合格测试值必须填写缺陷描述")]
    public class SamplingInspBillDetailDescriptionRule : Domain.Validation.PropertyRule<SamplingInspBillDetail> {
        public SamplingInspBillDetailDescriptionRule() {
            // The message reloads the bill by id rather than using the detail's navigation
            // property, then numbers the row within bill.DetailList for the row's CheckTag.
            MessageBuilder = e => {
                var dtl = e as SamplingInspBillDetail;
                var bill = RF.GetById<SamplingInspBill>(dtl.SamplingInspBillId);
                var baseController = AppRuntime.Service.Resolve<BillBaseController>();
                var index = baseController.IndexOfDetails(dtl, bill.DetailList, dtl.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷描述".L10nFormat(dtl.CheckTag.ToLabel(), index, dtl.InspectItemName);
            };
        }
        protected override IManagedProperty Property { get { return BillDetailBase.DefectDescriptionProperty; } }
        protected override void Validate(IEntity entity, RuleArgs e) {
            var dtl = entity as SamplingInspBillDetail;
            // Disabled rows and rows with no parent bill are skipped.
            if (!dtl.IsEnable || dtl.SamplingInspBill == null) return;
            // Drafts or in-progress bills may still lack descriptions; the rule only applies after
            // the status reaches Completed.
            if (dtl.SamplingInspBill.InspectionStatus != InspectionStatus.Completed) return;
            if (dtl.DefectQty>0 && dtl.DefectDescription.IsNullOrWhiteSpace()) {
                e.BrokenDescription = MessageBuilder(dtl);
            }
        }
    }
    /// <summary>
    /// PQC抽检单单据明细 验证规则 不合格时缺陷代码必须填写
    /// </summary>
    [DisplayName("PQC抽检单提交验证")]
    [Description("检验项目不合格必须填写缺陷代码")]
    public class SamplInspBillDetailDefectRule : Domain.Validation.PropertyRule<SamplingInspBillDetail> {
        public SamplInspBillDetailDefectRule() {
            MessageBuilder = e => {
                var dtl = e as SamplingInspBillDetail;
                var bill = RF.GetById<SamplingInspBill>(dtl.SamplingInspBillId);
                var baseController = AppRuntime.Service.Resolve<BillBaseController>();
                var index = baseController.IndexOfDetails(dtl, bill.DetailList, dtl.CheckTag);
                return "{0} 行号:{1}，项目:{2} 缺少缺陷代码".L10nFormat(dtl.CheckTag.ToLabel(), index, dtl.InspectItemName);
            };
        }
        protected override IManagedProperty Property { get { return BillDetailBase.DefectCodesProperty; } }
        protected override void Validate(IEntity entity, RuleArgs e) {
            var dtl = entity as SamplingInspBillDetail;
            // Unlike the description rule, this one does not look at IsEnable, so disabled rows
            // are checked as well.
            if (dtl.SamplingInspBill == null) return;
            if (dtl.SamplingInspBill.InspectionStatus != InspectionStatus.Completed) return;
            // Empty or whitespace-only code strings both count as missing; a row with DefectQty of
            // 0 passes whatever its codes.
            if (dtl.DefectQty > 0 && (dtl.DefectCodes.IsNullOrEmpty() || dtl.DefectCodes.IsNullOrWhiteSpace())) {
                e.BrokenDescription = MessageBuilder(dtl);
            }
        }
    }
}
