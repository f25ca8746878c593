/*
 * Validation rule for finished-goods ASN detail rows, checked when a row is to be saved or
 * submitted. It fails when the expected quantity is below the actual received quantity, and the
 * message names the line number.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Common;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细预期数量与实收数量对比
    /// </summary>
    [DisplayName("ASN明细预期数量与实收数量对比")]
    [Description("ASN明细预期数据必须 >= 实收数量")]
    public class FinAsnDetailAmountCompareRule : EntityRule<FinAsnDetail>
    {
        public FinAsnDetailAmountCompareRule()
        {
            Scope = EntityStatusScopes.TobeSaved | EntityStatusScopes.Submitted;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            FinAsnDetail obj = entity as FinAsnDetail;
            var expectQty = obj.ExpectQty;
            var actualQty = obj.ActualQty;
            // Equal quantities pass: expected 10 with actual 10 is accepted, while expected 8 with
            // actual 10 breaks the rule.
            if (expectQty < actualQty)
                e.BrokenDescription = string.Format("ASN明细行号为：{0}的实到数量必须小于等于预期数量".L10nFormat(obj.LineNo));
        }
    }
}
