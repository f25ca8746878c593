using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 波次计划数据
    /// </summary>
    public class WavePlanData
    {
        /// <summary>
        /// 波次Id
        /// </summary>
        public double WavePlanId { get; set; }
        /// <summary>
        /// 波次单号
        /// </summary>
        public string WavPlanNo { get; set; }
        /// <summary>
        /// 波次状态
        /// </summary>
        public string WaveState { get; set; }
        /// <summary>
        /// 波次状态的数字
        /// </summary>
        public int WaveStateIntValue { get; set; }
        /// <summary>
        /// 播种工位
        /// </summary>
        public string SowStation { get; set; }
        /// <summary>
        /// 播种墙上的订单数量
        /// </summary>
        public int SoCount { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get; set; }
    }

    /// <summary>
    /// 拣选模块传出给App端的实体
    /// </summary>
    public class KeyWordData
    {
        /// <summary>
        /// 播种站编码
        /// </summary>
        public string SowStationCode { get; set; }
        /// <summary>
        /// 波次编码
        /// </summary>
        public string WaveCode { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 库位号
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// Lpn码
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 物料扩展属性码
        /// </summary>
        public string ItemExtProp { get; set; }
    }
}
