/*
 * A NoReferencedRule for NumberSegment that watches the SegmentId property of NumberRuleDetail for
 * references.
 */
using CYVIVO;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.NumberRules
{
    public class ReferencedNumberSegmentRules : NoReferencedRule<NumberSegment>
    {
        public ReferencedNumberSegmentRules()
        {
            this.Properties.Add(NumberRuleDetail.SegmentIdProperty);
        }
    }
}
