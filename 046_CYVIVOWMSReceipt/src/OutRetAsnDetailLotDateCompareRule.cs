/*
 * Checks that an outsourced-return ASN detail's LotAtt01 date is not later than its LotAtt02 date.
 * The description names these as the production date and the expiry date.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细批次属性数据有效性验证
    /// </summary>
    [Description("ASN明细生产日期必须小于等于失效日期")]
    [DisplayName("ASN明细批次属性数据验证")]
    public class OutRetAsnDetailLotDateCompareRule : EntityRule<OutRetAsnDetail>
    {
        /// <summary>
        /// Applies the check under every linkage DML scope.
        /// </summary>
        public OutRetAsnDetailLotDateCompareRule()
        {
            //所有状态都要检测
            this.Scope = EntityStatusScopes.AllLinkageDmlScopes;
        }

        /// <summary>
        /// The check is skipped if either date is null. Equal dates pass.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            OutRetAsnDetail asnDtl = entity as OutRetAsnDetail;

            //生产日期必须小于等于失效日期
            if (asnDtl.LotAtt01 != null && asnDtl.LotAtt02 != null && asnDtl.LotAtt01 > asnDtl.LotAtt02)
            {
                // Includes LineNo so the user can find the offending line.
                e.BrokenDescription = "ASN明细行号为：{0}的生产日期必须小于等于失效日期".L10nFormat(asnDtl.LineNo);
            }
        }
    }
}
