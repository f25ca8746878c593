using CYVIVO;
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Resources;

namespace CYVIVO.Equipments.EquipUsageRecords {
    /// <summary>
    /// 设备使用记录ViewModel
    /// </summary>
    [Serializable]
    public class EquipUsageRecordViewModel {
        /// <summary>
        /// 库存组织ID
        /// </summary>
        public int? InvOrg { get; set; }
        /// <summary>
        /// 设备使用记录ID列表
        /// </summary>
        public List<double> EquipUsageRecords { get; set; }
    }
}
