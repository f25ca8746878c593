/*
 * Validates a workflow definition in the failed-audit category. It checks that the inspection type
 * entered on the definition's InitAudit activity matches the inspection type in the stored
 * category config. If any piece needed for the comparison is absent, the check passes: no
 * InitAudit activity, no billInspType property, no config, or no configured type. A null activity
 * value, a stored definition that cannot be found, or a mismatch throws ValidationException.
 */
namespace CYVIVO.QMS.WorkFlow.AuditFailedList;

using Elsa.Models;
using Newtonsoft.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.WorkFlows;
using System.Linq;

/// <summary>
/// 不合格审核工作流校验规则
/// </summary>
public class QmsBillAuditCategoryRule : IWorkFlowCategoryValidRule<QmsBillAuditCategory>
{
    /// <exception cref="ValidationException"></exception>
    public bool Verify(WorkflowDefinition workflowDefinition)
    {
        // Only the first activity of type InitAudit is examined.
        ActivityDefinition activityDefinition = workflowDefinition.Activities.FirstOrDefault(p => p.Type == "InitAudit");
        if (activityDefinition == null)
        {
            return true;
        }

        var inspectionTypeDef = activityDefinition.Properties.FirstOrDefault(p => p.Name == "billInspType");
        if (inspectionTypeDef == null)
        {
            return true;
        }

        // Only the first expression's value is used as the activity's inspection type text.
        var inspectionType = inspectionTypeDef.Expressions.FirstOrDefault().Value;
        if (inspectionType == null)
        {
            throw new ValidationException("流程定义的单据信息节点中，检验类型不能为空.".L10N());
        }

        FlowDefinitionController flowDefinitionController = AppRuntime.Service.Resolve<FlowDefinitionController>();
        // The category config is read from the stored definition, not from the definition being
        // validated.
        FlowDefinition flowDefinition = flowDefinitionController.GetWorkflowDefinitionByDefinitonId(workflowDefinition.DefinitionId);
        if (flowDefinition == null)
        {
            throw new ValidationException("流程定义不存在".L10N());
        }

        QmsBillAuditConfig deptQCConfig = JsonConvert.DeserializeObject<QmsBillAuditConfig>(flowDefinition.CategoryConfig);
        if (deptQCConfig == null || deptQCConfig.InspectionType==null)
        {
            // A config without an inspection type places no restriction, so any activity value
            // passes.
            return true;
        }

        // The configured enum is compared as its integer text. For example, a configured type
        // whose value is 3 matches an activity value of "3" but not the member's name.
        if (((int)deptQCConfig.InspectionType).ToString() != inspectionType)
        {
            throw new ValidationException("流程定义的检验类型和流程设计中单据信息节点的检验类型不一致".L10N());
        }
        return true;
    }
}
