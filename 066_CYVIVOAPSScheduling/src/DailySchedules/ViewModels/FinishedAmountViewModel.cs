/*
 * Holds the total finished quantity for each plan task and process tech order pair. Its rows come
 * from the view mapped in ProductPlanViewModelEntityConfig, which sums DailySchedule quantities
 * per pair.
 */
using CYVIVO.APS.ProcessTechOrders;

namespace CYVIVO.APS.Scheduling.DailySchedules.ViewModels
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
    using global::CYVIVO.APS.Scheduling.PlanTasks;
		
    /// <summary>
    ///  ViewModel，用于视图展示
    /// </summary>
    [Serializable]
    [RootEntity]
    public class FinishedAmountViewModel : Entity<string>
    {
        /// <summary>
        /// Holds a ProcessTechOrder Id, filled from the view's Process_Tech_Task_Id column, which
        /// comes from DailySchedule.ProcessTechOrderId.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechTaskIdProperty = P<FinishedAmountViewModel>.RegisterRefId(e => e.ProcessTechTaskId);
        public double ProcessTechTaskId
        {
            get { return (double)this.GetRefId(ProcessTechTaskIdProperty); }
            set { this.SetRefId(ProcessTechTaskIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechTaskProperty = P<FinishedAmountViewModel>.RegisterRef(e => e.ProcessTechTask, ProcessTechTaskIdProperty);
        public ProcessTechOrder ProcessTechTask
        {
            get { return this.GetRefEntity(ProcessTechTaskProperty); }
            set { this.SetRefEntity(ProcessTechTaskProperty, value); }
        }

        /// <summary>
        /// Registered with ReferenceType.Parent, making PlanTask the parent reference. The Id is
        /// typed as a string.
        /// </summary>
        public static readonly IRefIdProperty PlanTaskIdProperty = P<FinishedAmountViewModel>.RegisterRefId(e => e.PlanTaskId, ReferenceType.Parent);
        public string PlanTaskId
        {
            get { return (string)this.GetRefId(PlanTaskIdProperty); }
            set { this.SetRefId(PlanTaskIdProperty, value); }
        }

        public static readonly RefEntityProperty<PlanTask> PlanTaskProperty = P<FinishedAmountViewModel>.RegisterRef(e => e.PlanTask, PlanTaskIdProperty);
        public PlanTask PlanTask
        {
            get { return this.GetRefEntity(PlanTaskProperty); }
            set { this.SetRefEntity(PlanTaskProperty, value); }
        }
				
        /// <summary>
        /// 已完成数量
        /// </summary>
        [Label("已完成数量")]
        public static readonly Property<decimal> FinishedAmountProperty = P<FinishedAmountViewModel>.Register(e => e.FinishedAmount);
        /// <summary>
        /// The sum of DailySchedule.Qty for this plan task and order, as computed by the view.
        /// </summary>
        public decimal FinishedAmount
        {
            get { return this.GetProperty(FinishedAmountProperty); }
            set { this.SetProperty(FinishedAmountProperty, value); }
        }
    }
}
