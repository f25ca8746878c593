using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 扫描收集数据整理
    /// </summary>
    public class ScanData
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string IdentifyCode { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料批属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode { get; set; }
    }
}
