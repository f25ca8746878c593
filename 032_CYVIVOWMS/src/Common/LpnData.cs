using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 扫描条码得到的标签数据：标签、物料、批次、数量与所在库存位置
    /// </summary>
    [Serializable]
    public class LpnData
    {
        /// <summary>
        /// 标签Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 扫描条码
        /// </summary>
        public string ScanNo { get; set; }

        /// <summary>
        /// 标签号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnit { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 是否强制顺序号
        /// </summary>
        public bool IsSequence { get; set; }

        /// <summary>
        /// 是否需扫描库位
        /// </summary>
        public bool IsLocation { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double LocId { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocCode { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public int? OnhandState { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }
    }
}
