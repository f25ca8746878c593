/*
 * Builds the data for a generic-form node from a workflow instance. It first uses the given id to
 * find the instance record and read its engine instance id, then loads that engine instance. It
 * takes the form fields, starter and flow-instance id from the instance's stored variables and
 * adds the custom lists for the given node.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.CustomForms;
using CYVIVO.WorkFlow.WorkFlowInstances;
using System.Collections.Generic;

namespace CYVIVO.WorkFlow.Activities.CustomForms
{
    public class CustomFormActController : DomainController
    {
        private readonly FlowInstanceController _flowInstanceController;
        private readonly FlowCustomFormController _flowCustomFormController;
        [ApiService("获取通用表单数据")]
        [return: ApiReturn("通用表单数据")]
        public virtual CustomFormVariable GetCustomFormData([ApiParameter("工作流ID")]double instanceId, [ApiParameter("节点ID")]string activityId)
        {
            // The incoming id and the engine's instance id are different keys. The record found by
            // instanceId supplies the WorkflowInstanceId, which the next call needs to load the
            // variables.
            var busFlowInstanceId = _flowInstanceController.GetWorkFlowInstanceById(instanceId)?.WorkflowInstanceId;
            var result = _flowInstanceController.GetWorkFlowInstance(busFlowInstanceId);
            var fieldList = result.Variables.Data["FieldList"] as List<WorkFlow.Base.CustomForms.FormField>;
            // These variables are read from the stored instance state, so the direct casts need
            // "StarterId" and "FlowInstanceId" to hold boxed doubles.
            var starterId = (double)result.Variables.Data["StarterId"];
            var flowInstanceId = (double)result.Variables.Data["FlowInstanceId"];
            CustomFormWithList customForm = new CustomFormWithList
            {
                StarterId = starterId,
                FlowInstanceId = flowInstanceId,
                FieldList = fieldList,
                CustomLists = _flowCustomFormController.GetCustomList(instanceId, activityId)
            };
            return customForm;
        }

        public CustomFormActController(FlowInstanceController flowInstanceController, FlowCustomFormController flowCustomFormController)
        {
            _flowInstanceController = flowInstanceController;
            _flowCustomFormController = flowCustomFormController;
        }
    }




}
