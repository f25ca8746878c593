using System;

namespace CYVIVO.ERPInterface.Common.Datas.Weighbridges
{
    /// <summary>
    /// 登记车牌
    /// </summary>
    public class CarInfoData
    {
        /// <summary>
        /// 登记单号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 是否预约
        /// </summary>
        public bool IsPlan { get; set; }
        /// <summary>
        /// 种类(0过磅车辆 1剥皮车辆 2长途司机)
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber { get; set; }
        /// <summary>
        /// 入厂时间
        /// </summary>
        public DateTime? EnteringTime { get; set; }
        /// <summary>
        /// 离厂时间
        /// </summary>
        public DateTime? LeavingTime { get; set; }
        /// <summary>
        /// 入厂重量
        /// </summary>
        public decimal? EnteringWeight { get; set; }
        /// <summary>
        /// 离厂重量
        /// </summary>
        public decimal? LeavingWeight { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int CarState { get; set; }
        /// <summary>
        /// 是否放行
        /// </summary>
        public bool IsRelease { get; set; }
    }
}
