using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 基于线体的出库单扫描实体类
    /// </summary>
    [Serializable]
    public class ToStorageBarcodeInfoEvent
    {
        /// <summary>
        /// 工单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// 父标签
        /// </summary>
        public string ParentLabel { get; set; }

        /// <summary>
        /// 条码列表
        /// </summary>
        public List<string> BarcodeList { get; set; }
        /// <summary>
        /// 是否创建ASN 如果是：会根据仓库推送WMS,合成待提交ASN单  如果否：只更新老WMS asn
        /// </summary>
        public bool IsCreateAsn { get; set; }

        /// <summary>
        /// 是否自动提交ASN
        /// </summary>
        public bool AutotCollectAsn { get; set; }

        /// <summary>
        /// A null warehouse means none was chosen; it is not a valid id of zero.
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// A null location means none was chosen; consumers should not assume that a warehouse
        /// always comes with a location.
        /// </summary>
        public double? StorageLocationId { get; set; }

        /// <summary>
        /// 入库检验结果
        /// </summary>
        public CYVIVO.Common.InspectionResult InspectionResult { get; set; }

        /// <summary>
        /// 处理方案
        /// </summary>
        public string HandleScheme { get; set; }

        /// <summary>
        /// 双草类型
        /// </summary>
        public int? GrassVolumeType { get; set; }

        /// <summary>
        /// 特殊标识
        /// </summary>
        public string SpeciaFlag { get; set; }

        /// <summary>
        /// Asn来源
        /// 1、半自动；2、唐村
        /// </summary>
        public int? AsnSource { get; set; }
    }
}
