using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 标准单据收货进入离散界面扫描采集返回的数据
    /// </summary>
    [Serializable]
    public class StandardCollectScanOnData
    {
        /// <summary>
        /// 物料对应包装单位名称
        /// </summary>
        public string PackageUnitName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 是否箱子标签
        /// </summary>
        public bool IsInPackingLabel { get; set; }
    }
}
