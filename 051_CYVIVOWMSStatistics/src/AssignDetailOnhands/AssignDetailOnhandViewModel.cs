/*
 * Describes one row of the allocation-occupancy report: an allocation made by some document that
 * is not yet fully executed, with the document, item, location, lot, LPN and quantity it holds.
 * The ConditionQueryType attribute names AssignDetailOnhandCriteria as its condition query type.
 * All members are registered managed properties read with GetProperty and written with SetValue.
 * None carries logic, so values arrive already formatted from whatever fills the rows.
 */
namespace CYVIVO.WMS.Statistics.AssignDetailOnhands
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 库存分配占用明细：各单据（移库、调整、调拨、补货、出库、虚拟仓出库、波次）尚未执行完的分配
    /// </summary>
    [Serializable]
    [Label("库存分配占用明细")]
    [RootEntity]
    [ConditionQueryType(typeof(AssignDetailOnhandCriteria))]
    public class AssignDetailOnhandViewModel : ViewModel
    {
        /// <summary>
        /// 占用单据类型
        /// </summary>
        [Label("占用单据类型")]
        public static readonly Property<string> SourceBillTypeProperty = P<AssignDetailOnhandViewModel>.Register(e => e.SourceBillType);
        /// <summary>
        /// The source document type is plain text, not an enum, so any label can appear.
        /// </summary>
        public string SourceBillType
        {
            get { return GetProperty(SourceBillTypeProperty); }
            set { SetValue(SourceBillTypeProperty, value); }
        }

        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<AssignDetailOnhandViewModel>.Register(e => e.BillNo);
        /// <summary>
        /// BillNo and LineNo together identify the occupying document line. Both are strings, so if
        /// sorted they sort as text, e.g. "10" before "9".
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetValue(BillNoProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<AssignDetailOnhandViewModel>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetValue(LineNoProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<AssignDetailOnhandViewModel>.Register(e => e.WarehouseCode);
        /// <summary>
        /// Warehouse, item and location are carried as codes and names rather than ids, so each row
        /// is ready for display as it stands.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetValue(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AssignDetailOnhandViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetValue(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AssignDetailOnhandViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<AssignDetailOnhandViewModel>.Register(e => e.ItemSpecificationModel);
        /// <summary>
        /// Specification and unit are held as plain text beside the item code.
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetValue(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<AssignDetailOnhandViewModel>.Register(e => e.ItemUnitName);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetValue(ItemUnitNameProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly Property<string> StorageLocationCodeProperty = P<AssignDetailOnhandViewModel>.Register(e => e.StorageLocationCode);
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetValue(StorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<AssignDetailOnhandViewModel>.Register(e => e.LotCode);
        /// <summary>
        /// Lot and LPN are optional strings; null is accepted.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetValue(LotCodeProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<AssignDetailOnhandViewModel>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetValue(LpnProperty, value); }
        }

        /// <summary>
        /// 占用数量
        /// </summary>
        [Label("占用数量")]
        public static readonly Property<decimal> AssignQtyProperty = P<AssignDetailOnhandViewModel>.Register(e => e.AssignQty);
        /// <summary>
        /// The occupied quantity is a decimal defaulting to 0; no sign or range is enforced here.
        /// </summary>
        public decimal AssignQty
        {
            get { return GetProperty(AssignQtyProperty); }
            set { SetValue(AssignQtyProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<AssignDetailOnhandViewModel>.Register(e => e.CreateDate);
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetValue(CreateDateProperty, value); }
        }
    }
}
