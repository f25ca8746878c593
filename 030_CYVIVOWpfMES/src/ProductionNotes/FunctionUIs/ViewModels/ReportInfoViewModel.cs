/*
 * Function screen model that only stores the work card in DataContext. Through the base setter,
 * this also takes the note's process as the screen's Process.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 报工信息（厂务）：打开时带入工作卡的通知单
    /// </summary>
    [Serializable, RootEntity]
    public class ReportInfoViewModel : ReturnPreviousViewModel
    {
        public ReportInfoViewModel(BaseProcessViewModel vm)
        {
            this.DataContext = vm;
        }
    }
}
