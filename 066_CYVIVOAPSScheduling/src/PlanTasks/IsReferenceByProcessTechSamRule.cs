/*
 * Declares an entity rule bound to ProcessTechSam records. Its constructor limits it to removal
 * and sets ConnectToDataSource, and Validate is the override through which the rule receives each
 * entity being checked.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    /// <summary>
    /// 被排程管理引用的工艺定额不能删除规则
    /// </summary>
    [DisplayName("被排程管理引用的工艺定额不能删除规则")]
    [Description("被排程管理引用的工艺定额不能删除规则")]
    public class IsReferenceByProcessTechSamRule
        : EntityRule<CYVIVO.APS.ProcessTechs.ProcessTechSam>
    {
        public IsReferenceByProcessTechSamRule()
        {
            Scope = EntityStatusScopes.Remove;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
        }
    }
}
