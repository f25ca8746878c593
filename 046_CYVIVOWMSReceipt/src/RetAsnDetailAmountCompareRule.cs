/*
 * Rejects a return ASN detail line whose received quantity exceeds its expected quantity,
 * reporting the line number; scoped to local and existing entities.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细预期数量与实收数量对比
    /// </summary>
    [DisplayName("ASN明细预期数量与实收数量对比")]
    [Description("ASN明细预期数据必须 >= 实收数量")]
    public class RetAsnDetailAmountCompareRule : EntityRule<RetAsnDetail>
    {
        public RetAsnDetailAmountCompareRule()
        {
            this.Scope = EntityStatusScopes.Local | EntityStatusScopes.Existed;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var ProductTransDetail = entity as RetAsnDetail;
            decimal ExpectQty = ProductTransDetail.ExpectQty;
            decimal? ActualQty = ProductTransDetail.ActualQty;
            // A null ActualQty makes the lifted comparison false, so no error is raised; expected
            // 10 with actual 12 breaks the rule, while 10 with 10 passes.
            if (ExpectQty < ActualQty)
                e.BrokenDescription = string.Format(@"ASN明细行号为：{0}的实到数量必须小于等于预期数量".L10nFormat(ProductTransDetail.LineNo));
        }
    }
}
