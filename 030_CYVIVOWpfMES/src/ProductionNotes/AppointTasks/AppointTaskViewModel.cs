using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs;

namespace CYVIVO.Wpf.MES.ProductionNotes.AppointTasks
{
    /// <summary>
    /// 指派任务：列出本工序其他机台已下发或生产中的工单（已选的除外），选中的工单指派到本机台
    /// </summary>
    [Serializable, RootEntity]
    public class AppointTaskViewModel : BaseMainViewModel
    {
        private const int PageSize = 10;

        public AppointTaskViewModel()
        {
            this.CurrentPage = 1;
            this.WorkOrderItems = new List<AppointWoViewModel>();
            this.SelWorkOrderItems = new List<AppointWoViewModel>();
        }

        [Label("工单")]
        public static readonly Property<List<AppointWoViewModel>> WorkOrderItemsProperty = P<AppointTaskViewModel>.Register(e => e.WorkOrderItems);
        public List<AppointWoViewModel> WorkOrderItems
        {
            get { return GetProperty(WorkOrderItemsProperty); }
            set { SetProperty(WorkOrderItemsProperty, value); }
        }

        [Label("已选工单")]
        public static readonly Property<List<AppointWoViewModel>> SelWorkOrderItemsProperty = P<AppointTaskViewModel>.Register(e => e.SelWorkOrderItems);
        public List<AppointWoViewModel> SelWorkOrderItems
        {
            get { return GetProperty(SelWorkOrderItemsProperty); }
            set { SetProperty(SelWorkOrderItemsProperty, value); }
        }

        [Label("当前页")]
        public static readonly Property<int> CurrentPageProperty = P<AppointTaskViewModel>.Register(e => e.CurrentPage);
        public int CurrentPage
        {
            get { return GetProperty(CurrentPageProperty); }
            set { SetProperty(CurrentPageProperty, value); }
        }

        /// <summary>
        /// The selected list is a plain List, so a new instance is set for the bound list box to show the change.
        /// </summary>
        public void RefreshSelListLayout()
        {
            this.SelWorkOrderItems = new List<AppointWoViewModel>(this.SelWorkOrderItems);
        }

        /// <summary>
        /// 查询可指派的工单：本工序、非本机台的通知单，已选的除外；isFirstTen 时回到第一页
        /// </summary>
        public void GetWorkOrderItems(bool isFirstTen)
        {
            if (isFirstTen) this.CurrentPage = 1;
            if (this.Machine == null || this.Process == null)
            {
                this.WorkOrderItems = new List<AppointWoViewModel>();
                return;
            }
            var exceptIds = this.SelWorkOrderItems.Select(p => p.SilkWOProdNoteId).ToList();
            var notes = AppRuntime.Service.Resolve<SilkWorkOrderController>()
                .GetSilkWOProdNotes(this.MachineId, this.ProcessId, exceptIds, new PagingInfo(this.CurrentPage, PageSize, true));
            this.WorkOrderItems = notes.Select(p => new AppointWoViewModel(p)).ToList();
        }
    }
}
