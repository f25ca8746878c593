/*
 * Runs the criteria query by passing the whole criteria object to the resolved
 * TechRouteController's GetTechRouteList.
 */
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程路线查询
    /// </summary>
    public partial class ProcessTechRouteCriteria
    {
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<TechRouteController>().GetTechRouteList(this);
        }
    }
}
