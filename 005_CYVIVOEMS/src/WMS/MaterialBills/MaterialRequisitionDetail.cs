/*
 * Represents one line of a material bill, stored in the EMS_MAT_REQ_DETAIL table. Each line holds
 * requested, sent and optimisation quantities, source and target warehouse codes, storage location
 * and item references, and a parent reference to its MaterialBill. View properties read names and
 * bill header fields through the Item and MaterialBill references instead of storing them in this
 * table. MrpDetailLineList is loaded lazily on first access. The config maps every property to the
 * table and then calls EnablePhantoms.
 */
using CYVIVO.Domain;
using CYVIVO.EMS.WMS.MaterialBills.Generics;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;
using CYVIVO.EMS.WMS.ErpLocations;

namespace CYVIVO.EMS.WMS.MaterialBills
{
    /// <summary>
    /// 领料申请单明细
    /// </summary>
    [Serializable, RootEntity, Label("明细")]
    public class MaterialBillDetail : DataEntity
    {
        /// <summary>
        /// 行号 lineNum
        /// </summary>
        [Label("行号")]
        public static readonly Property<double> LineNumProperty = P<MaterialBillDetail>.Register(e => e.LineNum);
        /// <summary>
        /// Non-nullable, so a line whose number was never set reads as 0.
        /// </summary>
        public double LineNum
        {
            get { return GetProperty(LineNumProperty); }
            set { SetProperty(LineNumProperty, value); }
        }

        /// <summary>
        /// 可用量 canUseNum
        /// </summary>
        [Label("可用量")]
        public static readonly Property<double> CanUseNumProperty = P<MaterialBillDetail>.Register(e => e.CanUseNum);
        /// <summary>
        /// Non-nullable, so an unknown available amount cannot be told apart from 0.
        /// </summary>
        public double CanUseNum
        {
            get { return GetProperty(CanUseNumProperty); }
            set { SetProperty(CanUseNumProperty, value); }
        }

        /// <summary>
        /// 优化数量 optNum
        /// </summary>
        [Label("优化数量")]
        public static readonly Property<double?> OptNumProperty = P<MaterialBillDetail>.Register(e => e.OptNum);
        /// <summary>
        /// Nullable, unlike the base quantities, so "no optimisation" (null) is distinct from an
        /// optimised quantity of 0.
        /// </summary>
        public double? OptNum
        {
            get { return GetProperty(OptNumProperty); }
            set { SetProperty(OptNumProperty, value); }
        }
        /// <summary>
        /// 优化减板数 optExcludeNum
        /// </summary>
        [Label("优化减板数")]
        public static readonly Property<double?> OptExcludeNumProperty = P<MaterialBillDetail>.Register(e => e.OptExcludeNum);
        public double? OptExcludeNum
        {
            get { return GetProperty(OptExcludeNumProperty); }
            set { SetProperty(OptExcludeNumProperty, value); }
        }
        /// <summary>
        /// 申请数量 applyNum
        /// </summary>
        [Label("申请数量")]
        public static readonly Property<double> ApplyNumProperty = P<MaterialBillDetail>.Register(e => e.ApplyNum);
        /// <summary>
        /// Neither this class nor its config enforces any relation between ApplyNum and
        /// RealSendNum; a line may record more sent than applied.
        /// </summary>
        public double ApplyNum
        {
            get { return GetProperty(ApplyNumProperty); }
            set { SetProperty(ApplyNumProperty, value); }
        }

        /// <summary>
        /// 实发数量 realSendNum
        /// </summary>
        [Label("实发数量")]
        public static readonly Property<double> RealSendNumProperty = P<MaterialBillDetail>.Register(e => e.RealSendNum);
        public double RealSendNum
        {
            get { return GetProperty(RealSendNumProperty); }
            set { SetProperty(RealSendNumProperty, value); }
        }
        /// <summary>
        /// B级板数
        /// </summary>
        [Label("B级板数量")]
        public static readonly Property<double?> SecondaryBoardNumProperty = P<MaterialBillDetail>.Register(e => e.SecondaryBoardNum);
        /// <summary>
        /// Nullable, so a line with no B-grade count recorded keeps null rather than 0.
        /// </summary>
        public double? SecondaryBoardNum
        {
            get { return GetProperty(SecondaryBoardNumProperty); }
            set { SetProperty(SecondaryBoardNumProperty, value); }
        }

