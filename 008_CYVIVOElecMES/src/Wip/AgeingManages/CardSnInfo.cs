using System;
using System.Collections.Generic;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    /// <summary>
    /// 对应的CardSn的管理模块。（设备载具）
    /// </summary>
    [Serializable]
    public class CardSnInfo
    {
        /// <summary>
        /// 设备卡号
        /// </summary>
        public string CardSn { get; set; }
        /// <summary>
        /// 使用状态，例如“使用中”或“闲置”
        /// </summary>
        public string UseState { get; set; }
        /// <summary>
        /// 运行状态，描述设备是否在正常工作或断路等异常状态
        /// </summary>
        public string RunState { get; set; }
        /// <summary>
        /// 是否异常。
        /// 如果RunState为与断路，也是异常
        /// </summary>
        public string Abnormal { get; set; }
        /// <summary>
        /// 剩余时间，剩余分钟数
        /// </summary>
        public decimal SurplusTime { get; set; }
        /// <summary>
        /// 是否为负数，用于自动派工，获取可以分配的可用的炉车。
        /// </summary>
        public bool IsNegative { get; set; }
        /// <summary>
        /// SN
        /// </summary>
        public string Sn { get; set; }
        /// <summary>
        /// 工单
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// Starts as an empty list, so a record built without parameters gives an empty list rather
        /// than null. Each entry is one name-value pair: Name is the parameter name and Content is
        /// its value.
        /// </summary>
        public List<EquipParameterInfo> Parameters { get; set; } = new List<EquipParameterInfo>();
    }
}
