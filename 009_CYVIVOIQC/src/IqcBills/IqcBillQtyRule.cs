/*
 * Property rule on a bill's Qty that breaks when the quantity is zero or negative. For example,
 * Qty 0 or -1 yields the localized must-be-greater-than-zero message, while Qty 1 passes.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using System.ComponentModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验单单据数量验证
    /// </summary>
    [DisplayName("来料检验单数量验证")]
    [Description("来料检验单数量限制不能为0")]
    public class IqcBillQtyRule : PropertyRule<IqcBill>
    {
        public IqcBillQtyRule()
        {
            MessageBuilder = e => "单据数量必须大于0".L10N();
        }

        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            var iqcBill = entity as IqcBill;
            if (iqcBill.Qty <= 0) e.BrokenDescription = MessageBuilder(iqcBill);
        }

        protected override IManagedProperty Property
        {
            get { return BillBase.QtyProperty; }
        }
    }
}