        /// <summary>
        /// 来源子库存编码 srcWarehouseCode
        /// </summary>
        [Label("来源子库存编码")]
        public static readonly Property<string> SourceWarehouseCodeProperty = P<MaterialBillDetail>.Register(e => e.SourceWarehouseCode);
        /// <summary>
        /// Stored as a plain code string, separate from SourceStorageLocation; nothing here checks
        /// that the code and the location agree.
        /// </summary>
        public string SourceWarehouseCode
        {
            get { return GetProperty(SourceWarehouseCodeProperty); }
            set { SetProperty(SourceWarehouseCodeProperty, value); }
        }
        /// <summary>
        /// 目的产线子库存编码 tgtWarehouseCode
        /// </summary>
        [Label("目标子库存编码")]
        public static readonly Property<string> TargetWarehouseCodeProperty = P<MaterialBillDetail>.Register(e => e.TargetWarehouseCode);
        public string TargetWarehouseCode
        {
            get { return GetProperty(TargetWarehouseCodeProperty); }
            set { SetProperty(TargetWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 来源货位ID srcStorageLocationId
        /// </summary>
        [Label("来源货位")]
        public static readonly IRefIdProperty SourceStorageLocationIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.SourceStorageLocationId);
        /// <summary>
        /// GetRefId returns an untyped id, so it is cast to a nullable double; null leaves the line
        /// without a source location.
        /// </summary>
        public double? SourceStorageLocationId
        {
            get { return (double?)GetRefId(SourceStorageLocationIdProperty); }
            set { SetRefId(SourceStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Tied to SourceStorageLocationIdProperty, so this entity and the id above are two views
        /// of the same stored reference.
        /// </summary>
        public static readonly RefEntityProperty<ErpLocation> SourceStorageLocationProperty = P<MaterialBillDetail>.RegisterRef(e => e.SourceStorageLocation, SourceStorageLocationIdProperty);
        public ErpLocation SourceStorageLocation
        {
            get { return GetRefEntity(SourceStorageLocationProperty); }
            set { SetRefEntity(SourceStorageLocationProperty, value); }
        }

        /// <summary>
        /// 目的产线货位ID tgtStorageLocationId
        /// </summary>
        [Label("目标货位")]
        public static readonly IRefIdProperty TargetStorageLocationIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.TargetStorageLocationId);
        /// <summary>
        /// Follows the same nullable id-plus-entity pattern as the source location, pointing at the
        /// destination ErpLocation.
        /// </summary>
        public double? TargetStorageLocationId
        {
            get { return (double?)GetRefId(TargetStorageLocationIdProperty); }
            set { SetRefId(TargetStorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpLocation> TargetStorageLocationProperty = P<MaterialBillDetail>.RegisterRef(e => e.TargetStorageLocation, TargetStorageLocationIdProperty);
        public ErpLocation TargetStorageLocation
        {
            get { return GetRefEntity(TargetStorageLocationProperty); }
            set { SetRefEntity(TargetStorageLocationProperty, value); }
        }

        /// <summary>
        /// 备注 remark
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<MaterialBillDetail>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 物料ID itemId
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// ItemName and UnitName below are read through this reference, so they come back empty
        /// when no item is set.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<MaterialBillDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 原物料ID sourceItemId
        /// </summary>
        [Label("原物料")]
        public static readonly IRefIdProperty SourceItemIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.SourceItemId);
        /// <summary>
        /// A second reference to Item, independent of ItemId; nothing in this class requires it to
        /// be set or to differ from the current item.
        /// </summary>
        public double? SourceItemId
        {
            get { return (double?)GetRefId(SourceItemIdProperty); }
            set { SetRefId(SourceItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> SourceItemProperty = P<MaterialBillDetail>.RegisterRef(e => e.SourceItem, SourceItemIdProperty);
        public Item SourceItem
        {
            get { return GetRefEntity(SourceItemProperty); }
            set { SetRefEntity(SourceItemProperty, value); }
        }

        /// <summary>
        /// 所属领料单
        /// </summary>
        [Label("所属领料单")]
        public static readonly IRefIdProperty MaterialBillIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.MaterialBillId, ReferenceType.Parent);
        /// <summary>
        /// Registered as ReferenceType.Parent, which makes the bill the owner of this line. The
        /// property is a non-nullable double, so the cast assumes an id is always present.
        /// </summary>
        public double MaterialBillId
        {
            get { return (double)GetRefId(MaterialBillIdProperty); }
            set { SetRefId(MaterialBillIdProperty, value); }
        }
        /// <summary>
        /// Entity form of the parent reference; MateriaRquisitionState, ErpNo and the warehouse
        /// names below are all read through it.
        /// </summary>
        public static readonly RefEntityProperty<MaterialBill> MaterialBillProperty = P<MaterialBillDetail>.RegisterRef(e => e.MaterialBill, MaterialBillIdProperty);
        public MaterialBill MaterialBill
        {
            get { return GetRefEntity(MaterialBillProperty); }
            set { SetRefEntity(MaterialBillProperty, value); }
        }

        /// <summary>
        /// 反查物料需求扩展表数据
        /// </summary>
        public static readonly ListProperty<EntityList<GenericMaterialBillDetailLine>> MrpDetailLineListProperty
                    = P<MaterialBillDetail>.RegisterList(e => e.MrpDetailLineList);
        public EntityList<GenericMaterialBillDetailLine> MrpDetailLineList
        {
            get
            {
                // GetLazyList loads the related lines on first read only; there is no setter, so
                // callers add to or remove from the returned list itself.
                return GetLazyList(MrpDetailLineListProperty);
            }
        }


        /// <summary>
        /// RegisterView binds this value to the path Item.Name, so it is filled from the referenced
        /// item rather than kept in a column of its own.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MaterialBillDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Follows two references, Item and then its Unit, so an item with no unit yields no unit
        /// name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<MaterialBillDetail>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// Copied from the parent bill's state; here it is non-nullable, while the criteria class
        /// uses a nullable state for filtering.
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<MaterialBillState> MateriaRquisitionStateProperty = P<MaterialBillDetail>.RegisterView(e => e.MateriaRquisitionState, p => p.MaterialBill.MateriaRquisitionState);
        public MaterialBillState MateriaRquisitionState
        {
            get { return GetProperty(MateriaRquisitionStateProperty); }
            set { SetProperty(MateriaRquisitionStateProperty, value); }
        }

        /// <summary>
        /// Reads the ERP number from the bill header, so every line of one bill shows the same
        /// value.
        /// </summary>
        [Label("ERP单据号")]
        public static readonly Property<string> ErpNoProperty = P<MaterialBillDetail>.RegisterView(e => e.ErpNo, p => p.MaterialBill.ErpNo);
        public string ErpNo
        {
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }
        /// <summary>
        /// Taken from the bill header's SourceWarehouse, not from this line's SourceWarehouseCode,
        /// so the two can refer to different warehouses.
        /// </summary>
        [Label("来源子库存")]
        public static readonly Property<string> SourceWarehouseNameProperty = P<MaterialBillDetail>.RegisterView(e => e.SourceWarehouseName, p => p.MaterialBill.SourceWarehouse.Name);
        public string SourceWarehouseName
        {
            get { return GetProperty(SourceWarehouseNameProperty); }
            set { SetProperty(SourceWarehouseNameProperty, value); }
        }

        /// <summary>
        /// Likewise taken from the header's TargetWarehouse, independent of this line's
        /// TargetWarehouseCode.
        /// </summary>
        [Label("目标子库存")]
        public static readonly Property<string> TargetWarehouseNameProperty = P<MaterialBillDetail>.RegisterView(e => e.TargetWarehouseName, p => p.MaterialBill.TargetWarehouse.Name);
        public string TargetWarehouseName
        {
            get { return GetProperty(TargetWarehouseNameProperty); }
            set { SetProperty(TargetWarehouseNameProperty, value); }
        }
    }

    /// <summary>
    /// 领料单明细
    /// </summary>
    internal class MaterialRequisitionDetailConfig : EntityConfig<MaterialBillDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained after the table mapping, so every registered property
            // above, view properties included, is bound against EMS_MAT_REQ_DETAIL.
            Meta.MapTable("EMS_MAT_REQ_DETAIL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
