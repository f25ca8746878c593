using System;

namespace CYVIVO.EMS.Fittings.ApiModels
{
    /// <summary>
    /// 拆卸配件信息
    /// </summary>
    [Serializable]
    public class FittingDismantleInfo
    {
        /// <summary>
        /// 序列号（如果是批次管理则为批次信息）
        /// </summary>
        public string FittingNo { get; set; }

        /// <summary>
        /// 设备id
        /// </summary>
        public double EquipId { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// 配件使用时长
        /// </summary>
        public decimal UseTime { get; set; }

        /// <summary>
        /// 操作类型 0表示更换 1表示拆卸 
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 操作单据id
        /// </summary>
        public double? BillId { get; set; }
    }
}
