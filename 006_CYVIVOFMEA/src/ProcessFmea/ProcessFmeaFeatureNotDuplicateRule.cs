/*
 * Validation rule that rejects a characteristic whose Description equals that of another one under
 * the same ProcessFmeaElement.
 */
using System.ComponentModel;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    [DisplayName("Fmea特性重复性验证规则")]
    [Description("Fmea同一元素下特性不能重复")]
    internal class ProcessFmeaFeatureNotDuplicateRule : EntityRule<ProcessFmeaFeature>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var feature = entity as ProcessFmeaFeature;
            if (feature != null)
            {
                // Falls back to loading the element by id through ProcessFmeaElementService when
                // the reference is not loaded.
                var f = feature.ProcessFmeaElement;
                if (f == null)
                    f = AppRuntime.Service.Resolve<ProcessFmeaElementService>().GetById(feature.ProcessFmeaElementId);
                // Excluding the same Id lets an existing feature be saved unchanged; only another
                // entry with identical, case-sensitive text breaks the rule.
                if (f.FeatureList.Any(c => c.Description == feature.Description && c.Id != feature.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下特性不能重复".L10nFormat(f.Name);
            }
        }
    }
}
