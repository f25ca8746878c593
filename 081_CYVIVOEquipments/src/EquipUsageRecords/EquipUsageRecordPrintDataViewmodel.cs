using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Equipments.EquipUsageRecords
{
    /// <summary>
    /// 打印信息ViewModel
    /// </summary>
    [Serializable]
    public class EquipUsageRecordPrintDataViewmodel
    {
        /// <summary>
        /// 模板
        /// </summary>
        public PrintTemplate Template{get; set;}
        /// <summary>
        /// 设备使用记录
        /// </summary>
        public EntityList<EquipUsageRecord> EquipUsageRecords{get; set;}
    }
}
