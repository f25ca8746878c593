/*
 * On modification, this rule blocks changing the Type of an OrganizationLevel that already has
 * linked organizations. Other edits pass, and a level without linked organizations may change its
 * type freely.
 */
using System;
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
    [Description("层级非手工录入时不允许修改")]
    public class UnEditResourceLevelHasOrg : EntityRule<OrganizationLevel>
    {
      public UnEditResourceLevelHasOrg()
      {
        base.Scope = EntityStatusScopes.Modified;
        base.ConnectToDataSource = true;
      }

      protected override void Validate(IEntity entity, RuleArgs e)
      {
        OrganizationLevel level = entity as OrganizationLevel;
        if (AppRuntime.Service.Resolve<OrganizationController>().LevelHasResource(level.Id))
        {
          // Type is read from the stored copy so it can be compared with the edited value.
          OrganizationType? nullable1 = RF.GetById<OrganizationLevel>(level.Id).Type;
          OrganizationType? nullable2 = level.Type;
          // This is nullable equality written out in full. Two nulls count as equal, while a null
          // and a value differ. For example, a stored null with a newly set type breaks the rule.
          if ((!(nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue)))
            e.BrokenDescription = "层级{0}有关联架构，不允许修改".L10nFormat((object) level.Name);
        }
      }
    }
}
