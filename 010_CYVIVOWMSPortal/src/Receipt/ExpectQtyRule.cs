/*
 * Property rule bound to ExpectQtyProperty of BaseAsnDetail: a PtAsnDetail whose ExpectQty is 0 or
 * less gets a broken-rule message, so 0 fails and 1 passes.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.WMS.Receipt;
using System.ComponentModel;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("预期数量验证规则")]
    [Description("预期数量必须大于0")]
    public class ExpectQtyRule : CYVIVO.Domain.Validation.PropertyRule<PtAsnDetail>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get { return BaseAsnDetail.ExpectQtyProperty; }
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var asnDetail = entity as PtAsnDetail;
            // An entity that is not a PtAsnDetail leaves e untouched and passes.
            if (asnDetail != null)
            {
                if (asnDetail.ExpectQty <= 0)
                {
                    e.BrokenDescription = "预期数量必须大于0".L10N();
                }
            }
        }
    }
}
