/*
 * Blocks submitting a resident inspection bill whose item is marked unavailable, attaching the
 * localized message as the broken description.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.Items;


namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂检验单物料状态验证
    /// </summary>
    [DisplayName("驻厂检验单物料状态验证")]
    [Description("驻厂检验单物料状态必须为可用")]
    public class ResidentBillItemRule : PropertyRule<ResidentBill>
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ResidentBillItemRule()
        {
            // The Submit scope makes the rule run when the bill is submitted.
            this.Scope = EntityStatusScopes.Submit;
            this.MessageBuilder = e => "物料状态必须为可用".L10N();
        }

        protected override IManagedProperty Property
        {
            get { return BillBase.ItemProperty; }
        }
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var bill = entity as ResidentBill;

            // Only the Unavailable state breaks the rule; any other item state passes.
            if (bill.Item.State == CYVIVO.Domain.State.Unavailable)
            {
                e.BrokenDescription = this.MessageBuilder(bill);
            }
        }
    }
}
