using System;
using System.Collections.Generic;
using CYVIVO.Common;
using CYVIVO.WMS.Shipment;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Core;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 播种数据
    /// </summary>
    [Serializable]
    public class SowData
    {
        /// <summary>
        /// 格号
        /// </summary>
        public string GridNo { get; set; }
        /// <summary>
        /// 波次订单明细主键
        /// </summary>
        public double WaveShippingOrderDtlId { get; set; }
        /// <summary>
        /// 实际出货数
        /// </summary>
        public decimal SowQty { get; set; }
        /// <summary>
        /// 装箱单号
        /// </summary>
        public string SoNo { get; set; }
        /// <summary>
        /// 完成装箱扫描容器列表
        /// </summary>
        public List<double> ScanList { get; set; }
    }
}
