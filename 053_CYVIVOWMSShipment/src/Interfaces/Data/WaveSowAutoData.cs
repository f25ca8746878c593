namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 波次播种扫描识别结果
    /// </summary>
    public class WaveSowAutoData
    {
        /// <summary>
        /// 识别出的编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 识别类型：0 标签、1 播种工位、2 波次、4 格口、5 播种池物料、6 批次、7 库位、8 容器
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 物料编码（标签识别时）
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 批次（标签识别时）
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 物料扩展属性（标签识别时）
        /// </summary>
        public string ItemExtProp { get; set; }
    }
}
