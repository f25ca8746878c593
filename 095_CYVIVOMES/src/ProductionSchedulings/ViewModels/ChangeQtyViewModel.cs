/*
 * Holds the values of a quantity-change form for one scheduling: its id, its scheduled quantity,
 * the quantity already reported and the quantity after the change. Each value is a registered
 * managed property, read and written through GetProperty and SetProperty. The class itself holds
 * no logic or checks.
 */
namespace CYVIVO.MES.ProductionSchedulings.ViewModels
{
    using CYVIVO.Configuration;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;
    using System.ComponentModel.Design;

    /// <summary>
    /// 排产变更数量
    /// </summary>
    [Label("排产变更数量"), RootEntity]
    [Serializable]
    public class ChangeQtyViewModel : ViewModel
    {
        /// <summary>
        /// 排产单Id
        /// </summary>
        [Label("排产单Id")]
        public static readonly Property<double> SchedulingIdProperty = P<ChangeQtyViewModel>.Register(e => e.SchedulingId);
        /// <summary>
        /// A double, matching the double ids that the scheduling log entities use for their parent
        /// link.
        /// </summary>
        public double SchedulingId
        {
            get { return GetProperty(SchedulingIdProperty); }
            set { SetProperty(SchedulingIdProperty, value); }
        }

        [Label("排产数量")]
        public static readonly Property<decimal> SchedulingQtyProperty = P<ChangeQtyViewModel>.Register(e => e.SchedulingQty);
        /// <summary>
        /// 排产数量
        /// </summary>
        public decimal SchedulingQty
        {
            get { return GetProperty(SchedulingQtyProperty); }
            set { SetProperty(SchedulingQtyProperty, value); }
        }

        /// <summary>
        /// 报工数量
        /// </summary>
        [Label("已报工数")]
        public static readonly Property<decimal> DispatchQtyProperty = P<ChangeQtyViewModel>.Register(e => e.DispatchQty);
        public decimal DispatchQty
        {
            get { return GetProperty(DispatchQtyProperty); }
            set { SetProperty(DispatchQtyProperty, value); }
        }

        /// <summary>
        /// 变更后数量
        /// </summary>
        [Label("变更后数量")]
        public static readonly Property<decimal> ChangedQtyProperty = P<ChangeQtyViewModel>.Register(e => e.ChangedQty);
        /// <summary>
        /// Nothing here bounds ChangedQty, so zero, negative values or values below DispatchQty
        /// pass through unchanged.
        /// </summary>
        public decimal ChangedQty
        {
            get { return GetProperty(ChangedQtyProperty); }
            set { SetProperty(ChangedQtyProperty, value); }
        }
    }
}
