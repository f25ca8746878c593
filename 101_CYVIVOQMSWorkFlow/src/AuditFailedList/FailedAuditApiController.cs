/*
 * Serves three API calls for the failed-item audit workflow. Two of them read the bill id and
 * inspection type stored as variables on a workflow instance, then fetch either the bill's failed
 * items or the process modes allowed for that inspection type. The third records the process mode
 * a user picked for a flow task. It builds a ProcessingOpinionModel from the task and the current
 * identity and passes it to FailedListAuditController.TriggerProcessingOpinion. Missing workflow
 * data, a missing task or a missing process mode each end in a ValidationException instead of a
 * partial result.
 */
namespace CYVIVO.QMS.WorkFlow.AuditFailedList;

using Elsa.Models;
using CYVIVO.Api;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages.MES.Inspection.Models;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.WorkFlowInstances;

/// <summary>
/// api
/// </summary>
public class FailedAuditApiController : DomainController
{
    /// <summary>
    /// 获取不合格项目信息
    /// </summary>
    [ApiService("获取单据不合格项目信息")]
    [return: ApiReturn("单据不合格项目信息")]
    public virtual List<FailedBillDetailInfo> GetFailedBillDetailInfos(string workFlowInstanceId, double taskId)
    {
        // 1.获取工作流实例
        FlowInstanceController flowInstanceController = AppRuntime.Service.Resolve<FlowInstanceController>();
        WorkflowInstance workflowInstance = flowInstanceController.GetWorkFlowInstance(workFlowInstanceId);
        // These are declared outside the try block so the values assigned inside it can be used
        // after the catch.
        double billId;
        InspectionType inspectionType;

        // Any failure while reading the variables is caught and rethrown as one validation
        // message. This covers a missing key, a null value, a BillId that is not boxed as a
        // double, or text that is not an InspectionType.
        try
        {
            // 2.获取流程变量 单据信息 BillId InspectionType
            billId = (double)workflowInstance.Variables.Data["BillId"];
            // Enum.Parse accepts either the member name or its numeric text, so the stored
            // variable may hold either form.
            inspectionType = Enum.Parse<InspectionType>(workflowInstance.Variables.Data["InspectionType"].ToString());
        }
        catch
        {
            // The original exception is dropped, so the caller sees only this localized message.
            throw new ValidationException("工作流不存在单据信息,无法获取不合格项目信息。".L10N());
        }

        // 3.构建参数
        FailedBillEventArgs args = new()
        {
            BillId = billId,
            InspectionTypeInt = (int)inspectionType
        };

        // 4.获取不合格项目信息
        return new DefaultFailedListAuditData().GetFailedBillDetailInfos(args);
    }

    /// <summary>
    /// 不合格审核-获取处理方式列表
    /// </summary>
    [ApiService("不合格审核-获取处理方式列表")]
    [return: ApiReturn("处理方式列表")]
    public virtual List<SelectProcessValue> GetProcessModeEnumList(string workFlowInstanceId)
    {
        // 1.获取工作流实例
        FlowInstanceController flowInstanceController = AppRuntime.Service.Resolve<FlowInstanceController>();
        WorkflowInstance workflowInstance = flowInstanceController.GetWorkFlowInstance(workFlowInstanceId);
        InspectionType inspectionType;

        try
        {
            // 2.获取流程变量 单据信息 InspectionType
            inspectionType = Enum.Parse<InspectionType>(workflowInstance.Variables.Data["InspectionType"].ToString());
        }
        catch
        {
            throw new ValidationException("工作流不存在单据信息,无法获取处理方式。".L10N());
        }
        
        // The process modes are wrapped as name/value pairs, so clients get a display label next
        // to each enum value.
        List<SelectProcessValue> Results = new List<SelectProcessValue>();
        new DefaultFailedListAuditData().GetProcessModeEnumList(new FailedBillEventArgs() { InspectionTypeInt=(int)inspectionType }).ForEach(ProcessMode =>
        {
            // ToLabel supplies the display text for the mode.
            Results.Add(new SelectProcessValue() { Value= ProcessMode, Name= ProcessMode.ToLabel() });
        });
        return Results;
    }

    /// <summary>
    /// 不合格审核-处理方式提交
    /// </summary>
    [ApiService("不合格审核-处理方式提交")]
    public virtual void ProcessModeSubmit(ProcessModeDto processModeInfo)
    {
        // 1.获取流程协同任务
        FlowTaskController taskController = AppRuntime.Service.Resolve<FlowTaskController>();
        // The task id comes from the submitted DTO, not from a workflow instance.
        FlowTask task = taskController.GetTaskById(processModeInfo.TaskId);

        // Without the task there is no workflow instance id or activity id to target, so the
        // submission stops here.
        if (task == null)
        {
            throw new ValidationException("找不到该流程任务".L10N());
        }

        // 2.构建数据
        ProcessingOpinionModel processingOpinionModel = new ProcessingOpinionModel();
        processingOpinionModel.WorkflowInstanceId = task.FlowInstance.WorkflowInstanceId;
        processingOpinionModel.FlowTaskId = task.Id;
        // The opinion is attributed to the employee name of the identity making this request.
        processingOpinionModel.TriggerPeople = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeNameById(AppRuntime.IdentityId);
        processingOpinionModel.ActivityId = task.ActivityId;
        processingOpinionModel.ProcessMode = processModeInfo.ProcessMode;
        processingOpinionModel.Suggestion = processModeInfo.Memo;

        // ProcessMode is nullable on the DTO, so this check rejects a submission without one
        // before anything is triggered.
        if (!processingOpinionModel.ProcessMode.HasValue)
        {
            throw new ValidationException("请填写处理方式。".L10N());
        }

        // 3.提交
        FailedListAuditController failedListAuditController = AppRuntime.Service.Resolve<FailedListAuditController>();
        // Control passes to the workflow engine through the pending activity identified by
        // ActivityId on this instance.
        failedListAuditController.TriggerProcessingOpinion(processingOpinionModel);
    }
}
