/*
 * Rejects a return ASN detail line whose LotAtt01 date is later than its LotAtt02 date, naming the
 * line number; scoped to local and existing entities.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细批次属性数据验证
    /// </summary>
    [DisplayName("ASN明细批次属性数据验证")]
    [Description("ASN明细生产日期必须小于等于失效日期")]
    public class RetAsnDetailLotDateCompareRule : EntityRule<RetAsnDetail>
    {
        public RetAsnDetailLotDateCompareRule()
        {
            this.Scope = EntityStatusScopes.Local | EntityStatusScopes.Existed;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var BillDetail = entity as RetAsnDetail;
            // The dates are checked only when both are set, and equal dates pass because the test
            // is strictly greater.
            if (BillDetail.LotAtt01 != null && BillDetail.LotAtt02 != null && BillDetail.LotAtt01 > BillDetail.LotAtt02)
                e.BrokenDescription = string.Format(@"ASN明细行号为：{0}的生产日期必须小于等于失效日期".L10nFormat(BillDetail.LineNo));
        }
    }
}
