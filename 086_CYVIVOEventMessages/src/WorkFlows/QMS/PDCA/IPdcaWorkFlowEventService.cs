namespace CYVIVO.EventMessages.WorkFlows.QMS.PDCA
{
    /// <summary>
    /// PDCA改善报告工作流服务：提交各节点的数据，使等待中的工作流继续执行（由PDCA工作流模块实现并登记）
    /// </summary>
    public interface IPdcaWorkFlowEventService
    {
        /// <summary>
        /// 提交确认措施
        /// </summary>
        void TriggerProcessConfirm(ProcessConfirmModel model);

        /// <summary>
        /// 提交填写的措施
        /// </summary>
        void TriggerFillInMeasure(FillInMeasureModel model);

        /// <summary>
        /// 提交原因分析
        /// </summary>
        void TriggerReasonAnalysis(ReasonAnalysisModel model);

        /// <summary>
        /// 提交效果验证
        /// </summary>
        void TriggerEfeectVerfication(EfeectVerficationModel model);
    }
}
