/*
 * Blocks deleting an employee while any inspection group still lists them as a member. It asks
 * InspectionGroupController.InspectionGroupHasUser and, on a hit, sets a localised broken-rule
 * message naming the employee.
 */
namespace CYVIVO.QMS.InspectionGroups
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;
    using CYVIVO.Resources.Employees;

    [DisplayName("用户删除验证规则"), Description("关联用户不能删除")]
    public class UserNoReferenceRule : EntityRule<Employee>
    {
        public UserNoReferenceRule()
        {
            // Runs only when an employee is being deleted. ConnectToDataSource is set because the
            // check reads stored member rows.
            this.Scope = EntityStatusScopes.Deleted;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var p = entity as Employee;
            var inspectionGroup = this.Service<InspectionGroupController>();
            var result = inspectionGroup.InspectionGroupHasUser(p.Id);
            if (result)
                e.BrokenDescription = "用户{0}已被检验组引用，不允许删除".L10nFormat(p.Name);
        }
    }
}
