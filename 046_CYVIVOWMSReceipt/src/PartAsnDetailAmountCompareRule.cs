/*
 * Validation rule for a semi-finished receipt detail that breaks when the received quantity
 * exceeds the expected quantity, for both active and inactive entities.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细预期数量与实收数量对比
    /// </summary>
    [DisplayName("ASN明细预期数量与实收数量对比")]
    [Description("ASN明细预期数据必须 >= 实收数量")]
    public class PartAsnDetailAmountCompareRule : EntityRule<PartAsnDetail>
    {
        public PartAsnDetailAmountCompareRule()
        {
            Scope = EntityStatusScopes.Active | EntityStatusScopes.Inactive;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            //ASN明细预期数量与实收数量对比
            PartAsnDetail asnDetail = entity as PartAsnDetail;

            // Equal quantities pass, while expected 10 with actual 12 breaks; the message carries
            // the detail's line number.
            if (asnDetail.ExpectQty < asnDetail.ActualQty)
                e.BrokenDescription = string.Format("ASN明细行号为：{0}的实到数量必须小于等于预期数量".L10nFormat(asnDetail.LineNo));
        }
    }
}
