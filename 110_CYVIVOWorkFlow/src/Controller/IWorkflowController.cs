using Elsa.Services.Models;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Core;

namespace CYVIVO.WorkFlow.Controller
{
    /// <summary>
    /// 流程控制器
    /// </summary>
    public interface IWorkflowController
    {
        /// <summary>
        /// 生成流程任务
        /// </summary>
        /// <param name="context">流程实例上下文</param>
        /// <param name="ouJsonData">组织单元Json数据</param>
        /// <param name="activityType">节点类型</param>
        void GenerateFlowTasks(ActivityExecutionContext context, string ouJsonData, string activityType);

        /// <summary>
        /// 生成流程任务
        /// </summary>
        /// <param name="context">流程实例上下文</param>
        /// <param name="employees">员工列表</param>
        /// <param name="activityType">节点类型</param>
        void GenerateFlowTasks(ActivityExecutionContext context, EntityList<Employee> employees, string activityType);

        /// <summary>
        /// 生成流程任务
        /// </summary>
        /// <param name="context">流程实例上下文</param>
        /// <param name="employee">员工</param>
        /// <param name="activityType">节点类型</param>
        void GenerateFlowTask(ActivityExecutionContext context, Employee employee, string activityType);

        /// <summary>
        /// 完成流程任务
        /// </summary>
        /// <param name="flowTaskId">流程任务ID</param>
        void FinishFlowTask(ActivityExecutionContext context, double flowTaskId);

        /// <summary>
        /// 通过节点编号结束该流程任务
        /// </summary>
        void FinishToDoOrDoingFlowTaskInActivitiId(ActivityExecutionContext context);

        /// <summary>
        /// 生成流程记录
        /// </summary>
        /// <param name="context">流程上下文</param>
        /// <param name="message">留言内容</param>
        /// <param name="processors">处理人姓名</param>
        /// <param name="flowTaskId">流程任务ID</param>
        /// <param name="isBackground">是否是后台自动触发</param>
        void GenerateAndSaveFlowProcessRecord(ActivityExecutionContext context, string message, string processors, double? flowTaskId, bool isBackground);

        /// <summary>
        /// 是否还存在待办或办理中的任务
        /// </summary>
        bool ExistToDoOrDoingTask(ActivityExecutionContext context, double? besidesFlowTaskId = null);
    }
}
