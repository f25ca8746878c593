/*
 * Validation rule that rejects a failure whose Description equals that of another failure under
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
    [DisplayName("Fmea失效重复性验证规则")]
    [Description("Fmea同一元素下失效不能重复")]
    internal class ProcessFmeaFailureNotDuplicateRule : EntityRule<ProcessFmeaFailure>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var failure = entity as ProcessFmeaFailure;
            if (failure != null)
            {
                // Uses the loaded element when present, otherwise loads it by id through
                // ProcessFmeaElementService.
                var f = failure.ProcessFmeaElement;
                if (f == null)
                    f = AppRuntime.Service.Resolve<ProcessFmeaElementService>().GetById(failure.ProcessFmeaElementId);
                // The Id check lets a failure keep its own text: failure 3 named Leak clashes only
                // with another entry, say 5, also named Leak; == compares case-sensitively.
                if (f.FailureList.Any(c => c.Description == failure.Description && c.Id != failure.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下失效不能重复".L10nFormat(f.Name);
            }
        }
    }
}
