using System;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// IT成本控制-维修认证
    /// </summary>
    [Serializable]
    public class ItRepairAuthInfo
    {
        /// <summary>
        /// 维修单Id
        /// </summary>
        public double RepairId { get; set; }

        /// <summary>
        /// 申请单号
        /// </summary>
        public string RepairNo { get; set; }

        /// <summary>
        /// 报修人
        /// </summary>
        public string ApplyBy { get; set; }

        /// <summary>
        /// 报修日期
        /// </summary>
        public string ApplyDate { get; set; }

        /// <summary>
        /// 维修级别
        /// </summary>
        public string UrgencyLevel { get; set; }

        /// <summary>
        /// 故障描述
        /// </summary>
        public string ErrorReport { get; set; }

        /// <summary>
        /// 认证分数(1-5,和维修人员无关)
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// 认证类型(1通过,2不通过)
        /// </summary>
        public int ValidateResult { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
