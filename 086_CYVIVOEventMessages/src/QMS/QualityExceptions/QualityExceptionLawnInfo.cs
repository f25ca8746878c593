using System;

namespace CYVIVO.EventMessages.QMS.QualityExceptions
{
    /// <summary>
    /// 草丝异常信息
    /// </summary>
    [Serializable]
    public class QualityExceptionLawnInfo : QualityExceptionInfo
    {
        /// <summary>
        /// 生产单ID
        /// </summary>
        public double? ProductionNoteId { get; set; }

        /// <summary>
        /// 生产单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// 用料计划子表ID
        /// </summary>
        public double ProductionVolumeId { get; set; }

        /// <summary>
        /// 异常面积
        /// </summary>
        public decimal ExceptionArea { get; set; }

        /// <summary>
        /// 异常数量
        /// </summary>
        public decimal? ExceptionVolumeQty { get; set; }

        /// <summary>
        /// 成品型号
        /// </summary>
        public string ProductModel { get; set; }

        /// <summary>
        /// 丝规格
        /// </summary>
        public string SilkModel { get; set; }

        /// <summary>
        /// 父标签(条码)
        /// </summary>
        public string ParentLabel { get; set; }

        /// <summary>
        /// 工艺单号
        /// </summary>
        public string VolumeNoSortie { get; set; }

        /// <summary>
        /// 解决方案类型
        /// </summary>
        public ZENNOTIAProcessMode? ProcessMode { get; set; }

        /// <summary>
        /// 处理人
        /// </summary>
        public string ProcessById { get; set; }

        /// <summary>
        /// 处理人姓名
        /// </summary>
        public string ProcessByName { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double? ProductId { get; set; }

        /// <summary>
        /// 丝名
        /// </summary>
        public string SilkName { get; set; }

        /// <summary>
        /// 订单Guid
        /// </summary>
        public string WorkGuid { get; set; }

        /// <summary>
        /// 是否来自胶斑巡查
        /// </summary>
        public bool IsFromGlueInsp { get; set; }
        /// <summary>
        /// 产线ID
        /// </summary>
        public double? ActualMachineId { get; set; }

        /// <summary>
        /// 卷类型
        /// </summary>
        public int? GrassVolumeType { get; set; }

        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessName { get; set; }
    }
}
