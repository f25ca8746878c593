/*
 * Checks that the test values of a detail are filled in. It applies to an enabled detail on a bill
 * in Editing status whose check tag is not Unquantitative. The first SamplingQty test values,
 * ordered by Index, must each carry a CheckValue. The rule is bound to ValueListProperty, and its
 * message reports the row number, computed over the reloaded bill's details, and the item name.
 */
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using System;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 产品成品检验单提交验证
    /// 所有检验值是否已经填写
    /// </summary>
    [DisplayName("产品成品检验单提交验证")]
    [Description("产品成品检验单提交验证所有检验值是否已经填写")]
    public class SumbitShipBillValueNotNullRule : PropertyRule<ShippingInspBillDetail>
    {
        /// <summary>
        /// 项目。
        /// </summary>
        protected internal Entity Value;

        public SumbitShipBillValueNotNullRule()
        {
            MessageBuilder = e =>
            {
                var dtl = e as ShippingInspBillDetail;
                var shippingInspBill = RF.GetById<ShippingInspBill>(dtl.ShippingInspBillId);
                int rowNO = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(dtl, shippingInspBill.DetailList, dtl.CheckTag);
                return "定量 行号:{0},项目:{1} 缺少检验值".L10nFormat(rowNO, dtl.InspectItemName);
            };
        }
        protected override IManagedProperty Property => ShippingInspBillDetail.ValueListProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ShippingInspBillDetail billDtl = entity as ShippingInspBillDetail;
            // 状态属性不可为空
            if ((!billDtl.IsEnable || (billDtl.ShippingInspBill == null))
                || (((BillBase)billDtl.ShippingInspBill).InspectionStatus
                    != InspectionStatus.Editing)
                || (billDtl.CheckTag == CheckTag.Unquantitative))
                return;

            // 排序后，取出与样本数相等的测试值
            var items = billDtl.ValueList.OrderBy(p => p.Index).ToList();
            // Sorting by Index fixes which values count as the first entries, whatever order
            // ValueList returns them in.
            var count = ((BillDetailBase)billDtl).SamplingQty;

            // 样本数为decimal类型，需与下标转换后比较；同时限制下标不超出测试值数量
            for (int i = 0; (decimal)i < count && i < items.Count(); i++)
            {
                // Example: SamplingQty 3 with five values checks positions 0 to 2. With only two
                // values both are checked and the rule passes, since a shortfall is left to the
                // quantity rule. A fractional SamplingQty of 2.5 checks positions 0, 1 and 2.
                var measuredValue = items[i];
                if (measuredValue?.CheckValue == null)
                {
                    // A null entry or a null CheckValue stops the loop at the first gap, with one
                    // message for the whole detail.
                    e.BrokenDescription = MessageBuilder(billDtl);
                    return;
                }
            }
        }
    }
}
