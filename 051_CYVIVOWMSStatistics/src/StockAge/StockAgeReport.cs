/*
 * Defines a read-only stock age report row, one per serial-number record, and maps it onto a SQL
 * view instead of a table. The nested config builds that view from PACK_LABEL_SN left-joined to
 * PACK_LABEL on serial number = label number. It keeps only non-phantom serials whose state is
 * neither 10 nor 30, and it computes the age in days from the label's collect time. Most display
 * columns are view properties that read through the Item, PackingLabel, Warehouse and
 * StorageLocation references. The customer fields and the month-bucket quantity and day fields are
 * excluded from column mapping, so the view never fills them.
 */
#pragma warning disable 1591

namespace CYVIVO.WMS.Statistics.StockAge
{
	using System;
	using CYVIVO.Domain;
	using CYVIVO.Services;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using CYVIVO.Resources;

	/// <summary>
	/// 库龄分析报表
	/// </summary>
	[Serializable]
	[RootEntity, ConditionQueryType(typeof(StockAgeReportCriteria))]
	[Label("库龄分析报表")]
	public partial class StockAgeReport : Entity<double>
	{
			/// <summary>
			/// Nullable because the view gets T4.ID through a LEFT JOIN. A serial whose SN matches
			/// no PACK_LABEL.NO still yields a row, with this id null.
			/// </summary>
			[Label("标签条码")]
	public static readonly IRefIdProperty PackingLabelIdProperty = P<StockAgeReport>.RegisterRefId(e => e.PackingLabelId);
		public double? PackingLabelId
		{
			get { return (double?)GetRefNullableId(PackingLabelIdProperty); }
			set { SetRefNullableId(PackingLabelIdProperty, value); }
		}

		/// <summary>
		/// Every property below that reads p.PackingLabel.* (VolumeNo, ProductionDate, CollectDate,
		/// Lot, the width and length fields, Remark) resolves through this reference. They all come
		/// back empty when PackingLabelId is null.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.WMS.Common.PackingLabelEx> PackingLabelProperty = P<StockAgeReport>.RegisterRef(e => e.PackingLabel, PackingLabelIdProperty);
		public CYVIVO.WMS.Common.PackingLabelEx PackingLabel
		{
			get { return GetRefEntity<CYVIVO.WMS.Common.PackingLabelEx>(PackingLabelProperty); }
			set { SetRefEntity(PackingLabelProperty, value); }
		}
			/// <summary>
			/// Filled from T5.ID, which the view also selects as the row id, so this always equals
			/// Id and is never null.
			/// </summary>
			[Label("序列号")]
	public static readonly IRefIdProperty PackingLabelSnIdProperty = P<StockAgeReport>.RegisterRefId(e => e.PackingLabelSnId);
		public double PackingLabelSnId
		{
			get { return (double)GetRefId(PackingLabelSnIdProperty); }
			set { SetRefId(PackingLabelSnIdProperty, value); }
		}

		public static readonly RefEntityProperty<CYVIVO.WMS.Common.PackingLabelSn> PackingLabelSnProperty = P<StockAgeReport>.RegisterRef(e => e.PackingLabelSn, PackingLabelSnIdProperty);
		public CYVIVO.WMS.Common.PackingLabelSn PackingLabelSn
		{
			get { return GetRefEntity<CYVIVO.WMS.Common.PackingLabelSn>(PackingLabelSnProperty); }
			set { SetRefEntity(PackingLabelSnProperty, value); }
		}
			/// <summary>
			/// Taken from T5.WAREHOUSE_ID. Like StorageLocationId it is nullable, so WarehouseCode
			/// and WarehouseName can be empty even when the row exists.
			/// </summary>
			[Label("仓库")]
	public static readonly IRefIdProperty WarehouseIdProperty = P<StockAgeReport>.RegisterRefId(e => e.WarehouseId);
		public double? WarehouseId
		{
			get { return (double?)GetRefNullableId(WarehouseIdProperty); }
			set { SetRefNullableId(WarehouseIdProperty, value); }
		}

