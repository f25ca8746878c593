/*
 * Stops deletion of a work step that a routing BOM still uses. The rule runs only in the delete
 * scope and asks RoutingBomController whether any routing BOM detail holds the step's id. If one
 * does, it records a localized message naming the step.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Utils;
using CYVIVO.Services;
using CYVIVO.MES.Routings.RoutingBoms;

namespace CYVIVO.MES.Routings.Processes
{
    /// <summary>
    /// 工步删除规则
    /// </summary>
    [DisplayName("工步删除验证规则")]
    [Description("被引用的工步,不允许删除")]
    public class WorkStepDeleteRule : EntityRule<CYVIVO.Tech.Processs.WorkStep>
    {
        /// <summary>
        /// 工步删除规则的新实例
        /// </summary>
        public WorkStepDeleteRule()
        {
            Scope = EntityStatusScopes.Delete;
        }

        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            CYVIVO.Tech.Processs.WorkStep workStep = entity as CYVIVO.Tech.Processs.WorkStep;

            // Steps with an id of zero or less skip the reference lookup entirely.
            if (workStep.Id > 0 )
            {
                // The controller is resolved from AppRuntime.Service on every validation rather
                // than kept in a field.
                RoutingBomController controller = AppRuntime.Service.Resolve<RoutingBomController>();
                var isReference = controller.IsRoutingBomDetailHasStep(workStep.Id);
                if (isReference)
                {
                    // The {0} slot takes the step's Name. The message is set only when a reference
                    // was found.
                    e.BrokenDescription = "工步：[{0}]被工序BOM引用，不允许删除\n".L10nFormat(workStep.Name);
                }
                    
            }
        }
    }
}
