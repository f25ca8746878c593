/*
 * Property rule on InspectionFreeList.EffectiveEndTime that flags an end time earlier than the
 * start time. It reports the fixed message set in the constructor.
 */
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources;

namespace CYVIVO.QMS.InspectionFreeLists
{
    [DisplayName("失效时间验证")]
    [Description("失效时间不能小于生效时间")]
    public class EffectiveEndTimeRule : PropertyRule<InspectionFreeList>
    {
        public EffectiveEndTimeRule()
        {
            this.MessageBuilder = (e => "失效时间不能小于生效时间".L10N());
        }
        protected override IManagedProperty Property
        {
            get { return InspectionFreeList.EffectiveEndTimeProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var e1 = entity as InspectionFreeList;
            // A missing end time passes, and equal start and end times also pass because the
            // comparison is strict.
            if (e1.EffectiveEndTime != null && e1.EffectiveEndTime < e1.EffectiveStartTime)
            {
                e.BrokenDescription = this.MessageBuilder(e1);
            }

        }

    }
}
