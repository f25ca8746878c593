/*
 * Validation rule that rejects an MsrFmeaFeature whose Description equals that of another feature
 * under the same element, and reports a localized message naming the element.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// Fmea特性重复性验证规则
    /// </summary>
    [DisplayName("Fmea特性重复性验证规则")]
    [Description("Fmea同一元素下特性不能重复")]
    internal class MsrFmeaFeatureNotDuplicateRule : EntityRule<MsrFmeaFeature>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var en = entity as MsrFmeaFeature;
            if (en != null)
            {
                // Uses the element already on the entity if it is loaded; otherwise it fetches the
                // element by MsrFmeaElementId through the resolved element service.
                var fmeaElement = en.MsrFmeaElement ?? (AppRuntime.Service.Resolve<MsrFmeaElementService>().GetById(en.MsrFmeaElementId));
                // The Id test excludes the entity itself, so saving an existing feature without
                // changing its Description does not count as a duplicate.
                if (fmeaElement.FeatureList.Any(c => c.Description == en.Description && c.Id != en.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下特性不能重复".L10nFormat(fmeaElement.Name);
            }
        }
    }
}
