/*
 * Holds one row for choosing stock: item, location, LPN, lot and its attributes, storer, state,
 * quantities, audit fields and warehouse. Every member is a plain registered property, ids
 * included, so nothing here loads a related entity or derives one value from another. Whoever
 * builds the row copies each value in. The quantity fields are independent of each other and hold
 * whatever was assigned to them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 选择库存的基础视图模型（批次LPN库存的一行）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("选择库存")]
    public class BaseSelectViewModel : ViewModel
    {
        /// <summary>
        /// Assigned directly, not computed from Qty, AllottedQty and FreezingQty. A caller that
        /// wants it consistent with those must set it that way.
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<BaseSelectViewModel>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// A plain double, not a reference, so there is no Item navigation. The code, name, unit,
        /// specification and manager name are carried in their own fields.
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<BaseSelectViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// Copied text: changing it does not change ItemId, and the two can disagree if they are
        /// set separately.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BaseSelectViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BaseSelectViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// ItemExtProp and ItemExtPropName are separate strings, and neither is derived from the
        /// other.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<BaseSelectViewModel>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<BaseSelectViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// The unit is held as a name only; the row keeps no unit id.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<BaseSelectViewModel>.Register(e => e.ItemUnitName);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetProperty(ItemUnitNameProperty, value); }
        }

        /// <summary>
        /// StorageLocationId and LocCode describe one location but are set separately, and nothing
        /// links them.
        /// </summary>
        [Label("库位Id")]
        public static readonly Property<double> StorageLocationIdProperty = P<BaseSelectViewModel>.Register(e => e.StorageLocationId);
        public double StorageLocationId
        {
            get { return GetProperty(StorageLocationIdProperty); }
            set { SetProperty(StorageLocationIdProperty, value); }
        }

        [Label("库位编码")]
        public static readonly Property<string> LocCodeProperty = P<BaseSelectViewModel>.Register(e => e.LocCode);
        public string LocCode
        {
            get { return GetProperty(LocCodeProperty); }
            set { SetProperty(LocCodeProperty, value); }
        }

        [Label("容器号")]
        public static readonly Property<string> LpnProperty = P<BaseSelectViewModel>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// LotId and LotCode are set separately and are not checked against each other.
        /// </summary>
        [Label("批次Id")]
        public static readonly Property<double> LotIdProperty = P<BaseSelectViewModel>.Register(e => e.LotId);
        public double LotId
        {
            get { return GetProperty(LotIdProperty); }
            set { SetProperty(LotIdProperty, value); }
        }

        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<BaseSelectViewModel>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Non-nullable, unlike the optional State in BaseKeywordData, so every row carries some
        /// state value.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<BaseSelectViewModel>.Register(e => e.OnhandState);
        public OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// A storer code rather than a storer id, matching LotCriteria.StorerCode, which
        /// LotController compares exactly.
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<BaseSelectViewModel>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// ProjectNo and TaskNo are free strings. BaseKeywordData carries the same two fields as
        /// optional scan keywords.
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<BaseSelectViewModel>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<BaseSelectViewModel>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// LotAtt01 to LotAtt03 are nullable dates, so a lot without one holds null.
        /// LotController.GetLotProdDateDict reads LotAtt01 from Lot in the same way.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<BaseSelectViewModel>.Register(e => e.LotAtt01);
        public DateTime? LotAtt01
        {
            get { return GetProperty(LotAtt01Property); }
            set { SetProperty(LotAtt01Property, value); }
        }

        /// <summary>
        /// Nullable, so a lot with no expiry date holds null.
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<BaseSelectViewModel>.Register(e => e.LotAtt02);
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
            set { SetProperty(LotAtt02Property, value); }
        }

        [Label("入库日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<BaseSelectViewModel>.Register(e => e.LotAtt03);
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
            set { SetProperty(LotAtt03Property, value); }
        }

        /// <summary>
        /// On Lot, LotAtt04 is the value LotController searches by substring alongside the lot
        /// code; here it is only a copy.
        /// </summary>
        [Label("批次属性04")]
        public static readonly Property<string> LotAtt04Property = P<BaseSelectViewModel>.Register(e => e.LotAtt04);
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }

        /// <summary>
        /// The only numeric lot attribute on this row, and it is nullable.
        /// </summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<BaseSelectViewModel>.Register(e => e.LotAtt05);
        public decimal? LotAtt05
        {
            get { return GetProperty(LotAtt05Property); }
            set { SetProperty(LotAtt05Property, value); }
        }

        /// <summary>
        /// LotAtt08 and LotAtt09 are free strings, and their format is not checked here.
        /// </summary>
        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<BaseSelectViewModel>.Register(e => e.LotAtt08);
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }

        [Label("批次属性09")]
        public static readonly Property<string> LotAtt09Property = P<BaseSelectViewModel>.Register(e => e.LotAtt09);
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }

        /// <summary>
        /// Item specification text copied onto the row. Together with the other Item fields, it
        /// lets the row show an item without loading it.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<BaseSelectViewModel>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// Qty, AllottedQty and FreezingQty are non-nullable decimals, so unlike ExpectQty they
        /// cannot be null.
        /// </summary>
        [Label("库存数量")]
        public static readonly Property<decimal> QtyProperty = P<BaseSelectViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Allotted and frozen quantities are carried as given; this class does not subtract them
        /// from Qty.
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<BaseSelectViewModel>.Register(e => e.AllottedQty);
        public decimal AllottedQty
        {
            get { return GetProperty(AllottedQtyProperty); }
            set { SetProperty(AllottedQtyProperty, value); }
        }

        [Label("冻结数量")]
        public static readonly Property<decimal> FreezingQtyProperty = P<BaseSelectViewModel>.Register(e => e.FreezingQty);
        public decimal FreezingQty
        {
            get { return GetProperty(FreezingQtyProperty); }
            set { SetProperty(FreezingQtyProperty, value); }
        }

        /// <summary>
        /// The audit fields are plain settable properties. CreateDate and UpdateDate are nullable,
        /// and nothing in this class fills them in.
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByProperty = P<BaseSelectViewModel>.Register(e => e.CreateBy);
        public string CreateBy
        {
            get { return GetProperty(CreateByProperty); }
            set { SetProperty(CreateByProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateTime?> CreateDateProperty = P<BaseSelectViewModel>.Register(e => e.CreateDate);
        public DateTime? CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [Label("更新人")]
        public static readonly Property<string> UpdateByProperty = P<BaseSelectViewModel>.Register(e => e.UpdateBy);
        public string UpdateBy
        {
            get { return GetProperty(UpdateByProperty); }
            set { SetProperty(UpdateByProperty, value); }
        }

        [Label("更新时间")]
        public static readonly Property<DateTime?> UpdateDateProperty = P<BaseSelectViewModel>.Register(e => e.UpdateDate);
        public DateTime? UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }

        /// <summary>
        /// The onhand row id is stored as a plain number with no reference, so any lookup of that
        /// row has to use it explicitly.
        /// </summary>
        [Label("库存Id")]
        public static readonly Property<double> OnhandIdProperty = P<BaseSelectViewModel>.Register(e => e.OnhandId);
        public double OnhandId
        {
            get { return GetProperty(OnhandIdProperty); }
            set { SetProperty(OnhandIdProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row can carry no expected quantity at all, which differs from an expected
        /// quantity of zero.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal?> ExpectQtyProperty = P<BaseSelectViewModel>.Register(e => e.ExpectQty);
        public decimal? ExpectQty
        {
            get { return GetProperty(ExpectQtyProperty); }
            set { SetProperty(ExpectQtyProperty, value); }
        }

        /// <summary>
        /// The manager is held as a name only; the row keeps no manager id.
        /// </summary>
        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<BaseSelectViewModel>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }

        /// <summary>
        /// A string named Lot, separate from LotId and LotCode, and nothing here fills it from
        /// either of them.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<BaseSelectViewModel>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// A plain value like the other ids, so no Warehouse entity is loaded.
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double> WarehouseIdProperty = P<BaseSelectViewModel>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Warehouse code as text, set separately from WarehouseId.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<BaseSelectViewModel>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// Nullable, unlike WarehouseId, so a row can leave the ERP warehouse unset.
        /// </summary>
        [Label("ERP仓库Id")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<BaseSelectViewModel>.Register(e => e.ErpWarehouseId);
        public double? ErpWarehouseId
        {
            get { return GetProperty(ErpWarehouseIdProperty); }
            set { SetProperty(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// A plain double; the row keeps no storage area code or name.
        /// </summary>
        [Label("储区Id")]
        public static readonly Property<double> StorageAreaIdProperty = P<BaseSelectViewModel>.Register(e => e.StorageAreaId);
        public double StorageAreaId
        {
            get { return GetProperty(StorageAreaIdProperty); }
            set { SetProperty(StorageAreaIdProperty, value); }
        }

    }
}
