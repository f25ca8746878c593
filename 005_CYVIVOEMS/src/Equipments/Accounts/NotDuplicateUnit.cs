/*
 * Validation rule over EquipAccountUnit that treats two records with the same EquipAccountId and
 * EquipUnitId as duplicates, so a unit appears once per account.
 */
using System.ComponentModel;

using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 单元组成验证规则
    /// </summary>
    [DisplayName("单元组成验证规则")]
    [Description("单元组成设备单元不能重复")]
    public class NotDuplicateUnit : NotDuplicateRule<EquipAccountUnit>
    {
        public NotDuplicateUnit()
        {
            base.Properties.Add(EquipAccountUnit.EquipAccountIdProperty);
            base.Properties.Add(EquipAccountUnit.EquipUnitIdProperty);

            base.MessageBuilder = e =>
              {
                  EquipAccountUnit entity = e as EquipAccountUnit;
                  // Reads entity.EquipUnit.Name, so the unit reference must resolve for the
                  // message to be built.
                  return "已存在设备单元名称[{0}]的单元组成".L10nFormat(entity.EquipUnit.Name);
              };
        }
    }
}
