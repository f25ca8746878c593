using System;

namespace CYVIVO.QMS.DebugNotices.Datas
{
    /// <summary>
    /// A flat row for display; many values come as ready-made strings rather than ids.
    /// </summary>
    [Serializable]
    public class DebugNoticeItem
    {
        /// <summary>
        /// 开立状态
        /// </summary>
        public int InspectionStatus { get; set; }

        /// <summary>
        /// Display text for InspectionStatus; both must be filled together to stay consistent.
        /// </summary>
        public string InspectionStatusStr { get; set; }

        /// <summary>
        /// 调试通知单ID
        /// </summary>
        public double DebugNoticeId { get; set; }

        /// <summary>
        /// 调试单号
        /// </summary>
        public string DebugNo { get; set; }

        /// <summary>
        /// 排产编号
        /// </summary>
        public string ProductionNote { get; set; }

        /// <summary>
        /// 工序名称
        /// </summary>
        public string Process { get; set; }

        /// <summary>
        /// 制版型号
        /// </summary>
        public string SilkModel { get; set; }

        /// <summary>
        /// 草坪型号
        /// </summary>
        public string LawnModel { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 客户简称
        /// </summary>
        public string CustShortName { get; set; }

        /// <summary>
        /// 异常卷数或米数
        /// </summary>
        public decimal? ExceptionQty { get; set; }

        /// <summary>
        /// 生产班组
        /// </summary>
        public string WorkGroup { get; set; }

        /// <summary>
        /// 生产班次
        /// </summary>
        public string Shift { get; set; }

        /// <summary>
        /// 生产机台
        /// </summary>
        public string WipResource { get; set; }

        /// <summary>
        /// 发现人
        /// </summary>
        public string Inspector { get; set; }

        /// <summary>
        /// 发现时间
        /// </summary>
        public DateTime? Inspectime { get; set; }
        /// <summary>
        /// Formatted copy of Inspectime; the two are set separately, so a change to one does not
        /// reach the other.
        /// </summary>
        public string InspectimeStr { get; set; }

        /// <summary>
        /// 所属工厂
        /// </summary>
        public string Factory { get; set; }

        /// <summary>
        /// 不良描述
        /// </summary>
        public string PhDescription { get; set; }

        /// <summary>
        /// 3级不良代码(联接名称)
        /// </summary>
        public string JoinDefectCodes { get; set; }

        /// <summary>
        /// 三级不良描述(联接描述)
        /// </summary>
        public string JoinDefectCodeDescriptions { get; set; }

        /// <summary>
        /// 处理类别
        /// </summary>
        public string JoinCategoryDescriptions { get; set; }

        /// <summary>
        /// 现象描述-发现人
        /// </summary>
        public string PhInspector { get; set; }

        /// <summary>
        /// 现象描述-发现时间
        /// </summary>
        public string PhInspectimeStr { get; set; }

        /// <summary>
        /// 产品异常原因-原因分析
        /// </summary>
        public string ProductAnalysis { get; set; }

        /// <summary>
        /// 产品异常原因-责任部门
        /// </summary>
        public string ProductTor { get; set; }

        /// <summary>
        /// 产品异常原因-完成时间
        /// </summary>
        public string ProductTimeStr { get; set; }

        /// <summary>
        /// 工艺异常原因-原因分析
        /// </summary>
        public string ProcessAnalysis { get; set; }

        /// <summary>
        /// 工艺异常原因-责任部门
        /// </summary>
        public string ProcessTor { get; set; }

        /// <summary>
        /// 工艺异常原因-完成时间
        /// </summary>
        public DateTime? ProcessTime { get; set; }

        /// <summary>
        /// Formatted copy of ProcessTime, filled separately from it.
        /// </summary>
        public string ProcessTimeStr { get; set; }

        /// <summary>
        /// 保全异常原因-原因分析
        /// </summary>
        public string PreservatAnalysis { get; set; }

        /// <summary>
        /// 保全异常原因-责任部门
        /// </summary>
        public string PreservatTor { get; set; }

        /// <summary>
        /// 保全异常原因-完成时间
        /// </summary>
        public DateTime? PreservatTime { get; set; }
        /// <summary>
        /// Formatted copy of PreservatTime, filled separately from it.
        /// </summary>
        public string PreservatTimeStr { get; set; }

        /// <summary>
        /// 验证结果-验证结果
        /// </summary>
        public string ImproveEffect { get; set; }
        /// <summary>
        /// Display text for the verification result, kept apart from ImproveEffect.
        /// </summary>
        public string EffectResultStr { get; set; }

        /// <summary>
        /// 验证结果-无效驳回节点
        /// </summary>
        public string EffectRejectNode { get; set; }

        /// <summary>
        /// 验证结果-责任部门
        /// </summary>
        public string ImproveTor { get; set; }

        /// <summary>
        /// 验证结果-完成时间
        /// </summary>
        public string ImproveTimeStr { get; set; }


        /// <summary>
        /// 产品实物保留
        /// </summary>
        public string IsPreservationStr { get; set; }
    }
}
