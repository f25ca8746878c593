using System;

namespace CYVIVO.EventMessages.PQC.Models
{
    /// <summary>
    /// 新建生产检验单接口请求数据实体.
    /// </summary>
    [Serializable]
    public class GrassSilkInspModel
    {
        /// <summary>
        /// 当前条码.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
         /// 来源标签.
        /// </summary>
        public string SourceLabel { get; set; }

        /// <summary>
        /// 生产批号.
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 生产检验业务类型（1，绒头生产检验单，2 绒头返单的生产检验单）.
        /// </summary>
        public int? BusinessType { get; set; }

        /// <summary>
        /// 色母批号.
        /// </summary>
        public string ColorMaster { get; set; }
        /// <summary>
        /// 色母加耗.
        /// </summary>
        public string ColorMasterAddVal { get; set; }

        /// <summary>
        /// 卷数.
        /// </summary>
        public string Sorties { get; set; }

        /// <summary>
        /// 接驳条码.
        /// </summary>
        public string MixedBatchNo { get; set; }

        /// <summary>
        /// 生产通知单id.
        /// </summary>
        public double ProductionNoteId { get; set; }

        /// <summary>
        /// 物料id.
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 规格型号.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 机台id.
        /// </summary>
        public double WipResourceId { get; set; }

        /// <summary>
        /// 班组Id.
        /// </summary>
        public double WorkGroupId { get; set; }

        /// <summary>
        /// 工序id.
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 数量.
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 计量单位.
        /// </summary>
        public double UnitId { get; set; }

        /// <summary>
        /// 卷数数量.
        /// </summary>
        public decimal VolumesQty { get; set; }

        /// <summary>
        /// 仓库用料计划主键.
        /// </summary>
        public double? WarehouseUsagePlanId { get; set; }
    }
}
