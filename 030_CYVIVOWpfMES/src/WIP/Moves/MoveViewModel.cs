/*
 * Drives packaging collection for the current work order at the workstation's process. It holds
 * the equipment parameters, calibration equipment, fail-process records and the cumulative
 * reported quantity. LoadWorkstationData runs the base load first and then four loaders. Each
 * loader clears its own list or value and refills it from a controller or service obtained through
 * Resolve. A loader stops at an empty list or a zero when the work order, its product model or the
 * workstation's process is missing.
 */
using System;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.Wpf.MES.WIP.Moves
{
    /// <summary>
    /// 包装采集（过站）：工位当前工单的设备参数、校准设备、不良处置记录与累计报工数；
    /// 它的模块配置（标签打印配置）也是打印采集所用的打印机。
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(PrintLabelConfig))]
    [Label("包装采集")]
    public class MoveViewModel : DataCollectionViewModel<WipController>
    {
        public MoveViewModel()
        {
            InitWorkstation(ProcessType.Packaing);
        }

        /// <summary>
        /// Set only by LoadReportQty in this class. A value of 0 can also mean there is no work
        /// order or no process, not only that nothing was reported.
        /// </summary>
        [Label("累计报工数")]
        public static readonly Property<decimal> ReportQtyProperty = P<MoveViewModel>.Register(e => e.ReportQty);
        public decimal ReportQty
        {
            get { return GetProperty(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }

        /// <summary>
        /// The loader provider returns a new empty list, so the list holds only what
        /// LoadEquipParamList adds. The two lists below follow the same pattern.
        /// </summary>
        [Label("设备参数")]
        public static readonly ListProperty<EntityList<ProcessEquipParamViewModel>> EquipParamListProperty = P<MoveViewModel>.RegisterList(e => e.EquipParamList,
            new ListPropertyMeta { HasManyType = HasManyType.AggregationChildren, DataProvider = new ListLoaderProvider(e => new EntityList<ProcessEquipParamViewModel>()) });
        public EntityList<ProcessEquipParamViewModel> EquipParamList
        {
            get { return GetLazyList(EquipParamListProperty); }
        }

        [Label("校准设备")]
        public static readonly ListProperty<EntityList<CalibrateModel>> CalibrateModelListProperty = P<MoveViewModel>.RegisterList(e => e.CalibrateModelList,
            new ListPropertyMeta { HasManyType = HasManyType.AggregationChildren, DataProvider = new ListLoaderProvider(e => new EntityList<CalibrateModel>()) });
        public EntityList<CalibrateModel> CalibrateModelList
        {
            get { return GetLazyList(CalibrateModelListProperty); }
        }

        [Label("不良处置记录")]
        public static readonly ListProperty<EntityList<FailProcessRecord>> FailProcessRecordListProperty = P<MoveViewModel>.RegisterList(e => e.FailProcessRecordList,
            new ListPropertyMeta { HasManyType = HasManyType.AggregationChildren, DataProvider = new ListLoaderProvider(e => new EntityList<FailProcessRecord>()) });
        public EntityList<FailProcessRecord> FailProcessRecordList
        {
            get { return GetLazyList(FailProcessRecordListProperty); }
        }

        /// <summary>
        /// 设备参数下录了物料而未提交的不良记录挡住采集与切换工单
        /// </summary>
        public virtual bool CheckFailProcessRecord()
        {
            // Flattens the FailList of every parameter row and blocks on any failure that has an
            // item and unsaved changes. Dirty rows without an ItemId are ignored, and an empty
            // parameter list passes.
            if (EquipParamList.SelectMany(t => t.FailList).Any(t => t != null && t.ItemId != null && t.IsDirty))
            {
                ShowError("存在不良记录未提交，请处理！".L10N());
                return false;
            }
            return true;
        }

        protected override void LoadWorkstationData()
        {
            // The loaders read WorkOrder, WorkOrderId and Workstation, so they run after the base
            // load. None of them reads another's result.
            base.LoadWorkstationData();
            LoadEquipParamList();
            LoadCalibrateModelList();
            LoadFailProcessRecordList();
            LoadReportQty();
        }

        /// <summary>
        /// 工单在本工序的工步设备参数：每个顺序、工步、工序、资源一行
        /// </summary>
        public virtual void LoadEquipParamList()
        {
            EquipParamList.Clear();
            // ModelId.Value is read below, so a missing product model must stop here, leaving the
            // list cleared.
            if (WorkOrder?.Product?.ModelId == null || Workstation.ProcessId == null)
                return;

            var relations = Resolve<WorkOrderController>().GetWorkOrderProcessStepRelations(WorkOrder.Id, Workstation.ProcessId.Value);
            // Produces one row per distinct Order, step, process and resource. For example,
            // relations (1,A,P,R), (1,A,P,R) and (2,B,P,R) give two rows: the first with two
            // parameter lines, the second with one.
            foreach (var t in relations.GroupBy(t => new { t.Order, t.ProcessStepId, t.ProcessId, t.ResourceId }))
            {
                // ProcessIndex falls back to 0 when Order is null, while Index keeps the null.
                // ResourceId is the workstation's machine, not the group's resource.
                var viewModel = new ProcessEquipParamViewModel
                {
                    ProcessIndex = t.Key.Order ?? 0,
                    Index = t.Key.Order,
                    IsSelect = true,
                    ProcessStepId = t.Key.ProcessStepId,
                    ProductModelId = WorkOrder.Product.ModelId.Value,
                    ProcessId = t.Key.ProcessId,
                    ResourceId = Workstation.ResourceId,
                    WorkOrderNo = WorkOrder.No,
                };
                // Each relation becomes one parameter line. The relation's own resource goes to
                // WipResourceId, and missing equipment ids or flags default to 0 or false.
                viewModel.ParamList.AddRange(t.Select(x => new ProcessEquipParamDtlViewModel
                {
                    EquipAccountId = x.EquipAccountId ?? 0,
                    EquipAccount = x.EquipAccount,
                    ProcessStepId = x.ProcessStepId,
                    ResourceId = Workstation.ResourceId,
                    WipResourceId = x.ResourceId,
                    EquipModelId = x.EquipModelId ?? 0,
                    EquipModelParamId = x.EquipModelParamId,
                    IsShow = x.EquipModelParam?.IsShow ?? false,
                    EquipModelParamName = x.EquipModelParam?.Name,
                    IsPreload = x.Resource?.IsPreload ?? false,
                }).AsEntityList());
                EquipParamList.Add(viewModel);
            }
        }

        /// <summary>
        /// 工单的校准设备
        /// </summary>
        public virtual void LoadCalibrateModelList()
        {
            // Cleared first so a reload never keeps the previous order's rows. The list stays
            // empty without a WorkOrderId.
            CalibrateModelList.Clear();
            if (WorkOrderId != null)
                CalibrateModelList.AddRange(Resolve<WorkOrderController>().GetCalibrateModels(WorkOrderId.Value));
        }

        /// <summary>
        /// 工单在本工序的不良处置记录
        /// </summary>
        public virtual void LoadFailProcessRecordList()
        {
            FailProcessRecordList.Clear();
            if (WorkOrderId != null && Workstation.ProcessId != null)
                FailProcessRecordList.AddRange(Resolve<FailProcessBillController>().GetWoFailProcessRecordByProcessId(WorkOrderId.Value, Workstation.ProcessId.Value));
        }

        /// <summary>
        /// 工单在本工序的累计报工数
        /// </summary>
        public virtual void LoadReportQty()
        {
            // Looked up by work order number rather than id. Without a work order or process the
            // result is 0, and the service is not called.
            ReportQty = WorkOrder == null || Workstation.ProcessId == null ? 0
                : Resolve<IWipTaskReport>().GetDispatchTaskReportQty(WorkOrder.No, Workstation.ProcessId.Value);
        }
    }
}
