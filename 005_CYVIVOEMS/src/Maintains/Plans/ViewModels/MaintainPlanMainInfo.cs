/*
 * Groups detail entries under one equipment account. The detail list starts empty rather than
 * null, so callers can add to it straight away.
 */
using System;
using System.Collections.Generic;
using CYVIVO.EMS.Equipments.Accounts;

namespace CYVIVO.EMS.Maintains.Plans.ViewModels
{
    /// <summary>
    /// 设备的保养计划汇总
    /// </summary>
    [Serializable]
    public class MaintainPlanMainInfo
    {
        public EquipAccount EquipAccount { get; set; }

        public List<MaintainPlanDetailInfo> MaintainPlanDetailInfos { get; set; } = new List<MaintainPlanDetailInfo>();
    }
}
