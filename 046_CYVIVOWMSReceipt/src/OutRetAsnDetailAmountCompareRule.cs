/*
 * Checks that an outsourced-return ASN detail line never records a received quantity above its
 * expected quantity. The framework calls Validate with the entity being saved, and a failure is
 * reported by setting e.BrokenDescription.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细预期数量与实收数量对比
    /// </summary>
    [Description("ASN明细预期数据必须 >= 实收数量")]
    [DisplayName("ASN明细预期数量与实收数量对比")]
    public class OutRetAsnDetailAmountCompareRule : EntityRule<OutRetAsnDetail>
    {
        /// <summary>
        /// Sets the scope at construction, so every instance is checked under all linkage DML
        /// scopes.
        /// </summary>
        public OutRetAsnDetailAmountCompareRule()
        {
            //所有状态都要检测
            this.Scope = EntityStatusScopes.AllLinkageDmlScopes;
        }

        /// <summary>
        /// Equal quantities pass. ExpectQty 10 with ActualQty 12 fails, and the message names the
        /// line's LineNo.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // Assumes the entity is an OutRetAsnDetail, as the generic base class implies.
            OutRetAsnDetail asnDtl = entity as OutRetAsnDetail;

            //预期数量必须大于等于实收数量
            if (asnDtl.ExpectQty < asnDtl.ActualQty)
            {
                e.BrokenDescription = "ASN明细行号为：{0}的实到数量必须小于等于预期数量".L10nFormat(asnDtl.LineNo);
            }
        }
    }
}
