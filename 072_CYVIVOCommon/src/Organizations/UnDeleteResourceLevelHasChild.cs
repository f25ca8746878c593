/*
 * Blocks deleting an OrganizationLevel that still has child levels. The rule passes the level's id
 * to OrganizationController.IsHasOrgLevelChildren and, when that returns true, sets a localized
 * message naming the level.
 */
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.Organizations
{
    /// <summary>
    /// 组织层级验证规则
    /// </summary>
    [DisplayName("组织层级验证规则")]
    [Description("层级下有子节点时不允许删除")]
    public class UnDeleteResourceLevelHasChild : EntityRule<OrganizationLevel>
    {
      public UnDeleteResourceLevelHasChild()
      {
        // The Delete scope means this rule runs only when a level is removed, not on ordinary
        // saves.
        base.Scope = EntityStatusScopes.Delete;
        base.ConnectToDataSource = true;
      }

      protected override void Validate(IEntity entity, RuleArgs e)
      {
        OrganizationLevel level = entity as OrganizationLevel;
        if (AppRuntime.Service.Resolve<OrganizationController>().IsHasOrgLevelChildren(level.Id))
          e.BrokenDescription = "层级{0}有子层级，不允许删除".L10nFormat((object) level.Name);
      }
    }
}
