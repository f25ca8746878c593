using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// 序列号标签数据（收货、盲收接口返回与提交）：标签号、序列号、物料与包装信息、批次、数量、所在库位及货主/项目/任务、库存状态。
    /// </summary>
    [Serializable]
    public class PackingLabelSnData
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 装箱规则Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }

        /// <summary>
        /// 包装单位Id
        /// </summary>
        public double PackageUnitId { get; set; }

        /// <summary>
        /// 包装单位
        /// </summary>
        public string PackageUnitName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 是否已有标签
        /// </summary>
        public bool IsLabelFlag { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double? LocId { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }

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

        /// <summary>
        /// 库存状态
        /// </summary>
        public int OnhandState { get; set; }
    }
}
