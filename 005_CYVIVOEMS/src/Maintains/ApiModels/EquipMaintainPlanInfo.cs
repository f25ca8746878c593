using System;
using System.Collections.Generic;
using CYVIVO.EMS.Equipments.ApiModels;

namespace CYVIVO.EMS.Maintains.ApiModels
{
    /// <summary>
    /// 设备保养计划信息
    /// </summary>
    [Serializable]
    public class EquipMaintainPlanInfo
    {
        /// <summary>
        /// 设备信息
        /// </summary>
        public EquipInfo EquipInfo { get; set; }

        /// <summary>
        /// 保养计划列表
        /// </summary>
        public List<MaintainPlanInfo> MaintainPlans { get; set; } = new List<MaintainPlanInfo>();
    }
}
