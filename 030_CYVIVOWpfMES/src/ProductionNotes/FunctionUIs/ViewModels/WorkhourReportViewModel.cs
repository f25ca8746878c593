/*
 * Lets a process page report work hours and fetch the shift's resting time on demand. The
 * constructor only stores the process view model, and the command reads its production note id
 * each time it runs.
 */
using System;
using System.Windows.Input;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.AbnormalRecords;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 工时上报：会议与生产准备工序可取本班的停机（休息）时间
    /// </summary>
    [Serializable, RootEntity]
    public class WorkhourReportViewModel : ReturnPreviousViewModel
    {
        public WorkhourReportViewModel(BaseProcessViewModel vm)
        {
            this.DataContext = vm;
        }

        [Label("休息时间")]
        public static readonly Property<decimal> RestingTimeProperty = P<WorkhourReportViewModel>.Register(e => e.RestingTime);
        public decimal RestingTime
        {
            get { return GetProperty(RestingTimeProperty); }
            set { SetProperty(RestingTimeProperty, value); }
        }

        /// <summary>
        /// 获取休息时间
        /// </summary>
        public ICommand GetRestingTimeCommand => new CommandBase(param =>
        {
            // Each run queries again and overwrites RestingTime with the controller's result, so
            // any value already entered is replaced.
            this.RestingTime = AppRuntime.Service.Resolve<ProdNoteAbnRecController>().GetRestingTime(this.DataContext.SilkWOProdNote.ProductionNoteId);
        });
    }
}
