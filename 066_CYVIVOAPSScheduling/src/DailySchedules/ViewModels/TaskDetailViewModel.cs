/*
 * Plain view model for daily progress totals: an Id, an optional promised delivery date and the
 * finished quantity.
 */
namespace CYVIVO.APS.Scheduling.DailySchedules.ViewModels
{
    using System;    
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;

    /// <summary>
    ///  日进度汇总，ViewModel，用于视图展示
    /// </summary>
    [RootEntity]
    public class TaskDetailViewModel
    {
        public string Id { get; set; }

        public DateTime? PromiseDelivery { get; set; }
        public decimal FinishedQty { get; set; }
    }
}
