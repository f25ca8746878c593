/*
 * Prepares the report screen for compound mixing/PRT. The constructor reads the process's primary
 * name from the work card. It then builds one WoAssemblyViewModel row per BOM line of the work
 * order, carrying the item, the required quantity and the reservation number and line. UIReportQty
 * is held as its own bound value and is not computed in this class.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.SilkWorkOrders.ViewModels;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 配胶/PRT报工：工单BOM的组件及其用量，报工数量为各组件用量之和（单晶拉晶除外）
    /// </summary>
    [Serializable, RootEntity]
    public class PlDistrPRTReportViewModel : ReturnPreviousViewModel
    {
        public PlDistrPRTReportViewModel(BaseProcessViewModel vm)
        {
            this.DataContext = vm;
            // Unlike the other screens, this line uses no null-conditional chain. vm,
            // SilkWOProdNote, ProductionNote and Process must all be set, or this line throws.
            this.PrimaryName = vm.SilkWOProdNote.ProductionNote.Process.PrimaryName;
            // The work order's BOM lines are listed with their required quantity; the operator keys in each used quantity.
            var workOrder = vm.SilkWOProdNote.WorkOrderId.GetById<CYVIVO.MES.WorkOrders.WorkOrder>();
            // A null work order falls back to an empty sequence, giving an empty collection rather
            // than null. Cast throws InvalidCastException if any BomList item is not a
            // WorkOrderBom. Each row starts with only these four fields set.
            this.WoAssemblyList = new ObservableCollection<WoAssemblyViewModel>((workOrder?.BomList.Cast<CYVIVO.Core.WorkOrders.WorkOrderBom>() ?? Enumerable.Empty<CYVIVO.Core.WorkOrders.WorkOrderBom>())
                .Select(p => new WoAssemblyViewModel { Item = p.Item, RequireQty = p.RequireQty, ReserveNo = p.ReserveNo, ReserveLineNo = p.ReserveLineNo }));
        }

        [Label("工序")]
        public static readonly Property<ProcessNameEnum> PrimaryNameProperty = P<PlDistrPRTReportViewModel>.Register(e => e.PrimaryName);
        public ProcessNameEnum PrimaryName
        {
            get { return GetProperty(PrimaryNameProperty); }
            set { SetProperty(PrimaryNameProperty, value); }
        }

        [Label("报工数量")]
        public static readonly Property<decimal> UIReportQtyProperty = P<PlDistrPRTReportViewModel>.Register(e => e.UIReportQty);
        public decimal UIReportQty
        {
            get { return GetProperty(UIReportQtyProperty); }
            set { SetProperty(UIReportQtyProperty, value); }
        }

        [Label("工单组件")]
        public static readonly Property<ObservableCollection<WoAssemblyViewModel>> WoAssemblyListProperty = P<PlDistrPRTReportViewModel>.Register(e => e.WoAssemblyList);
        public ObservableCollection<WoAssemblyViewModel> WoAssemblyList
        {
            get { return GetProperty(WoAssemblyListProperty); }
            set { SetProperty(WoAssemblyListProperty, value); }
        }
    }
}
