/*
 * Applies the same check as the defect-code rule to the free-text defect description. An enabled
 * detail on a bill in Editing status with DefectQty above zero must have a non-blank
 * DefectDescription. Otherwise the message carries the check tag's label, the row number and the
 * item name.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 不良代码描述验证。
    /// </summary>
    [DisplayName("成品检验单提交验证")]
    [Description("检验项目不合格测试值必须填写缺陷描述")]
    public class ShipBillDetailDescriptionRule : PropertyRule<ShippingInspBillDetail>
    {
        public ShipBillDetailDescriptionRule()
        {
            MessageBuilder = e =>
            {
                var dtl = e as ShippingInspBillDetail;
                var shippingInspBill = RF.GetById<ShippingInspBill>(dtl.ShippingInspBillId);
                int rowNO = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(dtl, shippingInspBill.DetailList, dtl.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷描述".L10nFormat(dtl.CheckTag.ToLabel(), rowNO, dtl.InspectItemName);
            };
        }
        protected override IManagedProperty Property => BillDetailBase.DefectDescriptionProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ShippingInspBillDetail billDtl = entity as ShippingInspBillDetail;

            // 状态属性不可为空
            if (!billDtl.IsEnable || billDtl.ShippingInspBill == null)
                return;

            // Only bills in Editing status are checked; any other status returns with the rule
            // passing.
            if (!(((BillBase)billDtl.ShippingInspBill).InspectionStatus == InspectionStatus.Editing))
                return;

            // 缺陷描述为空
            if (((BillDetailBase)billDtl).DefectQty > 0
                && ((BillDetailBase)billDtl).DefectDescription.IsNullOrWhiteSpace())
            {
                // Example: DefectQty 1 with a null or whitespace DefectDescription breaks the
                // rule. A positive DefectQty is the only trigger, so a blank description with zero
                // defects passes.
                e.BrokenDescription = MessageBuilder(billDtl);
                return;
            }
        }
    }
}
