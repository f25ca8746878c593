/*
 * Requires defect codes on a shipping inspection detail that records defects. For an enabled
 * detail whose bill is in Editing status, a DefectQty above zero with empty or blank DefectCodes
 * breaks the rule bound to the DefectCodes property. The message gives the check tag's label, the
 * row number computed over the reloaded bill's details, and the inspection item name.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.Utils;
using System.ComponentModel;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 不良代码描述验证。
    /// </summary>
    [DisplayName("成品检验单提交验证")]
    [Description("检验项目不合格测试值必须填写缺陷代码")]
    public class ShipBillDetailDefectRule : PropertyRule<ShippingInspBillDetail>
    {
        public ShipBillDetailDefectRule()
        {
            MessageBuilder = e =>
            {
                var dtl = e as ShippingInspBillDetail;

                // The bill is read again by Id for the row number, so the message depends on the
                // saved bill and its DetailList.
                var shippingInspBill = RF.GetById<ShippingInspBill>(dtl.ShippingInspBillId);
                int rowNO = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(dtl, shippingInspBill.DetailList, dtl.CheckTag);
                return
                "{0} 行号:{1},项目:{2} 缺少缺陷代码"
                .L10nFormat(EnumViewModel.EnumToLabel(dtl.CheckTag), rowNO, dtl.InspectItemName);
            };
        }
        protected override IManagedProperty Property => BillDetailBase.DefectCodesProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ShippingInspBillDetail billDtl = entity as ShippingInspBillDetail;

            // 状态属性不可为空
            if (!billDtl.IsEnable)
                return;

            // This rule checks ShippingInspBill for null before reading its status, like
            // the description rule.
            if (billDtl.ShippingInspBill == null || !(((BillBase)billDtl.ShippingInspBill).InspectionStatus == InspectionStatus.Editing))
                return;

            // 不良代码信息为空
            if (((BillDetailBase)billDtl).DefectQty > 0
                && (billDtl.DefectCodes.IsNullOrEmpty() || billDtl.DefectCodes.IsNullOrWhiteSpace()))
            {
                // Example: DefectQty 2 with DefectCodes of only spaces breaks the rule. DefectQty
                // 0 passes whatever the codes hold.
                e.BrokenDescription = MessageBuilder(billDtl);
                return;
            }
        }
    }
}
