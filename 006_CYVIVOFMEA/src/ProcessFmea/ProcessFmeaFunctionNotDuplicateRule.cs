/*
 * Validation rule that rejects a function whose Function text equals that of another function
 * under the same ProcessFmeaElement.
 */
using System.ComponentModel;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    [DisplayName("Fmea功能重复性验证规则")]
    [Description("Fmea同一元素下功能不能重复")]
    internal class ProcessFmeaFunctionNotDuplicateRule : EntityRule<ProcessFmeaFunction>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var function = entity as ProcessFmeaFunction;
            if (function != null)
            {
                // Uses the loaded element if present, otherwise fetches it by id through
                // ProcessFmeaElementService.
                var f = function.ProcessFmeaElement;
                if (f == null)
                    f = AppRuntime.Service.Resolve<ProcessFmeaElementService>().GetById(function.ProcessFmeaElementId);
                // Skipping the same Id lets an existing function be saved with its own text; only
                // another entry with identical, case-sensitive text breaks the rule.
                if (f.FunctionList.Any(c => c.Function == function.Function && c.Id != function.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下功能不能重复".L10nFormat(f.Name);
            }
        }
    }
}
