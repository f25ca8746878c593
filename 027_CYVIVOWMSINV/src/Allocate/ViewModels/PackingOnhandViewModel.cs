/*
 * Describes one row of the allocation packing view: on-hand stock given by item, storage location,
 * lot, LPN and project number, with its quantity. The ConditionQueryType attribute links it to
 * PackingOnhandCritreia, whose Fetch produces these rows. Each value is a static Property
 * registered through P<PackingOnhandViewModel>.Register from a lambda naming the CLR property.
 * That CLR property only forwards to GetProperty and SetProperty, so values are read and written
 * through the managed-property store, not a backing field.
 */
namespace CYVIVO.WMS.INV.Allocate.ViewModels
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.WMS.ViewModels;

    /// <summary>
    /// 分配包装视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PackingOnhandCritreia))]
    [Label("分配包装视图")]
    public class PackingOnhandViewModel : BasePackViewModel
    {
        /// <summary>
        /// Id of the on-hand stock record the row was built from. Like the other Id values in this
        /// class, it is held as a double, not an integer.
        /// </summary>
        [Label("库存Id")]
        public static readonly Property<double> LotLpnOnhandIdProperty = P<PackingOnhandViewModel>.Register(e => e.LotLpnOnhandId);
        public double LotLpnOnhandId
        {
            get { return GetProperty(LotLpnOnhandIdProperty); }
            set { SetProperty(LotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        /// Item key. ItemCode and ItemName below carry the same item's code and name beside it.
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<PackingOnhandViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingOnhandViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingOnhandViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Location key, paired with StorageLocationCode below, so a row holds both the Id and the
        /// code of the location.
        /// </summary>
        [Label("库位Id")]
        public static readonly Property<double> StorageLocationIdProperty = P<PackingOnhandViewModel>.Register(e => e.StorageLocationId);
        public double StorageLocationId
        {
            get { return GetProperty(StorageLocationIdProperty); }
            set { SetProperty(StorageLocationIdProperty, value); }
        }

        [Label("库位")]
        public static readonly Property<string> StorageLocationCodeProperty = P<PackingOnhandViewModel>.Register(e => e.StorageLocationCode);
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// Lot, LPN and project number are plain strings, and this class sets no length or format
        /// rule for them.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<PackingOnhandViewModel>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<PackingOnhandViewModel>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<PackingOnhandViewModel>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// Quantity is a decimal, unlike the double Id values, so fractional amounts stay exact
        /// instead of taking binary floating-point rounding.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<PackingOnhandViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }
}
