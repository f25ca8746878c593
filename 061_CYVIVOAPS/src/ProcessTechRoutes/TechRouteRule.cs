/*
 * Rejects deleting a ProcessTechRoute whose State is Available.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.APS.ProcessTechRoutes
{
    [DisplayName("制程路线验证规则")]
    [Description("制程路线可用状态不能删除")]
    public class TechRouteRule : EntityRule<ProcessTechRoute>
    {
        public TechRouteRule()
        {
            this.Scope = EntityStatusScopes.Delete;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var techRoute = entity as ProcessTechRoute;
            if (techRoute.State == State.Available)
            {
                // The failure is reported by setting e.BrokenDescription, formatted with the route
                // Code, rather than by throwing, so Validate returns normally.
                e.BrokenDescription = "制程路线[{0}]的状态是可用，不能删除！".L10N().FormatArgs(techRoute.Code);
            }
        }
    }
}
