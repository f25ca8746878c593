/*
 * Per-row property rule on a bill's Item that breaks when the linked item is in the Disable state.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Common;
using System.ComponentModel;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验单物料状态验证
    /// </summary>
    [DisplayName("来料检验单物料状态验证")]
    [Description("来料检验单物料状态必须为可用")]
    public class IqcBillItemRule : PropertyRule<IqcBill>
    {
        public IqcBillItemRule()
        {
            MessageBuilder = e => "物料状态必须为可用".L10N();
            Scope = MetaModel.EntityStatusScopes.PerRow;
        }

        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            var iqcBill = entity as IqcBill;
            // A bill with no item passes, because the null-conditional yields null, which never
            // equals Disable.
            if (iqcBill.Item?.State == CYVIVO.Domain.State.Disable) e.BrokenDescription = MessageBuilder(iqcBill);
        }

        protected override IManagedProperty Property
        {
            get { return BillBase.ItemProperty; }
        }
    }
}
