/*
 * Configures the WPF detail view for EvtatroRepairViewModel. Five read-only extension properties
 * are computed by the static Get methods from IsScanSn, the source mode or the scan mode, and
 * ConfigView binds them to editors' Readonly and Visibility settings. ConfigView also assigns
 * authorization, attaches EvtatroRepairBehavior and registers three commands. It then lays out
 * tips and errors, scan fields and work-order fields in groups. The responsible-process lookup
 * asks EvtatroRepairController for options, based on the scan mode and the ids on the current
 * item.
 */
namespace CYVIVO.Wpf.MES.WIP.Repairs
{
    using System.Windows;
    using System.Windows.Controls;
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.MES.FailRecords;
    using CYVIVO.MES.TaskManagement.Repairs;
    using CYVIVO.MES.TaskManagement.Repairs.ViewModels;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.Packages;
    using CYVIVO.PQC.SamplingInspBills;
    using CYVIVO.Tech.Processs;
    using CYVIVO.ObjectModel;
    using CYVIVO.Util;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.Common;
    using CYVIVO.Wpf.MES.WIP.Repairs.Behaviors;
    using System.Linq.Expressions;
    using CYVIVO.MetaModel.View;
    using CYVIVO.ManagedProperty;

    [CompiledPropertyDeclarer]
    class EvtatroRepairViewModelViewConfig : WPFViewConfig<EvtatroRepairViewModel>
    {
        /// <summary>
        /// True exactly when IsScanSn is set. ConfigView uses it to make RepairQty read-only while
        /// serial numbers are being scanned.
        /// </summary>
        [Label("报修数量只读属性")]
        public static readonly Property<bool> RepairQtyIsReadonlyProperty =
        P<EvtatroRepairViewModel>.RegisterExtensionReadOnly<bool>("RepairQtyIsReadonly",
                                                        typeof(EvtatroRepairViewModelViewConfig),
                                                        GetRepairQtyIsReadonly,
                                                        EvtatroRepairViewModel.IsScanSnProperty);
        /// <summary>
        /// Shared by both source-bill editors, which are editable only when the source mode is
        /// Sampling or Finished.
        /// </summary>
        [Label("来源单据只读属性")]
        public static readonly Property<bool> BillIsReadonlyProperty =
        P<EvtatroRepairViewModel>.RegisterExtensionReadOnly<bool>("BillIsReadonly",
                                                        typeof(EvtatroRepairViewModelViewConfig),
                                                        GetBillIsReadonly,
                                                        EvtatroRepairViewModel.EvtatroRepairSourceModeProperty);
        /// <summary>
        /// True only in Sampling mode.
        /// </summary>
        [Label("过程检验单可视属性")]
        public static readonly Property<bool> SamplingInspBillIsShowProperty =
        P<EvtatroRepairViewModel>.RegisterExtensionReadOnly<bool>("SamplingInspBillIsShow",
                                                        typeof(EvtatroRepairViewModelViewConfig),
                                                        GetSamplingInspBillIsShow,
                                                        EvtatroRepairViewModel.EvtatroRepairSourceModeProperty);
        /// <summary>
        /// True for every mode except Sampling, so exactly one of the two source-bill editors is
        /// visible at a time.
        /// </summary>
        [Label("成品检验单可视属性")]
        public static readonly Property<bool> FinInspBillIsShowProperty =
        P<EvtatroRepairViewModel>.RegisterExtensionReadOnly<bool>("FinInspBillIsShow",
                                                        typeof(EvtatroRepairViewModelViewConfig),
                                                        GetFinInspBillIsShow,
                                                        EvtatroRepairViewModel.EvtatroRepairSourceModeProperty);   
        /// <summary>
        /// True only when ScanMode is Replace.
        /// </summary>
        [Label("置换后直接报工可视属性")]
        public static readonly Property<bool> RpRIsShowProperty =
        P<EvtatroRepairViewModel>.RegisterExtensionReadOnly<bool>("RpRIsShow",
                                                        typeof(EvtatroRepairViewModelViewConfig),
                                                        GetRpRIsShow,
                                                        EvtatroRepairViewModel.ScanModeProperty);

        public static bool GetRepairQtyIsReadonly(EvtatroRepairViewModel me)
        {
            return me.IsScanSn;
        }

        public static bool GetBillIsReadonly(EvtatroRepairViewModel me)
        {
            // Example: Sampling or Finished gives false, so the bill stays editable. Any other
            // mode gives true, which leaves the visible FinInspBill read-only.
            return me.EvtatroRepairSourceMode != EvtatroRepairSourceMode.Sampling
                && me.EvtatroRepairSourceMode != EvtatroRepairSourceMode.Finished;
        }

        public static bool GetSamplingInspBillIsShow(EvtatroRepairViewModel me)
        {
            return me.EvtatroRepairSourceMode == EvtatroRepairSourceMode.Sampling;
        }

        public static bool GetFinInspBillIsShow(EvtatroRepairViewModel me)
        {
            return me.EvtatroRepairSourceMode != EvtatroRepairSourceMode.Sampling;
        }

        public static bool GetRpRIsShow(EvtatroRepairViewModel me)
        {
            return me.ScanMode == EvtatroRepairScanMode.Replace;
        }

