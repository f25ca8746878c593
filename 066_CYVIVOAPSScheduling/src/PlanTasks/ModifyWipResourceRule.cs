/*
 * Blocks changing the calendar scheme of a production resource that already has planned work. On a
 * modify, Validate compares the entity's SchemeId with that of the record RF.GetById returns for
 * the same Id. Only when they differ does it ask PlanTaskController whether the resource is
 * scheduled, and if so it sets a broken description naming the resource.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    using Common.Schedulings;
    /// <summary>
    /// 生产资源验证规则
    ///“生产资源”下有计划的情况下，不能修改“生产资源”的“日历方案”
    /// </summary>
    [DisplayName("生产资源验证规则")]
    [Description("生产资源下有计划的情况下，不能修改生产资源的日历方案 ")]
    public class ModifyWipResourceRule
        : EntityRule<CYVIVO.Resources.WipResources.WipResource>
    {
        public ModifyWipResourceRule()
        {
            Scope = EntityStatusScopes.Modify;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CYVIVO.Resources.WipResources.WipResource wipResource = entity as CYVIVO.Resources.WipResources.WipResource;
            // Entities not marked Modified are skipped, so no lookup or plan check runs for them.
            if (wipResource.PersistenceStatus == PersistenceStatus.Modified)
            {
                var old = RF.GetById<CYVIVO.Resources.WipResources.WipResource>(wipResource.Id);
                if (wipResource.SchemeId != old.SchemeId)
                {
                    if (AppRuntime.Service.Resolve<PlanTaskController>().IsExistsWipResource(wipResource.Id))
                        e.BrokenDescription = "生产资源{0}已经被排产，不能更改日历方案！".L10nFormat(wipResource.Name);
                }
            }
        }
    }
}
