/*
 * Shared view model for scanning on a work cell. It holds a barcode whose changes go to an
 * overridable hook, tip and error texts that replace each other, and the work order that the
 * cell's resource is producing. The abstract WipController supplies that work order on load and
 * when the workstation becomes complete, and switches it on request. The generic subclass resolves
 * the controller from the service container each time it is read.
 */
using System;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.WIP
{
    /// <summary>
    /// 采集视图模型：在工作单元上扫描条码，显示提示与错误信息；
    /// 当前工单为工作单元资源正在生产的工单，切换工单时一并切换资源的在制工单。
    /// </summary>
    [RootEntity]
    [Serializable]
    public abstract class DataCollectionViewModel : WorkCellViewModel
    {
        /// <summary>
        /// Setting Barcode calls OnBarcodeChanged through the property-changed callback, so
        /// subclasses react to scans by overriding that method.
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<DataCollectionViewModel>.Register(e => e.Barcode,
            new PropertyMetadata<string> { PropertyChangedCallBack = (o, e) => (o as DataCollectionViewModel).OnBarcodeChanged(e) });
        /// <summary>
        /// 扫描的条码
        /// </summary>
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { SetProperty(BarcodeProperty, value); }
        }

        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<DataCollectionViewModel>.Register(e => e.Tips);
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        [Label("错误信息")]
        public static readonly Property<string> ErrorProperty = P<DataCollectionViewModel>.Register(e => e.Error);
        public string Error
        {
            get { return GetProperty(ErrorProperty); }
            set { SetProperty(ErrorProperty, value); }
        }

        /// <summary>
        /// WorkOrderProperty below is registered on this id, so the id and the entity describe the
        /// same reference.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DataCollectionViewModel>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DataCollectionViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 当前工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// The loader only creates an empty list; RefrshReportTasks fills it.
        /// </summary>
        [Label("报工任务")]
        public static readonly ListProperty<EntityList<DispatchTask>> ReportTaskListProperty = P<DataCollectionViewModel>.RegisterList(e => e.ReportTaskList,
            new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => new EntityList<DispatchTask>()) });
        /// <summary>
        /// 当前员工在当前工序可报工的任务
        /// </summary>
        public EntityList<DispatchTask> ReportTaskList
        {
            get { return GetLazyList(ReportTaskListProperty); }
        }

        /// <summary>
        /// 取当前工单、切换资源在制工单的采集控制器
        /// </summary>
        protected abstract WipController WipController { get; }

        protected T Resolve<T>()
        {
            return AppRuntime.Service.Resolve<T>();
        }

        /// <summary>
        /// Empty by default, so screens that do not handle barcodes need no override.
        /// </summary>
        protected virtual void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
        }

        // Set by name: a screen that registers its own Tips/Error (the print screens) shows those.
        public virtual void ShowTips(string tips)
        {
            // Error is cleared before the tip is set, so a new tip replaces any error on screen.
            SetProperty(nameof(Error), null);
            SetProperty(nameof(Tips), tips);
        }

        public override void ShowError(string error)
        {
            // A null error is ignored, leaving the current tip or error as it was.
            if (error == null)
                return;
            SetProperty(nameof(Tips), null);
            SetProperty(nameof(Error), error);
            base.ShowError(error);
        }

        public void ClearInfos()
        {
            // Both texts are reset; the restart command calls this before refocusing the barcode.
            SetProperty(nameof(Tips), null);
            SetProperty(nameof(Error), null);
        }

        public override void Onload()
        {
            LoadWorkstationData();
        }

        /// <summary>
        /// 工作单元选全（资源、工序、工位）后重新加载它的数据
        /// </summary>
        protected override void WorkstationChanged()
        {
            base.WorkstationChanged();
            // The reload runs only when resource, process and station are all set, so a partly
            // chosen cell is never queried and the previous WorkOrder stays.
            if (Workstation.ResourceId.HasValue && Workstation.ProcessId.HasValue && Workstation.StationId.HasValue)
                LoadWorkstationData();
        }

        /// <summary>
        /// 加载工作单元的数据：资源当前生产的工单
        /// </summary>
        protected virtual void LoadWorkstationData()
        {
            // A failure in the controller or in the lookup is shown rather than thrown, and
            // WorkOrder keeps its last value.
            try
            {
                var resourceWorkOrder = WipController.GetWipResourceWorkOrder(GetWorkcell());
                // If the resource has no work order, WorkOrder becomes null; otherwise the entity
                // is fetched by the id the controller returned.
                WorkOrder = resourceWorkOrder == null ? null : RF.GetById<WorkOrder>(resourceWorkOrder.WorkOrderId);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// 把工作单元资源的在制工单切换为指定工单
        /// </summary>
        public virtual void ChangeWorkStationWorkOrder(Workcell workcell, double workOrderId)
        {
            // The resource is switched first; if that throws, WorkOrder is not changed.
            WipController.ChangeWipResourceWorkOrder(workOrderId, workcell);
            WorkOrder = RF.GetById<WorkOrder>(workOrderId);
        }

        /// <summary>
        /// 重新取当前员工在当前工序手动报工的任务
        /// </summary>
        public virtual void RefrshReportTasks(RetrospectType retrospectType)
        {
            var workcell = GetWorkcell();
            // The list is cleared before AddRange, so repeated refreshes replace the tasks instead
            // of adding duplicates.
            ReportTaskList.Clear();
            ReportTaskList.AddRange(Resolve<DispatchController>().GetEmployeeRefDispatchTasks(workcell.EmployeeId, retrospectType, workcell.ProcessId, ReportMode.Manual));
        }
    }

    /// <summary>
    /// 使用指定采集控制器的采集视图模型
    /// </summary>
    [Serializable]
    public abstract class DataCollectionViewModel<TController> : DataCollectionViewModel
        where TController : WipController
    {
        public TController Controller
        {
            // The controller is resolved on every read, so no instance is stored in the
            // serializable model.
            get { return AppRuntime.Service.Resolve<TController>(); }
        }

        /// <summary>
        /// This links the base's abstract controller to the typed one, so base methods such as
        /// LoadWorkstationData use TController.
        /// </summary>
        protected override WipController WipController
        {
            get { return Controller; }
        }
    }

    /// <summary>
    /// 批次追溯的采集视图模型
    /// </summary>
    [Serializable]
    public abstract class BatchDataCollectionViewModel : DataCollectionViewModel
    {
    }
}
