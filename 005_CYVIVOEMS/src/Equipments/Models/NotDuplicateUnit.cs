/*
 * Rejects a unit composition row when another row under the same equipment model already has the
 * same equipment unit.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.EMS.Equipments.Models
{
    /// <summary>
    /// 设备型号维护-设备型号-单元组成验证规则
    /// </summary>
    [DisplayName("单元组成验证规则")]
    [Description("单元组成设备单元不能重复")]
    public class NotDuplicateUnit : NotDuplicateRule<EquipModelUnit>
    {
        public NotDuplicateUnit()
        {
            this.Properties.Add(EquipModelUnit.EquipModelIdProperty);
            this.Properties.Add(EquipModelUnit.EquipUnitIdProperty);
            // The message reads the name through EquipUnit, so that reference has to resolve
            // whenever a duplicate is reported.
            this.MessageBuilder = (e) =>
            {
                EquipModelUnit item = e as EquipModelUnit;
                return "已存在设备单元名称[{0}]的单元组成".L10nFormat(item.EquipUnit.Name);
            };
        }
    }
}
