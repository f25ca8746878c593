using CYVIVO.Domain;
using System;
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.APS.ProcessTechRoutes
{
    [DisplayName("制程路线节点提交前事件")]
    [Description("制程路线节点的制程存在定额不能修改删除")]
    public class TechRouteNodeOnSubmitting : OnSubmitting<ProcessTechRouteNode>
    {
        protected override void Invoke(ProcessTechRouteNode entity, EntitySubmittingEventArgs e)
        {
            // Resolves TechRouteController from the runtime service container and asks it whether
            // this node may be changed under the current submit action.
            string message = ((IServiceResolver)AppRuntime.Service).Resolve<TechRouteController>().CanModifyOrDeleteProcessTech(entity, e.Action);
            // An empty message allows the submit; any text rejects the whole submission.
            if ( message.Length > 0 )
            {
                throw new ValidationException(message);
            }
        }
    }
}
