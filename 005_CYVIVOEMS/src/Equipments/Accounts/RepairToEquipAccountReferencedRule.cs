/*
 * Deletion rule for EquipAccount that registers Repair.EquipmentIdProperty as the referencing
 * property. An account that any Repair refers to is rejected with one fixed localized message.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Repairs;
using CYVIVO.EMS.Repairs.Manages;
using System.ComponentModel;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// [自定义]引用性验证规则
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("设备台账存在维修任务引用不能删除")]
    public class RepairToEquipAccountReferencedRule : NoReferencedRule<EquipAccount>
    {
        /// <summary>
        /// [自定义]查询器
        /// </summary>
        public RepairToEquipAccountReferencedRule()
        {
            Properties.Add(Repair.EquipmentIdProperty);
            MessageBuilder = (o, e) =>
             {
                 return "不能删除，设备台账被维修任务引用".L10nFormat();
             };
        }
    }
}
