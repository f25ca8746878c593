/*
 * Serializable transfer classes for equipment usage records: EquipUsageRecordData bundles a
 * category number, a list of equipment account code and name pairs, one usage entry and a server
 * date string, and CategoryNoPrefixList is a separate code and name pair.
 */
using System;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Equipments.Enums;
using CYVIVO.Equipments.EquipUsageRecords.ViewModels;

namespace CYVIVO.Equipments.EquipUsageRecords.Datas
{
    [Serializable]
    public partial class EquipUsageRecordData
    {
        public string CategoryNo { get; set; }

        /// <summary>
        /// Public fields initialised at construction, so a new instance starts with an empty
        /// account list and a blank usage entry that callers fill in directly.
        /// </summary>
        public List<EquipUsageRecordAccountData> accountDatas = new List<EquipUsageRecordAccountData>();

        public EquipUsageRecordUseData recordUseData = new EquipUsageRecordUseData();

       
        public string ServerDate { get; set; }
    }
    [Serializable]
    public partial class EquipUsageRecordAccountData
    {
        public string EquipAccountCode { get; set; }
        public string EquipAccountName { get; set; }
    }

    /// <summary>
    /// 设备使用记录分项 - 使用记录 传递类
    /// </summary>
    [Serializable]
    public partial class EquipUsageRecordUseData
    {
        public double RecordUseId { get; set; }
        public string Status { get; set; }

        public string SampleInformation { get; set; }

        public string RecordCategoryNo { get; set; }

        public string UsePurpose { get; set; }

        public string Others { get; set; }

        public double UserId { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// A field rather than a property, set to today's date at midnight when the object is
        /// created, while StartDate and EndDate stay null until assigned.
        /// </summary>
        public DateTime UseDate = DateTime.Today.Date;

        public bool? IsOvernight { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

    }

    [Serializable]
    public partial class CategoryNoPrefixList
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

}
