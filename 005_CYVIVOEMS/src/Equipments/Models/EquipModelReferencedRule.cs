/*
 * Blocks deleting an equipment model while any equipment account still refers to it through its
 * EquipModelId.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.EMS.Equipments.Models
{
    /// <summary>
    /// 设备型号维护-设备型号-删除时检查被设备台账引用验证规则
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("设备型号存在设备台账引用不能删除")]
    public class EquipModelReferencedRule : NoReferencedRule<EquipModel>
    {
        public EquipModelReferencedRule()
        {
            this.Properties.Add(CYVIVO.EMS.Equipments.Accounts.EquipAccount.EquipModelIdProperty);
            this.MessageBuilder = (o, e) =>
            {
                // The message takes no arguments, so it does not name the referencing account.
                return "不能删除，设备型号被设备台账引用".L10nFormat();
            };
        }
    }
}
