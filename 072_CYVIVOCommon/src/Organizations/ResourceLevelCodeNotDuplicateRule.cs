/*
 * Blocks saving an OrganizationLevel whose code is already in use. The rule passes the level's
 * code to OrganizationController.CountResourceByCode, and when the count is above zero it sets a
 * localized broken description naming that code.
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
    [Description("层级编码不重复验证")]
    public class ResourceLevelCodeNotDuplicateRule : EntityRule<OrganizationLevel>
    {
      public ResourceLevelCodeNotDuplicateRule()
      {
        // ConnectToDataSource is set because the check queries stored data through the controller.
        base.Scope = EntityStatusScopes.Save;
        base.ConnectToDataSource = true;
      }

      protected override void Validate(IEntity entity, RuleArgs e)
      {
        OrganizationLevel level = entity as OrganizationLevel;
          // 层级编码验证
        if (AppRuntime.Service.Resolve<OrganizationController>().CountResourceByCode(level.Code) > 0)
          e.BrokenDescription = "层级编码{0}已经存在，不允许重复".L10nFormat((object) level.Code);
      }
    }
}
