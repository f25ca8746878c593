/*
 * Holds three rules for Organization. UnEditOrganizationHasOrg runs on modification and compares
 * the edited entity with its stored copy. It rejects a non-root organization whose IsByHand is 0,
 * and it rejects a level change for an organization that has children.
 * UnDeleteOrganizationNoByHand and UnDeleteResourceHasChild run on delete. The first rejects
 * IsByHand 0, and the second rejects roots and organizations with child organizations. When two
 * checks fail in one rule, the later assignment's message is the one reported.
 */
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.Organizations
{
    /// <summary>
    /// 组织架构验证规则
    /// </summary>
    [DisplayName("组织架构验证规则")]
    [Description("架构非手工录入时不允许修改(存在子节点不可修改)")]
    public class UnEditOrganizationHasOrg : EntityRule<Organization>
    {
        public UnEditOrganizationHasOrg()
        {
            base.Scope = EntityStatusScopes.Modified;
            base.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var level = entity as Organization;
            var dblevel = RF.GetById<Organization>(level.Id);
            // The root test uses the stored TreePId, so a root stays editable whatever its
            // IsByHand is. For example, TreePId null with IsByHand 0 passes this check.
            if (dblevel.TreePId != null && level.IsByHand == 0)
                e.BrokenDescription = "架构{0}非手工录入，不允许修改".L10nFormat(dblevel.Name);
            // The level is compared against the stored LevelId. When LevelId is unchanged, &&
            // short-circuits, so the children query is skipped.
            if(dblevel.LevelId!=level.LevelId && AppRuntime.Service.Resolve<OrganizationController>().OrganizationHasChild(dblevel.Id))
            {
                e.BrokenDescription = "企业模型[{0}]存在子节点，不可修改层级".L10nFormat(level.Name);
            }
        }
    }


    /// <summary>
    /// 组织层级验证规则
    /// </summary>
    [DisplayName("组织层级验证规则")]
    [Description("层级非手工录入时不允许删除")]
    public class UnDeleteOrganizationNoByHand : EntityRule<Organization>
    {
        public UnDeleteOrganizationNoByHand()
        {
            base.Scope = EntityStatusScopes.Delete;
            base.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var level = entity as Organization;
            // The stored copy is read only for the name in the message. The IsByHand test uses the
            // in-memory entity.
            var dblevel = RF.GetById<Organization>(level.Id);
            if (level.IsByHand == 0)
                e.BrokenDescription = "架构{0}非手工录入，不允许修改".L10nFormat(dblevel.Name);
        }
    }

    /// <summary>
    /// 组织架构验证规则
    /// </summary>
    [DisplayName("组织架构验证规则")]
    [Description("架构下有子架构时不允许删除")]
    public class UnDeleteResourceHasChild : EntityRule<Organization>
    {
        public UnDeleteResourceHasChild()
        {
            base.Scope = EntityStatusScopes.Delete;
            base.ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var level = entity as Organization;
            // An organization with no TreePId is treated as the root.
            if (!level.TreePId.HasValue)
                e.BrokenDescription = "架构{0}根节点，不允许删除".L10nFormat(level.Name);
            if (AppRuntime.Service.Resolve<OrganizationController>().IsHasOrgChildren(level.Id) )
                e.BrokenDescription = "架构{0}有关联子架构数据，不允许删除".L10nFormat(level.Name);
        }
    }
}
