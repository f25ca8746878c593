/*
 * Looks up the external ID of the inventory organization the runtime currently holds.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Rbac.InvOrgs;

namespace CYVIVO.Core.InvOrgExt
{
    /// <summary>
    /// 库存组织扩展：ERP接口用的组织外部编号
    /// </summary>
    public class InvOrgExtController : DomainController
    {
        /// <summary>
        /// 当前库存组织的外部ID（ERP组织编码）
        /// </summary>
        public virtual string GetExternalId()
        {
            var invOrgCode = AppRuntime.InvOrg;
            // Returns null when no current organization is set or when no organization has a
            // matching code.
            if (invOrgCode == null) return null;
            return Query<InvOrg>().Where(p => p.Code == invOrgCode.Value).FirstOrDefault()?.ExternalId;
        }
    }
}
