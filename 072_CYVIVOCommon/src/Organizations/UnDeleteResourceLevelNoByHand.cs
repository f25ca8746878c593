/*
 * When an OrganizationLevel is deleted, this rule rejects it if its IsByHand flag is 0. The error
 * message uses the level's name as read from storage.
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
    [Description("层级非手工录入时不允许删除")]
    public class UnDeleteResourceLevelNoByHand : EntityRule<OrganizationLevel>
    {
      public UnDeleteResourceLevelNoByHand()
      {
        base.Scope = EntityStatusScopes.Delete;
        base.ConnectToDataSource = true;
      }

      protected override void Validate(IEntity entity, RuleArgs e)
      {
        OrganizationLevel level = entity as OrganizationLevel;
        // The stored copy is read only to supply the name for the message. The IsByHand test uses
        // the in-memory level.
        OrganizationLevel dblevel = RF.GetById<OrganizationLevel>(level.Id);
        // Only the value 0 counts as not hand-entered, and any other value lets the delete
        // through.
        if (level.IsByHand == 0)
          e.BrokenDescription = "层级{0}非手工录入，不允许修改".L10nFormat((object) dblevel.Name);
      }
    }
}
