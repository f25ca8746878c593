using System;

namespace CYVIVO.MES.GrassSilkSummarys.Datas
{
    /// <summary>
    /// 线边仓换算数据
    /// </summary>
    [Serializable]
    public class GrassLineSwitchData
    {
        /// <summary>
        /// 工厂编码
        /// </summary>
        public string FactoryCode { get; set; }
        /// <summary>
        /// 工厂名称
        /// </summary>
        public string FactoryName { get; set; }
        /// <summary>
        /// 工序Name
        /// </summary>
        public string ProcessName { get; set; }
        /// <summary>
        /// 工单No
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 机台Id
        /// </summary>
        public double MachineId { get; set; }
    }
}
