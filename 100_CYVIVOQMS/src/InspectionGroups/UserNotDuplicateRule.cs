/*
 * Rejects adding a user to an inspection group when InspectionGroupController counts that group
 * and user pair already. The check runs only on add and queries the data source.
 */
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.QMS.InspectionGroups
{
    [DisplayName("同一检验组用户不重复规则")]
    [Description("同一个检验组中不能存在相同用户")]
    public class UserNotDuplicateRule : EntityRule<InspectGroupUser>
    {
        public UserNotDuplicateRule()
        {
            Scope = EntityStatusScopes.Add;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            InspectGroupUser model = entity as InspectGroupUser;
            InspectionGroupController controller = AppRuntime.Service.Resolve<InspectionGroupController>();
            // Any positive count for this group id and user id breaks the rule.
            int count = controller.CountUser(model.InspectionGroupId, model.UsersId);
            if (count > 0)
            {
                // The message reads the group's and the user's names through their references.
                e.BrokenDescription = "检验组：{0}已经存在用户：{1}，不允许重复".L10nFormat(model.InspectionGroup.Name, model.Users.Name);
            }
        }
    }
}
