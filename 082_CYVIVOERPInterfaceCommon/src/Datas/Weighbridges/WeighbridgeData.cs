using System;

namespace CYVIVO.ERPInterface.Common.Datas.Weighbridges
{
    /// <summary>
    /// Weighbridge record for one truck visit. Marked [Serializable] so it can be carried between
    /// systems by serializers that require the attribute.
    /// </summary>
    [Serializable]
    public class WeighbridgeData
    {

        /// <summary>
        /// Arrival state code. Its values are not defined in this class, so keep any new code in
        /// step with whatever reads it.
        /// </summary>
        public int ArrivalState { get; set; }
        /// <summary>
        /// 预约
        /// </summary>
        public bool? IsPlan { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string Contacts { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string ContactsNumber { get; set; }
        /// <summary>
        /// 到达时间(预约)
        /// </summary>
        public DateTime PlanArrivalDate { get; set; }
        /// <summary>
        /// 到达时间(当前)
        /// </summary>
        public DateTime? ArrivalDate { get; set; }
        /// <summary>
        /// 入厂时间
        /// </summary>
        public DateTime? EnteringTime { get; set; }
        /// <summary>
        /// 出厂时间
        /// </summary>
        public DateTime? LeavingTime { get; set; }
        /// <summary>
        /// 出口时间
        /// </summary>
        public DateTime? DepartureTime { get; set; }
        /// <summary>
        /// 过磅次数
        /// </summary>
        public int WeighingTimes { get; set; }
        /// <summary>
        /// 入厂重量
        /// </summary>
        public decimal? EnteringWeight { get; set; }
        /// <summary>
        /// 离厂重量
        /// </summary>
        public decimal? LeavingWeight { get; set; }
        /// <summary>
        /// 车辆净重
        /// </summary>
        public decimal? NetWeight { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        public decimal? Weight { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int CarState { get; set; }
        /// <summary>
        /// 实到数量(预约)
        /// </summary>
        public decimal? ActualQty { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public int LineNo { get; set; }
    }
}
