/*
 * Runs when an employee is deleted and breaks the rule if InspectionStationController finds any
 * inspection station user link carrying that employee's Id. The localized message names the
 * employee.
 */
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.SPC.InspectionStations
{
    [DisplayName("用户删除验证规则")]
    [Description("关联用户不能删除")]
    public class UserNoReferenceRule : Domain.Validation.EntityRule<Resources.Employees.Employee>
    {
        public UserNoReferenceRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            // Set because validation queries stored link rows.
            this.ConnectToDataSource = true;
        }

        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            var v = entity as Resources.Employees.Employee;
            var controller = AppRuntime.Service.Resolve<InspectionStationController>();
            var result = controller.InspectionStationHasUser(v.Id);
            if (result)
                e.BrokenDescription = "用户{0}已被检验站台引用，不允许删除".L10nFormat(v.Name);
        }
    }
}
