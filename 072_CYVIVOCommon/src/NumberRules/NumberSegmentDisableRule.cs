/*
 * Runs the base check for references only when the entity is a NumberSegment whose Status is 有效.
 * Other statuses and non-segment entities pass unchecked.
 */
using CYVIVO;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.NumberRules
{
    public class NumberSegmentDisableRule : NotUsedByReferenceRule
    {

        protected override void Validate(CYVIVO.Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var seg = entity as NumberSegment;

            if (seg != null && seg.Status == StatusType.有效)
            {
                base.Validate(entity, e);
            }
        }
    }
}
