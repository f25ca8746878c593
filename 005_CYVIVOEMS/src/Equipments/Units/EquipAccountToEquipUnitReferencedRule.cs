/*
 * Blocks deleting an equipment unit while any equipment account unit row still refers to it.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments.Accounts;

namespace CYVIVO.EMS.Equipments.Units
{
    [DisplayName("NoReferencedRule验证规则")]
    [Description("设备单元已被设备台帐引用不能删除")]
    public class EquipAccountToEquipUnitReferencedRule : NoReferencedRule<EquipUnit>
    {
        public EquipAccountToEquipUnitReferencedRule()
        {
            // The reference is looked up through EquipAccountUnit.EquipUnitIdProperty, the single
            // property added here.
            this.Properties.Add(EquipAccountUnit.EquipUnitIdProperty);
            this.MessageBuilder = (o, e) =>
            {
                return "不能删除，设备单元被设备台帐引用".L10nFormat();
            };
        }
    }
}
