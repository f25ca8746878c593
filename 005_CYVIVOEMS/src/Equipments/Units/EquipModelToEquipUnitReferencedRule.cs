/*
 * Blocks deleting an equipment unit while any equipment model's unit composition still refers to
 * it.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments.Models;

namespace CYVIVO.EMS.Equipments.Units
{
    [DisplayName("NoReferencedRule验证规则")]
    [Description("设备单元已被设备型号引用不能删除")]
    public class EquipModelToEquipUnitReferencedRule : NoReferencedRule<EquipUnit>
    {
        public EquipModelToEquipUnitReferencedRule()
        {
            // The reference is looked up through EquipModelUnit.EquipUnitIdProperty, the
            // composition row's unit key.
            this.Properties.Add(EquipModelUnit.EquipUnitIdProperty);
            this.MessageBuilder = (o, e) =>
            {
                return "不能删除，设备单元被设备型号引用".L10nFormat();
            };
        }
    }
}
