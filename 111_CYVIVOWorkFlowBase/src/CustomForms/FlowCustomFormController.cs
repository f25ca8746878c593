/*
 * Starts and resumes workflows for generic custom forms and stores the forms' detail tables. To
 * start, it looks up the flow definition, asks ICyvivoWorkflow to create an instance, builds a
 * CustomFormVariable from the form fields, saves the detail tables under the new instance and its
 * start activity, and then triggers that activity with the variable. To resume, it finds the
 * instance's current task, replaces the detail tables stored for that task's activity and triggers
 * it again. GetCustomList rebuilds CustomList objects from the stored header and value rows for
 * one instance and activity.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.WorkFlow.Base.Common.Interfaces;
using CYVIVO.WorkFlow.Base.CustomForms.DataEntities;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WorkFlow.Base.CustomForms
{
    /// <summary>
    /// 通用表单 Controller
    /// </summary>
    public class FlowCustomFormController : DomainController
    {
        private readonly FlowTaskController _flowTaskController;
        private ICyvivoWorkflow _workflow { get; set; }

        /// <summary>
        /// Both dependencies are passed in. FlowTaskController is used to find the task for a flow
        /// instance.
        /// </summary>
        public FlowCustomFormController(ICyvivoWorkflow workflowInterface, FlowTaskController flowTaskController)
        {
            this._workflow = workflowInterface;
            this._flowTaskController = flowTaskController;
        }

        /// <summary>
        /// 创建通用表单工作流
        /// </summary>
        /// <param name="form">表单</param>
        /// <param name="flowDesc">描述</param>
        /// <param name="flowSource">来源</param>
        public virtual double CreateCustomFormWorkFlow(CustomForm form, string flowDesc = "", string flowSource = "")
        {
            #region 发起流程
            // A null lookup result stops the call before any workflow instance is created.
            var flowDef = RF.GetById<FlowDefinition>(form.FlowDefinitionId, null);
            if (flowDef == null)
            {
                throw new ValidationException("工作流定义不存在".L10N());
            }
            //创建并发起工作流
            var startModel = _workflow.FindStartableWorkflowAsync(workFlowDefId: flowDef.DefinitionId, starterId: form.StarterId, flowDefId: form.FlowDefinitionId, remark: flowDesc, source: flowSource, sourceType: string.Empty, sourceId: string.Empty, canCancel: false, attachments: form.Attachments);
            #endregion

            #region 独立表单
            // StarterId falls back to the current identity when the form has none, and Starter
            // stays null if no employee is found for that id. BillFormTaskId is the task found for
            // the new instance, or null if there is none.
            var formVariable = new CustomFormVariable
            {
                FieldList = form.FieldList,
                StarterId = form.StarterId ?? AppRuntime.IdentityId,
                Starter = RF.GetById<Employee>(form.StarterId ?? AppRuntime.IdentityId, null)?.Name,
                InvOrgId = AppRuntime.InvOrg,
                FlowInstanceId = startModel.FlowInstanceId,
                BillFormTaskId = _flowTaskController.GetFlowTaskByInstanceId(startModel.FlowInstanceId)?.Id,//表单区节点
            };
            #endregion

            #region 从表表单
            // The detail tables are saved under the start activity before the trigger call, so
            // they are stored under the activity that receives the form variable.
            SaveCustomList(form, startModel.FlowInstanceId, startModel.ActivityId);
            #endregion

            _workflow.TriggerWorkflowAsync(startModel.InstanceGuid, startModel.ActivityId, formVariable);
            return startModel.FlowInstanceId;
        }

        /// <summary>
        /// 保存表单
        /// </summary>
        /// <param name="form">表单</param>
        /// <param name="flowInstanceId">流程实例ID</param>
        /// <param name="activityId">流程节点ID</param>
        private void SaveCustomList(CustomForm form, double flowInstanceId, string activityId)
        {
            var customLists = form.CustomLists;
            // A null or empty list writes nothing, so a form without detail tables saves no header
            // rows.
            if (customLists.IsNullOrEmpty())
            {
                return;
            }

            var headers = new EntityList<CustomDetailHeader>();
            foreach (var list in customLists)
            {
                var header = new CustomDetailHeader
                {
                    FlowInstanceId = flowInstanceId,
                    ActivityId = activityId,
                    Name = list.ListName,
                    HeaderData = JsonConvert.SerializeObject(list.CutomListFields),
                };
                // The ID is generated before the rows are built because each row copies header.Id
                // into CustomDetailHeaderId.
                header.GenerateId();

                // Each inner list is one row and becomes one CustomDetailValue. A list with three
                // rows yields one header and three values.
                foreach (var data in list.CutomListValueList)
                {
                    header.ValueList.Add(new CustomDetailValue
                    {
                        CustomDetailHeaderId = header.Id,
                        Data = JsonConvert.SerializeObject(data),
                    });
                }
                headers.Add(header);
            }
            // All headers, with their rows in ValueList, are saved in a single Save call.
            RepositoryFactory.Save(headers);
        }

        /// <summary>
        /// 删除自定义表单从表数据值
        /// </summary>
        /// <param name="flowInstanceId">流程实例ID</param>
        /// <param name="activityId">节点ID</param>
        private void DeleteCustomList(double flowInstanceId,string activityId)
        {
            var headers = DB.Query<CustomDetailHeader>().Where(p => p.FlowInstanceId == flowInstanceId && activityId == p.ActivityId).ToList();
            if (!headers.IsNullOrEmpty())
            {
                // Headers are marked Deleted and then saved. Only headers that match both the
                // instance and the activity are affected.
                headers.ForEach(p => { p.PersistenceStatus = PersistenceStatus.Deleted; });
                RepositoryFactory.Save(headers);
            }
        }

        /// <summary>
        /// 继续发起通用表单工作流
        /// </summary>
        /// <param name="form">表单</param>
        /// <param name="flowInstanceId">流程实例ID</param>
        public virtual void ResumeCustomFormWorkFlow(CustomForm form, double flowInstanceId)
        {
            var formVariable = new CustomFormVariable
            {
                FieldList = form.FieldList,
                StarterId = form.StarterId ?? AppRuntime.IdentityId,
                Starter = RF.GetById<Employee>(form.StarterId ?? AppRuntime.IdentityId, null)?.Name,
                InvOrgId = AppRuntime.InvOrg,
                FlowInstanceId = flowInstanceId,
            };

            // The task is looked up first because its ActivityId decides which detail tables are
            // replaced and which activity is triggered.
            var flowTask = _flowTaskController.GetFlowTaskByInstanceId(flowInstanceId);
            if (flowTask == null)
            {
                throw new ValidationException("工作流任务已不存在。".L10N());
            }

            formVariable.BillFormTaskId = flowTask?.Id;
            // Deleting before saving replaces the stored tables, so resubmitting the form does not
            // add a second copy.
            DeleteCustomList(flowInstanceId, flowTask.ActivityId);
            SaveCustomList(form, flowInstanceId, flowTask.ActivityId);
            // Unlike the start path, the instance here is addressed through the task's
            // FlowInstance.WorkflowInstanceId.
            _workflow.TriggerWorkflowAsync(flowTask.FlowInstance.WorkflowInstanceId, flowTask.ActivityId, formVariable);
        }

        /// <summary>
        /// 获取从表数据
        /// </summary>
        /// <param name="instanceId">流程实例ID</param>
        /// <param name="activityId">流程活动ID</param>
        /// <returns></returns>
        public virtual List<CustomList> GetCustomList(double instanceId,string activityId)
        {
            var lists = new List<CustomList>();
            var headers = DB.Query<CustomDetailHeader>().Where(p => p.FlowInstanceId == instanceId && activityId == p.ActivityId).ToList();
            if (headers.IsNullOrEmpty())
            {
                // Returns an empty list, never null, when nothing was stored.
                return lists;
            }
            var headIds = headers.Select(k => k.Id).ToList();

            // All rows for the found headers are fetched in one query and then split per header
            // below.
            var values = DB.Query<CustomDetailValue>().Where(p => headIds.Contains(p.CustomDetailHeaderId)).ToList();

            foreach (var header in headers)
            {
                var cusList = new CustomList
                {
                    ListName = header.Name,
                    CutomListFields = JsonConvert.DeserializeObject<List<CutomListField>>(header.HeaderData),
                    CutomListValueList = new List<List<CutomListValue>>()
                };

                // Rows are matched to their header by CustomDetailHeaderId. A header without rows
                // yields a CustomList with an empty value list.
                values.Where(val => val.CustomDetailHeaderId == header.Id).ForEach(val =>
                {
                    cusList.CutomListValueList.Add(JsonConvert.DeserializeObject<List<CutomListValue>>(val.Data));
                });
                lists.Add(cusList);
            }
            return lists;
        }
    }
}
