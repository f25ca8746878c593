/*
 * Refuses deletion of moulds and mould barcodes that scheduling still uses, through two
 * removal-scoped rules: one for SubResource and one for SubResourceBar. Each casts the entity,
 * passes its Id to a PlanTaskController lookup and, on a hit, sets a broken description naming the
 * entity's Code.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    /// <summary>
    /// 被排程管理引用的模具不能删除规则1
    /// </summary>
    [DisplayName("被排程管理引用的模具不能删除规则1")]
    [Description("被排程管理引用的模具不能删除规则1")]
    public class MouldIsReferencedRule
        : EntityRule<CYVIVO.APS.SubResources.SubResource>
    {
        public MouldIsReferencedRule()
        {
            Scope = EntityStatusScopes.Remove;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CYVIVO.APS.SubResources.SubResource subResource = entity as CYVIVO.APS.SubResources.SubResource;

            // A SubResource counts as referenced when MouldIsReferenced returns true for its Id;
            // the message shows Code rather than Id.
            if (AppRuntime.Service.Resolve<PlanTaskController>().MouldIsReferenced(subResource.Id))
                e.BrokenDescription = "模具{0}被排程管理引用，不允许删除".L10nFormat(subResource.Code);
        }
    }

    /// <summary>
    /// 被排程管理引用的模具条码不能删除规则1
    /// </summary>
    [DisplayName("被排程管理引用的模具条码不能删除规则1")]
    [Description("被排程管理引用的模具条码不能删除规则1")]
    public class IsReferenceByMouldRule
        : EntityRule<CYVIVO.APS.SubResources.SubResourceBar>
    {
        public IsReferenceByMouldRule()
        {
            Scope = EntityStatusScopes.Remove;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CYVIVO.APS.SubResources.SubResourceBar item = entity as CYVIVO.APS.SubResources.SubResourceBar;

            // Same pattern as the mould rule, but the check is SubResourceBarIsReferenced on the
            // barcode's Id.
            if (AppRuntime.Service.Resolve<PlanTaskController>().SubResourceBarIsReferenced(item.Id))
                e.BrokenDescription = "模具条码{0}被排程管理引用，不允许删除".L10nFormat(item.Code);
        }
    }
}
