/*
 * Blocks deletion of a route node when its route has already produced orders, or when the route is
 * in the Available state.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.APS.ProcessTechRoutes
{
    [DisplayName("制程路线节点验证规则")]
    [Description("制程路线节点可用状态不能删除")]
    public class ProcessTechRouteNodes : EntityRule<ProcessTechRouteNode>
    {
        public ProcessTechRouteNodes()
        {
            // Limiting Scope to Delete makes Validate run for deletions only.
            this.Scope = EntityStatusScopes.Delete;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oTechRouteNode = entity as ProcessTechRouteNode;
            var processTechRouteId = oTechRouteNode.ProcessTechRouteId;
            //判断是否已经生成了生产工单
            var oTechRouteController = AppRuntime.Service.Resolve<TechRouteController>();
            // The order check comes first, so a route that has generated orders reports that
            // reason even if it is also Available.
            if (oTechRouteController.IsExistGenerateOrder(processTechRouteId))
            {
                // This rule throws ValidationException instead of setting e.BrokenDescription, so
                // Validate exits at the first failed check.
                throw new ValidationException("删除失败，制程路线被已生成的生产订单引用");
            }
            //获取制程路线
            var oProcessTechRoute = RF.GetById<ProcessTechRoute>(processTechRouteId);
            if (oProcessTechRoute.State == State.Available)
            {
                throw new ValidationException("不允许删除，制程路线[{0}]可用".L10nFormat(oProcessTechRoute.Code));
            }
        }
    }
}
