/*
 * Defines the generic-form workflow node, a provider that builds its entity, and the view model
 * that entity uses. When the node runs with a form as input, each form property and each form
 * field value becomes a workflow variable, and a process record is saved. Input that marks a
 * rejection arriving suspends the node instead of completing it. On rejection, a configured
 * controller method is found by reflection and called with the instance variables. The provider
 * turns serialized variables and a task id into the view model.
 */
using Elsa.ActivityResults;
using Elsa.Attributes;
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.WorkFlow.Base.CustomForms;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.WorkFlow.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.WorkFlow.Activities.CustomForms
{
    [CyvivoWorkFlowActivity(Category ="通用", DisplayName ="通用表单", Description ="通用表单节点",IconType =ActivityIconType.Form)]
    public class CustomFormActivity: PanelAutoPassActivity
    {
        /// <summary>
        /// Matched exactly against Type.FullName across every loaded assembly, so it must be the
        /// namespace-qualified type name.
        /// </summary>
        [ActivityInput(Label = "驳回回调控制器", Order = 1, UIHint = "single-line",Hint = "格式：CYVIVO.Core.Controller")]
        public string rejectController { get; set; }

        /// <summary>
        /// Found with GetMethod(name), which only sees public methods. The method must also carry
        /// ApiService and accept (variables dictionary, reject input), because it is invoked with
        /// exactly those two arguments.
        /// </summary>
        [ActivityInput(Label = "驳回回调方法", Order = 2, UIHint = "single-line", Hint = "例子：TestControllerInvoke；（方法定义例子：public virtual void TestFunction(IDictionary<string, object> data, object input)）")]
        public string rejectMethod { get; set; }

        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(CustomFormViewModel).FullName;
        protected override void OnActivityExecute(Elsa.Services.Models.ActivityExecutionContext context)
        {
            //如果从表单点发送，input即form中的属性
            CustomFormVariable customFormVariable = context.Input as CustomFormVariable;
            // Any other input type leaves the variables untouched and records nothing.
            if (customFormVariable != null)
            {
                SetFieldsToVariables(context, customFormVariable);
                SaveFlowProcessRecordWithMessage(context, "基本信息", customFormVariable.Starter, customFormVariable.BillFormTaskId);
            }
        }

        protected override IActivityExecutionResult ReturnResult(Elsa.Services.Models.ActivityExecutionContext context)
        {
            // A rejection returning to this node keeps it waiting; every other input completes it.
            if (context.Input is RejectArriveInput)
            {
                return Suspend();
            }
            return Done();
        }

        /// <summary>
        /// Copies every public property of the form object into a variable of the same name, then
        /// copies each form field by its Name. Because the fields are written second, a field named
        /// like a property overrides it. For example, a field called "StarterId" replaces the
        /// StarterId property value.
        /// </summary>
        private void SetFieldsToVariables(Elsa.Services.Models.ActivityExecutionContext context, CustomFormVariable form)
        {
            List<PropertyInfo> List = form.GetType().GetProperties().ToList();
            foreach (PropertyInfo propertyInfo in List)
            {
                object value = propertyInfo.GetValue(form, null);
                context.SetVariable(propertyInfo.Name, value);
            }

            if (!form.FieldList.IsNullOrEmpty())
            {
                foreach (WorkFlow.Base.CustomForms.FormField formField in form.FieldList)
                {
                    context.SetVariable(formField.Name, formField.Value);
                    context.SetWorkflowContext(form);
                }
            }
           
        }

        public override bool SaveWorkflowContext { get; set; } = true;

        /// <summary>
        /// Does nothing when no loaded type has the configured name. Any exception along the way is
        /// caught and rethrown as one ValidationException that carries the original message.
        /// </summary>
        protected override void OnRejectArrive(Elsa.Services.Models.ActivityExecutionContext context, RejectArriveInput input)
        {
            try
            {
                var fullName = rejectController;
                // Scans all types in all loaded assemblies on every rejection, and the first type
                // whose full name matches is used.
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                var controllerType = assemblies.SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.FullName == fullName);

                if (controllerType != null)
                {
                    // GetMethod throws if several public overloads share the name. The catch below
                    // reports that as a failure.
                    var methodInfo = controllerType.GetMethod(rejectMethod);
                    if (methodInfo == null)
                    {
                        throw new ValidationException("该方法不存在。".L10N());
                    }
                    if (methodInfo.GetCustomAttribute<ApiServiceAttribute>(false) == null)
                    {
                        throw new ValidationException("该方法不是Api接口方法。".L10N());
                    }

                    // Resolving through the service container gives the controller its constructor
                    // dependencies. Plain reflection construction would not.
                    var controllerObj = AppRuntime.Service.Resolve(controllerType);

                    // The live variable dictionary of the instance is passed, so changes the
                    // callback makes land in the workflow state.
                    var variables = context.WorkflowExecutionContext.WorkflowInstance.Variables.Data;
                    methodInfo.Invoke(controllerObj, new object[] { variables, input });
                }
            }
            catch (Exception ex)
            {
                // Only the text after the first comma of the controller name is shown. With no
                // comma, IndexOf returns -1, so Substring(0) shows the whole name.
                throw new ValidationException("调用控制器【{0}】的【{1}】方法失败：错误信息：{2}".L10nFormat(rejectController.Substring(rejectController.IndexOf(',') + 1), rejectMethod, ex.Message));
            }
        }
    }
}

