/*
 * Property rule bound to the expected quantity of a semi-finished receipt detail that rejects zero
 * and negative values.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 预期数量规则
    /// </summary>
    [DisplayName("预期数量验证规则")]
    [Description("预期数量必须大于0")]
    public class PartAsnDetailExpectQtyRule : PropertyRule<PartAsnDetail>
    {
        protected override IManagedProperty Property
        {
            get { return BaseAsnDetail.ExpectQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            PartAsnDetail detail = entity as PartAsnDetail;
            // An entity that is not a PartAsnDetail becomes null here and passes. ExpectQty 0
            // breaks and 1 passes.
            if (detail != null && detail.ExpectQty <= 0)
            {
                e.BrokenDescription = "预期数量必须大于0".L10N();
                return;
            }
        }
    }
}
