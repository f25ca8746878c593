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
    [Description("层级名称不重复验证")]
    public class ResourceLevelNameNotDuplicateRule : EntityRule<OrganizationLevel>
    {
      /// <summary>
      /// Runs on every save and queries storage; an already saved level that keeps its stored name
      /// is not counted against its own row.
      /// </summary>
      public ResourceLevelNameNotDuplicateRule()
      {
        base.Scope = EntityStatusScopes.Save;
        base.ConnectToDataSource = true;
      }

      protected override void Validate(IEntity entity, RuleArgs e)
      {
        // Fails with a null reference if the entity is not an OrganizationLevel.
        OrganizationLevel level = entity as OrganizationLevel;
        if (level.PersistenceStatus != PersistenceStatus.New && RF.GetById<OrganizationLevel>(level.Id)?.Name == level.Name)
          return;
          // 层级名称验证
        if (AppRuntime.Service.Resolve<OrganizationController>().CountResourceLevelByName(level.Name) > 0)
          e.BrokenDescription = "层级名称{0}已经存在，不允许重复".L10nFormat((object) level.Name);
      }
    }
}