namespace CYVIVO.WorkFlow.Activities.CustomForms
{



    /// <summary>
    /// Rebuilds the node's entity from the JSON of the workflow variables. It requires a
    /// deserializable form, a task id, and a task that exists, and fails with a validation error
    /// otherwise.
    /// </summary>
    public class CustomFormActivityEntityProvider : IActivityEntityProvider<CustomFormViewModel>
    {
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var form = JsonConvert.DeserializeObject<CustomFormVariable>(input.VariablesJson);
            if (form == null)
            {
                throw new ValidationException("表单不能为空".L10N());
            }

            if (!input.FlowTaskId.HasValue)
            {
                throw new ValidationException("通用表单工作流任务不能为空".L10N());
            }

            // The task supplies the Id and ActivityId. The instance id comes from the form's
            // FlowInstanceId variable, not from the task.
            var flowTask = AppRuntime.Service.Resolve<FlowTaskController>().GetTaskById(input.FlowTaskId.Value);
            if (flowTask == null)
            {
                throw new ValidationException("查找不到该任务".L10N());
            }
            return new CustomFormViewModel
            {
                WorkflowInstanceId = form.FlowInstanceId,
                FlowTaskId = flowTask.Id,
                ActivityId = flowTask?.ActivityId
            };
        }
    }
    /// <summary>
    /// Each reference is a pair: a double id property and an entity property registered against
    /// that id, so both read the same key. ActivityId is a plain string.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class CustomFormViewModel : ViewModel
    {
        [Label("工作流实例")]
        public static readonly IRefIdProperty WorkflowInstanceIdProperty = P<CustomFormViewModel>.RegisterRefId<double>(e => e.WorkflowInstanceId);
        public static readonly RefEntityProperty<FlowInstance> WorkflowInstanceProperty = P<CustomFormViewModel>.RegisterRef<FlowInstance>(e => e.WorkflowInstance, WorkflowInstanceIdProperty);
        public double WorkflowInstanceId
        {
            // The reference id is stored untyped and cast back to double here.
            get { return (double)GetRefId(WorkflowInstanceIdProperty); }
            set { SetRefId(WorkflowInstanceIdProperty, value); }
        }
        public FlowInstance WorkflowInstance
        {
            get { return GetRefEntity(WorkflowInstanceProperty); }
            set { SetRefEntity(WorkflowInstanceProperty, value); }
        }
        [Label("工作流任务")]
        public static readonly IRefIdProperty FlowTaskIdProperty = P<CustomFormViewModel>.RegisterRefId<double>(e => e.FlowTaskId);
        public static readonly RefEntityProperty<FlowTask> FlowTaskProperty = P<CustomFormViewModel>.RegisterRef<FlowTask>(e => e.FlowTask, FlowTaskIdProperty);
        public double FlowTaskId
        {
            get { return (double)GetRefId(FlowTaskIdProperty); }
            set { SetRefId(FlowTaskIdProperty, value); }
        }
        public FlowTask FlowTask
        {
            get { return GetRefEntity(FlowTaskProperty); }
            set { SetRefEntity(FlowTaskProperty, value); }
        }

        [Label("节点ID")]
        public static readonly Property<string> ActivityIdProperty = P<CustomFormViewModel>.Register<string>(e => e.ActivityId);
        public string ActivityId
        {
            get { return GetProperty(ActivityIdProperty); }
            set { SetProperty(ActivityIdProperty, value); }
        }
    }
}
