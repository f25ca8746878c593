/*
 * On add and update, rejects a PtAsnDetail whose LotAtt01 is greater than its LotAtt02 and reports
 * the LineNo; the message calls these the production date and the expiry date. If either value is
 * null the comparison is skipped, and equal values pass.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;


namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("ASN明细批次属性数据验证")]
    [Description("ASN明细生产日期必须小于等于失效日期")]
    public class AsnDetailLotDateCompareRule : EntityRule<PtAsnDetail>
    {
        public AsnDetailLotDateCompareRule()
        {
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var asnDetail = entity as PtAsnDetail;
            if (asnDetail.LotAtt01 != null
                && asnDetail.LotAtt02 != null
                && asnDetail.LotAtt01 > asnDetail.LotAtt02)
                e.BrokenDescription = string.Format(
                    "ASN明细行号为：{0}的生产日期必须小于等于失效日期".L10nFormat(asnDetail.LineNo));
        }
    }
}
