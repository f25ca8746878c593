/*
 * Rejects an experience when any of its measures has null, empty or whitespace-only text, and sets
 * a localized broken-rule description; an experience with no measures passes.
 */
using System.ComponentModel;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.PDCA.Experiences
{
    /// <summary>
    /// 改善经验库下的改善对策不允许为空
    /// </summary>
    [DisplayName("改善经验库下的改善对策不允许为空")]
    [Description("改善经验库下的改善对策不允许为空")]
    public class MeasuresRequiredRule : EntityRule<Experience>
    {
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            
            //改善对策验证
            Experience experience = entity as Experience;
            // Any stops at the first blank measure, so a single blank entry is enough to break the
            // rule.
            if (experience.MeasureList.Any(p => p.Measure.IsNullOrEmpty() || p.Measure.IsNullOrWhiteSpace()))
                e.BrokenDescription = "改善经验库下的改善对策不允许为空".L10N();
            
        }
    }
}
