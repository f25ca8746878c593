using CYVIVO.Core.Inspections;

namespace CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit
{
    /// <summary>
    /// 不合格审核工作流服务（由质量工作流模块实现并登记）
    /// </summary>
    public interface IUnqualifiedAuditEventService
    {
        /// <summary>
        /// 是否有适用于该检验类型与质量分类的不合格审核工作流定义
        /// </summary>
        bool HasFailedAuditWorkflowDefinition(InspectionType? inspectionType, double? categoryId);

        /// <summary>
        /// 发起不合格审核工作流
        /// </summary>
        void ExecuteWorkflow(ExecuteWorkflowModel model);

        /// <summary>
        /// 提交处理意见
        /// </summary>
        void TriggerProcessingOpinion(ProcessingOpinionModel model);
    }
}
