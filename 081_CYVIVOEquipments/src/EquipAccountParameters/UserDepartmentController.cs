/*
 * Finds a department, workshop or production line by name within the current inventory
 * organization.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.Equipments.EquipAccountParameters
{
    /// <summary>
    /// 设备使用部门：当前库存组织下的部门、车间或产线
    /// </summary>
    public class UserDepartmentController : DomainController
    {
        /// <summary>
        /// 按名称取使用部门（部门、车间或产线），没有时为 null
        /// </summary>
        public virtual Enterprise GetUseDepartmentFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var types = new List<EnterpriseType?> { EnterpriseType.部门, EnterpriseType.车间, EnterpriseType.产线 };
            // When several entries share the name, ordering by Code makes the one with the lowest
            // code win.
            return Query<Enterprise>()
                .Where(p => p.InvOrgId == AppRuntime.InvOrg && p.Name == name && types.Contains(p.Level.Type))
                .OrderBy(p => p.Code)
                .FirstOrDefault();
        }
    }
}
