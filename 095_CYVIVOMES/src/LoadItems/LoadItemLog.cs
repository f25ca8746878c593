/*
 * Stores one material-deduction record: the deducted quantity, where it came from (source barcode,
 * source id and source type), and the production context it belongs to. That context is shift,
 * resource, station and item, plus an optional work order, process, storage area and storage
 * location, along with a per-unit quota, a serial number and an unbind quantity. Each value is
 * held through a static registered property descriptor, and the instance accessors only call
 * GetProperty/SetProperty or their reference variants with it. Each reference is a pair: an id
 * property from RegisterRefId and an entity property from RegisterRef bound to that id. Read-only
 * view properties take item code, name, consume mode and station name through the Item and Station
 * references. The config class maps everything to WIP_LOAD_ITEM_LOG, adds two composite indexes
 * and marks IsUnbound and ShowQty with DontMapColumn.
 */
using CYVIVO.MES.SingleLabels;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.Storages;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.ShiftTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Stations;
using CYVIVO.Warehouses;

namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 扣料记录
    /// </summary>
    [Serializable, RootEntity]
    [Label("扣料记录")]
    public class LoadItemLog : DataEntity
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public LoadItemLog()
        {
            // Qty starts at 0, which already meets the MinValue(0) rule on QtyProperty, so a new
            // record passes that check before the caller sets the real deducted amount.
            Qty = 0;
            // IsMoveItem defaults to No, so a record counts as ordinary loading rather than
            // moved-material loading unless the caller sets it to Yes.
            IsMoveItem = YesNo.No;
        }
        /// <summary>
        /// 来源条码
        /// </summary>
        [Label("来源条码")]
        public static readonly Property<string> SourceCodeProperty = P<LoadItemLog>.Register(e => e.SourceCode);
        /// <summary>
        /// 来源条码
        /// </summary>
        
		public string SourceCode
        {
            // SourceCode is a free string with no reference registration, so it is not checked
            // against any entity.
            get { return GetProperty(SourceCodeProperty); }
            set { SetProperty(SourceCodeProperty, value); }
        }
        /// <summary>
        /// 来源ID
        /// </summary>
        [Label("来源ID")]
        public static readonly Property<double> SourceIdProperty = P<LoadItemLog>.Register(e => e.SourceId);
        /// <summary>
        /// 来源ID
        /// </summary>
        
		public double SourceId
        {
            // SourceId is a double like the reference ids below, but it is registered with
            // Register rather than RegisterRefId, so no entity is loaded through it.
            get { return GetProperty(SourceIdProperty); }
            set { SetProperty(SourceIdProperty, value); }
        }
        /// <summary>
        /// 扣料数量
        /// </summary>
        [Label("扣料数量"), Required, MinValue(0)]
        public static readonly Property<decimal> QtyProperty = P<LoadItemLog>.Register(e => e.Qty);
        /// <summary>
        /// 扣料数量
        /// </summary>
		public decimal Qty
        {
            // QtyProperty carries Required and MinValue(0), so a value such as -1 fails validation
            // while 0 passes.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次Id"), Required]
        public static readonly IRefIdProperty ShiftIdProperty = P<LoadItemLog>.RegisterRefId(e => e.ShiftId);
        /// <summary>
        /// 班次
        /// </summary>
		public double ShiftId
        {
            // ShiftId is a non-nullable double read with GetRefId, and both ShiftIdProperty and
            // ShiftProperty are marked Required, so every record needs a shift.
            get { return GetRefId(ShiftIdProperty); }
            set { SetRefId(ShiftIdProperty, value); }
        }
        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次"), Required]
        public static readonly RefEntityProperty<Shift> ShiftProperty = P<LoadItemLog>.RegisterRef(e => e.Shift, ShiftIdProperty);
        /// <summary>
        /// 班次
        /// </summary>
		public CYVIVO.Resources.ShiftTypes.Shift Shift
        {
            // ShiftProperty was registered against ShiftIdProperty, so this entity and ShiftId are
            // two views of the same reference.
            get { return GetRefEntity(ShiftProperty); }
            set { SetRefEntity(ShiftProperty, value); }
        }
        /// <summary>
        /// 资源
        /// </summary>
        [Label("资源Id"), Required]
        public static readonly IRefIdProperty ResourceIdProperty = P<LoadItemLog>.RegisterRefId(e => e.ResourceId);
        /// <summary>
        /// 资源
        /// </summary>
		public double ResourceId
        {
            // Only the id side of the resource reference is Required; ResourceProperty carries
            // just a Label.
            get { return GetRefId(ResourceIdProperty); }
            set { SetRefId(ResourceIdProperty, value); }
        }
        /// <summary>
        /// 资源
        /// </summary>
        [Label("资源")]
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<LoadItemLog>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// 资源
        /// </summary>
        
		public CYVIVO.Resources.WipResources.WipResource Resource
        {
            // Resolved from ResourceId through ResourceProperty.
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位Id")]
        public static readonly IRefIdProperty StationIdProperty = P<LoadItemLog>.RegisterRefId(e => e.StationId);
        /// <summary>
        /// 工位
        /// </summary>
        
		public double StationId
        {
            // StationId is non-nullable but not Required; together with ResourceId it forms the
            // first index group in the config.
            get { return GetRefId(StationIdProperty); }
            set { SetRefId(StationIdProperty, value); }
        }
        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly RefEntityProperty<Station> StationProperty = P<LoadItemLog>.RegisterRef(e => e.Station, StationIdProperty);
        /// <summary>
        /// 工位
        /// </summary>
        
		public CYVIVO.Tech.Stations.Station Station
        {
            // StationName further down reads Station.Name through this reference.
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<LoadItemLog>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料
        /// </summary>
        
		public double ItemId
        {
            // Neither ItemIdProperty nor ItemProperty is marked Required; ItemCode, ItemName and
            // ItemConsumeMode are all read through this reference.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        
		public static readonly RefEntityProperty<Item> ItemProperty = P<LoadItemLog>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // ItemProperty is registered against ItemIdProperty, so the entity and ItemId are two
            // views of the same reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 上料来源类型
        /// </summary>
		[Label("上料来源类型")]
		public static readonly Property<LoadItemSourceType> SourceTypeProperty = P<LoadItemLog>.Register(e => e.SourceType);
        /// <summary>
        /// 上料来源类型
        /// </summary>
        
		public LoadItemSourceType SourceType
        {
            // SourceType uses the same LoadItemSourceType enum that WorkOrderNotMatchException
            // puts into its Data under "LoadItemSourceType".
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<LoadItemLog>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// 工单
        /// </summary>
        
		public double? WorkOrderId
        {
            // WorkOrderId is nullable and read with GetRefNullableId, so a record may have no work
            // order; it leads the second index group, ahead of ItemId.
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        
		public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<LoadItemLog>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        
		public CYVIVO.MES.WorkOrders.WorkOrder WorkOrder
        {
            // Resolved through WorkOrderIdProperty, the same reference as WorkOrderId.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 挪料上料
        /// </summary>
        [Label("挪料上料")]
        public static readonly Property<YesNo> IsMoveItemProperty = P<LoadItemLog>.Register(e => e.IsMoveItem);
        /// <summary>
        /// 挪料上料
        /// </summary>
        
		public YesNo IsMoveItem
        {
            // IsMoveItem uses the YesNo enum rather than bool, unlike IsUnbound below, so
            // comparisons must use YesNo values.
            get { return GetProperty(IsMoveItemProperty); }
            set { SetProperty(IsMoveItemProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序Id")]
        public static readonly IRefIdProperty ProcessIdProperty = P<LoadItemLog>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        
		public double? ProcessId
        {
            // ProcessId is nullable, so the process is optional; the same holds for StorageAreaId
            // and StorageLocationId below.
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly RefEntityProperty<Process> ProcessProperty = P<LoadItemLog>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        
		public CYVIVO.Tech.Processs.Process Process
        {
            // Resolved through ProcessIdProperty, the same reference as ProcessId.
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 货区
        /// </summary>
        [Label("货区Id")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<LoadItemLog>.RegisterRefId(e => e.StorageAreaId);
        /// <summary>
        /// 货区
        /// </summary>
        
		public double? StorageAreaId
        {
            // Nullable storage area id, read and written with the nullable reference accessors.
            get { return GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }
        /// <summary>
        /// 货区
        /// </summary>
        [Label("货区")]
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<LoadItemLog>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        /// <summary>
        /// 货区
        /// </summary>
		
		public StorageArea StorageArea
        {
            // Resolved through StorageAreaIdProperty, the same reference as StorageAreaId.
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
		}

        /// <summary>
        /// 货位
        /// </summary>
        [Label("货位Id")]
		public static readonly IRefIdProperty StorageLocationIdProperty = P<LoadItemLog>.RegisterRefId(e => e.StorageLocationId);
        /// <summary>
        /// 货位
        /// </summary>
        public double? StorageLocationId
        {
            // Nullable storage location id, kept separately from the storage area reference.
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 货位
        /// </summary>
        [Label("货位")]
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<LoadItemLog>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
		/// <summary>
        /// 货位
        /// </summary>
        public StorageLocation StorageLocation
        {
            // Resolved through StorageLocationIdProperty, the same reference as StorageLocationId.
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 单机定额
        /// </summary>
        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<LoadItemLog>.Register(e => e.SingleQty);

        /// <summary>
        /// 单机定额
        /// </summary>
        public decimal SingleQty
        {
            // SingleQty has only a Label, so unlike Qty no minimum or Required rule is declared
            // for it.
            get { return GetProperty(SingleQtyProperty); }
            set { SetProperty(SingleQtyProperty, value); }
        }

        /// <summary>
        /// SN
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SNProperty = P<LoadItemLog>.Register(e => e.SN);

        /// <summary>
        /// SN
        /// </summary>
        public string SN
        {
            // SN is a plain string property with no reference registration.
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }
        /// <summary>
        /// 解绑数量
        /// </summary>
        [Label("解绑数量")]
        public static readonly Property<decimal> UnbindQtyProperty = P<LoadItemLog>.Register(e => e.UnbindQty);
        /// <summary>
        /// 解绑数量
        /// </summary>
        public decimal UnbindQty
        {
            // UnbindQty is a mapped column, unlike the IsUnbound flag, which the config marks with
            // DontMapColumn.
            get { return GetProperty(UnbindQtyProperty); }
            set { SetProperty(UnbindQtyProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LoadItemLog>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LoadItemLog>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } }

        /// <summary>
        /// 物料消耗属性
        /// </summary>
        [Label("物料消耗属性")]
        public static readonly Property<ConsumeMode> ItemConsumeModeProperty = P<LoadItemLog>.RegisterView(e => e.ItemConsumeMode, p => p.Item.ConsumeMode);
        /// <summary>
        /// 物料消耗属性
        /// </summary>
        public ConsumeMode ItemConsumeMode { get { return GetProperty(ItemConsumeModeProperty); } }

        /// <summary>
        /// 工位名称
        /// </summary>
        [Label("工位名称")]
        public static readonly Property<string> StationNameProperty = P<LoadItemLog>.RegisterView(e => e.StationName, p => p.Station.Name);
        /// <summary>
        /// 工位名称
        /// </summary>
        public string StationName { get { return GetProperty(StationNameProperty); } }

        /// <summary>
        /// 是否解绑
        /// </summary>
        [Label("是否解绑")]
        public static readonly Property<bool> IsUnboundProperty = P<LoadItemLog>.Register(e => e.IsUnbound);
        /// <summary>
        /// 是否解绑
        /// </summary>
        public bool IsUnbound
        {
            // The config marks IsUnboundProperty with DontMapColumn, so this flag has no column in
            // WIP_LOAD_ITEM_LOG.
            get { return GetProperty(IsUnboundProperty); }
            set { SetProperty(IsUnboundProperty, value); }
        }
        /// <summary>
        /// 显示数量
        /// </summary>
        [Label("显示数量")]
        public static readonly Property<decimal> ShowQtyProperty = P<LoadItemLog>.Register(e => e.ShowQty);
        /// <summary>
        /// 显示数量
        /// </summary>
        public decimal ShowQty
        {
            // ShowQtyProperty is also marked DontMapColumn, so ShowQty has no column and is kept
            // apart from the stored Qty and UnbindQty.
            get { return GetProperty(ShowQtyProperty); }
            set { SetProperty(ShowQtyProperty, value); }
        }
    }

    /// <summary>
    /// Supplies the table mapping and indexes for LoadItemLog; the entity class itself only
    /// declares properties.
    /// </summary>
    internal class LoadItemLogConfig : EntityConfig<LoadItemLog>
    {
        /// <summary>
        /// All mapping, index and option choices for the entity are made in this one override.
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property of LoadItemLog, and the two
            // DontMapColumn calls below exclude IsUnbound and ShowQty from it.
            Meta.MapTable("WIP_LOAD_ITEM_LOG")
                .MapAllProperties();

            // A composite index with ResourceId first and StationId second, so it covers queries
            // on ResourceId alone as well as on both together.
            Meta.IndexGroupOnProperties(
                LoadItemLog.ResourceIdProperty,
                LoadItemLog.StationIdProperty);

            // A composite index with WorkOrderId first and ItemId second, so it covers queries on
            // WorkOrderId alone as well as on work order plus item.
            Meta.IndexGroupOnProperties(
                LoadItemLog.WorkOrderIdProperty,
                LoadItemLog.ItemIdProperty);

            // These two properties stay on the entity but get no column, which is why neither has
            // a stored value in the table.
            Meta.Property(LoadItemLog.IsUnboundProperty).DontMapColumn();
            Meta.Property(LoadItemLog.ShowQtyProperty).DontMapColumn();

            Meta.DisablePhantoms();
            Meta.EnableSort();
        }
    }
}
