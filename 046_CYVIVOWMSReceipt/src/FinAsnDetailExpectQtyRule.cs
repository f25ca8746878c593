/*
 * Property rule bound to the expected-quantity property of ASN details. It rejects any expected
 * quantity of zero or less.
 */
using SFC = CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 预期数量验证规则
    /// </summary>
    [DisplayName("预期数量验证规则")]
    [Description("预期数量必须大于0")]
    public class FinAsnDetailExpectQtyRule : PropertyRule<FinAsnDetail>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get
            {
                return BaseAsnDetail.ExpectQtyProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            FinAsnDetail obj = entity as FinAsnDetail;
            // A null cast result skips the check. For example, 0 or -1 fails and 1 passes.
            if (obj != null && obj.ExpectQty <= 0)
            {
                e.BrokenDescription = "预期数量必须大于0".L10N();
            }
        }
    }
}
