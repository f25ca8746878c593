using System;

namespace CYVIVO.EventMessages.PQC.Models
{
    /// <summary>
    /// 生产物料检验单模型
    /// </summary>
    [Serializable]
    public class PMaterialInspModel
    {
        /// <summary>
        /// 条码.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 批号；绒头生产检验单、物料生产检验单.
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 单据业务类型(1.绒头生产检验单,2.绒头返单生产检验单,3.物料生产检验单).
        /// </summary>
        public int? BusinessType { get; set; }

        /// <summary>
        /// 生产通知单编号.
        /// </summary>
        public double ProductionNoteId { get; set; }

        /// <summary>
        /// 物料制品.
        /// </summary>
        public double ProductId { get; set; }

        /// <summary>
        /// 机器代码.
        /// </summary>
        public string MachineCode { get; set; }

        /// <summary>
        /// 班组主键.
        /// </summary>
        public double WorkGroupId { get; set; }

        /// <summary>
        /// 数量.
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 计量单位.
        /// </summary>
        public double UnitId { get; set; }

        /// <summary>
        /// 资源使用计划.
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 操作标识,只入/入+出.
        /// </summary>
        public bool? OnlyIn { get; set; }

        /// <summary>
        /// (进)仓库.
        /// </summary>
        public double? InWarehouseId { get; set; }

        /// <summary>
        /// (进)库位.
        /// </summary>
        public double? InLocationId { get; set; }

        /// <summary>
        /// 生产线.
        /// </summary>
        public double AlloteWarehouseId { get; set; }

        /// <summary>
        /// 物料工序.
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 检验类型0.初检1.常规检验.
        /// </summary>
        public CYVIVO.Core.Inspections.InspectionType? InspectionType { get; set; }

        /// <summary>
        /// 拣货任务编号.
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 拣货项目编号.
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 过账时间.
        /// </summary>
        public DateTime? PostingDate { get; set; }
    }
}