		public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<StockAgeReport>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
		public CYVIVO.Warehouses.Warehouse Warehouse
		{
			get { return GetRefEntity<CYVIVO.Warehouses.Warehouse>(WarehouseProperty); }
			set { SetRefEntity(WarehouseProperty, value); }
		}
			[Label("库位")]
	public static readonly IRefIdProperty StorageLocationIdProperty = P<StockAgeReport>.RegisterRefId(e => e.StorageLocationId);
		public double? StorageLocationId
		{
			get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
			set { SetRefNullableId(StorageLocationIdProperty, value); }
		}

		public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> StorageLocationProperty = P<StockAgeReport>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
		public CYVIVO.Warehouses.StorageLocation StorageLocation
		{
			get { return GetRefEntity<CYVIVO.Warehouses.StorageLocation>(StorageLocationProperty); }
			set { SetRefEntity(StorageLocationProperty, value); }
		}
					/// <summary>
					/// Comes from the joined label (T4.PACKAGE_NO), not from the serial record, so
					/// it is null for serials with no matching label.
					/// </summary>
					[Label("上级条码"), MaxLength(80)]
		public static readonly Property<string> PackageNoProperty = P<StockAgeReport>.Register(e => e.PackageNo);
		public string PackageNo
		{
			get { return GetProperty(PackageNoProperty); }
			set { SetProperty(PackageNoProperty, value); }
		}
					/// <summary>
					/// Taken from T5.SN. It is also the join key: the view matches it against
					/// PACK_LABEL.NO to find the label row.
					/// </summary>
					[Required]
			[Label("SN"), MaxLength(80)]
		public static readonly Property<string> SNProperty = P<StockAgeReport>.Register(e => e.SN);
		public string SN
		{
			get { return GetProperty(SNProperty); }
			set { SetProperty(SNProperty, value); }
		}
					/// <summary>
					/// Read from T5.S_N_STATE. Because the view filters out states 10 and 30, a
					/// report row never carries those two values.
					/// </summary>
					[Label("状态")]
		public static readonly Property<CYVIVO.WMS.Common.SNState> SNStateProperty = P<StockAgeReport>.Register(e => e.SNState);
		public CYVIVO.WMS.Common.SNState SNState
		{
			get { return GetProperty(SNStateProperty); }
			set { SetProperty(SNStateProperty, value); }
		}
			/// <summary>
			/// Non-nullable because T5.ITEM_ID comes from the serial record itself and does not
			/// depend on the LEFT JOIN.
			/// </summary>
			[Label("物料编码")]
	public static readonly IRefIdProperty ItemIdProperty = P<StockAgeReport>.RegisterRefId(e => e.ItemId);
		public double ItemId
		{
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}

		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<StockAgeReport>.RegisterRef(e => e.Item, ItemIdProperty);
		public CYVIVO.Items.Item Item
		{
			get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}
			/// <summary>
			/// This and the following Item-derived properties are get-only view properties that
			/// follow the Item reference, for example Item.ItemGroup.Code. They have no column of
			/// their own in the SQL.
			/// </summary>
			[Label("物料编码")]
	public static readonly Property<string> ItemCodeProperty = P<StockAgeReport>.RegisterView(e => e.ItemCode, p=>p.Item.Code);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
		}
			[Label("物料名称")]
	public static readonly Property<string> ItemNameProperty = P<StockAgeReport>.RegisterView(e => e.ItemName, p=>p.Item.Name);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}
			[Label("物料组编码")]
	public static readonly Property<string> ItemGroupCodeProperty = P<StockAgeReport>.RegisterView(e => e.ItemGroupCode, p=>p.Item.ItemGroup.Code);
		public string ItemGroupCode
		{
			get { return GetProperty(ItemGroupCodeProperty); }
		}
			[Label("物料组名称")]
	public static readonly Property<string> ItemGroupNameProperty = P<StockAgeReport>.RegisterView(e => e.ItemGroupName, p=>p.Item.ItemGroup.Name);
		public string ItemGroupName
		{
			get { return GetProperty(ItemGroupNameProperty); }
		}
			[Label("规格型号")]
	public static readonly Property<string> ItemSpecificationModelProperty = P<StockAgeReport>.RegisterView(e => e.ItemSpecificationModel, p=>p.Item.SpecificationModel);
		public string ItemSpecificationModel
		{
			get { return GetProperty(ItemSpecificationModelProperty); }
		}
			[Label("单位")]
	public static readonly Property<string> ItemUnitNameProperty = P<StockAgeReport>.RegisterView(e => e.ItemUnitName, p=>p.Item.Unit.Name);
		public string ItemUnitName
		{
			get { return GetProperty(ItemUnitNameProperty); }
		}
					/// <summary>
					/// Filled from the label's T4.QTY, so it is null when no label matched the
					/// serial, even though the property carries Required.
					/// </summary>
					[Required]
			[Label("数量(主)")]
		public static readonly Property<decimal?> QtyProperty = P<StockAgeReport>.Register(e => e.Qty);
		public decimal? Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}
			/// <summary>
			/// This property and the label attributes that follow are read through PackingLabel
			/// rather than selected in the SQL. They show the state of the PackingLabelEx row with
			/// id T4.ID.
			/// </summary>
			[Label("卷号段")]
	public static readonly Property<string> VolumeNoProperty = P<StockAgeReport>.RegisterView(e => e.VolumeNo, p=>p.PackingLabel.VolumeNo);
		public string VolumeNo
		{
			get { return GetProperty(VolumeNoProperty); }
		}
			[Label("卷号/架次")]
	public static readonly Property<string> VolumeNoSortieProperty = P<StockAgeReport>.RegisterView(e => e.VolumeNoSortie, p=>p.PackingLabel.VolumeNoSortie);
		public string VolumeNoSortie
		{
			get { return GetProperty(VolumeNoSortieProperty); }
		}
			[Label("色母号")]
	public static readonly Property<string> ColorMasterBatchProperty = P<StockAgeReport>.RegisterView(e => e.ColorMasterBatch, p=>p.PackingLabel.ColorMasterBatch);
		public string ColorMasterBatch
		{
			get { return GetProperty(ColorMasterBatchProperty); }
		}
			[Label("机台号")]
	public static readonly Property<string> MachineNoProperty = P<StockAgeReport>.RegisterView(e => e.MachineNo, p=>p.PackingLabel.MachineNo);
		public string MachineNo
		{
			get { return GetProperty(MachineNoProperty); }
		}
			[Label("生产日期")]
	public static readonly Property<DateTime?> ProductionDateProperty = P<StockAgeReport>.RegisterView(e => e.ProductionDate, p=>p.PackingLabel.ProductionDate);
		public DateTime? ProductionDate
		{
			get { return GetProperty(ProductionDateProperty); }
		}
			[Label("失效日期")]
	public static readonly Property<DateTime?> InvalidDateProperty = P<StockAgeReport>.RegisterView(e => e.InvalidDate, p=>p.PackingLabel.InvalidDate);
		public DateTime? InvalidDate
		{
			get { return GetProperty(InvalidDateProperty); }
		}
			/// <summary>
			/// Reads PackingLabel.CollectTime, the same value the view feeds into DATEDIFF for
			/// StockAge. The two fields therefore describe the same start point.
			/// </summary>
			[Label("收货日期")]
	public static readonly Property<DateTime?> CollectDateProperty = P<StockAgeReport>.RegisterView(e => e.CollectDate, p=>p.PackingLabel.CollectTime);
		public DateTime? CollectDate
		{
			get { return GetProperty(CollectDateProperty); }
		}
			[Label("WMS批次号")]
	public static readonly Property<string> LotProperty = P<StockAgeReport>.RegisterView(e => e.Lot, p=>p.PackingLabel.Lot);
		public string Lot
		{
			get { return GetProperty(LotProperty); }
		}
			[Label("生产批次")]
	public static readonly Property<string> ProductBatchProperty = P<StockAgeReport>.RegisterView(e => e.ProductBatch, p=>p.PackingLabel.ProductBatch);
		public string ProductBatch
		{
			get { return GetProperty(ProductBatchProperty); }
		}
			[Label("SAP批次号")]
	public static readonly Property<string> LotAtt07Property = P<StockAgeReport>.RegisterView(e => e.LotAtt07, p=>p.PackingLabel.LotAtt07);
		public string LotAtt07
		{
			get { return GetProperty(LotAtt07Property); }
		}
			[Label("仓库编码")]
	public static readonly Property<string> WarehouseCodeProperty = P<StockAgeReport>.RegisterView(e => e.WarehouseCode, p=>p.Warehouse.Code);
		public string WarehouseCode
		{
			get { return GetProperty(WarehouseCodeProperty); }
		}
			[Label("仓库名称")]
	public static readonly Property<string> WarehouseNameProperty = P<StockAgeReport>.RegisterView(e => e.WarehouseName, p=>p.Warehouse.Name);
		public string WarehouseName
		{
			get { return GetProperty(WarehouseNameProperty); }
		}
			[Label("库位编码")]
	public static readonly Property<string> StorageLocationCodeProperty = P<StockAgeReport>.RegisterView(e => e.StorageLocationCode, p=>p.StorageLocation.Code);
		public string StorageLocationCode
		{
			get { return GetProperty(StorageLocationCodeProperty); }
		}
			[Label("库位名称")]
	public static readonly Property<string> StorageLocationNameProperty = P<StockAgeReport>.RegisterView(e => e.StorageLocationName, p=>p.StorageLocation.Name);
		public string StorageLocationName
		{
			get { return GetProperty(StorageLocationNameProperty); }
		}
					/// <summary>
					/// Mapped straight from T5.STORER_CODE on the serial record.
					/// </summary>
					[Label("货主编码")]
		public static readonly Property<string> StorerCodeProperty = P<StockAgeReport>.Register(e => e.StorerCode);
		public string StorerCode
		{
			get { return GetProperty(StorerCodeProperty); }
			set { SetProperty(StorerCodeProperty, value); }
		}
			[Label("销售订单号")]
	public static readonly Property<string> ProjectNoProperty = P<StockAgeReport>.RegisterView(e => e.ProjectNo, p=>p.ProjectNo);
		public string ProjectNo
		{
			get { return GetProperty(ProjectNoProperty); }
		}
			[Label("通知单号")]
	public static readonly Property<string> TaskNoProperty = P<StockAgeReport>.RegisterView(e => e.TaskNo, p=>p.TaskNo);
		public string TaskNo
		{
			get { return GetProperty(TaskNoProperty); }
		}
					/// <summary>
					/// Declared as a stored property, but ConfigMeta calls DontMapColumn on it
					/// because the view selects no such column. Its value is not loaded from the
					/// query.
					/// </summary>
					[Label("销售办事处描述")]
		public static readonly Property<string> BranchDescProperty = P<StockAgeReport>.Register(e => e.BranchDesc);
		public string BranchDesc
		{
			get { return GetProperty(BranchDescProperty); }
			set { SetProperty(BranchDescProperty, value); }
		}
					/// <summary>
					/// Excluded from column mapping in ConfigMeta like BranchDesc, so the view
					/// query leaves it unset.
					/// </summary>
					[Label("最终客户名称")]
		public static readonly Property<string> CustomerNameProperty = P<StockAgeReport>.Register(e => e.CustomerName);
		public string CustomerName
		{
			get { return GetProperty(CustomerNameProperty); }
			set { SetProperty(CustomerNameProperty, value); }
		}
					/// <summary>
					/// The third customer-related field excluded from mapping. None of the selected
					/// SQL columns supply it.
					/// </summary>
					[Label("客户名称")]
		public static readonly Property<string> DeliveryPartyDescProperty = P<StockAgeReport>.Register(e => e.DeliveryPartyDesc);
		public string DeliveryPartyDesc
		{
			get { return GetProperty(DeliveryPartyDescProperty); }
			set { SetProperty(DeliveryPartyDescProperty, value); }
		}
			[Label("设计卷长(m)")]
	public static readonly Property<decimal?> VolumeLongDesignProperty = P<StockAgeReport>.RegisterView(e => e.VolumeLongDesign, p=>p.PackingLabel.VolumeLongDesign);
		public decimal? VolumeLongDesign
		{
			get { return GetProperty(VolumeLongDesignProperty); }
		}
			[Label("设计幅宽(m)")]
	public static readonly Property<decimal?> DesignWidthProperty = P<StockAgeReport>.RegisterView(e => e.DesignWidth, p=>p.PackingLabel.DesignWidth);
		public decimal? DesignWidth
		{
			get { return GetProperty(DesignWidthProperty); }
		}
			[Label("生产卷长(m)")]
	public static readonly Property<decimal?> ProductionVolumeLongProperty = P<StockAgeReport>.RegisterView(e => e.ProductionVolumeLong, p=>p.PackingLabel.ProductionVolumeLong);
		public decimal? ProductionVolumeLong
		{
			get { return GetProperty(ProductionVolumeLongProperty); }
		}
			[Label("生产幅宽(m)")]
	public static readonly Property<decimal?> ProductionWidthProperty = P<StockAgeReport>.RegisterView(e => e.ProductionWidth, p=>p.PackingLabel.ProductionWidth);
		public decimal? ProductionWidth
		{
			get { return GetProperty(ProductionWidthProperty); }
		}
			[Label("实际卷长(m)")]
	public static readonly Property<decimal?> ActualVolumeLongProperty = P<StockAgeReport>.RegisterView(e => e.ActualVolumeLong, p=>p.PackingLabel.ActualVolumeLong);
		public decimal? ActualVolumeLong
		{
			get { return GetProperty(ActualVolumeLongProperty); }
		}
			[Label("实际幅宽(m)")]
	public static readonly Property<decimal?> ActualWidthProperty = P<StockAgeReport>.RegisterView(e => e.ActualWidth, p=>p.PackingLabel.ActualWidth);
		public decimal? ActualWidth
		{
			get { return GetProperty(ActualWidthProperty); }
		}
			/// <summary>
			/// This property and the following product attributes (material, pile height, gauge,
			/// stitch rate, base cloth, colour and so on) are view properties over the Item
			/// reference.
			/// </summary>
			[Label("草坪系列")]
	public static readonly Property<string> LawnseriesProperty = P<StockAgeReport>.RegisterView(e => e.Lawnseries, p=>p.Item.Lawnseries);
		public string Lawnseries
		{
			get { return GetProperty(LawnseriesProperty); }
		}
			[Label("材质")]
	public static readonly Property<string> ItemMaterialProperty = P<StockAgeReport>.RegisterView(e => e.ItemMaterial, p=>p.Item.Material);
		public string ItemMaterial
		{
			get { return GetProperty(ItemMaterialProperty); }
		}
			[Label("草高")]
	public static readonly Property<string> ItemPileheightProperty = P<StockAgeReport>.RegisterView(e => e.ItemPileheight, p=>p.Item.Pileheight);
		public string ItemPileheight
		{
			get { return GetProperty(ItemPileheightProperty); }
		}
			[Label("行距")]
	public static readonly Property<string> ItemGaugeProperty = P<StockAgeReport>.RegisterView(e => e.ItemGauge, p=>p.Item.Gauge);
		public string ItemGauge
		{
			get { return GetProperty(ItemGaugeProperty); }
		}
			[Label("织距")]
	public static readonly Property<string> ItemStitchRateProperty = P<StockAgeReport>.RegisterView(e => e.ItemStitchRate, p=>p.Item.StitchRate);
		public string ItemStitchRate
		{
			get { return GetProperty(ItemStitchRateProperty); }
		}
			[Label("底布")]
	public static readonly Property<string> ItemBaseClothProperty = P<StockAgeReport>.RegisterView(e => e.ItemBaseCloth, p=>p.Item.BaseCloth);
		public string ItemBaseCloth
		{
			get { return GetProperty(ItemBaseClothProperty); }
		}
			[Label("颜色")]
	public static readonly Property<string> ItemColorProperty = P<StockAgeReport>.RegisterView(e => e.ItemColor, p=>p.Item.Color);
		public string ItemColor
		{
			get { return GetProperty(ItemColorProperty); }
		}
			[Label("背胶方式")]
	public static readonly Property<string> ItemBackAdheWayProperty = P<StockAgeReport>.RegisterView(e => e.ItemBackAdheWay, p=>p.Item.BackAdheWay);
		public string ItemBackAdheWay
		{
			get { return GetProperty(ItemBackAdheWayProperty); }
		}
			[Label("走针")]
	public static readonly Property<string> ItemWalkNeedleProperty = P<StockAgeReport>.RegisterView(e => e.ItemWalkNeedle, p=>p.Item.WalkNeedle);
		public string ItemWalkNeedle
		{
			get { return GetProperty(ItemWalkNeedleProperty); }
		}
			/// <summary>
			/// Reads Item.GrassShape through the Item reference.
			/// </summary>
			[Label("草丝形状")]
	public static readonly Property<string> GrassShapeProperty = P<StockAgeReport>.RegisterView(e => e.GrassShape, p=>p.Item.GrassShape);
		public string GrassShape
		{
			get { return GetProperty(GrassShapeProperty); }
			set { SetProperty(GrassShapeProperty, value); }
		}
			[Label("编织方式")]
	public static readonly Property<string> WeavingWayProperty = P<StockAgeReport>.RegisterView(e => e.WeavingWay, p=>p.Item.WeavingWay);
		public string WeavingWay
		{
			get { return GetProperty(WeavingWayProperty); }
			set { SetProperty(WeavingWayProperty, value); }
		}
			/// <summary>
			/// Reads Item.Curvature, the item's grass curvature attribute.
			/// </summary>
			[Label("草丝曲度")]
	public static readonly Property<string> CurvatureProperty = P<StockAgeReport>.RegisterView(e => e.Curvature, p=>p.Item.Curvature);
		public string Curvature
		{
			get { return GetProperty(CurvatureProperty); }
			set { SetProperty(CurvatureProperty, value); }
		}
			[Label("备注")]
	public static readonly Property<string> RemarkProperty = P<StockAgeReport>.RegisterView(e => e.Remark, p=>p.PackingLabel.Remark);
		public string Remark
		{
			get { return GetProperty(RemarkProperty); }
		}
					/// <summary>
					/// Filled from the view's Stock_Age column, DATEDIFF(day, T4.Collect_Time,
					/// getdate()). DATEDIFF counts day boundaries crossed, so a label collected at
					/// 23:00 and queried at 01:00 the next day gives 1. It is null when there is no
					/// label or no collect time.
					/// </summary>
					[Label("库龄")]
		public static readonly Property<int?> StockAgeProperty = P<StockAgeReport>.Register(e => e.StockAge);
		public int? StockAge
		{
			get { return GetProperty(StockAgeProperty); }
			set { SetProperty(StockAgeProperty, value); }
		}
					/// <summary>
					/// First of seven quantity/day pairs labelled 0-1, 1-3, 3-6, 6-9, 9-12, 12-18
					/// and above 18 months. None of them is mapped to a view column, so the query
					/// returns them empty.
					/// </summary>
					[Label("0-1月数量")]
		public static readonly Property<decimal?> Qty0Property = P<StockAgeReport>.Register(e => e.Qty0);
		public decimal? Qty0
		{
			get { return GetProperty(Qty0Property); }
			set { SetProperty(Qty0Property, value); }
		}
					/// <summary>
					/// Day counterpart of Qty0. It is excluded from column mapping in ConfigMeta
					/// like the rest of its bucket pairs.
					/// </summary>
					[Label("0-1月库龄")]
		public static readonly Property<int?> StockDay0Property = P<StockAgeReport>.Register(e => e.StockDay0);
		public int? StockDay0
		{
			get { return GetProperty(StockDay0Property); }
			set { SetProperty(StockDay0Property, value); }
		}
					[Label("1-3月数量")]
		public static readonly Property<decimal?> Qty1Property = P<StockAgeReport>.Register(e => e.Qty1);
		public decimal? Qty1
		{
			get { return GetProperty(Qty1Property); }
			set { SetProperty(Qty1Property, value); }
		}
					[Label("1-3月库龄")]
		public static readonly Property<int?> StockDay1Property = P<StockAgeReport>.Register(e => e.StockDay1);
		public int? StockDay1
		{
			get { return GetProperty(StockDay1Property); }
			set { SetProperty(StockDay1Property, value); }
		}
					[Label("3-6月数量")]
		public static readonly Property<decimal?> Qty3Property = P<StockAgeReport>.Register(e => e.Qty3);
		public decimal? Qty3
		{
			get { return GetProperty(Qty3Property); }
			set { SetProperty(Qty3Property, value); }
		}
					/// <summary>
					/// Declared as decimal? while the other StockDay fields are int?. It is
					/// excluded from column mapping all the same.
					/// </summary>
					[Label("3-6月库龄")]
		public static readonly Property<decimal?> StockDay3Property = P<StockAgeReport>.Register(e => e.StockDay3);
		public decimal? StockDay3
		{
			get { return GetProperty(StockDay3Property); }
			set { SetProperty(StockDay3Property, value); }
		}
					[Label("6-9月数量")]
		public static readonly Property<decimal?> Qty6Property = P<StockAgeReport>.Register(e => e.Qty6);
		public decimal? Qty6
		{
			get { return GetProperty(Qty6Property); }
			set { SetProperty(Qty6Property, value); }
		}
					[Label("6-9月库龄")]
		public static readonly Property<int?> StockDay6Property = P<StockAgeReport>.Register(e => e.StockDay6);
		public int? StockDay6
		{
			get { return GetProperty(StockDay6Property); }
			set { SetProperty(StockDay6Property, value); }
		}
					[Label("9-12月数量")]
		public static readonly Property<decimal?> Qty9Property = P<StockAgeReport>.Register(e => e.Qty9);
		public decimal? Qty9
		{
			get { return GetProperty(Qty9Property); }
			set { SetProperty(Qty9Property, value); }
		}
					[Label("9-12月库龄")]
		public static readonly Property<int?> StockDay9Property = P<StockAgeReport>.Register(e => e.StockDay9);
		public int? StockDay9
		{
			get { return GetProperty(StockDay9Property); }
			set { SetProperty(StockDay9Property, value); }
		}
					[Label("12-18月数量")]
		public static readonly Property<decimal?> Qty12Property = P<StockAgeReport>.Register(e => e.Qty12);
		public decimal? Qty12
		{
			get { return GetProperty(Qty12Property); }
			set { SetProperty(Qty12Property, value); }
		}
					[Label("12-18月库龄")]
		public static readonly Property<int?> StockDay12Property = P<StockAgeReport>.Register(e => e.StockDay12);
		public int? StockDay12
		{
			get { return GetProperty(StockDay12Property); }
			set { SetProperty(StockDay12Property, value); }
		}
					/// <summary>
					/// Last bucket, labelled above 18 months. Like the others it is unmapped and
					/// not read from the view.
					/// </summary>
					[Label("18以上月数量")]
		public static readonly Property<decimal?> Qty18Property = P<StockAgeReport>.Register(e => e.Qty18);
		public decimal? Qty18
		{
			get { return GetProperty(Qty18Property); }
			set { SetProperty(Qty18Property, value); }
		}
					[Label("18以上月库龄")]
		public static readonly Property<int?> StockDay18Property = P<StockAgeReport>.Register(e => e.StockDay18);
		public int? StockDay18
		{
			get { return GetProperty(StockDay18Property); }
			set { SetProperty(StockDay18Property, value); }
		}
					/// <summary>
					/// Mapped from T5.INV_ORG_ID on the serial record. It is a non-nullable int,
					/// unlike the double reference ids.
					/// </summary>
					[Label("库存组织")]
		public static readonly Property<int> InvOrgIdProperty = P<StockAgeReport>.Register(e => e.InvOrgId);
		public int InvOrgId
		{
			get { return GetProperty(InvOrgIdProperty); }
			set { SetProperty(InvOrgIdProperty, value); }
		}
	}
}




