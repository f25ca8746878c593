/*
 * Stops a production resource that scheduling has already used from being saved in any state other
 * than Activated. The check asks PlanTaskController whether the resource's Id appears in plans.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    /// <summary>
    /// 生产资源更新验证规则
    /// <para>“计划任务”引用过的“生产资源”状态不能设置为停用、失效</para>
    /// </summary>
    [DisplayName("生产资源更新验证规则")]
    [Description("计划任务引用过的生产资源状态不能设置为停用、失效")]
    public class UnActivedWipResourceRules
        : EntityRule<CYVIVO.Resources.WipResources.WipResource>
    {
        public UnActivedWipResourceRules()
        {
            Scope = EntityStatusScopes.Modify;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CYVIVO.Resources.WipResources.WipResource wipResource = entity as CYVIVO.Resources.WipResources.WipResource;

            // The test is on the state being saved, not on a change of state, so an inactive
            // resource that appears in plans fails any modify.
            if (wipResource.ResourceState != CYVIVO.Resources.WipResources.ResourceState.Activated)
            {

                if (AppRuntime.Service.Resolve<PlanTaskController>().IsExistsWipResource(wipResource.Id))
                {
                    e.BrokenDescription = "生产资源{0}已经被排产，不能更改状态！".L10nFormat(wipResource.Name);
                }
            }
        }
    }
}
