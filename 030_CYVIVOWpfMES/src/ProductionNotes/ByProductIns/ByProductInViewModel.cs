/*
 * Holds the state of the by-product inbound screen: the entered weight, the chosen fixture (an
 * AssistWeight) with its weight, the weight assigned so far, and the work orders picked to receive
 * it. No arithmetic happens in this class; all the fields are bound values that other code reads
 * and sets. SelectedWorkOrderList is a plain List inside a managed property, so adding or removing
 * items in place raises no change. Callers edit it and then call RefreshSelListLayout to publish
 * it.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Items.AuxWeights;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs;

namespace CYVIVO.Wpf.MES.ProductionNotes.ByProductIns
{
    /// <summary>
    /// 副产品入库：录入的毛重减去工装重量后分摊到选中的工单
    /// </summary>
    [Serializable, RootEntity]
    public class ByProductInViewModel : BaseMainViewModel
    {
        /// <summary>
        /// Starts with an empty list so callers can add to it at once, and so RefreshSelListLayout
        /// has a non-null list to copy.
        /// </summary>
        public ByProductInViewModel()
        {
            this.SelectedWorkOrderList = new List<SilkWorkOrder>();
        }

        [Label("录入重量")]
        public static readonly Property<decimal> EnterWeightProperty = P<ByProductInViewModel>.Register(e => e.EnterWeight);
        public decimal EnterWeight
        {
            get { return GetProperty(EnterWeightProperty); }
            set { SetProperty(EnterWeightProperty, value); }
        }

        [Label("工装类型")]
        public static readonly Property<AssistWeight> FixtureTypeProperty = P<ByProductInViewModel>.Register(e => e.FixtureType);
        public AssistWeight FixtureType
        {
            get { return GetProperty(FixtureTypeProperty); }
            set { SetProperty(FixtureTypeProperty, value); }
        }

        /// <summary>
        /// Nothing in this class derives this value from FixtureType; the type and the weight are
        /// set independently.
        /// </summary>
        [Label("工装重量")]
        public static readonly Property<decimal> FixtureWeightProperty = P<ByProductInViewModel>.Register(e => e.FixtureWeight);
        public decimal FixtureWeight
        {
            get { return GetProperty(FixtureWeightProperty); }
            set { SetProperty(FixtureWeightProperty, value); }
        }

        [Label("已分配重量")]
        public static readonly Property<decimal> AssignedWeightProperty = P<ByProductInViewModel>.Register(e => e.AssignedWeight);
        public decimal AssignedWeight
        {
            get { return GetProperty(AssignedWeightProperty); }
            set { SetProperty(AssignedWeightProperty, value); }
        }

        [Label("已选工单")]
        public static readonly Property<List<SilkWorkOrder>> SelectedWorkOrderListProperty = P<ByProductInViewModel>.Register(e => e.SelectedWorkOrderList);
        public List<SilkWorkOrder> SelectedWorkOrderList
        {
            get { return GetProperty(SelectedWorkOrderListProperty); }
            set { SetProperty(SelectedWorkOrderListProperty, value); }
        }

        /// <summary>
        /// The selected list is a plain List, so a new instance is set for the bound list box to show the change.
        /// </summary>
        public void RefreshSelListLayout()
        {
            // Shallow copy: the SilkWorkOrder objects are shared and only the list is new, so
            // SetProperty receives a different reference. The list must not be null, since the
            // List constructor throws on a null source.
            this.SelectedWorkOrderList = new List<SilkWorkOrder>(this.SelectedWorkOrderList);
        }
    }
}
