/*
 * Entity rule, checked on save or submit, that requires an ASN detail's LotAtt01 to be no later
 * than its LotAtt02. The message calls these the production date and the expiry date.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Common;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细批次属性数据验证
    /// </summary>
    [DisplayName("ASN明细批次属性数据验证")]
    [Description("ASN明细生产日期必须小于等于失效日期")]
    public class FinAsnDetailLotDateCompareRule : EntityRule<FinAsnDetail>
    {
        public FinAsnDetailLotDateCompareRule()
        {
            Scope = EntityStatusScopes.TobeSaved | EntityStatusScopes.Submitted;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            FinAsnDetail obj = entity as FinAsnDetail;
            // The comparison runs only when both values are set. If either is null the rule
            // passes, and equal dates also pass.
            if (obj.LotAtt01.HasValue && obj.LotAtt02.HasValue && obj.LotAtt01.GetValueOrDefault() > obj.LotAtt02.GetValueOrDefault())
                e.BrokenDescription = string.Format("ASN明细行号为：{0}的生产日期必须小于等于失效日期".L10nFormat(obj.LineNo));
        }
    }
}
