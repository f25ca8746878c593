/*
 * Checks, on the sampling-quantity property of a shipping inspection detail, that enough test
 * values were entered. This applies while the bill is in Editing status and the detail's check tag
 * is not Unquantitative. If the detail's sampling quantity is below the configured default
 * quantity, the number of entries in ValueList must reach the sampling quantity. The message
 * builder reloads the bill by Id to compute the detail's row number, passing the check tag to the
 * row lookup.
 */
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 在测试值提供界限值，且样本数小于配置默认数量时，则测试值录入数量须等于样本数的验证
    /// </summary>
    [DisplayName("供应商成品检验单提交验证")]
    [Description("样本数小于配置默认数量时，则测试值录入数量须等于样本数")]
    public class ResBillValueQtyRule : PropertyRule<ShippingInspBillDetail>
    {
        public ResBillValueQtyRule()
        {
            // The message reloads the parent bill from storage by ShippingInspBillId and gets the
            // row number from BillBaseController over that bill's DetailList.
            MessageBuilder = e =>
            {
                var dtl = e as ShippingInspBillDetail;
                var shippingInspBill = RF.GetById<ShippingInspBill>(dtl.ShippingInspBillId);
                int rowNO = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(dtl, shippingInspBill.DetailList, dtl.CheckTag);
                return "定量 行号:{0},项目:{1} 样本数小于配置默认数量时,测试值录入数量须等于样本数".L10nFormat(rowNO, dtl.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailCore.SamplingQtyProperty;
            }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ShippingInspBillDetail billDtl = entity as ShippingInspBillDetail;

            //状态属性不可为空
            if (!billDtl.IsEnable || billDtl.ShippingInspBill == null)
                return;

            if (((BillBase)billDtl.ShippingInspBill).InspectionStatus == InspectionStatus.Editing &&
                billDtl.CheckTag != CheckTag.Unquantitative)
            {
                // The configuration is fetched on each validation, keyed by the ShippingInspBill
                // type.
                var shipConfig = CYVIVO.Common.Configs.ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(ShippingInspBill));

                var sDtl_SamplingQty = ((BillDetailBase)billDtl).SamplingQty;
                var cQty = shipConfig.Qty;
                // Example: config Qty 5, sampling quantity 3 and two values entered gives 3 < 5
                // and 2 < 3, so the rule breaks. A sampling quantity of 5 or more skips the count
                // check. A null config Qty makes the lifted comparison false, so the rule passes.
                if (sDtl_SamplingQty < cQty && cQty != null &&
                    (decimal)billDtl.ValueList.Count() < ((BillDetailBase)billDtl).SamplingQty)
                {
                    e.BrokenDescription = MessageBuilder(billDtl);
                }
            }
        }
    }
}
