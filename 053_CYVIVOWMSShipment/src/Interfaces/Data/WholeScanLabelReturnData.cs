using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 发货查询对象
    /// 标签扫描的结果
    /// </summary>
    public class WholeScanLabelReturnData
    {
        /// <summary>
        /// App端扫描记录编码
        /// </summary>
        public string ScanNo { get; set; }
        /// <summary>
        /// 标签是否带Sn
        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// 是否混合批
        /// </summary>
        public bool IsMixLabel { get; set; }
        /// <summary>
        /// 替代包装编码集
        /// </summary>
        public List<string> ReplacePackageNos { get; set; } = new List<string>();
        /// <summary>
        /// 包装Sn数据
        /// </summary>
        public List<PackSnData> PackSnDatas { get; set; } = new List<PackSnData>();
    }

}
