/*
 * Validates a PtAsnDetail on add and update. When ExpectQty is below ActualQty, it sets a
 * broken-rule message naming the detail's LineNo. Equal quantities pass: expected 10 with actual
 * 10 is accepted, but actual 11 is rejected.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("ASN明细预期数量与实收数量对比")]
    [Description("ASN明细预期数据必须 >= 实收数量")]
    public class AsnDetailAmountCompareRule : EntityRule<PtAsnDetail>
    {
        public AsnDetailAmountCompareRule()
        {
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var asnDetail = entity as PtAsnDetail;
            if (asnDetail.ExpectQty < asnDetail.ActualQty)
                e.BrokenDescription = string.Format(
                    "ASN明细行号为：{0}的实到数量必须小于等于预期数量".L10nFormat(asnDetail.LineNo));
        }
    }
}
