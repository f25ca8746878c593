/*
 * Describes one row of the serial-number in-stock report, an entity keyed by a double id whose
 * rows come from the derived SQL table set up in the config partial. Every property is registered
 * through P<SnInStockReport> and held by the framework, so accessors call GetProperty/SetProperty
 * or the ref-id and ref-entity helpers instead of fields. Register and ref-id properties are
 * filled from view columns by MapAllProperties, and RegisterView properties read a path through a
 * reference, such as Item.Code or PackingLabel.ProductionUsagePlan.Name. Query conditions come
 * from SnInStockReportCriteria, named in the ConditionQueryType attribute.
 */
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using System;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.WMS.SluggishStocks;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Statistics.SnInStock
{
    /// <summary>
    /// 条码库存明细报表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SnInStockReportCriteria))]
    [Label("标签库存明细报表")]
    public partial class SnInStockReport : Entity<double>
    {
        #region 属性定义
        /// <summary>
        /// 标签ID
        /// </summary>
        [Label("属性名")]
        public static readonly IRefIdProperty PackingLabelSnIdProperty = P<SnInStockReport>.RegisterRefId(e => e.PackingLabelSnId);

        /// <summary>
        /// Pairs with PackingLabelSnIdProperty: that property holds the foreign key, and this one
        /// gives the PackingLabelSn it points to. In the view, both ID and PACKING_LABEL_SN_ID are
        /// T5.ID, so this id equals the row's own Id.
        /// </summary>
        public static readonly RefEntityProperty<PackingLabelSn> PackingLabelSnProperty = P<SnInStockReport>.RegisterRef(e => e.PackingLabelSn, PackingLabelSnIdProperty);
        /// <summary>
        /// Non-nullable double read with GetRefId, unlike the nullable ids further down; its column
        /// is T5.ID, from the label table that every view row is built from.
        /// </summary>
        public double PackingLabelSnId
        {
            get { return GetRefId(PackingLabelSnIdProperty); }
            set { SetRefId(PackingLabelSnIdProperty, value); }
        }

        public PackingLabelSn PackingLabelSn
        {
            // Returns the referenced label through the framework's ref-entity storage for
            // PackingLabelSnProperty; assigning goes through SetRefEntity.
            get { return GetRefEntity(PackingLabelSnProperty); }
            set { SetRefEntity(PackingLabelSnProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<SnInStockReport>.RegisterRefId(e => e.WarehouseId);

        /// <summary>
        /// Warehouse id comes straight from T5.WAREHOUSE_ID; WarehouseCode and WarehouseName
        /// further down are read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<SnInStockReport>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Nullable id, so it uses the nullable variants of the ref-id accessors; a row with no
        /// warehouse holds null here rather than a number.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<SnInStockReport>.RegisterRefId(e => e.StorageLocationId);

        /// <summary>
        /// Storage location comes from T5.STORAGE_LOCATION_ID; StorageLocationCode and
        /// StorageLocationName are read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<SnInStockReport>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// Nullable like WarehouseId, read and written with GetRefNullableId and SetRefNullableId.
        /// </summary>
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }

        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        [MaxLength(80)]
        public static readonly Property<string> PackageNoProperty = P<SnInStockReport>.Register(e => e.PackageNo);
        /// <summary>
        /// Parent barcode from PACK_LABEL.PACKAGE_NO (T4). Because of the LEFT JOIN, it is null
        /// when no non-phantom packing label in the same inventory org has NO equal to this row's
        /// SN.
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// SN
        /// </summary>
        [Required]
        [Label("SN")]
        [MaxLength(80)]
        public static readonly Property<string> SNProperty = P<SnInStockReport>.Register(e => e.SN);
        /// <summary>
        /// Required and limited to 80 characters. The value is T5.SN, which is also the key the
        /// view uses to find the packing label (T4.NO) for the same row.
        /// </summary>
        public string SN
        {
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<SNState> SNStateProperty = P<SnInStockReport>.Register(e => e.SNState);
        /// <summary>
        /// Filled from S_N_STATE. The view drops rows whose state is 10 or 30, so those two values
        /// never reach this property.
        /// </summary>
        public SNState SNState
        {
            get { return GetProperty(SNStateProperty); }
            set { SetProperty(SNStateProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<SnInStockReport>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// Item reference from T5.ITEM_ID. The view properties below read code, name, group,
        /// specification, description, unit and turf attributes through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<SnInStockReport>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Non-nullable id read with GetRefId, unlike the nullable warehouse, location and
        /// packing-label ids.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// View property whose value is the path Item.Code, so it follows whichever item ItemId
        /// points to.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<SnInStockReport>.RegisterView(e => e.ItemCode, e => e.Item.Code);
        public string ItemCode
        {
            // Getter only: the value is derived from the referenced item, so it cannot be assigned
            // here.
            get { return GetProperty(ItemCodeProperty); }
        }
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<SnInStockReport>.RegisterView(e => e.ItemName, e => e.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// Two-step path Item.ItemGroup.Code, which needs both the item and its group to be
        /// reachable.
        /// </summary>
        [Label("物料组编码")]
        public static readonly Property<string> ItemGroupCodeProperty =
            P<SnInStockReport>.RegisterView(e => e.ItemGroupCode, e => e.Item.ItemGroup.Code);
        public string ItemGroupCode
        {
            get { return GetProperty(ItemGroupCodeProperty); }
        }
        /// <summary>
        /// Same two-step path as ItemGroupCode, ending at the group's Name.
        /// </summary>
        [Label("物料组名称")]
        public static readonly Property<string> ItemGroupNameProperty =
            P<SnInStockReport>.RegisterView(e => e.ItemGroupName, e => e.Item.ItemGroup.Name);
        public string ItemGroupName
        {
            get { return GetProperty(ItemGroupNameProperty); }
        }
        /// <summary>
        /// Specification and model text read from the item, with a getter only.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<SnInStockReport>.RegisterView(e => e.ItemSpecificationModel, e => e.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        [Label("物料描述")]
        public static readonly Property<string> ItemDescriptionProperty =
            P<SnInStockReport>.RegisterView(e => e.ItemDescription, e => e.Item.Description);
        public string ItemDescription
        {
            get { return GetProperty(ItemDescriptionProperty); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty =
            P<SnInStockReport>.RegisterView(e => e.ItemUnitName, e => e.Item.Unit.Name);
        /// <summary>
        /// Unit name through Item.Unit.Name, another two-step path like the item-group properties.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 数量(主)
        /// </summary>
        [Required]
        [Label("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<SnInStockReport>.Register(e => e.Qty);
        /// <summary>
        /// Required decimal taken from PACK_LABEL.QTY (T4), not from the serial-number table. The
        /// packing label is matched by SN, inventory org and phantom flag.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 包装标签
        /// </summary>
        [Label("属性名")]
        public static readonly IRefIdProperty PackingLabelIdProperty = P<SnInStockReport>.RegisterRefId(e => e.PackingLabelId);

        /// <summary>
        /// Packing-label reference typed as PackingLabelEx. Its id is T4.ID, the label row the view
        /// joined on SN, and every PackingLabel.* view property below reads through it.
        /// </summary>
        public static readonly RefEntityProperty<PackingLabelEx> PackingLabelProperty = P<SnInStockReport>.RegisterRef(e => e.PackingLabel, PackingLabelIdProperty);
        /// <summary>
        /// Nullable because the packing-label join is LEFT, so T4.ID is null when no label matched.
        /// </summary>
        public double? PackingLabelId
        {
            get { return GetRefNullableId(PackingLabelIdProperty); }
            set { SetRefNullableId(PackingLabelIdProperty, value); }
        }

        /// <summary>
        /// Gives the PackingLabelEx for PackingLabelId through the ref-entity helpers.
        /// </summary>
        public PackingLabelEx PackingLabel
        {
            get { return GetRefEntity(PackingLabelProperty); }
            set { SetRefEntity(PackingLabelProperty, value); }
        }

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoProperty =
            P<SnInStockReport>.RegisterView(e => e.VolumeNo, e => e.PackingLabel.VolumeNo);
        /// <summary>
        /// Read-only path PackingLabel.VolumeNo. Like the other PackingLabel paths, it reflects the
        /// label joined by SN.
        /// </summary>
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
        }
        /// <summary>
        /// 卷号/架次
        /// </summary>
        [Label("卷号/架次")]
        public static readonly Property<string> VolumeNoSortieProperty =
            P<SnInStockReport>.RegisterView(e => e.VolumeNoSortie, e => e.PackingLabel.VolumeNoSortie);
        /// <summary>
        /// Volume number / sortie text read from the same packing label.
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
        }
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty =
            P<SnInStockReport>.RegisterView(e => e.ColorMasterBatch, e => e.PackingLabel.ColorMasterBatch);
        /// <summary>
        /// Colour masterbatch number read from the packing label, with a getter only.
        /// </summary>
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
        }
        /// <summary>
        /// 色母附加值
        /// </summary>
        [Label("色母附加值")]
        public static readonly Property<string> ColorAddedValueProperty =
            P<SnInStockReport>.RegisterView(e => e.ColorAddedValue, e => e.PackingLabel.ColorAddedValue);
        /// <summary>
        /// Colour added-value text, also a getter-only path on the packing label.
        /// </summary>
        public string ColorAddedValue
        {
            get { return GetProperty(ColorAddedValueProperty); }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty =
            P<SnInStockReport>.RegisterView(e => e.MachineNo, e => e.PackingLabel.MachineNo);
        /// <summary>
        /// Machine number read from the packing label. It is separate from WireMachineNo, which is
        /// a stored property.
        /// </summary>
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
        }
        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductionDateProperty =
           P<SnInStockReport>.RegisterView(e => e.ProductionDate, e => e.PackingLabel.ProductionDate);
        /// <summary>
        /// The production, expiry and receipt dates are nullable DateTime? values read from the
        /// packing label.
        /// </summary>
        public DateTime? ProductionDate
        {
            get { return GetProperty(ProductionDateProperty); }
        }

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> InvalidDateProperty =
           P<SnInStockReport>.RegisterView(e => e.InvalidDate, e => e.PackingLabel.InvalidDate);
        public DateTime? InvalidDate
        {
            get { return GetProperty(InvalidDateProperty); }
        }
        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectDateProperty =
            P<SnInStockReport>.RegisterView(e => e.CollectDate, e => e.PackingLabel.CollectTime);
        /// <summary>
        /// Named CollectDate here, but it reads the packing label's CollectTime member.
        /// </summary>
        public DateTime? CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
        }
        /// <summary>
        /// 团数
        /// </summary>
        [Label("团数")]
        public static readonly Property<decimal?> VolumeQtyProperty =
            P<SnInStockReport>.RegisterView(e => e.VolumeQty, e => e.PackingLabel.VolumeQty);
        /// <summary>
        /// Nullable decimal from PackingLabel.VolumeQty.
        /// </summary>
        public decimal? VolumeQty
        {
            get { return GetProperty(VolumeQtyProperty); }
        }
        /// <summary>
        /// WMS批次号
        /// </summary>
        [Label("WMS批次号")]
        public static readonly Property<string> LotProperty =
            P<SnInStockReport>.RegisterView(e => e.Lot, e => e.PackingLabel.Lot);
        /// <summary>
        /// WMS lot code from the packing label. The view's LOT join uses the same T4.LOT value to
        /// fetch LOT_ATT07 and LOT_ATT09.
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty =
            P<SnInStockReport>.RegisterView(e => e.ProductBatch, e => e.PackingLabel.ProductBatch);
        /// <summary>
        /// Production batch read from the packing label, with a getter only.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
        }
        /// <summary>
        /// SAP批次号
        /// </summary>
        [Label("SAP批次号")]
        public static readonly Property<string> LotAtt07Property = P<SnInStockReport>.Register(e => e.LotAtt07);
        /// <summary>
        /// Stored column LOT_ATT07 from the LOT table, joined on T4.LOT = LOT.CODE within the row's
        /// inventory org. It is null when either the label or the lot is missing.
        /// </summary>
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }
        /// <summary>
        /// 混批流水号
        /// </summary>
        [Label("混批流水号")]
        public static readonly Property<string> LotAtt09Property = P<SnInStockReport>.Register(e => e.LotAtt09);
        /// <summary>
        /// Stored column LOT_ATT09, from the same LOT join as LotAtt07.
        /// </summary>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty =
            P<SnInStockReport>.RegisterView(e => e.WarehouseCode, e => e.Warehouse.Code);
        /// <summary>
        /// Warehouse code read through the Warehouse reference, so it is tied to WarehouseId.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty =
            P<SnInStockReport>.RegisterView(e => e.WarehouseName, e => e.Warehouse.Name);
        /// <summary>
        /// Warehouse name, from the same reference as WarehouseCode.
        /// </summary>
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }
        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty =
            P<SnInStockReport>.RegisterView(e => e.StorageLocationCode, e => e.StorageLocation.Code);
        /// <summary>
        /// Storage-location code read through the StorageLocation reference.
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }
        /// <summary>
        /// 库位名称
        /// </summary>
        [Label("库位名称")]
        public static readonly Property<string> StorageLocationNameProperty =
            P<SnInStockReport>.RegisterView(e => e.StorageLocationName, e => e.StorageLocation.Name);
        /// <summary>
        /// Storage-location name, from the same reference as StorageLocationCode.
        /// </summary>
        public string StorageLocationName
        {
            get { return GetProperty(StorageLocationNameProperty); }
        }
        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<SnInStockReport>.Register(e => e.StorerCode);
        /// <summary>
        /// Stored property filled from T5.STORER_CODE, with getter and setter.
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }
        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> ProjectNoProperty =
            P<SnInStockReport>.RegisterView(e => e.ProjectNo, e => e.ProjectNo);
        /// <summary>
        /// Getter only. The view supplies PROJECT_NO in full, while only its part before the first
        /// '/' was matched against sale_order.code to fill Branch, BranchDesc, DeliveryPartyDesc
        /// and CustomerName.
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
        }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> TaskNoProperty =
            P<SnInStockReport>.RegisterView(e => e.TaskNo, e => e.TaskNo);
        /// <summary>
        /// Getter only, filled from T5.TASK_NO.
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
        }
        /// <summary>
        /// 销售办事处
        /// </summary>
        [Label("销售办事处")]
        public static readonly Property<string> BranchProperty = P<SnInStockReport>.Register(e => e.Branch);
        /// <summary>
        /// Branch and BranchDesc come from sale_order (T8). They are null when PROJECT_NO matches
        /// no non-phantom order in the same inventory org.
        /// </summary>
        public string Branch
        {
            get { return GetProperty(BranchProperty); }
            set { SetProperty(BranchProperty, value); }
        }
        /// <summary>
        /// 销售办事处描述
        /// </summary>
        [Label("销售办事处描述")]
        public static readonly Property<string> BranchDescProperty = P<SnInStockReport>.Register(e => e.BranchDesc);
        /// <summary>
        /// Branch description, from the same sale-order row as Branch.
        /// </summary>
        public string BranchDesc
        {
            get { return GetProperty(BranchDescProperty); }
            set { SetProperty(BranchDescProperty, value); }
        }
        /// <summary>
        /// 最终客户名称
        /// </summary>
        [Label("最终客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<SnInStockReport>.Register(e => e.CustomerName);
        /// <summary>
        /// Filled from CSM_CUSTOMER.NAME through the sale order's CUSTOMER_ID. It is null if either
        /// the sale order or the customer is missing or phantom.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> DeliveryPartyDescProperty = P<SnInStockReport>.Register(e => e.DeliveryPartyDesc);
        /// <summary>
        /// Comes from sale_order's Delivery_Party_Desc column, not from the customer table used for
        /// CustomerName.
        /// </summary>
        public string DeliveryPartyDesc
        {
            get { return GetProperty(DeliveryPartyDescProperty); }
            set { SetProperty(DeliveryPartyDescProperty, value); }
        }
        /// <summary>
        /// 设计卷长
        /// </summary>
        [Label("设计卷长(m)")]
        public static readonly Property<decimal?> VolumeLongDesignProperty =
            P<SnInStockReport>.RegisterView(e => e.VolumeLongDesign, e => e.PackingLabel.VolumeLongDesign);
        /// <summary>
        /// Start of the length and width group: design, production and actual values. Each is a
        /// nullable decimal read from the packing label and labelled in metres.
        /// </summary>
        public decimal? VolumeLongDesign
        {
            get { return GetProperty(VolumeLongDesignProperty); }
        }
        /// <summary>
        /// 设计幅宽
        /// </summary>
        [Label("设计幅宽(m)")]
        public static readonly Property<decimal?> DesignWidthProperty =
            P<SnInStockReport>.RegisterView(e => e.DesignWidth, e => e.PackingLabel.DesignWidth);
        /// <summary>
        /// Design width from the packing label; null when the label or its value is absent.
        /// </summary>
        public decimal? DesignWidth
        {
            get { return GetProperty(DesignWidthProperty); }
        }
        /// <summary>
        /// 生产卷长
        /// </summary>
        [Label("生产卷长(m)")]
        public static readonly Property<decimal?> ProductionVolumeLongProperty =
            P<SnInStockReport>.RegisterView(e => e.ProductionVolumeLong, e => e.PackingLabel.ProductionVolumeLong);
        /// <summary>
        /// Production roll length, read from the packing label like the design values.
        /// </summary>
        public decimal? ProductionVolumeLong
        {
            get { return GetProperty(ProductionVolumeLongProperty); }
        }
        /// <summary>
        /// 生产幅宽
        /// </summary>
        [Label("生产幅宽(m)")]
        public static readonly Property<decimal?> ProductionWidthProperty =
            P<SnInStockReport>.RegisterView(e => e.ProductionWidth, e => e.PackingLabel.ProductionWidth);
        /// <summary>
        /// Production width from the packing label.
        /// </summary>
        public decimal? ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
        }
        /// <summary>
        /// 实际卷长
        /// </summary>
        [Label("实际卷长(m)")]
        public static readonly Property<decimal?> ActualVolumeLongProperty =
            P<SnInStockReport>.RegisterView(e => e.ActualVolumeLong, e => e.PackingLabel.ActualVolumeLong);
        /// <summary>
        /// Actual roll length from the packing label.
        /// </summary>
        public decimal? ActualVolumeLong
        {
            get { return GetProperty(ActualVolumeLongProperty); }
        }
        /// <summary>
        /// 实际幅宽
        /// </summary>
        [Label("实际幅宽(m)")]
        public static readonly Property<decimal?> ActualWidthProperty =
            P<SnInStockReport>.RegisterView(e => e.ActualWidth, e => e.PackingLabel.ActualWidth);
        /// <summary>
        /// Actual width, the last of the packing-label dimension paths.
        /// </summary>
        public decimal? ActualWidth
        {
            get { return GetProperty(ActualWidthProperty); }
        }
        /// <summary>
        /// 草坪系列
        /// </summary>
        [Label("草坪系列")]
        public static readonly Property<string> LawnseriesProperty = P<SnInStockReport>.RegisterView(e => e.Lawnseries, e => e.Item.Lawnseries);
        /// <summary>
        /// The turf attributes from here through WalkNeedle are string view paths on Item, exposed
        /// with getters only.
        /// </summary>
        public string Lawnseries
        {
            get { return GetProperty(LawnseriesProperty); }
        }
        /// <summary>
        /// 材质
        /// </summary>
        [Label("材质")]
        public static readonly Property<string> ItemMaterialProperty = P<SnInStockReport>.RegisterView(e => e.ItemMaterial, e => e.Item.Material);
        /// <summary>
        /// Material text read from Item.Material.
        /// </summary>
        public string ItemMaterial
        {
            get { return GetProperty(ItemMaterialProperty); }
        }
        /// <summary>
        /// 草高
        /// </summary>
        [Label("草高")]
        public static readonly Property<string> ItemPileheightProperty = P<SnInStockReport>.RegisterView(e => e.ItemPileheight, e => e.Item.Pileheight);
        public string ItemPileheight
        {
            get { return GetProperty(ItemPileheightProperty); }
        }
        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> ItemGaugeProperty = P<SnInStockReport>.RegisterView(e => e.ItemGauge, e => e.Item.Gauge);
        /// <summary>
        /// Gauge text read from Item.Gauge.
        /// </summary>
        public string ItemGauge
        {
            get { return GetProperty(ItemGaugeProperty); }
        }
        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> ItemStitchRateProperty = P<SnInStockReport>.RegisterView(e => e.ItemStitchRate, e => e.Item.StitchRate);
        public string ItemStitchRate
        {
            get { return GetProperty(ItemStitchRateProperty); }
        }
        /// <summary>
        /// 底布
        /// </summary>
        [Label("底布")]
        public static readonly Property<string> ItemBaseClothProperty = P<SnInStockReport>.RegisterView(e => e.ItemBaseCloth, e => e.Item.BaseCloth);
        /// <summary>
        /// Base-cloth text read from Item.BaseCloth.
        /// </summary>
        public string ItemBaseCloth
        {
            get { return GetProperty(ItemBaseClothProperty); }
        }
        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ItemColorProperty = P<SnInStockReport>.RegisterView(e => e.ItemColor, e => e.Item.Color);
        public string ItemColor
        {
            get { return GetProperty(ItemColorProperty); }
        }
        /// <summary>
        /// 背胶方式
        /// </summary>
        [Label("背胶方式")]
        public static readonly Property<string> ItemBackAdheWayProperty = P<SnInStockReport>.RegisterView(e => e.ItemBackAdheWay, e => e.Item.BackAdheWay);
        /// <summary>
        /// Backing-adhesive method read from Item.BackAdheWay.
        /// </summary>
        public string ItemBackAdheWay
        {
            get { return GetProperty(ItemBackAdheWayProperty); }
        }
        /// <summary>
        /// 走针
        /// </summary>
        [Label("走针")]
        public static readonly Property<string> ItemWalkNeedleProperty = P<SnInStockReport>.RegisterView(e => e.ItemWalkNeedle, e => e.Item.WalkNeedle);
        public string ItemWalkNeedle
        {
            get { return GetProperty(ItemWalkNeedleProperty); }
        }

        /// <summary>
        /// 草丝形状
        /// </summary>
        [Label("草丝形状")]
        public static readonly Property<string> GrassShapeProperty = P<SnInStockReport>.RegisterView(e => e.GrassShape, e => e.Item.GrassShape);
        /// <summary>
        /// GrassShape, WeavingWay and Curvature are view paths on Item like the ones above, but
        /// they also expose a setter through SetProperty.
        /// </summary>
        public string GrassShape
        {
            get { return GetProperty(GrassShapeProperty); }
            set { SetProperty(GrassShapeProperty, value); }
        }
        /// <summary>
        /// 编织方式
        /// </summary>
        [Label("编织方式")]
        public static readonly Property<string> WeavingWayProperty = P<SnInStockReport>.RegisterView(e => e.WeavingWay, e => e.Item.WeavingWay);
        /// <summary>
        /// Weaving method read from Item.WeavingWay, with a setter like GrassShape.
        /// </summary>
        public string WeavingWay
        {
            get { return GetProperty(WeavingWayProperty); }
            set { SetProperty(WeavingWayProperty, value); }
        }

        /// <summary>
        /// 草丝曲度
        /// </summary>
        [Label("草丝曲度")]
        public static readonly Property<string> CurvatureProperty = P<SnInStockReport>.RegisterView(e => e.Curvature, e => e.Item.Curvature);
        /// <summary>
        /// Curvature read from Item.Curvature, with a setter like GrassShape.
        /// </summary>
        public string Curvature
        {
            get { return GetProperty(CurvatureProperty); }
            set { SetProperty(CurvatureProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<SnInStockReport>.Register(e => e.Remark);
        /// <summary>
        /// Stored column from T5.REMARK.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 呆滞原因
        /// </summary>
        [Label("呆滞原因")]
        public static readonly IRefIdProperty SluggishReasonIdProperty = P<SnInStockReport>.RegisterRefId(e => e.SluggishReasonId);

        /// <summary>
        /// Sluggish reason from WMS_Sluggish_Stock (T6), joined on the label SN id and inventory
        /// org. The id is nullable because that join is LEFT.
        /// </summary>
        public static readonly RefEntityProperty<SluggishReason> SluggishReasonProperty = P<SnInStockReport>.RegisterRef(e => e.SluggishReason, SluggishReasonIdProperty);
        public double? SluggishReasonId
        {
            get { return GetRefNullableId(SluggishReasonIdProperty); }
            set { SetRefNullableId(SluggishReasonIdProperty, value); }
        }

        /// <summary>
        /// Gives the SluggishReason entity for SluggishReasonId through the ref-entity helpers.
        /// </summary>
        public SluggishReason SluggishReason
        {
            get { return GetRefEntity(SluggishReasonProperty); }
            set { SetRefEntity(SluggishReasonProperty, value); }
        }
        /// <summary>
        /// 质量状态
        /// </summary>
        [Label("质量状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty =
            P<SnInStockReport>.RegisterView(e => e.OnhandState, e => e.OnhandState);
        /// <summary>
        /// Quality state from T5.ONHAND_STATE as a nullable OnhandState, with a getter only.
        /// </summary>
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
        }
        /// <summary>
        /// 呆滞时间
        /// </summary>
        [Label("呆滞时间")]
        public static readonly Property<DateTime?> SluggishDateProperty = P<SnInStockReport>.Register(e => e.SluggishDate);
        /// <summary>
        /// SluggishDate, SluggishDays, SluggishCustom, PriceInit and PriceSale all come from the
        /// same sluggish-stock row (T6), so they are null together when that row is absent.
        /// </summary>
        public DateTime? SluggishDate
        {
            get { return GetProperty(SluggishDateProperty); }
            set { SetProperty(SluggishDateProperty, value); }
        }
        /// <summary>
        /// 呆滞库龄
        /// </summary>
        [Label("呆滞库龄")]
        public static readonly Property<int?> SluggishDaysProperty = P<SnInStockReport>.Register(e => e.SluggishDays);
        /// <summary>
        /// Sluggish stock age as a nullable int, from Sluggish_Days.
        /// </summary>
        public int? SluggishDays
        {
            get { return GetProperty(SluggishDaysProperty); }
            set { SetProperty(SluggishDaysProperty, value); }
        }
        /// <summary>
        /// 呆滞客户
        /// </summary>
        [Label("呆滞客户")]
        public static readonly Property<string> SluggishCustomProperty = P<SnInStockReport>.Register(e => e.SluggishCustom);
        /// <summary>
        /// Sluggish customer text from Sluggish_Custom.
        /// </summary>
        public string SluggishCustom
        {
            get { return GetProperty(SluggishCustomProperty); }
            set { SetProperty(SluggishCustomProperty, value); }
        }
        /// <summary>
        /// 初始价格
        /// </summary>
        [Label("初始价格")]
        public static readonly Property<decimal?> PriceInitProperty = P<SnInStockReport>.Register(e => e.PriceInit);
        /// <summary>
        /// Initial price from Price_Init, as a nullable decimal.
        /// </summary>
        public decimal? PriceInit
        {
            get { return GetProperty(PriceInitProperty); }
            set { SetProperty(PriceInitProperty, value); }
        }
        /// <summary>
        /// 销售价格
        /// </summary>
        [Label("销售价格")]
        public static readonly Property<decimal?> PriceSaleProperty = P<SnInStockReport>.Register(e => e.PriceSale);
        /// <summary>
        /// Sale price from Price_Sale, as a nullable decimal.
        /// </summary>
        public decimal? PriceSale
        {
            get { return GetProperty(PriceSaleProperty); }
            set { SetProperty(PriceSaleProperty, value); }
        }
        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<int> InvOrgIdProperty = P<SnInStockReport>.Register(e => e.InvOrgId);
        /// <summary>
        /// Non-nullable int from T5.INV_ORG_ID. The view matches on it in the packing-label,
        /// sale-order, sluggish-stock and lot joins, so those joined rows share the label's
        /// inventory org.
        /// </summary>
        public int InvOrgId
        {
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }
        /// <summary>
        /// 生产方案
        /// </summary>
        [Label("生产方案编码")]
        public static readonly Property<string> ProductionSchemeCodeProperty =
           P<SnInStockReport>.RegisterView(e => e.ProductionSchemeCode, e => e.PackingLabel.ProductionUsagePlan.Code);
        /// <summary>
        /// Two-step path PackingLabel.ProductionUsagePlan.Code, which also exposes a setter.
        /// </summary>
        public string ProductionSchemeCode
        {
            get { return GetProperty(ProductionSchemeCodeProperty); }
            set { SetProperty(ProductionSchemeCodeProperty, value); }
        }
        /// <summary>
        /// 生产方案
        /// </summary>
        [Label("生产方案")]
        public static readonly Property<string> ProductionSchemeProperty =
           P<SnInStockReport>.RegisterView(e => e.ProductionScheme, e => e.PackingLabel.ProductionUsagePlan.Name);
        /// <summary>
        /// Production plan name through the same PackingLabel.ProductionUsagePlan path as
        /// ProductionSchemeCode.
        /// </summary>
        public string ProductionScheme
        {
            get { return GetProperty(ProductionSchemeProperty); }
            set { SetProperty(ProductionSchemeProperty, value); }
        }
        /// <summary>
        /// 拉丝机台号
        /// </summary>
        [Label("拉丝机台号")]
        public static readonly Property<string> WireMachineNoProperty = P<SnInStockReport>.Register(e => e.WireMachineNo);
        /// <summary>
        /// Registered as a stored property, but the config partial excludes it from column mapping
        /// because the view has no such column, so nothing in the view query supplies its value.
        /// </summary>
        public string WireMachineNo
        {
            get { return GetProperty(WireMachineNoProperty); }
            set { SetProperty(WireMachineNoProperty, value); }
        }
        /// <summary>
        /// 库存组织ID
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<string> InvOrgFProperty = P<SnInStockReport>.Register(e => e.InvOrgF);
        /// <summary>
        /// Mapped to INV_ORG_F, which the view fills with the literal '' on every row. It is
        /// distinct from the numeric InvOrgId.
        /// </summary>
        public string InvOrgF
        {
            get { return GetProperty(InvOrgFProperty); }
            set { SetProperty(InvOrgFProperty, value); }
        }
        /// <summary>
        /// 草丝团净重
        /// </summary>
        [Label("草丝团净重")]
        public static readonly Property<decimal?> SilkNetQtyProperty = P<SnInStockReport>.Register(e => e.SilkNetQty);
        /// <summary>
        /// Mapped to SILK_NET_QTY, which the view selects as a null literal, so a loaded row
        /// carries null here.
        /// </summary>
        public decimal? SilkNetQty
        {
            get { return GetProperty(SilkNetQtyProperty); }
            set { SetProperty(SilkNetQtyProperty, value); }
        }
        #endregion
        
    }
   
}
