/*
 * Requires the expected quantity of a return ASN detail line to be greater than zero, and reports
 * a localized message against that property.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 预期数量验证规则
    /// </summary>
    [DisplayName("预期数量验证规则")]
    [Description("预期数量必须大于0")]
    public class RetAsnDetailExpectQtyRule : PropertyRule<RetAsnDetail>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return BaseAsnDetail.ExpectQtyProperty;
            }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as RetAsnDetail;
            // Entities that are not RetAsnDetail are skipped; zero and negative values fail, so 0
            // or -1 breaks the rule while 0.5 passes.
            if (detail != null && detail.ExpectQty <= 0)
            {
                e.BrokenDescription = "预期数量必须大于0".L10N();
            }
        }
    }

}
