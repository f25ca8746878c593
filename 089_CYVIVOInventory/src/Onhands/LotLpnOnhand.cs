/*
 * Defines the finest-grained onhand row: one record per location, item, batch, LPN, storer,
 * project, task, item extension property and state, stored in INV_LOT_LPN_ONHAND. Stored
 * properties hold keys and quantities. Many read-only view properties follow references (Lot,
 * Warehouse, StorageArea, StorageLocation, Item), so codes, area flags, rack position, item data
 * and lot attributes can be read and queried through this entity. Setters do not keep AvailableQty
 * current; CalcAvailableQty derives it from the inherited Qty and the allotted and frozen amounts,
 * and must be called after any of them changes. The config indexes Lpn and widens the
 * extension-property columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 批次和LPN库存：库位 + 物料 + 批次 + LPN + 货主/项目/任务/扩展属性/状态 一行
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批次和LPN库存")]
    [DisplayMember(nameof(LotLpnOnhand.LotCode))]
    public partial class LotLpnOnhand : BaseOnhand
    {
        #region Property

        /// <summary>
        /// LotId is the stored reference key, and LotProperty is registered on it, so assigning Lot
        /// or LotId changes the same reference. The getter unboxes the stored id to double.
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<LotLpnOnhand>.RegisterRefId(e => e.LotId, ReferenceType.Normal);
        public double LotId
        {
            get { return (double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }
        public static readonly RefEntityProperty<Lot> LotProperty = P<LotLpnOnhand>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// LotCodeView reads Lot.Code through the reference, while LotCode below is a separate
        /// stored column. The two are set independently and carry the same label. DisplayMember on
        /// the class uses the stored LotCode.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeViewProperty = P<LotLpnOnhand>.RegisterView(e => e.LotCodeView, p => p.Lot.Code);
        public string LotCodeView
        {
            get { return GetProperty(LotCodeViewProperty); }
        }

        /// <summary>
        /// SupplierOnhandCode in the alias file reads and writes this same value.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<LotLpnOnhand>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// This stored batch code is the entity's display member, so it is what appears when a row
        /// is shown by name.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<LotLpnOnhand>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Lpn gets a database index from the config, and ViewInfo turns a non-empty Lpn into the
        /// row's identifying label.
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<LotLpnOnhand>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<LotLpnOnhand>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<LotLpnOnhand>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// ItemExtProp and ItemExtPropName are stored strings; the config sets their column lengths
        /// to 480 and 2000 characters.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<LotLpnOnhand>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<LotLpnOnhand>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// State is the one stored status; QtyState and IsOnhandDefect both derive from it.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> StateProperty = P<LotLpnOnhand>.Register(e => e.State);
        public OnhandState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// The view expression serves queries and the getter serves in-memory reads. Both test for
        /// Disqualification, so they must be changed together, or filters and loaded values will
        /// disagree.
        /// </summary>
        [Label("不合格库存")]
        public static readonly Property<bool> IsOnhandDefectProperty = P<LotLpnOnhand>.RegisterView(e => e.IsOnhandDefect, p => p.State == OnhandState.Disqualification);
        /// <summary>库存状态为不合格</summary>
        public bool IsOnhandDefect
        {
            get { return this.State == OnhandState.Disqualification; }
        }

        /// <summary>
        /// AllottedQty and FreezingQty are the two amounts CalcAvailableQty subtracts from Qty;
        /// OutAllocateQty in the alias file is another name for AllottedQty.
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<LotLpnOnhand>.Register(e => e.AllottedQty);
        public decimal AllottedQty
        {
            get { return GetProperty(AllottedQtyProperty); }
            set { SetProperty(AllottedQtyProperty, value); }
        }

        [Label("冻结数量")]
        public static readonly Property<decimal> FreezingQtyProperty = P<LotLpnOnhand>.Register(e => e.FreezingQty);
        public decimal FreezingQty
        {
            get { return GetProperty(FreezingQtyProperty); }
            set { SetProperty(FreezingQtyProperty, value); }
        }

        /// <summary>
        /// Stored, not computed on read: it holds whatever CalcAvailableQty or a caller last wrote.
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<LotLpnOnhand>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// The properties from SeqNo to ColorMasterBatch are plain stored values. No rule in this
        /// class ties them to each other or to Qty.
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> SeqNoProperty = P<LotLpnOnhand>.Register(e => e.SeqNo);
        public int SeqNo
        {
            get { return GetProperty(SeqNoProperty); }
            set { SetProperty(SeqNoProperty, value); }
        }

        [Label("套数")]
        public static readonly Property<decimal> QtySetProperty = P<LotLpnOnhand>.Register(e => e.QtySet);
        public decimal QtySet
        {
            get { return GetProperty(QtySetProperty); }
            set { SetProperty(QtySetProperty, value); }
        }

        [Label("PCS数量")]
        public static readonly Property<decimal> PcsQtyProperty = P<LotLpnOnhand>.Register(e => e.PcsQty);
        public decimal PcsQty
        {
            get { return GetProperty(PcsQtyProperty); }
            set { SetProperty(PcsQtyProperty, value); }
        }

        [Label("汇总卷数")]
        public static readonly Property<decimal> SumVolumeQtyProperty = P<LotLpnOnhand>.Register(e => e.SumVolumeQty);
        public decimal SumVolumeQty
        {
            get { return GetProperty(SumVolumeQtyProperty); }
            set { SetProperty(SumVolumeQtyProperty, value); }
        }

        [Label("优先使用")]
        public static readonly Property<bool> IsFirstUseProperty = P<LotLpnOnhand>.Register(e => e.IsFirstUse);
        public bool IsFirstUse
        {
            get { return GetProperty(IsFirstUseProperty); }
            set { SetProperty(IsFirstUseProperty, value); }
        }

        [Label("送货方名称")]
        public static readonly Property<string> DeliveryPartyNameProperty = P<LotLpnOnhand>.Register(e => e.DeliveryPartyName);
        public string DeliveryPartyName
        {
            get { return GetProperty(DeliveryPartyNameProperty); }
            set { SetProperty(DeliveryPartyNameProperty, value); }
        }

        [Label("色母批次")]
        public static readonly Property<string> ColorMasterBatchProperty = P<LotLpnOnhand>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }
        #endregion

        #region 库位、物料（视图）

        /// <summary>
        /// Each property in this region is read-only and registered with RegisterView over a
        /// reference path. None has a setter, so change the referenced Warehouse, StorageArea,
        /// StorageLocation or Item instead.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<LotLpnOnhand>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        [Label("库区编码")]
        public static readonly Property<string> AreaCodeProperty = P<LotLpnOnhand>.RegisterView(e => e.AreaCode, p => p.StorageArea.Code);
        public string AreaCode
        {
            get { return GetProperty(AreaCodeProperty); }
        }

        /// <summary>
        /// IsAutomatedArea and IsAllowManualGrounding carry the storage area's flags onto each
        /// onhand row, so a query on this entity can filter by them.
        /// </summary>
        [Label("自动化库区")]
        public static readonly Property<bool> IsAutomatedAreaProperty = P<LotLpnOnhand>.RegisterView(e => e.IsAutomatedArea, p => p.StorageArea.IsAutomatedArea);
        public bool IsAutomatedArea
        {
            get { return GetProperty(IsAutomatedAreaProperty); }
        }

        [Label("允许人工上架")]
        public static readonly Property<bool> IsAllowManualGroundingProperty = P<LotLpnOnhand>.RegisterView(e => e.IsAllowManualGrounding, p => p.StorageArea.IsAllowManualGrounding);
        public bool IsAllowManualGrounding
        {
            get { return GetProperty(IsAllowManualGroundingProperty); }
        }

        /// <summary>
        /// Same path as LocationCodeProperty in the alias file; both return the location code.
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<LotLpnOnhand>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        [Label("最大深度库位")]
        public static readonly Property<bool> IsMaxDepthProperty = P<LotLpnOnhand>.RegisterView(e => e.IsMaxDepth, p => p.StorageLocation.IsMaxDepth);
        public bool IsMaxDepth
        {
            get { return GetProperty(IsMaxDepthProperty); }
        }

        /// <summary>
        /// Goes two references deep, StorageLocation then Routeway, to read RoutewayNumber.
        /// </summary>
        [Label("巷道号")]
        public static readonly Property<int> RouteNoProperty = P<LotLpnOnhand>.RegisterView(e => e.RouteNo, p => p.StorageLocation.Routeway.RoutewayNumber);
        public int RouteNo
        {
            get { return GetProperty(RouteNoProperty); }
        }

        /// <summary>
        /// RowNo, ColumnNo, LayerNo and Depth give the location's row, column, layer and depth, all
        /// read from StorageLocation.
        /// </summary>
        [Label("排")]
        public static readonly Property<int> RowNoProperty = P<LotLpnOnhand>.RegisterView(e => e.RowNo, p => p.StorageLocation.RowNo);
        public int RowNo
        {
            get { return GetProperty(RowNoProperty); }
        }

        [Label("列")]
        public static readonly Property<int> ColumnNoProperty = P<LotLpnOnhand>.RegisterView(e => e.ColumnNo, p => p.StorageLocation.ColumnNo);
        public int ColumnNo
        {
            get { return GetProperty(ColumnNoProperty); }
        }

        [Label("层")]
        public static readonly Property<int> LayerNoProperty = P<LotLpnOnhand>.RegisterView(e => e.LayerNo, p => p.StorageLocation.LayerNo);
        public int LayerNo
        {
            get { return GetProperty(LayerNoProperty); }
        }

        [Label("深度")]
        public static readonly Property<int> DepthProperty = P<LotLpnOnhand>.RegisterView(e => e.Depth, p => p.StorageLocation.Depth);
        public int Depth
        {
            get { return GetProperty(DepthProperty); }
        }

        /// <summary>
        /// ItemCode, ItemName and ItemSpecificationModel read directly from Item; ItemManagerName
        /// goes one step further through Item.ItemManager.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LotLpnOnhand>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LotLpnOnhand>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<LotLpnOnhand>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<LotLpnOnhand>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        /// UnitName and ItemUnit share the path Item.Unit.Name, so they return the same text under
        /// two names.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<LotLpnOnhand>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }

        /// <summary>
        /// UnitId reads Item.UnitId, the key of the unit whose name the two properties above show.
        /// </summary>
        [Label("单位Id")]
        public static readonly Property<double> UnitIdProperty = P<LotLpnOnhand>.RegisterView(e => e.UnitId, p => p.Item.UnitId);
        public double UnitId { get { return GetProperty(UnitIdProperty); } }

        [Label("物料单位")]
        public static readonly Property<string> ItemUnitProperty = P<LotLpnOnhand>.RegisterView(e => e.ItemUnit, p => p.Item.Unit.Name);
        public string ItemUnit
        {
            get { return GetProperty(ItemUnitProperty); }
        }

        #endregion

        #region 批次属性（视图）

        /// <summary>
        /// LotAtt01 to LotAtt12 expose the lot's numbered attributes. Of these, 01 to 03 and 12 are
        /// nullable dates, 05 is a nullable decimal, and the rest are strings.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt01, p => p.Lot.LotAtt01);
        public DateTime? LotAtt01
        {
            get { return GetProperty(LotAtt01Property); }
        }

        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt02, p => p.Lot.LotAtt02);
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
        }

        [Label("入库日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt03, p => p.Lot.LotAtt03);
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
        }

        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt04, p => p.Lot.LotAtt04);
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
        }

        [Label("复检次数")]
        public static readonly Property<decimal?> LotAtt05Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt05, p => p.Lot.LotAtt05);
        public decimal? LotAtt05
        {
            get { return GetProperty(LotAtt05Property); }
        }

        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt06, p => p.Lot.LotAtt06);
        public string LotAtt06
        {
            get { return GetProperty(LotAtt06Property); }
        }

        [Label("批次属性07")]
        public static readonly Property<string> LotAtt07Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt07, p => p.Lot.LotAtt07);
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
        }

        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt08, p => p.Lot.LotAtt08);
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
        }

        [Label("批次属性09")]
        public static readonly Property<string> LotAtt09Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt09, p => p.Lot.LotAtt09);
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
        }

        [Label("批次属性10")]
        public static readonly Property<string> LotAtt10Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt10, p => p.Lot.LotAtt10);
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
        }

        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt11, p => p.Lot.LotAtt11);
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
        }

        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<LotLpnOnhand>.RegisterView(e => e.LotAtt12, p => p.Lot.LotAtt12);
        public DateTime? LotAtt12
        {
            get { return GetProperty(LotAtt12Property); }
        }
        #endregion

        /// <summary>
        /// 按现有量、分配量、冻结量重算可用量
        /// </summary>
        public void CalcAvailableQty()
        {
            // Example: Qty 100, AllottedQty 30 and FreezingQty 20 give 50. The result is not
            // clamped, so allotted plus frozen above Qty yields a negative value, e.g. 10 - 8 - 5
            // = -3. Qty is inherited from BaseOnhand.
            this.AvailableQty = this.Qty - this.AllottedQty - this.FreezingQty;
        }
    }

    internal class LotLpnOnhandConfig : EntityConfig<LotLpnOnhand>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to INV_LOT_LPN_ONHAND; the column settings that
            // follow adjust properties already mapped here.
            Meta.MapTable("INV_LOT_LPN_ONHAND").MapAllProperties();
            Meta.Property(LotLpnOnhand.LpnProperty).ColumnMeta.HasIndex();
            // ItemExtProp columns hold at most 480 characters, and the name column at most 2000.
            Meta.Property(LotLpnOnhand.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(LotLpnOnhand.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // Enables phantoms, as the location onhand config also does.
            Meta.EnablePhantoms();
        }
    }
}
