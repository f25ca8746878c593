/*
 * Holds one row of LPN inventory data for a stock move in the automated warehouse, together with
 * the target location chosen for it. Each value is a managed property: a static registration
 * paired with an instance accessor that reads and writes through GetProperty/SetProperty, so the
 * framework stores the state rather than backing fields. The ConditionQueryType attribute names
 * SelectInvMoveLpnViewModelCriteria as this view model's query type, and that criteria's Fetch
 * supplies the query results. Only the target location is registered as a reference with a
 * loadable entity. Every other id or code is a plain value, and this class does not keep any of
 * them in step with each other.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Packages;
using CYVIVO.Inventory;
using CYVIVO.WMS;
using CYVIVO.Items;


namespace CYVIVO.WCS.Move
{
    /// <summary>
    /// 立库移动选择LPN库存
    /// </summary>
    [Serializable]
    [ConditionQueryType(typeof(SelectInvMoveLpnViewModelCriteria))]
    [RootEntity]
    [Label("立库移动选择LPN库存")]
    public class SelectInvMoveLpnViewModel : ViewModel
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double> WarehouseIdProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.WarehouseId);
        /// <summary>
        /// The type is a non-nullable double, so unlike TargetLocationId it has no way to express
        /// that no warehouse is set.
        /// </summary>
        public double WarehouseId { get { return GetProperty(WarehouseIdProperty); } set { SetProperty(WarehouseIdProperty, value); } }
        
        /// <summary>
        /// 目标库位Id
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty TargetLocationIdProperty = P<SelectInvMoveLpnViewModel>.RegisterRefId(e => e.TargetLocationId, Domain.ReferenceType.Default);
        /// <summary>
        /// This is the only reference id registered in this class. The TargetLocation entity
        /// property is registered against this same id property, so the id and the entity describe
        /// one reference.
        /// </summary>
        public double? TargetLocationId { get { return GetRefNullableId(TargetLocationIdProperty); } set { SetRefNullableId(TargetLocationIdProperty, value); } }
        /// <summary>
        /// 目标库位实体
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> TargetLocationProperty = P<SelectInvMoveLpnViewModel>.RegisterRef(e => e.TargetLocation, TargetLocationIdProperty);
        /// <summary>
        /// This is read and written through TargetLocationProperty, which is tied to
        /// TargetLocationIdProperty, so callers can work with either the entity or its nullable id.
        /// </summary>
        public StorageLocation TargetLocation { get { return GetRefEntity(TargetLocationProperty); } set { SetRefEntity(TargetLocationProperty, value); } }
        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.Lpn);
        public string Lpn { get { return GetProperty(LpnProperty); } set { SetProperty(LpnProperty, value); } }
        
        /// <summary>
        /// 来源库区Id
        /// </summary>
        [Label("来源库区")]
        public static readonly Property<double> AreaIdProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.AreaId);
        /// <summary>
        /// This is a plain double, not a reference, and AreaCode is a separate string. Nothing here
        /// derives one from the other, so whoever fills the row must set both.
        /// </summary>
        public double AreaId { get { return GetProperty(AreaIdProperty); } set { SetProperty(AreaIdProperty, value); } }
        
        /// <summary>
        /// 允许人工上架
        /// </summary>
        [Label("允许人工上架")]
        public static readonly Property<bool> IsAllowManualGroundingProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.IsAllowManualGrounding);
        public bool IsAllowManualGrounding { get { return GetProperty(IsAllowManualGroundingProperty); } set { SetProperty(IsAllowManualGroundingProperty, value); } }

        /// <summary>
        /// 来源库位编码
        /// </summary>
        [Label("来源库位")]
        public static readonly Property<string> SourceLocationCodeProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.SourceLocationCode);
        /// <summary>
        /// The source location has a code and an id as independent plain values. Unlike the target,
        /// no entity reference is registered for it.
        /// </summary>
        public string SourceLocationCode { get { return GetProperty(SourceLocationCodeProperty); } set { SetProperty(SourceLocationCodeProperty, value); } }


        /// <summary>
        /// 来源库位Id
        /// </summary>
        [Label("来源库位Id")]
        public static readonly Property<double> SourceLocationIdProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.SourceLocationId);
        /// <summary>
        /// This is non-nullable, so a row always carries some source location id value, even when
        /// SourceLocationCode is empty.
        /// </summary>
        public double SourceLocationId { get { return GetProperty(SourceLocationIdProperty); } set { SetProperty(SourceLocationIdProperty, value); } }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.ItemCode);
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { SetProperty(ItemCodeProperty, value); } }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.ItemName);
        public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }

        /// <summary>
        /// 可用量
        /// </summary>
        [Label("可用量")]
        public static readonly Property<decimal> QtyProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.Qty);
 
        /// <summary>
        /// Qty is labelled as the available quantity, and LpnQty holds the LPN quantity. The class
        /// enforces no relation between the two decimals.
        /// </summary>
        public decimal Qty { get { return GetProperty(QtyProperty); } set { SetProperty(QtyProperty, value); } }

        /// <summary>
        /// 库存Id集合
        /// </summary>
        [Label("库存集合")]
        public static readonly Property<List<double>> OnhandIdsProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.OnhandIds);

        /// <summary>
        /// This stores a list of inventory ids on a single row. The class never creates the list
        /// itself, so callers should not assume one exists before it has been set.
        /// </summary>
        public List<double> OnhandIds { get { return GetProperty(OnhandIdsProperty); } set { SetProperty(OnhandIdsProperty, value); } }
        /// <summary>
        /// 选中
        /// </summary>
        [Label("是否选中")]
        public static readonly Property<bool> IsSelectProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.IsSelect);

        /// <summary>
        /// This is a per-row selection flag kept on the model itself, so the selection state
        /// travels with the row.
        /// </summary>
        public bool IsSelect { get { return GetProperty(IsSelectProperty); } set { SetProperty(IsSelectProperty, value); } }
        /// <summary>
        /// 目标库位类型
        /// </summary>
        [Label("目标库位类型")]
        public static readonly Property<LibraryType> TargetLocationTypeProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.TargetLocationType);

        /// <summary>
        /// This uses the same LibraryType enum as SourceLocationType, so the source and target
        /// location kinds can be compared directly.
        /// </summary>
        public LibraryType TargetLocationType { get { return GetProperty(TargetLocationTypeProperty); } set { SetProperty(TargetLocationTypeProperty, value); } }
        /// <summary>
        /// LPN库存Id
        /// </summary>
        [Label("LPN库存Id")]
        public static readonly Property<double> LpnIdProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.LpnId);
        public double LpnId { get { return GetProperty(LpnIdProperty); } set { SetProperty(LpnIdProperty, value); } }
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitCodeProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.UnitCode);
        public string UnitCode { get { return GetProperty(UnitCodeProperty); } set { SetProperty(UnitCodeProperty, value); } }
        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<CYVIVO.Inventory.Onhands.OnhandState> InvStateProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.InvState);
        /// <summary>
        /// OnhandState is written with its full namespace because CYVIVO.Inventory.Onhands is not
        /// among the imported namespaces.
        /// </summary>
        public CYVIVO.Inventory.Onhands.OnhandState InvState { get { return GetProperty(InvStateProperty); } set { SetProperty(InvStateProperty, value); } }
        /// <summary>
        /// LPN数量
        /// </summary>
        [Label("LPN数量")]
        public static readonly Property<decimal> LpnQtyProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.LpnQty);
        public decimal LpnQty { get { return GetProperty(LpnQtyProperty); } set { SetProperty(LpnQtyProperty, value); } }
        /// <summary>
        /// 来源库位类型
        /// </summary>
        [Label("来源库位类型")]
        public static readonly Property<LibraryType> SourceLocationTypeProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.SourceLocationType);
        public LibraryType SourceLocationType { get { return GetProperty(SourceLocationTypeProperty); } set { SetProperty(SourceLocationTypeProperty, value); } }
        /// <summary>
        /// 来源库位存货类型
        /// </summary>
        [Label("来源库位存货类型")]
        public static readonly Property<string> SourLocationInvTypeCodeProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.SourLocationInvTypeCode);
        /// <summary>
        /// The property name is spelled SourLocationInvTypeCode. The Register lambda captures this
        /// exact name, so a rename must go through both the accessor and the registration.
        /// </summary>
        public string SourLocationInvTypeCode { get { return GetProperty(SourLocationInvTypeCodeProperty); } set { SetProperty(SourLocationInvTypeCodeProperty, value); } }
        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly Property<string> AreaCodeProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.AreaCode);
        public string AreaCode { get { return GetProperty(AreaCodeProperty); } set { SetProperty(AreaCodeProperty, value); } }
        /// <summary>
        /// 库区作业Id
        /// </summary>
        [Label("库区作业Id")]
        public static readonly Property<double?> OperationIdProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.OperationId);
        /// <summary>
        /// This is the only nullable plain id in the class, so a row can exist without an area
        /// operation.
        /// </summary>
        public double? OperationId { get { return GetProperty(OperationIdProperty); } set { SetProperty(OperationIdProperty, value); } }
        /// <summary>
        /// 排
        /// </summary>
        [Label("排")]
        public static readonly Property<int> RowNoProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.RowNo);
        /// <summary>
        /// Row, column and layer are non-nullable ints here but nullable in the criteria. A row
        /// always has a position, while the criteria can leave any coordinate unset.
        /// </summary>
        public int RowNo { get { return GetProperty(RowNoProperty); } set { SetProperty(RowNoProperty, value); } }
        /// <summary>
        /// 列
        /// </summary>
        [Label("列")]
        public static readonly Property<int> ColumnNoProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.ColumnNo);
        public int ColumnNo { get { return GetProperty(ColumnNoProperty); } set { SetProperty(ColumnNoProperty, value); } }
        /// <summary>
        /// 层
        /// </summary>
        [Label("层")]
        public static readonly Property<int> LayerNoProperty = P<SelectInvMoveLpnViewModel>.Register(e => e.LayerNo);
        public int LayerNo { get { return GetProperty(LayerNoProperty); } set { SetProperty(LayerNoProperty, value); } }
    }
}
