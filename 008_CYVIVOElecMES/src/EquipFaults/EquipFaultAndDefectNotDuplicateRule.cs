/*
 * Validation rule that rejects a fault-defect link whose equipment model and bad code duplicate an
 * existing one, with a localized message naming both.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Elec.MES.EquipFaults
{
    [DisplayName("设备故障与系统缺陷对应关系非重复验证规则")]
    [Description("设备型号和设备不良代码不能重复")]
    public class EquipFaultAndDefectNotDuplicateRule : NotDuplicateRule<EquipFaultAndDefect>
    {
        public EquipFaultAndDefectNotDuplicateRule()
        {
            // Both properties are added, so the pair of model and bad code is what must be unique.
            this.Properties.Add(EquipFaultAndDefect.EquipModelIdProperty);
            this.Properties.Add(EquipFaultAndDefect.EquipBadCodeProperty);
            this.MessageBuilder = e =>
            {
                var faultDefect = e as EquipFaultAndDefect;
                // EquipModel?.Code passes null when EquipModel is null.
                return "设备型号[{0}]和设备不良代码[{1}]不能重复".L10nFormat(faultDefect.EquipModel?.Code,faultDefect.EquipBadCode);
            };
        }
    }
}
