/*
 * Entity rule that breaks when lot attribute 01 of a receipt detail is later than lot attribute
 * 02, which the message calls the production and expiry dates.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细批次属性数据验证
    /// </summary>
    [DisplayName("ASN明细批次属性数据验证")]
    [Description("ASN明细生产日期必须小于等于失效日期")]
    public class PartAsnDetailLotDateCompareRule : EntityRule<PartAsnDetail>
    {
        public PartAsnDetailLotDateCompareRule()
        {
            Scope = EntityStatusScopes.Active | EntityStatusScopes.Inactive;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            //ASN明细批次属性数据验证
            PartAsnDetail asnDetail = entity as PartAsnDetail;

            // If either date is null the check is skipped, and equal dates pass.
            if (asnDetail.LotAtt01 != null && asnDetail.LotAtt02 != null && asnDetail.LotAtt01 > asnDetail.LotAtt02)
                e.BrokenDescription = string.Format("ASN明细行号为：{0}的生产日期必须小于等于失效日期".L10nFormat(asnDetail.LineNo));
        }
    }
}
