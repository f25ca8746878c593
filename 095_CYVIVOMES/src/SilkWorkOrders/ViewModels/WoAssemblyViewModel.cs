/*
 * Describes one material row of a work order: the quantity issued, the quantity required, and the
 * reservation number and line it draws on. SubmitLabelData carries a list of these rows in
 * WoAssemblyList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.MES.SilkWorkOrders.ViewModels
{
    /// <summary>
    /// 工单替换的物料和替换情况视图
    /// </summary>
    [Serializable]
    [RootEntity]
    public class WoAssemblyViewModel : ViewModel
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<Item> ItemProperty = P<WoAssemblyViewModel>.Register(e => e.Item);
        /// <summary>
        /// Registered with Register rather than RegisterRef, so the whole Item object is stored as
        /// a value. No separate id property is paired with it, unlike the references in the other
        /// view models here.
        /// </summary>
        public Item Item
        {
            get { return GetProperty(ItemProperty); }
            set { SetProperty(ItemProperty, value); }
        }

        /// <summary>
        /// 领用数量
        /// </summary>
        [Label("领用数量")]
        public static readonly Property<decimal> QtyProperty = P<WoAssemblyViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 需求数
        /// </summary>
        [Label("需求数")]
        public static readonly Property<decimal> RequireQtyProperty = P<WoAssemblyViewModel>.Register(e => e.RequireQty);
        /// <summary>
        /// Kept apart from Qty, so the issued and required amounts can differ; nothing here ties
        /// one to the other.
        /// </summary>
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<string> ReserveNoProperty = P<WoAssemblyViewModel>.Register(e => e.ReserveNo);
        public string ReserveNo
        {
            get { return GetProperty(ReserveNoProperty); }
            set { SetProperty(ReserveNoProperty, value); }
        }

        /// <summary>
        /// 预留单行号
        /// </summary>
        [Label("预留单行号")]
        public static readonly Property<string> ReserveLineNoProperty = P<WoAssemblyViewModel>.Register(e => e.ReserveLineNo);
        /// <summary>
        /// A string like ReserveNo, so line numbers are kept as given rather than as numbers.
        /// </summary>
        public string ReserveLineNo
        {
            get { return GetProperty(ReserveLineNoProperty); }
            set { SetProperty(ReserveLineNoProperty, value); }
        }
    }
}
