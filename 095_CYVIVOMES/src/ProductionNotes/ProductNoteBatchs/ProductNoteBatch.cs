/*
 * Stores one batch row under a production note, recording the lot chosen for it: links to the
 * parent note, item, warehouse and storage location, plus quantities, lot and quality fields,
 * dates and flags. Every value lives behind a static descriptor registered with
 * P<ProductNoteBatch>. Each instance accessor only reads or writes its descriptor through
 * GetProperty/SetProperty or the ref-id and ref-entity helpers. A group of view properties reads
 * codes and names through those references instead of holding its own values.
 * ProductNoteBatchConfig maps the entity to the PROD_NOTE_BATCH table, leaves three in-memory
 * properties without columns and enables phantoms.
 */
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.MES.ProductionNotes.ProductNoteBatchs
{   
    /// <summary>
    /// ChildEntity, together with the Parent reference type on ProductionNoteIdProperty, places
    /// each batch under a ProductionNote. ConditionQueryType names ProductNoteBatchCriteria as the
    /// query type for this entity.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [ConditionQueryType(typeof(ProductNoteBatchCriteria))]	
    [Label("指定批次")]
    public class ProductNoteBatch : DataEntity		
    {
        #region 属性

        #region ProductionNoteId

        /// <summary>
        /// 生产通知单单ID
        /// </summary>
        [Label("生产通知单单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductNoteBatch>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Parent);

        /// <summary>
        /// 生产通知单单ID
        /// </summary>
        public double ProductionNoteId
        {
            // Reads the parent id through the ref-id descriptor, which was registered with
            // ReferenceType.Parent and type double. The cast hands callers a plain, non-nullable
            // double.
            get { return (double)this.GetRefId(ProductionNoteIdProperty); }
            // Writes only the id. The ProductionNote accessor below shares this id, because its
            // descriptor was registered with ProductionNoteIdProperty.
            set { this.SetRefId(ProductionNoteIdProperty, value); }
        }
        #endregion

        #region ProductionNote

        /// <summary>
        /// 生产通知单单
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProductNoteBatch>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        /// <summary>
        /// 生产通知单单
        /// </summary>
        public ProductionNote ProductionNote
        {
            // C# runs static field initializers in textual order. Each Id descriptor must
            // therefore stay declared above the Ref descriptor that passes it to RegisterRef; if
            // the two were swapped, the registration would receive null.
            get { return this.GetRefEntity(ProductionNoteProperty); }
            set { this.SetRefEntity(ProductionNoteProperty, value); }
        }
        #endregion

        #region ItemId

        /// <summary>
        /// 产品ID
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductNoteBatch>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 产品ID
        /// </summary>
        public double ItemId
        {
            // Unlike the parent link, ItemId is registered as a Normal reference. Like
            // ProductionNoteId, it is exposed as a non-nullable double, while WarehouseId and
            // StorageLocationId use the nullable helpers.
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        #endregion

        #region Item

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductNoteBatch>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 产品
        /// </summary>
        public Item Item
        {
            // The descriptor behind this accessor is named ProductProperty, not ItemProperty. Any
            // code that refers to the descriptor directly must use that name.
            get { return this.GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }
        #endregion

        #region RequireQty

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal?> RequireQtyProperty = P<ProductNoteBatch>.Register(e => e.RequireQty);

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal? RequireQty
        {
            // Nullable, so a null requirement is distinct from a requirement of 0.
            get { return this.GetProperty(RequireQtyProperty); }
            set { this.SetProperty(RequireQtyProperty, value); }
        }
        #endregion

        #region Lot

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<ProductNoteBatch>.Register(e => e.Lot);

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot
        {
            get { return this.GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }
        #endregion

        #region Qty

        /// <summary>
        /// 库存数量
        /// </summary>
        [Label("库存数量")]
        public static readonly Property<decimal> QtyProperty = P<ProductNoteBatch>.Register(e => e.Qty);

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty
        {
            // Non-nullable, unlike RequireQty and AssignQty, so this stock quantity cannot be
            // null.
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        #endregion

        #region AssignQty

        /// <summary>
        /// 分配数量
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal?> AssignQtyProperty = P<ProductNoteBatch>.Register(e => e.AssignQty);

        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal? AssignQty
        {
            // Nullable like RequireQty. No code in this class compares AssignQty with Qty or
            // RequireQty, so any limit between them must be kept by the callers.
            get { return this.GetProperty(AssignQtyProperty); }
            set { this.SetProperty(AssignQtyProperty, value); }
        }
        #endregion

        #region MixedBatchNo

        /// <summary>
        /// 混批流水号
        /// </summary>
        [Label("混批流水号")]
        public static readonly Property<string> MixedBatchNoProperty = P<ProductNoteBatch>.Register(e => e.MixedBatchNo);

        /// <summary>
        /// 混批流水号
        /// </summary>
        public string MixedBatchNo
        {
            // Plain string with no link to Lot or ProductBatch. This class does not generate the
            // number or check it.
            get { return this.GetProperty(MixedBatchNoProperty); }
            set { this.SetProperty(MixedBatchNoProperty, value); }
        }
        #endregion

        #region BatchCurvature

        /// <summary>
        /// 曲度
        /// </summary>
        [Label("曲度")]
        public static readonly Property<BatchCurvature?> BatchCurvatureProperty = P<ProductNoteBatch>.Register(e => e.BatchCurvature);

        /// <summary>
        /// 曲度
        /// </summary>
        public BatchCurvature? BatchCurvature
        {
            // Nullable enum from the ProductionNotes.Enum namespace imported at the top, so a
            // batch can leave the curvature unset.
            get { return this.GetProperty(BatchCurvatureProperty); }
            set { this.SetProperty(BatchCurvatureProperty, value); }
        }
        #endregion

        #region WarehouseId

        /// <summary>
        /// 仓库ID
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<ProductNoteBatch>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 仓库ID
        /// </summary>
        public double? WarehouseId
        {
            // The descriptor is registered through RegisterRefId<double>, but this accessor goes
            // through GetRefNullableId and casts to double?. As a result the warehouse id can be
            // read and set as null.
            get { return (double?)this.GetRefNullableId(WarehouseIdProperty); }
            // Passing null through SetRefNullableId clears the warehouse link. WarehouseCode and
            // WarehouseName read through this reference.
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }
        #endregion

        #region Warehouse

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ProductNoteBatch>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // Paired at registration with WarehouseIdProperty, which is declared above it.
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }
        #endregion

        #region StorageLocationId

        /// <summary>
        /// 库位ID
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ProductNoteBatch>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.Normal);

        /// <summary>
        /// 库位ID
        /// </summary>
        public double? StorageLocationId
        {
            // Same nullable pattern as WarehouseId, so a batch may record a warehouse without a
            // storage location.
            get { return (double?)this.GetRefNullableId(StorageLocationIdProperty); }
            set { this.SetRefNullableId(StorageLocationIdProperty, value); }
        }
        #endregion

        #region StorageLocation

        /// <summary>
        /// 库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<ProductNoteBatch>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);

        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation StorageLocation
        {
            // Paired with StorageLocationIdProperty. StorageLocationCode and StorageLocationName
            // read through this reference.
            get { return this.GetRefEntity(StorageLocationProperty); }
            set { this.SetRefEntity(StorageLocationProperty, value); }
        }
        #endregion
        #region IsRepeal
    
        /// <summary>
        /// 是否作废
        /// </summary>
        [Label("是否作废")]
        public static readonly Property<bool> IsRepealProperty = P<ProductNoteBatch>.Register(e => e.IsRepeal);


        /// <summary>
        /// 是否作废
        /// </summary>
        public bool IsRepeal
        {
            // Non-nullable bool stored on the row. Nothing in this class changes other fields when
            // it is set.
            get { return GetProperty(IsRepealProperty); }
            set { SetProperty(IsRepealProperty, value); }
        }
		
        #endregion

        #region ProductBatch
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ProductNoteBatch>.Register(e => e.ProductBatch);

        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch
        {
            // Separate string from Lot. The two are set independently and nothing here keeps them
            // equal.
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }
		
        #endregion
		
		#region ProductionScheme
        /// <summary>
        /// 质量状态
        /// </summary>
        [Label("质量状态")]
        public static readonly Property<string> ProductionSchemeProperty = P<ProductNoteBatch>.Register(e => e.ProductionScheme);

        /// <summary>
        /// 质量状态
        /// </summary>
        public string ProductionScheme
        {
            // Holds the text labelled 质量状态, while ProductionSchemeCode below holds its code. Both
            // are plain strings that callers set separately.
            get { return GetProperty(ProductionSchemeProperty); }
            set { SetProperty(ProductionSchemeProperty, value); }
        }
		
        #endregion

		#region ProductionSchemeCode
        /// <summary>
        /// 质量状态编码
        /// </summary>
        [Label("质量状态编码")]
        public static readonly Property<string> ProductionSchemeCodeProperty = P<ProductNoteBatch>.Register(e => e.ProductionSchemeCode);

        /// <summary>
        /// 质量状态编码
        /// </summary>
        public string ProductionSchemeCode
        {
            // Code that goes with ProductionScheme. No lookup in this class derives one from the
            // other.
            get { return GetProperty(ProductionSchemeCodeProperty); }
            set { SetProperty(ProductionSchemeCodeProperty, value); }
        }
		
        #endregion
		
		#region ColorMasterBatch
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<ProductNoteBatch>.Register(e => e.ColorMasterBatch);

        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMasterBatch
        {
            // Free-text string stored on the row.
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }
		
        #endregion
		
		#region VolumeQty
        /// <summary>
        /// 团/卷数
        /// </summary>
        [Label("团/卷数")]
        public static readonly Property<decimal?> VolumeQtyProperty = P<ProductNoteBatch>.Register(e => e.VolumeQty);

        /// <summary>
        /// 团/卷数
        /// </summary>
        public decimal? VolumeQty
        {
            // Nullable decimal count, kept separately from Qty.
            get { return GetProperty(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }
		
        #endregion
		
		#region ProdDate
        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProdDateProperty = P<ProductNoteBatch>.Register(e => e.ProdDate);

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProdDate
        {
            // Nullable. Neither ProdDate nor ReCheckDate is checked against the other here.
            get { return GetProperty(ProdDateProperty); }
            set { SetProperty(ProdDateProperty, value); }
        }
		
        #endregion
		
		#region ReCheckDate
        /// <summary>
        /// 复检日期
        /// </summary>
        [Label("复检日期")]
        public static readonly Property<DateTime?> ReCheckDateProperty = P<ProductNoteBatch>.Register(e => e.ReCheckDate);

        /// <summary>
        /// 复检日期
        /// </summary>
        public DateTime? ReCheckDate
        {
            // Nullable. OverdueFlag is stored separately and is not computed from this date by
            // this class.
            get { return GetProperty(ReCheckDateProperty); }
            set { SetProperty(ReCheckDateProperty, value); }
        }
		
        #endregion
		
		#region OverdueFlag
        /// <summary>
        /// 超期标识
        /// </summary>
        [Label("超期标识")]
        public static readonly Property<OverdueFlag?> OverdueFlagProperty = P<ProductNoteBatch>.Register(e => e.OverdueFlag);

        /// <summary>
        /// 超期标识
        /// </summary>
        public OverdueFlag? OverdueFlag
        {
            // Nullable enum, so null means no flag has been set.
            get { return GetProperty(OverdueFlagProperty); }
            set { SetProperty(OverdueFlagProperty, value); }
        }
		
        #endregion
		
		#region StockQtyDontMap
        /// <summary>
        /// 库存可用量
        /// </summary>
        [Label("库存可用量")]
        public static readonly Property<decimal> StockQtyDontMapProperty = P<ProductNoteBatch>.Register(e => e.StockQtyDontMap);

        /// <summary>
        /// 库存可用量
        /// </summary>
        //不映射关系
        public decimal StockQtyDontMap
        {
            // ProductNoteBatchConfig excludes this property with DontMapColumn, so the table
            // mapping has no column for it. Its value exists only on the instance. It is
            // non-nullable, unlike AllStockQtyDontMap.
            get { return GetProperty(StockQtyDontMapProperty); }
            set { SetProperty(StockQtyDontMapProperty, value); }
        }	
        #endregion
		
		#region AllStockQtyDontMap
        /// <summary>
        /// 累计库存可用量
        /// </summary>
        [Label("累计库存可用量")]
        public static readonly Property<decimal?> AllStockQtyDontMapProperty = P<ProductNoteBatch>.Register(e => e.AllStockQtyDontMap);

        /// <summary>
        /// 累计库存可用量
        /// </summary>
        //不映射关系
        public decimal? AllStockQtyDontMap
        {
            // Also excluded from columns in ProductNoteBatchConfig. Nothing in this class sums
            // StockQtyDontMap values into it; whatever sets it supplies the total.
            get { return GetProperty(AllStockQtyDontMapProperty); }
            set { SetProperty(AllStockQtyDontMapProperty, value); }
        }	
        #endregion
		
		#region WireMachineNoDontMap
        /// <summary>
        /// 拉丝机台
        /// </summary>
        [Label("拉丝机台")]
        public static readonly Property<string> WireMachineNoDontMapProperty = P<ProductNoteBatch>.Register(e => e.WireMachineNoDontMap);

        /// <summary>
        /// 拉丝机台
        /// </summary>
        //不映射关系
        public string WireMachineNoDontMap
        {
            // The third in-memory property. It has no column because of DontMapColumn in
            // ProductNoteBatchConfig.
            get { return GetProperty(WireMachineNoDontMapProperty); }
            set { SetProperty(WireMachineNoDontMapProperty, value); }
        }	
        #endregion
		
        #region 虚拟属性
		
		#region ProductionNoteNo
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.ProductionNoteNo, p => p.ProductionNote.No);

        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            // Registered with RegisterView on the path ProductionNote.No, so the value comes from
            // the parent note through the reference, not from a field of this row. This view has
            // only a getter, while the other views below also expose setters.
            get { return GetProperty(ProductionNoteNoProperty); }
        }
		
        #endregion
		
		#region ItemCode
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // View over Item.Code, reached through the ItemId/Item reference pair.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
		
        #endregion
		
		#region ItemName
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // View over Item.Name along the same path as ItemCode.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
		
        #endregion
		
		#region SilkModel
        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.SilkModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 草丝型号
        /// </summary>
        public string SilkModel
        {
            // The view name differs from its source: it reads Item.SpecificationModel.
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }
		
        #endregion
		
		#region UnitName
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.UnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            // Goes two references deep, from this batch to Item, then to that item's Unit, then to
            // Unit.Name.
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
		
        #endregion
		
		#region Color
        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.Color, p => p.Item.Color);

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        {
            // View over Item.Color.
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }
		
        #endregion
		
		#region WarehouseCode
        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.WarehouseCode, p => p.Warehouse.Code);

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            // Reads Warehouse.Code through the warehouse reference, whose id can be null.
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }
		
        #endregion
		
		#region WarehouseName
        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.WarehouseName, p => p.Warehouse.Name);

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName
        {
            // View over Warehouse.Name along the same path as WarehouseCode.
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }
		
        #endregion
		
		#region StorageLocationCode
        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位名称")]
        public static readonly Property<string> StorageLocationCodeProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.StorageLocationCode, p => p.StorageLocation.Code);

        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode
        {
            // Reads StorageLocation.Code through the storage location reference, whose id can be
            // null. Its Label text is the same as StorageLocationName's.
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }
		
        #endregion
		
		#region StorageLocationName
        /// <summary>
        /// 库位名称
        /// </summary>
        [Label("库位名称")]
        public static readonly Property<string> StorageLocationNameProperty = P<ProductNoteBatch>.RegisterView<string>(e => e.StorageLocationName, p => p.StorageLocation.Name);

        /// <summary>
        /// 库位名称
        /// </summary>
        public string StorageLocationName
        {
            // View over StorageLocation.Name.
            get { return GetProperty(StorageLocationNameProperty); }
            set { SetProperty(StorageLocationNameProperty, value); }
        }
		
        #endregion
		#endregion
		#endregion


    }
	
	/// <summary>
    /// 指定批次
    /// </summary>
    internal class ProductNoteBatchConfig : EntityConfig<ProductNoteBatch>
    {		
        /// <summary>
        /// Builds the persistence metadata for ProductNoteBatch. A blanket mapping comes first,
        /// then exclusions for the in-memory properties, then phantom support.
        /// </summary>
        protected override void ConfigMeta()
        {
			// Binds the entity to the PROD_NOTE_BATCH table. MapAllProperties covers every
			// registered property, including the three taken back out on the next lines.
			this.Meta.MapTable("PROD_NOTE_BATCH").MapAllProperties();
			// Each DontMap property needs its own exclusion after MapAllProperties. A new
			// in-memory property needs a matching line here, or the blanket mapping above will
			// cover it.
			this.Meta.Property(ProductNoteBatch.StockQtyDontMapProperty).DontMapColumn();
			// Excludes the nullable running total from column mapping, as above.
			this.Meta.Property(ProductNoteBatch.AllStockQtyDontMapProperty).DontMapColumn();
			// Excludes the machine string from column mapping, as above.
			this.Meta.Property(ProductNoteBatch.WireMachineNoDontMapProperty).DontMapColumn();
			// Turns on phantom support for this entity's metadata through the static
			// EntityMetaPhantomExtension helper, after the table and column setup.
			EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
        }
    }
	
}
