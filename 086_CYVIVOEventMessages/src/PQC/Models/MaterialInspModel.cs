using System;

namespace CYVIVO.EventMessages.PQC.Models
{
    /// <summary>
    /// 生产检验单模型
    /// </summary>
    [Serializable]
    public class MaterialInspModel
    {
        /// <summary>
        /// 移料单
        /// </summary>
        public string TransferNo { get; set; }

        /// <summary>
        /// 移料单行号
        /// </summary>
        public string TransferLineNo { get; set; }

        /// <summary>
        /// 生产通知单号.
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// 物料id.
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 报检类型：1装机2返单.
        /// </summary>
        public int InspectionCategory { get; set; }

        /// <summary>
        /// 标签编号.
        /// </summary>
        public double ItemLabelId { get; set; }

        /// <summary>
        /// 批次号.
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 工艺单号
        /// </summary>
        public string Sorties { get; set; }

        /// <summary>
        /// 生产通知单ID.
        /// </summary>
        public double ProductionNoteId { get; set; }

        /// <summary>
        /// 模组.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 产品型号.
        /// </summary>
        public string SilkModel { get; set; }

        /// <summary>
        /// 班组主键.
        /// </summary>
        public double WorkGroupId { get; set; }

        /// <summary>
        /// 工序Id.
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 物料数量.
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 工单.
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 分配仓库.
        /// </summary>
        public double AlloteWarehouseId { get; set; }

        /// <summary>
        /// 检验类型.
        /// </summary>
        public CYVIVO.Core.Inspections.InspectionType InspectionType { get; set; }

        /// <summary>
        /// 班次.
        /// </summary>
        public ZENNOTIA.BaseData.Enums.WorkShift WorkShift { get; set; }

        /// <summary>
        /// 产线Id.
        /// </summary>
        public double InspectionModeId { get; set; }

        /// <summary>
        /// 色母批次.
        /// </summary>
        public string ColorMasterBatch { get; set; }
    }
}
