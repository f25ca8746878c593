/*
 * Describes one row of the view defined in ProcessPlan.Meta.cs: a plan task, by its string Id,
 * linked to a process tech order and to the plan task's start and end times. Values live in
 * registered Property fields that are read and written through GetProperty and SetProperty.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.APS.ProcessTechOrders;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划，制程工艺单视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    public class PrcoessPlanViewModel : Entity<string>
    {
        //制程工艺单Id
        [Label("制程工艺单Id")]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<PrcoessPlanViewModel>.Register(e => e.ProcessTechOrderId);
        public double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        //计划开始日期
        [Label("计划开始日期")]
        public static readonly Property<DateTime> StartTimeProperty = P<PrcoessPlanViewModel>.Register(e => e.StartTime);
        /// <summary>
        /// Filled from the plan task's StartTime, with EndTime filled the same way. All orders
        /// reached through one plan task therefore share the same dates.
        /// </summary>
        public DateTime StartTime
        {
            get { return GetProperty(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }
        }

        //计划结束日期
        [Label("计划结束日期")]
        public static readonly Property<DateTime> EndTimeProperty = P<PrcoessPlanViewModel>.Register(e => e.EndTime);
        public DateTime EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }
    }
}
