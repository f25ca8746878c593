/*
 * Rejects an Organization whose name repeats another within the same inventory organization. The
 * NotDuplicate base checks InvOrgId and Name together, and MessageBuilder returns one fixed
 * message for every failure.
 */
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.Organizations
{
    /// <summary>
    /// 相同库存组织下组织架构名称不重复验证规则
    /// </summary>
    [DisplayName("相同库存组织下组织架构名称不重复验证规则")]
    [Description("相同库存组织下组织架构名称不可重复")]
    public class OrganizationNameNotDuplicateRule : NotDuplicateRule<Organization>
    {
        public OrganizationNameNotDuplicateRule()
        {
            // Both properties form the key, so the same name under different InvOrgId values is
            // allowed.
            Properties.Add(Organization.InvOrgIdProperty);
            Properties.Add(Organization.NameProperty);
            MessageBuilder = e => "组织架构名称不能重复";
        }
    }
    
}
