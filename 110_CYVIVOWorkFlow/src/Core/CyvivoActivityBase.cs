/*
 * Base class for workflow activities. It offers empty lifecycle hooks for subclasses to override
 * and helpers that copy entity properties into workflow variables or restore AppRuntime.InvOrg
 * from them. Execute and resume pass through to Elsa's base. An exception thrown synchronously
 * there becomes a fault result, after the code tries to save a process record through a controller
 * that is resolved on first use.
 */
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Services;
using Elsa.Services.Models;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Controller;
using NodaTime;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 活动节点基类
    /// </summary>
    public class CyvivoActivityBase : Activity
    {
        /// <summary>
        /// Backing cache for _workflowController. It stays null until the property is first read.
        /// </summary>
        private IWorkflowController workflowController;
        public IWorkflowController _workflowController
        {
            get
            {
                // The controller is resolved from the application service container on first read,
                // and the same instance is returned afterwards.
                if (workflowController == null)
                    return workflowController = ((IServiceResolver)AppRuntime.Service).Resolve<IWorkflowController>();
                else
                    return workflowController;
            }
        }

        /// <summary>
        /// 保存流程运行记录
        /// </summary>
        /// <param name="context"></param>
        protected virtual void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
        }

        /// <summary>
        /// 到达节点动作执行
        /// </summary>
        public virtual void OnArriveActivityExecute(ActivityExecutionContext context)
        {
        }

        /// <summary>
        /// 节点动作逻辑
        /// </summary>
        protected virtual void OnActivityExecute(ActivityExecutionContext context)
        {
        }

        /// <summary>
        /// 离开节点动作逻辑
        /// </summary>
        public virtual void OnFinishExecute(ActivityExecutionContext context)
        {
        }

        /// <summary>
        /// 发生异常时取消执行时，重置当前登录用户信息
        /// </summary>
        /// <param name="context"></param>
        protected void ResetCurrentIngOrg(ActivityExecutionContext context)
        {
            // AppRuntime.InvOrg is left unchanged when no "InvOrgId" variable exists. A value that
            // is not numeric makes Convert.ToInt32 throw.
            var v = context.GetVariable("InvOrgId");
            if (v != null)
                AppRuntime.InvOrg = Convert.ToInt32(v);
        }

        /// <summary>
        /// Copies every public property of the entity into a variable of the same name, so
        /// GetCyvivoVariable can read it back. A null entity throws.
        /// </summary>
        protected void SetVariable(ActivityExecutionContext context, object entity)
        {
            // Reads public properties, inherited ones included, so every one of them becomes a
            // variable keyed by its exact property name.
            var ps = entity.GetType().GetProperties();
            foreach (var prop in ps)
            {
                object value = prop.GetValue(entity, null);
                context.SetVariable(prop.Name, value);
            }
        }

        /// <summary>
        /// 是否必选节点
        /// </summary>
        [ActivityInput(Label = "是否必选", DefaultValue = "否", UIHint = "dropdown", Options = new string[] { "是", "否" }, Hint = "勾选必选，在某一分类中定义的流程，必须有此节点.", Order = 10)]
        public virtual string isRequired { get; set; }

        public override ValueTask<IActivityExecutionResult> ExecuteAsync(ActivityExecutionContext context)
        {
            try
            {
                // Only exceptions thrown before the base returns its ValueTask are caught. A
                // failure inside an asynchronous continuation travels in the returned task
                // instead.
                return base.ExecuteAsync(context);
            }
            catch (Exception e)
            {
                return new ValueTask<IActivityExecutionResult>(OnHandleException(e, context));
            }
        }

        public override ValueTask<IActivityExecutionResult> ResumeAsync(ActivityExecutionContext context)
        {
            try
            {
                // Resume follows the same rule: only synchronous throws turn into a fault here.
                return base.ResumeAsync(context);
            }
            catch (Exception e)
            {
                return new ValueTask<IActivityExecutionResult>(OnHandleException(e, context));
            }
        }

        protected virtual FaultResult OnHandleException(Exception exception, ActivityExecutionContext context)
        {
            var msg = "异常中断。" + exception.Message;

            try
            {
                // If saving the record fails, the error is logged and swallowed, so the original
                // exception still becomes the fault result.
                _workflowController.GenerateAndSaveFlowProcessRecord(context, msg, null, null, false);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error(ex);
            }

            // The fault carries only the exception message, not its type or stack trace.
            return Fault(exception.Message);
        }
    }
     
}
