/*
 * Validation rule that rejects a failure whose Description equals that of another failure under
 * the same MSR element. It reads the element's FailureList and excludes the failure being checked
 * by Id.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// Fmea失效重复性验证规则
    /// </summary>
    [DisplayName("Fmea失效重复性验证规则")]
    [Description("Fmea同一元素下失效不能重复")]
    class MsrFmeaFailureNotDuplicateRule : EntityRule<MsrFmeaFailure>
    {

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var msrFmeaFailure = entity as MsrFmeaFailure;
            if (msrFmeaFailure != null)
            {
                var element = msrFmeaFailure.MsrFmeaElement;
                // When the navigation property is not loaded, the element is fetched through
                // MsrFmeaElementService by id.
                if (element == null)
                    element = AppRuntime.Service.Resolve<MsrFmeaElementService>()
                        .GetById(msrFmeaFailure.MsrFmeaElementId);
                // Comparison is exact string equality. If the element holds "Leak" with Id 1,
                // saving another "Leak" with Id 2 breaks the rule, while re-saving Id 1 does not.
                if (element.FailureList.Any(c => c.Description == msrFmeaFailure.Description && c.Id != msrFmeaFailure.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下失效不能重复".L10nFormat(element.Name);
            }
        }
    }
}
