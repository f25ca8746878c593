/*
 * Blocks deletion of a work step that a product routing BOM still references, by asking the
 * routing controller whenever a work step entity is being deleted.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using System.ComponentModel;
using CYVIVO.Elec.MES.Routings;

namespace CYVIVO.Elec.MES.Processes
{
    /// <summary>
    /// 工步的删除验证规则
    /// </summary>
    [DisplayName("工步删除验证规则")]
    [Description("被引用的工步,不允许删除")]
    public class WorkStepDeleteRule : EntityRule<WorkStep>
    {
        public WorkStepDeleteRule()
        {
            Scope = EntityStatusScopes.Deleted;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var workStep = entity as WorkStep;
            // Steps whose id is zero or less are skipped, so only steps with a positive id are
            // checked against the BOM.
            if (workStep.Id > 0)
            {
                var ep = this.Service.Resolve<ElecRoutingController>();
                var workStepId = workStep.Id;
                var routingBom = ep.IsProductRoutingBomHasStep(workStepId);
                if (routingBom)
                {
                    e.BrokenDescription = "工步：[{0}]被工序BOM引用，不允许删除\n".L10nFormat(workStep.Name);
                }
            }

        }
    }
}
