using System;
using System.Collections.Generic;
using System.Windows.Input;
using CYVIVO.Common.Prints;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Tech.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// Base of the function screens opened from a work card: DataContext is the work card's model, which
    /// the return command shows again in its own control (UserCtlType). The card's process is taken as
    /// this screen's process, so the labels print with the process's templates.
    /// </summary>
    [Serializable, RootEntity]
    public abstract class ReturnPreviousViewModel : BaseMainViewModel
    {
        private BaseProcessViewModel dataContext;

        /// <summary>
        /// 工作卡界面模型
        /// </summary>
        public BaseProcessViewModel DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                var process = value?.SilkWOProdNote?.ProductionNote?.Process;
                if (process != null) this.Process = process;
            }
        }

        [Label("是否标题置顶显示")]
        public static readonly Property<bool> IsTitleTopVisibleProperty = P<ReturnPreviousViewModel>.Register(e => e.IsTitleTopVisible);
        public bool IsTitleTopVisible
        {
            get { return GetProperty(IsTitleTopVisibleProperty); }
            set { SetProperty(IsTitleTopVisibleProperty, value); }
        }

        /// <summary>
        /// 打印标签：默认为工序的生产入库标签模板
        /// </summary>
        public virtual void Print(int page, IPrintable printableTemplate, IEnumerable<ItemLabel> ItemLabel, ProcessPrintTypeEnum processPrintType = ProcessPrintTypeEnum.ProductIn)
        {
            Print(page, processPrintType, printableTemplate, ItemLabel);
        }

        /// <summary>
        /// 返回上一界面
        /// </summary>
        public ICommand ReturnPreviousViewCommand => new ReturnPreviousViewCommand();
    }
}
