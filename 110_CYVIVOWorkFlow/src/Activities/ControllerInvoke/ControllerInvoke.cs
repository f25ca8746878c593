/*
 * Defines a background workflow activity that calls a named method on a controller type found by
 * reflection. On the first pass, it copies trace fields from the input's Variable object into the
 * workflow variable. It then finds the controller by full type name and requires the method to
 * carry ApiServiceAttribute. It resolves an instance from the runtime container and invokes the
 * method with the workflow variable data and the activity input. Any failure is rethrown as a
 * ValidationException that names the controller and the method.
 */
using Elsa.Attributes;
using Elsa.Design;
using Elsa.Services;
using Elsa.Services.Models;
using CYVIVO.Api;
using CYVIVO.Common.WorkFlow.Common;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.WorkFlow.Activities.ControllerInvoke
{
    [CyvivoWorkFlowActivity(Category = "通用", Description = "控制器的方法调用", DisplayName = "控制器调用")]
    public class ControllerInvoke : BackgroundActivity
    {
        [ActivityInputAttribute(Order = 1, Label = "控制器", UIHint = ActivityInputUIHints.SingleLine, Hint = "格式：CYVIVO.Core.Controller")]
        public string controller { get; set; }

        /// <summary>
        /// Looked up by name alone with Type.GetMethod, so only public methods are found. If the
        /// name is overloaded, GetMethod throws AmbiguousMatchException, which the catch below
        /// wraps.
        /// </summary>
        [ActivityInputAttribute(Order = 2, Label = "方法", UIHint = ActivityInputUIHints.SingleLine, Hint = "例子：TestControllerInvoke；（方法定义例子：public virtual void TestFunction(IDictionary<string, object> data, object input)）")]
        public string method { get; set; }

        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
            try
            {
                // The copy runs only on the first pass and only when the input has a Variable
                // property. The dynamic reads and casts throw if that object lacks these members
                // or holds other types.
                if (context.IsFirstPass && context.Input != null)
                {
                    var inputType = context.Input.GetType();
                    if (inputType.GetProperty(nameof(WorkFlowCreateParam.Variable)) != null)
                    {
                        var flowVariable = inputType.GetProperty(nameof(WorkFlowCreateParam.Variable)).GetValue(context.Input);
                        if (flowVariable != null)
                        {
                            dynamic flowVariableDynamic = flowVariable;
                            var oldFlowInstanceId = flowVariableDynamic.FlowInstanceId;
                            var oldInvOrgId = flowVariableDynamic.InvOrgId;
                            var oldIdentityId = flowVariableDynamic.IdentityId;
                            var oldStarter = flowVariableDynamic.Starter;

                            //单据实体保存序列化后，中会丢掉一些必要的属性，这里从流程参数中赋值一下
                            var bizTraceVariable = new VariableBase
                            {
                                FlowInstanceId = (double)oldFlowInstanceId,
                                StarterId = (double)oldIdentityId,
                                InvOrgId = (int?)oldInvOrgId,
                                Starter = (string)oldStarter
                            };
                            SetVariable(context, bizTraceVariable);
                        }
                    }
                }

                var fullName = controller;
                // Scans every type in every loaded assembly on each execution. If no FullName
                // matches, nothing is invoked and the activity finishes without error.
                var controllerType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.FullName == fullName);
                if (controllerType != null)
                {
                    var method1 = controllerType.GetMethod(method);

                    if (method1 == null)
                    {
                        throw new ValidationException("该方法不存在。".L10N());
                    }
                    if (method1.GetCustomAttribute<ApiServiceAttribute>(inherit: false) == null)
                    {
                        throw new ValidationException("该方法不是Api接口方法。".L10N());
                    }
                    var controllerObj = AppRuntime.Service.Resolve(controllerType);

                    var data = context.WorkflowExecutionContext.WorkflowInstance.Variables.Data;
                    // The method must take two parameters that accept the variables dictionary and
                    // the input, or Invoke throws. Any return value is discarded.
                    method1.Invoke(controllerObj, new[] { data, context.Input });
                }
            }
            catch (Exception ex)
            {
                // IndexOf returns -1 when there is no comma, so Substring(0) keeps the whole name;
                // for example, "CYVIVO.Core.Controller" stays unchanged.
                throw new ValidationException("调用控制器【{0}】的【{1}】方法失败：错误信息：{2}".L10nFormat(controller.Substring(controller.IndexOf(',') + 1), method, ex.Message));
            }
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            // A record is saved only when a VariableBase variable can be read, such as the one set
            // on the first pass.
            var variable = context.GetCyvivoVariable<VariableBase>();
            if (variable != null)
            {
                // "CYVIVO.Core.Controller" becomes "Controller" in the record message.
                SaveFlowProcessRecordWithMessage(context, "调用控制器【{0}】的【{1}】方法".L10nFormat(controller.Substring(controller.LastIndexOf('.') + 1), method), actionResult: "自动处理".L10N());
            }
        }
    }
}
