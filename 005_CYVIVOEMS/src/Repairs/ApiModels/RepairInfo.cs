using CYVIVO.EMS.Equipments.ApiModels;
using System;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// 维修申请单
    /// </summary>
    [Serializable]
    public class RepairInfo
    {
        /// <summary>
        /// 设备信息 - 用于查看报修中设备所需信息
        /// </summary>
        public EquipInfo EquipInfo { get; set; }

        /// <summary>
        /// 维修单Id
        /// </summary>
        public double RepairId { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string RepairNo { get; set; }

        /// <summary>
        /// 状态类型
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string StrState { get; set; }

        /// <summary>
        /// 报修人Id
        /// </summary>
        public double ApplyById { get; set; }

        /// <summary>
        /// 报修人
        /// </summary>
        public string ApplyBy { get; set; }

        /// <summary>
        /// 报修时间
        /// </summary>
        public string ApplyDate { get; set; }

        /// <summary>
        /// 维修级别
        /// </summary>
        public string UrgencyLevel { get; set; }

        /// <summary>
        /// 故障描述
        /// </summary>
        public string FaultReport { get; set; }

        /// <summary>
        /// 接修人Id
        /// </summary>
        public double? TakeById { get; set; }

        /// <summary>
        /// 接修人
        /// </summary>
        public string TakeBy { get; set; }

        /// <summary>
        /// 接修时间
        /// </summary>
        public string TakeDate { get; set; }
    }
}
