/*
 * Blocks deleting an OrganizationLevel that is a root or still has linked organizations. Both
 * checks always run in order, and each one assigns BrokenDescription. When both apply, the message
 * about linked organizations replaces the root message.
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
    [Description("层级有关联架构时不允许删除")]
    public class UnDeleteResourceLevelHasOrg : EntityRule<OrganizationLevel>
    {
      public UnDeleteResourceLevelHasOrg()
      {
        base.Scope = EntityStatusScopes.Delete;
        base.ConnectToDataSource = true;
      }

      protected override void Validate(IEntity entity, RuleArgs e)
      {
        OrganizationLevel level = entity as OrganizationLevel;
        // A level with no TreePId is treated as the root of the level tree.
        if (!level.TreePId.HasValue)
          e.BrokenDescription = "层级{0}根节点，不允许删除".L10nFormat(level.Name);
        if (AppRuntime.Service.Resolve<OrganizationController>().LevelHasResource(level.Id))
          e.BrokenDescription = "层级{0}有关联企业，不允许删除".L10nFormat(level.Name);
      }
    }
}
