/*
 * Declares the query fields of a criteria object tied by its Criteria attribute to
 * PlanTaskScheduleViewModel. Each field pairs a static QueryPropertyDefinition, registered through
 * QP with a lambda naming the property, with a property whose getter and setter go through
 * GetProperty and SetProperty on that definition instead of a backing field.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.Schedulings;
namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    /// <summary>
    /// 任务明细（QueryCriteria）
    /// </summary>
    [Criteria(typeof(PlanTaskScheduleViewModel))]
    public partial class EventWorkOrderViewModelScheduleCriteria
    {
        #region ProductOrderCode
        /// <summary>
        /// The definition is static, so one registration is shared by every criteria instance, and
        /// the lambda ties it to the ProductOrderCode property by reference rather than by a string
        /// name.
        /// </summary>
        [Label("生产单号")]
        public static readonly QueryPropertyDefinition<string> ProductOrderCodeProperty = QP<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            // The setter must pass the same definition the getter reads; pairing it with another
            // field's definition would store the value under the wrong query field.
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }
        #endregion

        #region PlanTaskDetailId
        /// <summary>
        /// Typed as string, so an unset value stays null rather than an empty id.
        /// </summary>
        [Label("计划明细Id")]
        public static readonly QueryPropertyDefinition<string> PlanTaskDetailIdProperty = QP<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.PlanTaskDetailId);
        public string PlanTaskDetailId
        {
            get { return GetProperty(PlanTaskDetailIdProperty); }
            set { this.SetProperty(PlanTaskDetailIdProperty, value); }
        }
        #endregion

        #region ResourceName
        [Label("资源名称")]
        public static readonly QueryPropertyDefinition<string> ResourceNameProperty = QP<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.ResourceName);
        public string ResourceName
        {
            get { return GetProperty(ResourceNameProperty); }
            set { this.SetProperty(ResourceNameProperty, value); }
        }
        #endregion

        #region Status
        /// <summary>
        /// Non-nullable enum, so an unset criteria still holds the enum's default value rather than
        /// null.
        /// </summary>
        [Label("生产计划状态")]
        public static readonly QueryPropertyDefinition<TaskPlanStatus> StatusProperty = QP<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.Status);
        /// <summary>
        /// Adding a new query field means repeating this pattern: a registered static definition
        /// plus a property that reads and writes through it.
        /// </summary>
        public TaskPlanStatus Status
        {
            get { return GetProperty(StatusProperty); }
            set { this.SetProperty(StatusProperty, value); }
        }
        #endregion

        #region ProcessTechCode
        /// <summary>
        /// The label reads as the process order number, but the view model also has a Code for
        /// that; the view model's ProcessTechCode comes from the process tech code column.
        /// </summary>
        [Label("制程工艺单编号")]
        public static readonly QueryPropertyDefinition<string> ProcessTechCodeProperty = QP<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode
        {
            get { return GetProperty(ProcessTechCodeProperty); }
            set { this.SetProperty(ProcessTechCodeProperty, value); }
        }
        #endregion
    }
}
