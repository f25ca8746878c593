/*
 * Pairs one equipment's details with its repair records; the list is get-only and starts empty, so
 * callers fill it in place rather than replace it.
 */
using CYVIVO.EMS.Equipments.ApiModels;
using System;
using System.Collections.Generic;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// 设备维修信息
    /// </summary>
    [Serializable]
    public class EquipRepairInfo
    {
        public EquipInfo EquipInfo { get; set; }
        public List<RepairInfo> RepairInfos { get; } = new List<RepairInfo>();
    }
}