        protected override void ConfigView()
        {
            // The base configuration runs first, and the calls below add authorization, behavior,
            // commands and layout on top of it.
            base.ConfigView();
            View.AssignAuthorize(typeof(EvtatroRepairViewModel));
            View.AddBehavior(typeof(EvtatroRepairBehavior));
            View.UseCommands(
                typeof(CollectRestartCommand),
                typeof(CYVIVO.Wpf.MES.WIP.Repairs.Commands.EvtatroRepairChangeWorkOrderCommand), 
                typeof(CYVIVO.Wpf.MES.WIP.Repairs.Commands.RepairSubmitCommand));

            // The 5 here matches the 5 passed to ShowInDetail for Tips and Error, so those two
            // rows take the full width given to the detail layout.
            View.UseDetail(5);
            using (View.OrderProperties(1))
            {
                using (View.DeclareGroup(string.Empty))
                {
                    View.Property(p => p.Tips).UseTipsEditor().ShowInDetail(0, 5);
                    View.Property(p => p.Error).UseErrorEditor().ShowInDetail(0, 5);
                }
                using (View.DeclareGroup("扫描信息"))
                {
                    // Barcode and ScanMode pass 4 and 1, which together add up to the same 5.
                    View.Property(p => p.Barcode).UseBarcodeEditor().ShowInDetail(0, 4);
                    View.Property(p => p.ScanMode).UseEditor("EnumButtonEditor").ShowInDetail(0, 1);
                }
                using (View.DeclareGroup("工单信息", true))
                {
                    // These work-order fields are reached through the WorkOrder navigation
                    // property. All of them are read-only, so the group only displays the chosen
                    // order.
                    View.Property(p => p.WorkOrder.No).UseWorkOrderDetailEditor().HasLabel("工单号").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.WorkOrder.Product.Code).HasLabel("产品编码").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.WorkOrder.Product.Name).HasLabel("产品名称").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.WorkOrder.Product.SpecificationModel).HasLabel("规格型号").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.WorkOrder.PlanQty).HasLabel("计划数量").ShowInDetail(null, 1, null, false).Readonly();

                    View.Property(p => p.ReportQty).HasLabel("已报工数量").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.RepairingQty).HasLabel("已报修数量").ShowInDetail(null, 1, null, false).Readonly();
                    // The spin editor accepts only whole numbers of 0 or more. It becomes
                    // read-only while RepairQtyIsReadonly is true, which happens in serial-number
                    // scanning.
                    View.Property(p => p.RepairQty).UseSpinEditor(p =>
                    { 
                        p.Decimals = 0; 
                        p.MinValue = 0; 
                    }).HasLabel("报修数量").ShowInDetail(null, null, null, false).Readonly(RepairQtyIsReadonlyProperty);
                    View.Property(p => p.EvtatroRepairSourceMode).HasLabel("来源").ShowInDetail(null, null, null, false);
                    // Both bills share one label. Visibility decides which of the two appears, and
                    // BillIsReadonly locks both outside Sampling and Finished modes.
                    View.Property(p => p.SamplingInspBill).HasLabel("来源单据").ShowInDetail(null, null, null, false).Visibility(SamplingInspBillIsShowProperty).Readonly(BillIsReadonlyProperty);
                    View.Property(p => p.FinInspBill).HasLabel("来源单据").ShowInDetail(null, null, null, false).Visibility(FinInspBillIsShowProperty).Readonly(BillIsReadonlyProperty);
                    // Values are picked from the catalog named by RepariRecord.RepairCateCatalog.
                    View.Property(p => p.RepairCategory).HasLabel("维修分类").UseCatalogEditor(p => { p.CatalogType = RepariRecord.RepairCateCatalog; }).ShowInDetail(null, 1, null, false);
                    // The options depend on the current item. If WorkOrderId or ProcessId is
                    // missing, the list is empty. SN mode filters by both work order and process,
                    // while WorkOrder mode filters by work order only. Any other scan mode, such
                    // as Replace, also returns an empty list.
                    View.Property(p => p.ResponProcess).HasLabel("责任工序").ShowInDetail(null, null, null, false).UseDataSource((e, paging, keyword) =>
                    {
                        var vm = e as EvtatroRepairViewModel;
                        if(!vm.WorkOrderId.HasValue || !vm.ProcessId.HasValue)
                            return new EntityList<Process>();
                        if (vm.ScanMode == EvtatroRepairScanMode.SN)
                            return AppRuntime.Service.Resolve<EvtatroRepairController>().GetResponProcessList(vm.WorkOrderId.Value, vm.ProcessId.Value);
                        else if(vm.ScanMode == EvtatroRepairScanMode.WorkOrder)
                            return AppRuntime.Service.Resolve<EvtatroRepairController>().GetResponProcessList(vm.WorkOrderId.Value);
                        return new EntityList<Process>();
                    }).UsePagingLookUpEditor(p =>{ 
                        // Data is requested again each time the popup opens, so the list follows
                        // any change to scan mode or ids made since it was last opened.
                        p.ReloadDataOnPopping = true; 
                    });
                    View.Property(p => p.Reason).HasLabel("维修原因").ShowInDetail(null, 3, null, false);

                }
            }
        }
    }
}
