/*
 * Rejects a resident inspection bill whose quantity is zero or negative, checking the bill
 * quantity property and setting the localized message as the broken description.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂检验单数量验证
    /// </summary>
    [DisplayName("驻厂检验单数量验证")]
    [Description("驻厂检验单数量不能为0")]
    public class ResidentBillQtyRule : PropertyRule<ResidentBill>
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ResidentBillQtyRule()
        {
            this.MessageBuilder = e => "单据数量必须大于0".L10N();
        }

        protected override IManagedProperty Property
        {
            get { return BillBase.QtyProperty; }
        }
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var resBill = entity as ResidentBill;
            decimal? qty = resBill.Qty;
            // Qty is nullable, so a null quantity compares false and passes; 0 or -1 breaks the
            // rule, and 1 passes.
            if (qty <= 0)
            {
                e.BrokenDescription = this.MessageBuilder(resBill);
            }
        }
    }
}
