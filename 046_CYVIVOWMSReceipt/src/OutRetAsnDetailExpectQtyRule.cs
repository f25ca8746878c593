/*
 * Rejects an outsourced-return ASN detail whose expected quantity is not positive. The rule is
 * bound to the ExpectQty property, and it sets a broken description when the check fails.
 */
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 预期数量验证规则
    /// </summary>
    [Description("预期数量必须大于0")]
    [DisplayName("预期数量验证规则")]
    public class OutRetAsnDetailExpectQtyRule : PropertyRule<OutRetAsnDetail>
    {
        /// <summary>
        /// Ties the rule to BaseAsnDetail's ExpectQty property.
        /// </summary>
        protected override IManagedProperty Property
        {
            get { return BaseAsnDetail.ExpectQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // The pattern match lets entities of any other type pass. Zero and negative values
            // fail. For example, 0 is rejected and 1 passes.
            if (entity is OutRetAsnDetail asnD && (asnD.ExpectQty <= 0))
            {
                e.BrokenDescription = "预期数量必须大于0".L10N();
            }
        }
    }
}
