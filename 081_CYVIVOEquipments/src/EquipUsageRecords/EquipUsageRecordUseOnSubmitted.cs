/*
 * Runs after a usage entry is submitted. It passes the entity to the controller's HandleArchive.
 */
using System.ComponentModel;

using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Equipments.EquipUsageRecords;

namespace CYVIVO.Equipments.EquipUsageRecords
{
    /// <summary>
    /// 设备使用记录-使用记录提交后事件
    /// </summary>
    [DisplayName("设备使用记录-使用记录提交后事件")]
    [Description("客户保存事件")]
    public class EquipUsageRecordUseOnSubmitted : CYVIVO.Domain.OnSubmitted<EquipUsageRecordUse> {
        protected override void Invoke(EquipUsageRecordUse entity, EntitySubmittedEventArgs e) {
            // If either the entity or the event arguments are null, it returns without resolving
            // the controller.
            if(e == null || entity == null) return;
            AppRuntime.Service.Resolve<CYVIVO.Equipments.EquipUsageRecords.EquipUsageRecordController>().HandleArchive(entity);
        }
    }
}
