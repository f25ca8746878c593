using System;

namespace CYVIVO.EventMessages.QMS.QualityExceptions
{
    /// <summary>
    /// 丝异常信息
    /// </summary>
    [Serializable]
    public class QualityExceptionSilkInfo : QualityExceptionInfo
    {
        /// <summary>
        /// 工序ID
        /// </summary>
        public double? ProcessId { get; set; }

        /// <summary>
        /// 生产单ID
        /// </summary>
        public double? ProductionNoteId { get; set; }

        /// <summary>
        /// 生产单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 色母批次号
        /// </summary>
        public string ColorMasterNo { get; set; }

        /// <summary>
        ///规格型号
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 巡检结果(0不合格/1合格)
        /// </summary>
        public int? InspectionResult { get; set; }

        /// <summary>
        /// 确认缺陷的包括描述
        /// </summary>
        public string JoinDefectCodeDescriptions { get; set; }

        /// <summary>
        /// 分类拼接
        /// </summary>
        public string JoinCategoryDesc { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// 巡检单ID
        /// </summary>
        public double? InspectionId { get; set; }

        /// <summary>
        /// 检验时间
        /// </summary>
        public DateTime? InspectionDate { get; set; }

        /// <summary>
        /// 生产用料计划ID
        /// </summary>
        public double? ProductionUsagePlanId { get; set; }

        /// <summary>
        /// 产线生产单元ID
        /// </summary>
        public double? ProcessingId { get; set; }

        /// <summary>
        /// 处理人名
        /// </summary>
        public string ProcessByName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 送检方向
        /// </summary>
        public int? HostDirection { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 资源id
        /// </summary>
        public double? ResourceId { get; set; }

        /// <summary>
        /// 物料id
        /// </summary>
        public double? ProductId { get; set; }
    }
}