namespace CYVIVO.WMS.Statistics.StockAge
{

	using System;
	using CYVIVO.MetaModel;

	/// <summary>
	/// 库龄分析报表
	/// </summary>
	public partial class StockAgeReport
	{
		/// <summary>
		/// Metadata configuration for StockAgeReport that points the entity at a SELECT subquery
		/// instead of a physical table.
		/// </summary>
		internal class StockAgeReportConfig : EntityConfig<StockAgeReport>
	{
			/// <summary>
			/// Order matters here. MapView plus MapAllProperties first binds every property to a
			/// view column, then each DontMapColumn call removes one property from that binding.
			/// Without those removals the mapping would expect columns the subquery does not
			/// produce.
			/// </summary>
			protected override void ConfigMeta()
			{
				// The aliases follow the column names the properties map to. For example, T5.ID
				// appears twice: as ID for the row id and as PACKING_LABEL_SN_ID for
				// PackingLabelSnId. The text is wrapped in parentheses so it can be used as a
				// derived table. IS_PHANTOM=0 drops phantom serials before any other property is
				// read.
				var sqlText = @"(SELECT T5.ID,T5.ID PACKING_LABEL_SN_ID,T5.ITEM_ID,T4.QTY,T4.ID PACKING_LABEL_ID ,T5.INV_ORG_ID,T5.STORAGE_LOCATION_ID
,T5.WAREHOUSE_ID,T5.S_N_STATE,T5.ONHAND_STATE,T4.PACKAGE_NO,T5.PROJECT_NO,T5.TASK_NO,T5.SN,T5.STORER_CODE
,DATEDIFF(day,T4.Collect_Time, getdate()) Stock_Age
                                    FROM PACK_LABEL_SN T5 
                                    LEFT JOIN PACK_LABEL T4 ON T5.SN=T4.NO
                                    WHERE T5.S_N_STATE NOT IN (10,30) AND T5.IS_PHANTOM=0
                            )";
				// Treats the parenthesised SELECT as the entity's source and maps all registered
				// properties to columns of the same name.
				this.Meta.MapView(sqlText).MapAllProperties();
			   	
