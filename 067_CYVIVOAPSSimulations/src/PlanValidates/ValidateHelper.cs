/*
 * Validation is delegated through ValidateHelper to the single SuperStrategy it is built with, so
 * the choice of subclass decides which check runs. TaskExceptionSingleViewModel is the flat row a
 * strategy produces for one task detail. TaskExceptionViewModel groups rows under one task as a
 * list of TaskExceptionDetailsViewModel, which SamStrategy filters by ExceptionType, AutoProcess
 * and TaskId. Both row types default AutoProcess to true, so an exception counts as
 * auto-processable unless a strategy clears it.
 */
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.PlanValidates
{
    internal class ValidateHelper
    {
        /// <summary>
        /// The constructor does not check for null, so a null strategy only fails when Validate is
        /// called.
        /// </summary>
        SuperStrategy _strategy { get; set; }

        public ValidateHelper(SuperStrategy strategy)
        {
            this._strategy = strategy;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public List<TaskExceptionSingleViewModel> Validate(List<ProductionTask> tasks)
        {
            return _strategy.Validate(tasks);
        }
    }

    public class TaskExceptionDetailsViewModel
    {
        public TaskExceptionDetailsViewModel()
        {
            // Rows default to auto-processable; SamStrategy's filter relies on this flag.
            this.AutoProcess = true;
        }

        public ExceptionType ExceptionType { get; set; }

        public string ExceptionDescribe { get; set; }

        /// <summary>
        /// NewValue and OldValue are typed object so any kind of value fits; SamStrategy stores
        /// doubles here.
        /// </summary>
        public object NewValue { get; set; }

        public object OldValue { get; set; }

        /// <summary>
        /// SamStrategy matches this against the keys of Sim.DicAllProdTask to find the task to
        /// move.
        /// </summary>
        public string TaskId { get; set; }

        public string Result { get; set; }

        public bool AutoProcess { get; set; }

        public string ManualHandlingReason { get; set; }

        public string ProcessTechOrderCode { get; set; }
    }

    public class TaskExceptionSingleViewModel
    {
        /// <summary>
        /// Id, resource and times come from the task, while order, process order, item and amount
        /// come from the detail. Every row of one task therefore shares its Id and times.
        /// </summary>
        public TaskExceptionSingleViewModel(ProductionTask task, ProductionTaskDetail taskDetail)
        {
            this.AutoProcess = true;

            this.Id = task.ID;
            this.OrderCode = taskDetail.ProductOrderCode;
            this.ProcessTechOrderCode = taskDetail.ProcessTechOrderCode;
            this.ResourceCode = task.ResourceCode;
            this.ResourceName = task.ResourceName;
            this.ItemCode = taskDetail.ItemCode;
            this.ItemName = taskDetail.ItemName;
            this.PlanAmount = taskDetail.PlanAmount;

            this.StartTime = task.StartTime;
            this.EndTime = task.EndTime;
        }

        public string Id { get; set; }

        public string OrderCode { get; set; }

        public string ProcessTechOrderCode { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public string ResourceCode { get; set; }

        public string ResourceName { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public double PlanAmount { get; set; }

        public ExceptionType ExceptionType { get; set; }

        public string ExceptionDescribe { get; set; }

        public object NewValue { get; set; }

        public object OldValue { get; set; }

        public string Result { get; set; }

        public bool AutoProcess { get; set; }

        public string ManualHandlingReason { get; set; }
    }

    public class TaskExceptionViewModel
    {
        public TaskExceptionViewModel()
        {
            // The list starts empty so that the SelectMany in SamStrategy works on a view model
            // with no details; replacing it with null through the setter would break that call.
            this.taskExceptionDetails = new List<TaskExceptionDetailsViewModel>();
        }

        public string Id { get; set; }

        public string OrderCode { get; set; }

        public string ProcessTechOrderCode { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public string ResourceCode { get; set; }

        public string ResourceName { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public double PlanAmount { get; set; }

        public List<TaskExceptionDetailsViewModel> taskExceptionDetails { get; set; }
    }
}
