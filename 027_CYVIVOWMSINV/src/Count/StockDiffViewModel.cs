/*
 * Defines the search criteria for stock count difference records, the child line entity that
 * stores one counted position of such a record, that line's table mapping, and the states a record
 * can take. The criteria object carries the user's filters; when it is fetched, it passes itself
 * to StockDiffController, so the filtering is done there. Each line refers by id to its parent
 * record and to an item, warehouse, area, location and lot, and has a matching entity property for
 * each id. Read-only view properties pull codes and names through those references, and the
 * quantities keep the on-hand amount beside the counted and difference amounts.
 */
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.INV;
using System.Transactions;
namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// Every property is registered through P&lt;StockDiffCriteria&gt;, and each getter and setter
    /// reads or writes through that registered Property object rather than through a backing field.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("盘点差异记录查询实体")]
    public class StockDiffCriteria : Criteria
    {
	
        /// <summary>
        /// Resolves the controller from the application's service container on each call and passes
        /// this instance, so every filter value set on it is visible to GetStockDiffs.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StockDiffController>().GetStockDiffs(this);
        }
        #region 查询条件属性
        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<StockDiffCriteria>.Register<string>(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string No
        {
            // The number text is kept exactly as entered and stays null when the user leaves it
            // empty.
            get { return GetProperty<string>(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 盘点月份
        /// </summary>
        [Label("盘点月份")]
        public static readonly Property<DateTime?> StockDateProperty = P<StockDiffCriteria>.Register<DateTime?>(e => e.StockDate);
        /// <summary>
        /// 盘点月份
        /// </summary>
        public DateTime? StockDate
        {
            // Nullable, so an unset count month stays null rather than a default date; the type is
            // a full DateTime even though the label speaks of a month.
            get { return GetProperty<DateTime?>(StockDateProperty); }
            set { this.SetProperty(StockDateProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<StockDiffState?> StockDiffStateProperty =
            P<StockDiffCriteria>.Register<StockDiffState?>(e => e.StockDiffState);
        /// <summary>
        /// 状态
        /// </summary>
        public StockDiffState? StockDiffState
        {
            // The nullable enum lets null stand for "no state chosen", alongside the three real
            // values Create, Upload and Audit.
            get { return GetProperty<StockDiffState?>(StockDiffStateProperty); }
            set { this.SetProperty(StockDiffStateProperty, value); }
        }
        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<StockDiffCriteria>.Register<string>(e => e.SourceNo);
        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceNo
        {
            // The source number is stored the same way as No, through its own registered property.
            get { return GetProperty<string>(SourceNoProperty); }
            set { this.SetProperty(SourceNoProperty, value); }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StockDiffCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料ID
        /// </summary>
        public double? ItemId
        {
            // The item id is double? because this reference is optional on the criteria.
            // ItemProperty is registered against ItemIdProperty, so the id and the Item entity
            // describe the same reference.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<StockDiffCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // Gives the entity view of the reference held by ItemIdProperty.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StockDiffCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double? WarehouseId
        {
            // The warehouse id is optional, like the item id, and is linked to WarehouseProperty
            // at registration.
            get { return GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<StockDiffCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            // Gives the warehouse entity for the id held in WarehouseIdProperty.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        #endregion
    }
    /// <summary>
    /// 盘点差异记录明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("盘点差异记录明细")]
    public class StockDiffDetail : DataEntity
    {
        /// <summary>
        /// 盘点差异记录ID
        /// </summary>
        [Label("盘点差异记录")]
        public static readonly IRefIdProperty StockDiffIdProperty = P<StockDiffDetail>.RegisterRefId<double>(e => e.StockDiffId, ReferenceType.Parent);
        /// <summary>
        /// 盘点差异记录ID
        /// </summary>
        public double StockDiffId
        {
            // The reference is registered as Parent, marking this line as belonging to a
            // StockDiff. The id is a non-null double, so a line always carries a parent id value.
            get { return GetRefId(StockDiffIdProperty); }
            set { this.SetRefId(StockDiffIdProperty, value); }
        }
        /// <summary>
        /// 盘点差异记录
        /// </summary>
        public static readonly RefEntityProperty<StockDiff> StockDiffProperty = P<StockDiffDetail>.RegisterRef<StockDiff>(e => e.StockDiff, StockDiffIdProperty);

        /// <summary>
        /// 盘点差异记录
        /// </summary>
        public StockDiff StockDiff
        {
            // Resolves the parent record through StockDiffIdProperty; it is the same reference as
            // StockDiffId, viewed as an entity.
            get { return GetRefEntity<StockDiff>(StockDiffProperty); }
            set { this.SetRefEntity(StockDiffProperty, value); }
        }
        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<StockDiffDetail>.Register<string>(e => e.SourceNo);
        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceNo
        {
            // The line has its own source number, separate from the one on the criteria object.
            get { return GetProperty<string>(SourceNoProperty); }
            set { this.SetProperty(SourceNoProperty, value); }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StockDiffDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // Item and warehouse ids are non-nullable on a line and use GetRefId. Storage area,
            // location and lot below are double? and use the nullable accessors instead.
            get { return GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<StockDiffDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // Item entity linked to ItemIdProperty.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StockDiffDetail>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId
        {
            // A line always carries a warehouse id, even when area and location are empty.
            get { return GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<StockDiffDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            // Warehouse entity linked to WarehouseIdProperty.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// 库区ID
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<StockDiffDetail>.RegisterRefId<double>(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// 库区ID
        /// </summary>
        public double? StorageAreaId
        {
            // GetRefNullableId and SetRefNullableId are used here because the area id may be null.
            get { return GetRefNullableId(StorageAreaIdProperty); }
            set { this.SetRefNullableId(StorageAreaIdProperty, value); }
        }
        /// <summary>
        /// 库区
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageArea> StorageAreaProperty = P<StockDiffDetail>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        /// <summary>
        /// 库区
        /// </summary>
        public CYVIVO.Warehouses.StorageArea StorageArea
        {
            // StorageArea entity linked to the optional StorageAreaIdProperty.
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }
        /// <summary>
        /// 库位ID
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<StockDiffDetail>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// 库位ID
        /// </summary>
        public double? StorageLocationId
        {
            // The storage location id is nullable in the same way as the area id, through the
            // nullable accessors.
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { this.SetRefNullableId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 库位
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> StorageLocationProperty = P<StockDiffDetail>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// 库位
        /// </summary>
        public CYVIVO.Warehouses.StorageLocation StorageLocation
        {
            // StorageLocation entity linked to StorageLocationIdProperty.
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        /// <summary>
        /// 批次ID
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<StockDiffDetail>.RegisterRefId<double>(e => e.LotId, ReferenceType.Normal);
        /// <summary>
        /// 批次ID
        /// </summary>
        public double? LotId
        {
            // The lot id is nullable, so a line can be kept without a lot.
            get { return GetRefNullableId(LotIdProperty); }
            set { this.SetRefNullableId(LotIdProperty, value); }
        }
        /// <summary>
        /// 批次
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Commom.Lot> LotProperty = P<StockDiffDetail>.RegisterRef(e => e.Lot, LotIdProperty);
        /// <summary>
        /// 批次
        /// </summary>
        public CYVIVO.Inventory.Commom.Lot Lot
        {
            // Lot entity linked to LotIdProperty.
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }
        /// <summary>
        /// 现有量
        /// </summary>
        [Label("现有量")]
        public static readonly Property<decimal> QtyProperty = P<StockDiffDetail>.Register<decimal>(e => e.Qty);
        /// <summary>
        /// 现有量
        /// </summary>
        public decimal Qty
        {
            // Qty is the on-hand quantity and is a plain decimal, so it always has a value. The
            // counted and difference quantities below are nullable and may stay empty.
            get { return GetProperty<decimal>(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 实盘数量
        /// </summary>
        [Label("实盘数量")]
        [MinValue(0)]
        public static readonly Property<decimal?> ActualCountQtyProperty = P<StockDiffDetail>.Register<decimal?>(e => e.ActualCountQty);
        /// <summary>
        /// 实盘数量
        /// </summary>
        public decimal? ActualCountQty
        {
            // MinValue(0) on the registration sets zero as the lowest accepted counted amount.
            get { return GetProperty<decimal?>(ActualCountQtyProperty); }
            set { this.SetProperty(ActualCountQtyProperty, value); }
        }
        /// <summary>
        /// 差异数量
        /// </summary>
        [Label("差异数量")]
        public static readonly Property<decimal?> DiffCountQtyProperty = P<StockDiffDetail>.Register<decimal?>(e => e.DiffCountQty);
        /// <summary>
        /// 差异数量
        /// </summary>
        public decimal? DiffCountQty
        {
            // The difference quantity is stored as its own value and assigned by callers; this
            // class does not derive it from Qty and ActualCountQty.
            get { return GetProperty<decimal?>(DiffCountQtyProperty); }
            set { this.SetProperty(DiffCountQtyProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty
        = P<StockDiffDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty
        = P<StockDiffDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } }
        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty
        = P<StockDiffDetail>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            // View properties like this one have only a getter. Their value is read along the
            // reference path given at registration, here Warehouse.Code, and the item code and
            // name above are read the same way from Item.
            get { return GetProperty(WarehouseCodeProperty); }
        }
        /// <summary>
        /// 库区编码
        /// </summary>
        [Label("库区编码")]
        public static readonly Property<string> StorageAreaCodeProperty
        = P<StockDiffDetail>.RegisterView(e => e.StorageAreaCode, p => p.StorageArea.Code);
       
        /// <summary>
        /// 库区编码
        /// </summary>
        public string StorageAreaCode
        {
            // Follows the optional StorageArea reference to its code.
            get { return GetProperty(StorageAreaCodeProperty); }
        }
        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty
        = P<StockDiffDetail>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);

        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode
        {
            // Follows the optional StorageLocation reference to its code.
            get { return GetProperty(StorageLocationCodeProperty); }
        }
        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty
            = P<StockDiffDetail>.RegisterView(e => e.LotCode, p => p.Lot.Code);

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            // Follows the optional Lot reference to its code.
            get { return GetProperty(LotCodeProperty); }
        }
    }
    /// <summary>
    /// Metadata configuration for StockDiffDetail. It is internal, so it is visible only inside
    /// this assembly.
    /// </summary>
    internal class StockDiffDetailConfig : CYVIVO.MetaModel.EntityConfig<StockDiffDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the line entity to table INV_STOCK_DIFF_DTL and maps all of its properties in
            // one call.
            Meta.MapTable("INV_STOCK_DIFF_DTL").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// The values follow declaration order: Create is 0, Upload is 1 and Audit is 2, so reordering
    /// them changes any number already stored. The labels read "not uploaded", "uploaded" and
    /// "audited", so Create means a record that has not been uploaded yet.
    /// </summary>
    public enum StockDiffState
    {
        /// <summary>
        /// 未上传
        /// </summary>
        [Label("未上传")]
        Create,
        /// <summary>
        /// 已上传
        /// </summary>
        [Label("已上传")]
        Upload,
        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audit
    }
}