				// CustomerName has no column in the subquery, so it is taken out of the blanket
				// mapping done by MapAllProperties.
				this.Meta.Property(StockAgeReport.CustomerNameProperty).DontMapColumn();
		
				// Same reason as CustomerName: the subquery selects nothing for BranchDesc.
				this.Meta.Property(StockAgeReport.BranchDescProperty).DontMapColumn();
		
				// The subquery has no DeliveryPartyDesc column either, so this property is also
				// left unmapped.
				this.Meta.Property(StockAgeReport.DeliveryPartyDescProperty).DontMapColumn();
		
				// The seven QtyN bucket properties are all removed from the mapping. The SQL only
				// produces the single QTY and Stock_Age values, not per-bucket figures.
				this.Meta.Property(StockAgeReport.Qty0Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.Qty1Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.Qty3Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.Qty6Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.Qty9Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.Qty12Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.Qty18Property).DontMapColumn();
		
				// The seven StockDayN bucket properties are likewise unmapped. Together with the
				// QtyN calls these account for all fourteen bucket fields.
				this.Meta.Property(StockAgeReport.StockDay0Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.StockDay1Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.StockDay3Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.StockDay6Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.StockDay9Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.StockDay12Property).DontMapColumn();
		
				this.Meta.Property(StockAgeReport.StockDay18Property).DontMapColumn();
				}
		}
	}
}

#pragma warning restore 1591
