using System;
using System.Collections.Generic;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 扫描上架：扫描条码的返回数据
    /// </summary>
    public class PickScanSnReturn
    {
        /// <summary>
        /// 扫描的标签
        /// </summary>
        public PackingLabelEx packingLabel { get; set; }

        /// <summary>
        /// 扫描标签的最下级标签
        /// </summary>
        public List<LabelEagerData> packingLabelChildren { get; set; } = new List<LabelEagerData>();

        /// <summary>
        /// 最下级标签的序列号
        /// </summary>
        public List<PackingLabelSn> packingLabelSnChildren { get; set; } = new List<PackingLabelSn>();

        /// <summary>
        /// 上架任务
        /// </summary>
        public TaskManagement task { get; set; }

        /// <summary>
        /// 是否序列号物料
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 是否需要扫描库位（条码管理）
        /// </summary>
        public bool IsLocation { get; set; }

        /// <summary>
        /// 任务所属ASN已上架确认的序列号
        /// </summary>
        public List<string> AsnSns { get; set; } = new List<string>();

        /// <summary>
        /// 已上架确认的标签及其库位
        /// </summary>
        public List<LabelsLocation> LabelsLocations { get; set; } = new List<LabelsLocation>();
    }

    /// <summary>
    /// 已上架标签及其库位
    /// </summary>
    public class LabelsLocation
    {
        /// <summary>
        /// 标签（批次、包装号或条码）
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 上架库位
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
