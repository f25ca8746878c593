/*
 * Defines one child line of a stock count sheet, held through a Parent reference to StockCount.
 * Each line records an item at a warehouse, with an optional area, location and lot, alongside the
 * book quantity, the first and second counted quantities, the difference, and who counted and
 * when. Values live in registered managed properties: plain properties hold line data, id/entity
 * pairs hold references, and getter-only view properties read fields of referenced entities such
 * as the item code or the parent's number and state. Three computed properties derive weight,
 * volume and count round from stored values. OnPropertyChanged reacts only to UI edits: changing
 * the counted or book quantity recomputes or clears the difference, counter and count time, and
 * changing the warehouse, area or item clears the references that depend on it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点单明细
    /// </summary>
    [Serializable]
    [ChildEntity]
	[Label("盘点单明细")]
    public class StockCountDetail : BaseBillDetail
    {
		/// <summary>
		/// LPN
		/// </summary>
		[Label("LPN")]
        public static readonly Property<string> LpnProperty = P<StockCountDetail>.Register(e => e.Lpn);
		/// <summary>
        /// LPN
        /// </summary>
		public string Lpn
		{
		    // Stored as plain text; no reference or lookup is tied to the LPN in this class.
		    get { return GetProperty(LpnProperty); }
			set { SetProperty(LpnProperty, value); }
		}

		/// <summary>
		/// 货主编码
		/// </summary>
		[Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<StockCountDetail>.Register(e => e.StorerCode);
		/// <summary>
        /// 货主编码
        /// </summary>
		public string StorerCode
		{
		    // Kept as a plain code string rather than an id/entity pair like Warehouse or Item.
		    get { return GetProperty(StorerCodeProperty); }
			set { SetProperty(StorerCodeProperty, value); }
		}

		/// <summary>
		/// 项目号
		/// </summary>
		[Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<StockCountDetail>.Register(e => e.ProjectNo);
		/// <summary>
        /// 项目号
        /// </summary>
		public string ProjectNo
		{
		    get { return GetProperty(ProjectNoProperty); }
			set { SetProperty(ProjectNoProperty, value); }
		}

		/// <summary>
		/// 任务号
		/// </summary>
		[Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<StockCountDetail>.Register(e => e.TaskNo);
		/// <summary>
        /// 任务号
        /// </summary>
		public string TaskNo
		{
		    get { return GetProperty(TaskNoProperty); }
			set { SetProperty(TaskNoProperty, value); }
		}

		/// <summary>
		/// 现有量
		/// </summary>
		[Label("现有量")]
        public static readonly Property<decimal> QtyProperty = P<StockCountDetail>.Register(e => e.Qty);
		/// <summary>
        /// 现有量
        /// </summary>
		public decimal Qty
		{
		    // Book quantity the line is checked against. A UI edit to it makes OnPropertyChanged
		    // recompute DiffCountQty, and NetWeight and Volume multiply by it.
		    get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		/// <summary>
		/// 可用量
		/// </summary>
		[Label("可用量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<StockCountDetail>.Register(e => e.AvailableQty);
		/// <summary>
        /// 可用量
        /// </summary>
		public decimal AvailableQty
		{
		    // Only stored here; no calculation in this class reads or writes it.
		    get { return GetProperty(AvailableQtyProperty); }
			set { SetProperty(AvailableQtyProperty, value); }
		}

		/// <summary>
		/// 实盘数量
		/// </summary>
		[MinValue(0)]
		[Label("实盘数量")]
        public static readonly Property<decimal?> ActualCountQtyProperty = P<StockCountDetail>.Register(e => e.ActualCountQty);
		/// <summary>
        /// 实盘数量
        /// </summary>
		public decimal? ActualCountQty
		{
		    // Null means the line has not been counted yet, and OnPropertyChanged then clears the
		    // difference, counter and count date. MinValue(0) on the registration declares 0 as
		    // the lowest allowed count.
		    get { return GetProperty(ActualCountQtyProperty); }
			set { SetProperty(ActualCountQtyProperty, value); }
		}

		/// <summary>
		/// 复盘数量
		/// </summary>
		[MinValue(0)]
		[Label("复盘数量")]
        public static readonly Property<decimal?> SecondCountQtyProperty = P<StockCountDetail>.Register(e => e.SecondCountQty);
		/// <summary>
        /// 复盘数量
        /// </summary>
		public decimal? SecondCountQty
		{
		    // Second-round count, also bounded below by 0. It drives CountTimes only; the
		    // difference computed in OnPropertyChanged uses ActualCountQty alone.
		    get { return GetProperty(SecondCountQtyProperty); }
			set { SetProperty(SecondCountQtyProperty, value); }
		}

		/// <summary>
		/// 复盘时间
		/// </summary>
		[Label("复盘时间")]
        public static readonly Property<DateTime?> SecondCountDateProperty = P<StockCountDetail>.Register(e => e.SecondCountDate);
		/// <summary>
        /// 复盘时间
        /// </summary>
		public DateTime? SecondCountDate
		{
		    // Unlike CountDate, no code in this class sets this when SecondCountQty changes.
		    get { return GetProperty(SecondCountDateProperty); }
			set { SetProperty(SecondCountDateProperty, value); }
		}

		/// <summary>
		/// 差异数量
		/// </summary>
		[Label("差异数量")]
        public static readonly Property<decimal?> DiffCountQtyProperty = P<StockCountDetail>.Register(e => e.DiffCountQty);
		/// <summary>
        /// 差异数量
        /// </summary>
		public decimal? DiffCountQty
		{
		    // Counted minus book quantity, written by OnPropertyChanged; a negative value means
		    // fewer were found than on the books. Example: ActualCountQty 8 and Qty 10 give -2.
		    get { return GetProperty(DiffCountQtyProperty); }
			set { SetProperty(DiffCountQtyProperty, value); }
		}

		/// <summary>
		/// 备注
		/// </summary>
		[MaxLength(2000)]
		[Label("备注")]
        public static readonly Property<string> RemarkProperty = P<StockCountDetail>.Register(e => e.Remark);
		/// <summary>
        /// 备注
        /// </summary>
		public string Remark
		{
		    get { return GetProperty(RemarkProperty); }
			set { SetProperty(RemarkProperty, value); }
		}

		/// <summary>
		/// 盘点时间
		/// </summary>
		[Label("盘点时间")]
        public static readonly Property<DateTime?> CountDateProperty = P<StockCountDetail>.Register(e => e.CountDate);
		/// <summary>
        /// 盘点时间
        /// </summary>
		public DateTime? CountDate
		{
		    // Set to DateTime.Now, local time, when a counted quantity is present after a UI edit,
		    // and cleared together with it.
		    get { return GetProperty(CountDateProperty); }
			set { SetProperty(CountDateProperty, value); }
		}

		/// <summary>
		/// 新增盘盈
		/// </summary>
		[Label("新增盘盈")]
        public static readonly Property<bool> IsNewInventoryProperty = P<StockCountDetail>.Register(e => e.IsNewInventory);
		/// <summary>
        /// 新增盘盈
        /// </summary>
		public bool IsNewInventory
		{
		    get { return GetProperty(IsNewInventoryProperty); }
			set { SetProperty(IsNewInventoryProperty, value); }
		}

		/// <summary>
		/// 行状态
		/// </summary>
		[Label("行状态")]
        public static readonly Property<CountState> StateProperty = P<StockCountDetail>.Register(e => e.State);
		/// <summary>
        /// 行状态
        /// </summary>
		public CountState State
		{
		    // Status of this single line; the parent sheet's status is read separately through
		    // StockCountState and can differ.
		    get { return GetProperty(StateProperty); }
			set { SetProperty(StateProperty, value); }
		}

		/// <summary>
		/// 盘点细度
		/// </summary>
		[Label("盘点细度")]
        public static readonly Property<CountDimension> CountDimensionProperty = P<StockCountDetail>.Register(e => e.CountDimension);
		/// <summary>
        /// 盘点细度
        /// </summary>
		public CountDimension CountDimension
		{
		    get { return GetProperty(CountDimensionProperty); }
			set { SetProperty(CountDimensionProperty, value); }
		}
		/// <summary>
		/// 物料
		/// </summary>
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<StockCountDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Entity side of the item reference, registered against ItemIdProperty so ItemId and Item
        /// address the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<StockCountDetail>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        public double ItemId
        {
            // Cast to a non-nullable double, unlike area, location and lot, which go through
            // GetRefNullableId and may be null.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
		[Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<StockCountDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            // No setter: the value is read through the registered path Item.Code, so it follows
            // whatever Item the line points to.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
		[Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StockCountDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            // Read-only, through Item.Name.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
		[Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<StockCountDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            // Read-only, through Item.SpecificationModel.
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
		[Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<StockCountDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            // Reaches two levels, through Item and then its Unit, and returns the unit's name.
            get { return GetProperty(ItemUnitNameProperty); }
        }
		/// <summary>
		/// 仓库
		/// </summary>
		[Label("仓库")]
		public static readonly IRefIdProperty WarehouseIdProperty = P<StockCountDetail>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Entity side of the warehouse reference, bound to WarehouseIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<StockCountDetail>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public double WarehouseId
        {
            // Read as a non-nullable double, in contrast to the nullable area and location ids.
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
		/// <summary>
		/// 库区
		/// </summary>
		[Label("库区")]
		public static readonly IRefIdProperty StorageAreaIdProperty = P<StockCountDetail>.RegisterRefId<double>(e => e.StorageAreaId, ReferenceType.Normal);
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<StockCountDetail>.RegisterRef<StorageArea>(e => e.StorageArea, StorageAreaIdProperty);
        public double? StorageAreaId
        {
            // Nullable, so a line may carry no storage area at all.
            get { return (double?)GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }

        public StorageArea StorageArea
        {
            // Set to null by OnPropertyChanged whenever the warehouse is changed in the UI.
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }
        /// <summary>
        /// 库存编码
        /// </summary>
		[Label("库存编码")]
        public static readonly Property<string> StorageAreaCodeProperty = P<StockCountDetail>.RegisterView(e => e.StorageAreaCode, p => p.StorageArea.Code);
        public string StorageAreaCode
        {
            // Read-only, through StorageArea.Code.
            get { return GetProperty(StorageAreaCodeProperty); }
        }
		/// <summary>
		/// 库位
		/// </summary>
		[Label("库位")]
		public static readonly IRefIdProperty StorageLocationIdProperty = P<StockCountDetail>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.Normal);
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<StockCountDetail>.RegisterRef<StorageLocation>(e => e.StorageLocation, StorageLocationIdProperty);
        public double? StorageLocationId
        {
            // Nullable; OnPropertyChanged clears the location when either the warehouse or the
            // area is changed in the UI.
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }

        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        /// <summary>
        /// 库位编码
        /// </summary>
		[Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<StockCountDetail>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        public string StorageLocationCode
        {
            // Read-only, through StorageLocation.Code.
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        /// <summary>
        /// ERP子库编码
        /// </summary>
		[Label("ERP子库编码")]
        public static readonly Property<string> ErpWarehouseCodeProperty = P<StockCountDetail>.RegisterView(e => e.ErpWarehouseCode, p => p.StorageLocation.ErpWarehouse.Code);
        public string ErpWarehouseCode
        {
            // Two levels deep, StorageLocation and then its ErpWarehouse, so the value depends on
            // a location being set on the line.
            get { return GetProperty(ErpWarehouseCodeProperty); }
        }

        /// <summary>
        /// ERP子库名称
        /// </summary>
		[Label("ERP子库名称")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<StockCountDetail>.RegisterView(e => e.ErpWarehouseName, p => p.StorageLocation.ErpWarehouse.Name);
        public string ErpWarehouseName
        {
            // Same path as ErpWarehouseCode, returning the name instead of the code.
            get { return GetProperty(ErpWarehouseNameProperty); }
        }

        /// <summary>
        /// 物料负责人
        /// </summary>
		[Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<StockCountDetail>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        public string ItemManagerName
        {
            // Follows Item and then its ItemManager, and returns that employee's name.
            get { return GetProperty(ItemManagerNameProperty); }
        }
		/// <summary>
		/// 批次
		/// </summary>
		[Label("批次")]
		public static readonly IRefIdProperty LotIdProperty = P<StockCountDetail>.RegisterRefId<double>(e => e.LotId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Lot> LotProperty = P<StockCountDetail>.RegisterRef<Lot>(e => e.Lot, LotIdProperty);
        public double? LotId
        {
            // Nullable lot id. OnPropertyChanged sets Lot to null whenever the item changes in the
            // UI, so a lot chosen for the previous item does not carry over.
            get { return (double?)GetRefNullableId(LotIdProperty); }
            set { SetRefNullableId(LotIdProperty, value); }
        }

        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }
        /// <summary>
        /// 批次号
        /// </summary>
		[Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<StockCountDetail>.RegisterView(e => e.LotCode, p => p.Lot.Code);
        public string LotCode
        {
            // Read-only, through Lot.Code.
            get { return GetProperty(LotCodeProperty); }
        }
		/// <summary>
		/// 盘点人
		/// </summary>
		[Label("盘点人")]
		public static readonly IRefIdProperty CountByIdProperty = P<StockCountDetail>.RegisterRefId<double>(e => e.CountById, ReferenceType.Normal);
        public static readonly RefEntityProperty<Employee> CountByProperty = P<StockCountDetail>.RegisterRef<Employee>(e => e.CountBy, CountByIdProperty);
        public double? CountById
        {
            // Filled with AppRuntime.IdentityId when a counted quantity is entered in the UI, and
            // nulled when that quantity is cleared.
            get { return (double?)GetRefNullableId(CountByIdProperty); }
            set { SetRefNullableId(CountByIdProperty, value); }
        }

        public Employee CountBy
        {
            get { return GetRefEntity(CountByProperty); }
            set { SetRefEntity(CountByProperty, value); }
        }

		/// <summary>
		/// 盘点结果
		/// </summary>
		[Label("盘点结果")]
        public static readonly Property<StockCountDetailResult?> StockCountDetailResultProperty = P<StockCountDetail>.Register(e => e.StockCountDetailResult);
		/// <summary>
        /// 盘点结果
        /// </summary>
		public StockCountDetailResult? StockCountDetailResult
		{
		    // Nullable result of the line; nothing in this class assigns it.
		    get { return GetProperty(StockCountDetailResultProperty); }
			set { SetProperty(StockCountDetailResultProperty, value); }
		}
		/// <summary>
		/// 复盘人
		/// </summary>
		[Label("复盘人")]
		public static readonly IRefIdProperty SecondCountByIdProperty = P<StockCountDetail>.RegisterRefId<double>(e => e.SecondCountById, ReferenceType.Normal);
        public static readonly RefEntityProperty<Employee> SecondCountByProperty = P<StockCountDetail>.RegisterRef<Employee>(e => e.SecondCountBy, SecondCountByIdProperty);
        public double? SecondCountById
        {
            // Second counter; unlike CountById, OnPropertyChanged never sets it.
            get { return (double?)GetRefNullableId(SecondCountByIdProperty); }
            set { SetRefNullableId(SecondCountByIdProperty, value); }
        }

        public Employee SecondCountBy
        {
            get { return GetRefEntity(SecondCountByProperty); }
            set { SetRefEntity(SecondCountByProperty, value); }
        }
		/// <summary>
		/// 盘点单
		/// </summary>
		[Label("盘点单")]
		public static readonly IRefIdProperty StockCountIdProperty = P<StockCountDetail>.RegisterRefId<double>(e => e.StockCountId, ReferenceType.Parent);
        /// <summary>
        /// Entity side of the parent link. StockCountIdProperty is registered with
        /// ReferenceType.Parent, which makes the StockCount the owner of this child line.
        /// </summary>
        public static readonly RefEntityProperty<StockCount> StockCountProperty = P<StockCountDetail>.RegisterRef<StockCount>(e => e.StockCount, StockCountIdProperty);
        public double StockCountId
        {
            // Read as a non-nullable double, because the parent link is required for a child line.
            get { return (double)GetRefId(StockCountIdProperty); }
            set { SetRefId(StockCountIdProperty, value); }
        }

        public StockCount StockCount
        {
            get { return GetRefEntity(StockCountProperty); }
            set { SetRefEntity(StockCountProperty, value); }
        }
        /// <summary>
        /// 盘点单号
        /// </summary>
		[Label("盘点单号")]
        public static readonly Property<string> StockCountNoProperty = P<StockCountDetail>.RegisterView(e => e.StockCountNo, p => p.StockCount.No);
        public string StockCountNo
        {
            // Parent sheet number, read through StockCount.No.
            get { return GetProperty(StockCountNoProperty); }
        }

        /// <summary>
        /// 盘点单状态
        /// </summary>
		[Label("盘点单状态")]
        public static readonly Property<CountState> StockCountStateProperty = P<StockCountDetail>.RegisterView(e => e.StockCountState, p => p.StockCount.State);
        public CountState StockCountState
        {
            // Parent sheet status through StockCount.State. It has the same CountState type as the
            // line's own State but holds a separate value.
            get { return GetProperty(StockCountStateProperty); }
        }

		/// <summary>
		/// 库存状态
		/// </summary>
		[Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<StockCountDetail>.Register(e => e.OnhandState);
		/// <summary>
        /// 库存状态
        /// </summary>
		public OnhandState? OnhandState
		{
		    // Nullable, so a line may carry no onhand state.
		    get { return GetProperty(OnhandStateProperty); }
			set { SetProperty(OnhandStateProperty, value); }
		}

        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
		[Label("启用物料扩展属性")]
        public static readonly Property<bool> EnableExtProProperty = P<StockCountDetail>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        public bool EnableExtPro
        {
            // Read from Item.EnableExtendProperty; it reflects the item's setting and cannot be
            // set on the line.
            get { return GetProperty(EnableExtProProperty); }
        }

		/// <summary>
		/// 物料扩展属性
		/// </summary>
		[MaxLength(120)]
		[Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<StockCountDetail>.Register(e => e.ItemExtProp);
		/// <summary>
        /// 物料扩展属性
        /// </summary>
		public string ItemExtProp
		{
		    // Limited to 120 characters by MaxLength, against 500 for ItemExtPropName.
		    get { return GetProperty(ItemExtPropProperty); }
			set { SetProperty(ItemExtPropProperty, value); }
		}

		/// <summary>
		/// 物料扩展属性
		/// </summary>
		[Label("物料扩展属性")]
		[MaxLength(500)]
		public static readonly Property<string> ItemExtPropNameProperty = P<StockCountDetail>.Register(e => e.ItemExtPropName);
		/// <summary>
        /// 物料扩展属性
        /// </summary>
		public string ItemExtPropName
		{
		    get { return GetProperty(ItemExtPropNameProperty); }
			set { SetProperty(ItemExtPropNameProperty, value); }
		}

		/// <summary>
		/// 是否导入序列号
		/// </summary>
		[Label("是否导入序列号")]
		public static readonly Property<bool> IsImportSnProperty = P<StockCountDetail>.Register(e => e.IsImportSn);
		/// <summary>
		/// 是否导入序列号
		/// </summary>
		public bool IsImportSn
		{
			get { return GetProperty(IsImportSnProperty); }
			set { SetProperty(IsImportSnProperty, value); }
		}
		/// <summary>
		/// 是否立库库位
		/// </summary>
		[Label("是否立库库位")]
		public static readonly Property<bool> IsAutomatedLocProperty = P<StockCountDetail>.Register(e => e.IsAutomatedLoc);
		/// <summary>
		/// 是否立库库位
		/// </summary>
		public bool IsAutomatedLoc
		{
			get { return GetProperty(IsAutomatedLocProperty); }
			set { SetProperty(IsAutomatedLocProperty, value); }
		}
		/// <summary>
		/// 下架过渡库位
		/// </summary>
		[Label("下架过渡库位")]
		public static readonly Property<string> DownTransitLocProperty = P<StockCountDetail>.Register(e => e.DownTransitLoc);
		/// <summary>
		/// 下架过渡库位
		/// </summary>
		public string DownTransitLoc
		{
			// Stored as a plain string, not as an id/entity pair like StorageLocation.
			get { return GetProperty(DownTransitLocProperty); }
			set { SetProperty(DownTransitLocProperty, value); }
		}
		/// <summary>
		/// 回库库位
		/// </summary>
		[Label("回库库位")]
		public static readonly Property<string> BackLibraryLocProperty = P<StockCountDetail>.Register(e => e.BackLibraryLoc);
		/// <summary>
		/// 回库库位
		/// </summary>
		public string BackLibraryLoc
		{
			// Plain string as well, with no reference registered for it.
			get { return GetProperty(BackLibraryLocProperty); }
			set { SetProperty(BackLibraryLocProperty, value); }
		}
		/// <summary>
		/// 正在关闭任务
		/// </summary>
		[Label("正在关闭任务")]
		public static readonly Property<bool> IsCloseTaskProperty = P<StockCountDetail>.Register(e => e.IsCloseTask);
		/// <summary>
		/// 正在关闭任务
		/// </summary>
		public bool IsCloseTask
		{
			get { return GetProperty(IsCloseTaskProperty); }
			set { SetProperty(IsCloseTaskProperty, value); }
		}
		/// <summary>
		/// 净重：账面数量 × 物料重量（同收货明细的重量算法）
		/// </summary>
		public decimal? NetWeight
		{
			// Book quantity times item weight. The result is null when Item is null or has no
			// weight, since Item?.Weight is then null. Example: Qty 10 and weight 0.5 give 5. The
			// calculation uses Qty, not ActualCountQty.
			get { return Item?.Weight == null ? (decimal?)null : Qty * Item.Weight.Value; }
		}
		/// <summary>
		/// 体积：账面数量 × 物料体积
		/// </summary>
		public decimal? Volume
		{
			// Same rule as NetWeight applied to Item.Volume: Qty 4 and volume 0.25 give 1, and the
			// result is null without an item or a volume.
			get { return Item?.Volume == null ? (decimal?)null : Qty * Item.Volume.Value; }
		}
		/// <summary>
		/// 第几盘：有复盘数为 2，否则为 1
		/// </summary>
		public int CountTimes
		{
			// Returns 2 as soon as SecondCountQty has a value and 1 otherwise, including when
			// ActualCountQty is still null.
			get { return SecondCountQty.HasValue ? 2 : 1; }
		}

        /// <summary>
        /// Keeps dependent fields in step after an edit. Properties are matched by comparing their
        /// Name strings against the registered properties.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // Base handling runs first, before the dependent fields below are changed.
            base.OnPropertyChanged(e);
            // Only UI-originated changes are handled; changes from any other source leave the
            // derived fields as they are.
            if (e.Source == ManagedPropertyChangedSource.FromUIOperating)
            {
                // Editing either side of the difference triggers a recalculation, so changing the
                // book quantity while a count exists also stamps the current user and time again.
                if (e.Property.Name == ActualCountQtyProperty.Name || e.Property.Name == QtyProperty.Name)
                {
                    if (ActualCountQty != null)
                    {
                        // Worked cases: ActualCountQty 12 with Qty 10 gives 2, and ActualCountQty
                        // 0 with Qty 10 gives -10.
                        DiffCountQty = ActualCountQty.Value - Qty;
                        // The counter becomes the current identity from AppRuntime, replacing any
                        // earlier counter.
                        CountById = AppRuntime.IdentityId;
                        CountDate = DateTime.Now;
                    }
                    else
                    {
                        // Clearing the count removes the difference, counter and date together, so
                        // none of them outlives the quantity.
                        DiffCountQty = null;
                        CountById = null;
                        CountDate = null;
                    }
                }
                else if (e.Property.Name == WarehouseIdProperty.Name)
                {
                    // A storage area belongs to a warehouse, so changing the warehouse drops the
                    // area. The location is cleared here as well, since clearing the area by code
                    // does not reach the area branch below.
                    StorageArea = null;
                    StorageLocation = null;
                }
                else if (e.Property.Name == StorageAreaIdProperty.Name)
                {
                    // A location belongs to an area, so changing the area drops the location.
                    StorageLocation = null;
                }
                else if (e.Property.Name == ItemIdProperty.Name)
                {
                    // The lot reference is dropped on any item change made in the UI.
                    Lot = null;
                }
            }
        }

	}
}
