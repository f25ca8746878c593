/*
 * Validation rule that rejects an MsrFmeaFunction whose Function text equals that of another
 * function under the same element, and reports a localized message naming the element.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// Fmea功能重复性验证规则
    /// </summary>
    [DisplayName("Fmea功能重复性验证规则")]
    [Description("Fmea同一元素下功能不能重复")]
    internal class MsrFmeaFunctionNotDuplicateRule : EntityRule<MsrFmeaFunction>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var en = entity as MsrFmeaFunction;
            if (en != null)
            {
                // Uses the element already on the entity if it is loaded; otherwise it fetches the
                // element by MsrFmeaElementId through the resolved element service.
                var fmeaElement = en.MsrFmeaElement ?? (AppRuntime.Service.Resolve<MsrFmeaElementService>().GetById(en.MsrFmeaElementId));
                // The Id test excludes the entity itself, so saving an existing function without
                // changing its Function text is not flagged.
                if (fmeaElement.FunctionList.Any(c => c.Function == en.Function && c.Id != en.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下功能不能重复".L10nFormat(fmeaElement.Name);
            }
        }
    }
}
